namespace draralor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	/// <summary>
	/// The dataflow node of the TLS pipeline: it carries results (mmylx). The transform is given
	/// in one of many shapes; a transform that takes the plain input is not called for an error
	/// input, which is passed on as it is, and a transform that gives plain outputs has them
	/// wrapped. An exception thrown by the transform is logged and becomes an error output.
	/// </summary>
	internal class jzjob<TInput, TOutput, TState> : iqsic<mmylx<TInput>, mmylx<TOutput>, TState>
	{
		public const string ProcessingErrorMessage = "An error occurred during processing request: {0}\n{1}";

		private readonly AsyncTransform asyncTransform;
		private readonly SyncTransform syncTransform;

		public jzjob(Func<mmylx<TInput>, TState, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new AsyncTransform((input, state, context) => func(input, state), false), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, Task<idwis<TState, mmylx<TOutput>>>> func, uajbq dispatcher)
			: this(new AsyncTransform((input, state, context) => func(input, state), false), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new AsyncTransform((input, state, context) => func(input, state), false), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new AsyncTransform((input, state, context) => func(input, state, context), false), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func, uajbq dispatcher)
			: this(new AsyncTransform((input, state, context) => func(input, state, context), false), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new AsyncTransform((input, state, context) => func(input, state, context), false), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input.otyfh, state).ConfigureAwait(false)), true), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<TInput, TState, Task<idwis<TState, TOutput>>> func, uajbq dispatcher)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input.otyfh, state).ConfigureAwait(false)), true), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input.otyfh, state).ConfigureAwait(false)), true), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input.otyfh, state, context).ConfigureAwait(false)), true), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> func, uajbq dispatcher)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input.otyfh, state, context).ConfigureAwait(false)), true), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input.otyfh, state, context).ConfigureAwait(false)), true), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new AsyncTransform((input, state, context) => func(input.otyfh, state, context), true), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<TInput, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func, uajbq dispatcher)
			: this(new AsyncTransform((input, state, context) => func(input.otyfh, state, context), true), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new AsyncTransform((input, state, context) => func(input.otyfh, state, context), true), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input, state).ConfigureAwait(false)), false), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, Task<idwis<TState, TOutput>>> func, uajbq dispatcher)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input, state).ConfigureAwait(false)), false), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input, state).ConfigureAwait(false)), false), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input, state, context).ConfigureAwait(false)), false), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, TOutput>>> func, uajbq dispatcher)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input, state, context).ConfigureAwait(false)), false), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new AsyncTransform(async (input, state, context) => Wrap(await func(input, state, context).ConfigureAwait(false)), false), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new AsyncTransform((input, state, context) => func(input.otyfh, state), true), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<TInput, TState, Task<idwis<TState, mmylx<TOutput>>>> func, uajbq dispatcher)
			: this(new AsyncTransform((input, state, context) => func(input.otyfh, state), true), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new AsyncTransform((input, state, context) => func(input.otyfh, state), true), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, eyypu, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new SyncTransform((input, state, context) => func(input.otyfh, state, context), true), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<TInput, TState, eyypu, idwis<TState, mmylx<TOutput>>> func, uajbq dispatcher)
			: this(new SyncTransform((input, state, context) => func(input.otyfh, state, context), true), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, eyypu, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new SyncTransform((input, state, context) => func(input.otyfh, state, context), true), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new SyncTransform((input, state, context) => func(input, state, context), false), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, idwis<TState, mmylx<TOutput>>> func, uajbq dispatcher)
			: this(new SyncTransform((input, state, context) => func(input, state, context), false), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, eyypu, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new SyncTransform((input, state, context) => func(input, state, context), false), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new SyncTransform((input, state, context) => func(input.otyfh, state), true), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<TInput, TState, idwis<TState, mmylx<TOutput>>> func, uajbq dispatcher)
			: this(new SyncTransform((input, state, context) => func(input.otyfh, state), true), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<TInput, TState, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new SyncTransform((input, state, context) => func(input.otyfh, state), true), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest = null, params vbnbz<mmylx<TOutput>>[] subtransducts)
			: this(new SyncTransform((input, state, context) => func(input, state), false), terminationTest, null, subtransducts)
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, idwis<TState, mmylx<TOutput>>> func, uajbq dispatcher)
			: this(new SyncTransform((input, state, context) => func(input, state), false), null, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		public jzjob(Func<mmylx<TInput>, TState, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
			: this(new SyncTransform((input, state, context) => func(input, state), false), terminationTest, dispatcher, new vbnbz<mmylx<TOutput>>[0])
		{
		}

		private jzjob(AsyncTransform transform, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher, vbnbz<mmylx<TOutput>>[] subtransducts)
			: base(terminationTest, dispatcher)
		{
			asyncTransform = transform;
			Link(subtransducts);
		}

		private jzjob(SyncTransform transform, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher, vbnbz<mmylx<TOutput>>[] subtransducts)
			: base(terminationTest, dispatcher)
		{
			syncTransform = transform;
			Link(subtransducts);
		}

		private void Link(vbnbz<mmylx<TOutput>>[] subtransducts)
		{
			if (subtransducts == null)
			{
				return;
			}
			foreach (vbnbz<mmylx<TOutput>> target in subtransducts)
			{
				hlgcm(target);
			}
		}

		protected override bool dfpgd
		{
			get { return asyncTransform != null; }
		}

		protected override async Task<idwis<TState, mmylx<TOutput>>> tmyrn(rhfet<mmylx<TInput>> message, TState state)
		{
			mmylx<TInput> input = message.rfiou;
			if (asyncTransform.UnwrapsInput && input.nzijp)
			{
				return ltdpr.ixvpb<mmylx<TOutput>, TState>(state, new mmylx<TOutput>(input.iausw));
			}
			try
			{
				return await asyncTransform.Function(input, state, message.nzznc).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				LogException(message.nzznc, ex);
				return ltdpr.ixvpb<mmylx<TOutput>, TState>(state, new mmylx<TOutput>((hcgfj)ex));
			}
		}

		protected override idwis<TState, mmylx<TOutput>> xmejm(rhfet<mmylx<TInput>> message, TState state)
		{
			mmylx<TInput> input = message.rfiou;
			if (syncTransform.UnwrapsInput && input.nzijp)
			{
				return ltdpr.ixvpb<mmylx<TOutput>, TState>(state, new mmylx<TOutput>(input.iausw));
			}
			try
			{
				return syncTransform.Function(input, state, message.nzznc);
			}
			catch (Exception ex)
			{
				LogException(message.nzznc, ex);
				return ltdpr.ixvpb<mmylx<TOutput>, TState>(state, new mmylx<TOutput>((hcgfj)ex));
			}
		}

		private static void LogException(eyypu context, Exception e)
		{
			if (context.hmicb != null)
			{
				tjnvt.zrwmq(context.hmicb, Rebex.LogLevel.Error, "TLS", ProcessingErrorMessage, new object[] { context, e });
			}
		}

		private static idwis<TState, mmylx<TOutput>> Wrap(idwis<TState, TOutput> result)
		{
			if (!result.ajasl)
			{
				return default(idwis<TState, mmylx<TOutput>>);
			}
			if (result.lldha)
			{
				return ltdpr.ixvpb<mmylx<TOutput>, TState>(result.qpqjx, new mmylx<TOutput>(result.orntm));
			}
			return ltdpr.qvjao<mmylx<TOutput>, TState>(result.qpqjx, result.ktzfx.Select(output => new mmylx<TOutput>(output)).ToArray());
		}

		private sealed class AsyncTransform
		{
			public readonly Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> Function;
			public readonly bool UnwrapsInput;

			public AsyncTransform(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> function, bool unwrapsInput)
			{
				Function = function;
				UnwrapsInput = unwrapsInput;
			}
		}

		private sealed class SyncTransform
		{
			public readonly Func<mmylx<TInput>, TState, eyypu, idwis<TState, mmylx<TOutput>>> Function;
			public readonly bool UnwrapsInput;

			public SyncTransform(Func<mmylx<TInput>, TState, eyypu, idwis<TState, mmylx<TOutput>>> function, bool unwrapsInput)
			{
				Function = function;
				UnwrapsInput = unwrapsInput;
			}
		}
	}
}
