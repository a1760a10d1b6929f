using System;
using System.Linq;
using System.Threading.Tasks;

namespace Rebex.Security.Cryptography.Ssl
{
	/// <summary>
	/// Implementation of a block engine driven by a request-response logic. Each input and output element is wrapped
	/// in a result that carries either a value or an error.
	/// </summary>
	/// <typeparam name="TIn">Input data type.</typeparam>
	/// <typeparam name="TOut">Output data type.</typeparam>
	/// <typeparam name="TUser">The type any auxiliary data the transform function receives</typeparam>
	internal class BlockDataflowEngine<TIn, TOut, TUser>: DataflowEngineBase<Result<TIn>, Result<TOut>, TUser>
	{
		/// <summary>
		/// {0} is the engine's Name.
		/// </summary>
		public const string PartialDataflowErrorMessage = "Request processed only partially by dataflow ({0}).";
		/// <summary>
		/// {0} receives the context and {1} the exception.
		/// </summary>
		public const string ProcessingErrorMessage = "An error occurred during processing request: {0}\n{1}";

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockDataflowEngine{TIn,TOut,TUser}"/> class. The transform function is asynchronous.
		/// </summary>
		/// <param name="transformFunc">The transform function</param>
		public BlockDataflowEngine(Func<Result<TIn>, TUser, Task<IOutput<TUser, Result<TOut>>>> transformFunc)
			: base(transformFunc, DataflowOptions.Default)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockDataflowEngine{TIn,TOut,TUser}"/> class. The transform function is asynchronous.
		/// </summary>
		/// <param name="transformFunc">The transform function</param>
		/// <param name="canAcceptInput">Specifies if the engine can accept the input.</param>
		public BlockDataflowEngine(Func<Result<TIn>, TUser, Task<IOutput<TUser, Result<TOut>>>> transformFunc,
			Func<Result<TIn>, IUserContext, bool> canAcceptInput)
			: base(transformFunc, DataflowOptions.Default, canAcceptInput)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockDataflowEngine{TIn,TOut,TUser}"/> class. The transform function is asynchronous.
		/// </summary>
		/// <param name="transformFunc">The transform async function</param>
		/// <param name="canAcceptInput">Specifies if the engine can accept the input.</param>
		public BlockDataflowEngine(Func<Result<TIn>, TUser, IUserContext, Task<IOutput<TUser, Result<TOut>>>> transformFunc,
			Func<Result<TIn>, IUserContext, bool> canAcceptInput)
			: base(transformFunc, DataflowOptions.Default, canAcceptInput)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockDataflowEngine{TIn,TOut,TUser}"/> class. The transform function is asynchronous.
		/// </summary>
		/// <param name="transformFunc">The transform async function</param>
		public BlockDataflowEngine(Func<Result<TIn>, TUser, IUserContext, Task<IOutput<TUser, Result<TOut>>>> transformFunc)
			: base(transformFunc, DataflowOptions.Default)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockDataflowEngine{TIn,TOut,TUser}"/> class. The transform function is synchronous.
		/// </summary>
		/// <param name="transformFunc">The transform function</param>
		/// <param name="canAcceptInput">Specifies if the engine can accept the input.</param>
		public BlockDataflowEngine(Func<Result<TIn>, TUser, IUserContext, IOutput<TUser, Result<TOut>>> transformFunc,
			Func<Result<TIn>, IUserContext, bool> canAcceptInput)
			: base(transformFunc, DataflowOptions.Default, canAcceptInput)
		{
		}

		/// <inheritdoc/>
		protected override async Task<IOutput<TUser, Result<TOut>>> ApplyTransformAsync(RequestContext<Result<TIn>> request, TUser user)
		{
			IOutput<TUser, Result<TOut>> output;
			var userContext = request.UserContext;
			var context = userContext.Context;
			var logger = userContext.Logger;

			// Error inputs bypass the completion and cancellation check, so they still flow
			// through after the dataflow has completed.
			if (request.Input.IsError)
			{
				// an erroneous input is passed on as an erroneous output
				return ErrorOutput(request.Input.Error, user);
			}

			// This check sits outside the try, so a completed dataflow or a requested cancellation
			// faults the caller instead of becoming an error result. It runs only for non-error
			// inputs.
			EnsureDataflowNotCompleted(context);

			// Every exception from the transform is logged, registered on the context and turned
			// into a single error element. It is never rethrown.
			try
			{
				output = await AwaitHelper.Configure(BaseTransformAsync(request, user), false);
			}
			catch (Exception e)
			{
				output = Output.SingleOutput<Result<TOut>, TUser>(user, ProcessException(e, context, logger));
			}

			return output;
		}

