/*
 * Builds the last stage of a TLS flow, which inspects each response. Values, non-fatal errors and
 * errors that need no alert pass through unchanged. A fatal alert-requiring error is logged.
 * Unless it came from a peer alert, it is also serialized into an alert, sent on the main channel
 * without waiting and reported to the internal error handler. Exceptions raised along the way are
 * observed and sent to the same handler. Every return path gives back the original response with
 * an empty state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace Rebex.Net
{
	internal static class TlsSource
	{
		public static Func<Optional<TRight>, TlsState, FlowContext, Task<StateResult<TlsState, Optional<TRight>>>> Connect<TRight>(DeviceChannel mainChannel, Func<TlsError, FlowContext, Task> cbHandleInternalError, TlsAlertSerializer alertSerializer, LogWriter log)
		{
			if (mainChannel == null) throw new ArgumentNullException(nameof(mainChannel));
			if (alertSerializer == null) throw new ArgumentNullException(nameof(alertSerializer));
			if (log == null) throw new ArgumentNullException(nameof(log));

			// A null callback is replaced with one that returns a completed task, so the handler
			// can always be invoked.
			Func<TlsError, FlowContext, Task> handleInternalError = CallbackUtils.Safe<TlsError, FlowContext>(cbHandleInternalError ?? ((error, context) => TaskConstants.Completed));

			return SourceImpl;

			async Task<StateResult<TlsState, Optional<TRight>>> SourceImpl(Optional<TRight> response, TlsState state, FlowContext context)
			{
				try
				{
					// regular data passes through untouched
					if (response.HasValue)
						return StateResult.Create(TlsState.Empty, response);

					var error = response.Error;
					if (!TlsErrorExtensions.RequiresAlert(error) || !error.IsFatal())
						return StateResult.Create(TlsState.Empty, response);

					LogError(log, error);

					// An alert received from the peer is logged, but no alert is sent back.
					if (TlsErrorExtensions.IsPeerAlert(error))
						return StateResult.Create(TlsState.Empty, response);

					var alert = TlsErrorExtensions.ToAlert(error);
					bool silent = TlsErrorExtensions.IsSilent(error);
					var data = SerializeAlert(alert, alertSerializer);
					// The send is not awaited; a failure surfaces only through the continuation in
					// SendAlert.
					SendAlert(data, alert, mainChannel, silent, handleInternalError);
					await TaskUtils.ConfigureAwait(handleInternalError(error, context), false);
				}
				catch (Exception ex)
				{
					ErrorTracker.Observe(ex);
					await TaskUtils.ConfigureAwait(handleInternalError((TlsError)ex, context), false);
				}

				return StateResult.Create(TlsState.Empty, response);
			}
		}

		private static void LogError(LogWriter log, TlsError error)
		{
			// Nothing is logged when Error level is disabled or the error is marked silent.
			if (!LogWriterExtensions.IsEnabled(log, LogLevel.Error) || TlsErrorExtensions.IsSilent(error)) return;

			if (!string.IsNullOrEmpty(error.Message))
			{
				LogWriterExtensions.Write(log, LogLevel.Error, "TLS", "An error occurred: {0}", new object[] { error.Message });
			}

			// Only one alert line is written; a sent alert takes precedence over a received one.
			if (error.AlertSent.HasValue)
			{
				LogWriterExtensions.Write(log, LogLevel.Error, "TLS", "An error occurred: {0}", new object[] { error.AlertSent.Describe() });
			}
			else if (error.AlertReceived.HasValue)
			{
				LogWriterExtensions.Write(log, LogLevel.Error, "TLS", "An error occurred: {0}.", new object[] { error.AlertReceived.Describe() });
			}
		}

		private static void SendAlert(Segment<byte> data, TlsAlert alert, DeviceChannel mainChannel, bool silent, Func<TlsError, FlowContext, Task> errorHandler)
		{
			TaskUtils.ContinueWithAsync<int, Task>(mainChannel.SendAsync(new TlsPacket(data, TlsContentType.Alert, alert), Maybe<Deadline>.None, Maybe<Deadline>.None, silent), async task =>
			{
				if (task.IsFaulted)
				{
					ErrorTracker.Observe(task.Exception);
					// The continuation has no flow context, so failures are reported with
					// FlowContexts.None.
					await TaskUtils.ConfigureAwait(errorHandler((TlsError)task.Exception, (FlowContext)FlowContexts.None), false);
				}
			});
		}

		private static Segment<byte> SerializeAlert(TlsAlert alert, TlsAlertSerializer alertSerializer)
		{
			var buffer = new GrowableBuffer();
			alertSerializer.Serialize(alert, buffer);
			return (Segment<byte>)buffer.Detach();
		}
	}
}