		/// <inheritdoc/>
		protected override IOutput<TUser, Result<TOut>> ApplyTransform(RequestContext<Result<TIn>> request, TUser user)
		{
			IOutput<TUser, Result<TOut>> output;
			var userContext = request.UserContext;
			var context = userContext.Context;
			var logger = userContext.Logger;

			if (request.Input.IsError)
			{
				// an erroneous input is passed on as an erroneous output
				return ErrorOutput(request.Input.Error, user);
			}

			EnsureDataflowNotCompleted(context);

			// Same rule as the async path: a failing transform yields one error element instead of
			// an exception.
			try
			{
				output = base.ApplyTransform(request, user);
			}
			catch (Exception e)
			{
				output = Output.SingleOutput<Result<TOut>, TUser>(user, ProcessException(e, context, logger));
			}

			return output;
		}

		private static Result<TOut> ProcessException(Exception e, Context context, LogWriter logger)
		{
			ErrorInfo error;
			switch (e)
			{
				// RException keeps its own error code in the resulting ErrorInfo.
				case RException rex:
					// log the exceptions
					LogException(logger, e, context);

					error = new ErrorInfo(rex.ErrorCode, (Maybe<Exception>)rex, false);

					context.RegisterError(rex);
					return (Result<TOut>)error;
				// Cancellation is rewrapped as RTaskCanceledException with the same message,
				// keeping the original as the inner exception.
				case RCanceledException rce:
					// log the exceptions
					LogException(logger, rce, context);

					error = (ErrorInfo)new RTaskCanceledException(rce.Message, rce);

					context.RegisterError(rce);
					return (Result<TOut>)error;
				// Any other exception goes through ErrorInfo's explicit conversion.
				default:
					// log the exceptions
					LogException(logger, e, context);

					error = (ErrorInfo)e;

					context.RegisterError(e);
					return (Result<TOut>)error;
			}
		}

		/// <summary>
		/// Ensures that the dataflow has not completed yet, so that the request can be processed whole.
		/// </summary>
		/// <exception cref="RException">If the dataflow has already completed.</exception>
		/// <param name="context">Object that holds the dataflow completion and the user cancellation token.</param>
		private void EnsureDataflowNotCompleted(Context context)
		{
			// Completion takes priority: the cancellation token is consulted only while the
			// dataflow is still running.
			if (context.Completion.IsCompleted)
			{
				// Task.Exception is null unless the completion faulted, so a normal or cancelled
				// completion yields no inner exception.
				throw new RException(StringHelper.Format(PartialDataflowErrorMessage, new object[] { Name }),
					context.Completion.Exception);
			}
			else
			{
				// throw cancel exception if user wants to
				context.Token.ThrowIfCancellationRequested();
			}
		}

		private static void LogException(LogWriter logger, Exception e, Context context)
		{
			LogHelper.Write(logger, LogLevel.Error, "TLS", ProcessingErrorMessage, new object[] { context, e });
		}

		private static IOutput<TUser, Result<TOut>> ErrorOutput(ErrorInfo error, TUser user)
		{
			return Output.SingleOutput<Result<TOut>, TUser>(user, Result.Failure<TOut>(error));
		}

		private async Task<IOutput<TUser, Result<TOut>>> BaseTransformAsync(RequestContext<Result<TIn>> request, TUser user)
		{
			return await AwaitHelper.Configure(base.ApplyTransformAsync(request, user), false);
		}

		/// <summary>
		/// Non-faulted outputs keep their auxiliary data and become a sequence, one result per
		/// element. A faulted output becomes one element built from its error.
		/// </summary>
		private static async Task<IOutput<TUser, Result<TOut>>> ExtendOutput(Task<IOutput<TUser, TOut>> outputTask)
		{
			var output = await AwaitHelper.Configure(outputTask, false);

			// map the elements to the transform output
			if (!output.IsFaulted)
			{
				var auxiliaryData = output.AuxiliaryData;
				var elements = output.Data;
				// Select is lazy, so elements are wrapped only when the sequence is enumerated.
				var result = elements.Select(ExtendOutput);
				return Output.SequenceOutput<Result<TOut>, TUser>(auxiliaryData, result);
			}
			else
			{
				return Output.SingleOutput<Result<TOut>, TUser>(output.AuxiliaryData, Result.Create<TOut>(output.Error));
			}
		}

		private static Result<TOut> ExtendOutput(TOut input)
		{
			return Result.Create<TOut>(input);
		}
	}
}
