/*
 * Builds the per-step functions of a TLS receive pipeline. TlsCodec takes the DataRequest held in
 * context.State and sets its Limit from a handshake message or a record header. It then forwards
 * that request with an empty TlsState. TlsRequestFilters supplies identity-style mappings and a
 * test for requests that allow partial reads and have no limit. TlsRecordLimiter.Receive reads
 * from the channel into a pooled buffer. With no limit set, it first reads the 5-byte record
 * header, takes the body length from it and reads that many more bytes. The unused buffer tail is
 * kept in a RecordState keyed by request Id so a later call for the same request can reuse it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace Rebex.Net
{
	internal static class TlsCodec
	{
		public static Func<HandshakeMessage, TlsState, FlowContext, StateResult<TlsState, Optional<DataRequest>>> HandshakeLimit()
		{
			return ApplyHandshakeLimit;
		}

		public static Func<RecordEvent, TlsState, FlowContext, StateResult<TlsState, Optional<DataRequest>>> RecordLimit()
		{
			return ApplyRecordLimit;
		}

		/// <summary>
		/// A message holding an error is never a boundary, and only ServerHello or HelloRetry
		/// messages are.
		/// </summary>
		public static bool IsHandshakeBoundary(Optional<HandshakeMessage> message, FlowContext context)
		{
			return message.Match<bool>(error => false, IsBoundaryKind);
		}

		public static bool IsPendingRecord(Optional<RecordEvent> record, FlowContext context)
		{
			return record.HasValue && IsPending(record.Value);
		}

		private static StateResult<TlsState, Optional<DataRequest>> Forward(DataRequest request, FlowContext context)
		{
			return StateResult.Create(TlsState.Empty, Optional.Of(request));
		}

		private static bool IsPending(RecordEvent record)
		{
			return record.Header.Phase == RecordPhase.Pending;
		}

		/// <summary>
		/// Raises the limit but never lowers it, with 0 as the GetLimit fallback: a current limit
		/// of 100 and a RequiredLength of 300 give 300, while 500 and 300 keep 500.
		/// </summary>
		private static StateResult<TlsState, Optional<DataRequest>> ApplyHandshakeLimit(HandshakeMessage message, TlsState state, FlowContext context)
		{
			var request = context.State as DataRequest;
			request.Limit = Math.Max(request.GetLimit(0), message.RequiredLength);
			return Forward(request, context);
		}

		/// <summary>
		/// Replaces any existing limit with the record header's Size, cast to int.
		/// </summary>
		private static StateResult<TlsState, Optional<DataRequest>> ApplyRecordLimit(RecordEvent record, TlsState state, FlowContext context)
		{
			var request = context.State as DataRequest;
			request.Limit = (int)record.Header.Size;
			return Forward(request, context);
		}

		private static bool IsBoundaryKind(HandshakeMessage message)
		{
			return message.Kind == HandshakeKind.ServerHello || message.Kind == HandshakeKind.HelloRetry;
		}
	}

	internal static class TlsRequestFilters
	{
		public static Func<DataRequest, Optional<Segment<byte>>> EmptyResponse()
		{
			return request => (Optional<Segment<byte>>)Segment<byte>.Empty;
		}

		public static Func<Optional<DataRequest>, Optional<DataRequest>> PassThrough()
		{
			return request => request;
		}

		/// <summary>
		/// True only for a defined request that allows partial reads and whose Limit is null or 0.
		/// </summary>
		public static bool IsOpenRequest(Optional<DataRequest> request, FlowContext context)
		{
			return request.IsDefined && request.Value.AllowsPartial && (request.Value.Limit ?? 0) == 0;
		}
	}

	internal static class TlsRecordLimiter
	{
		private const int RecordHeaderLength = 5;
		/// <summary>
		/// 0x4100 is 16640 bytes, which caps both a single read and the size of every pooled
		/// buffer.
		/// </summary>
		public const int MaxTlsRecordLength = 0x4100;
		private const int LengthHighOffset = 3;
		private const int LengthLowOffset = 4;

		public static Func<DataRequest, RecordState, FlowContext, Task<StateResult<RecordState, Optional<Segment<byte>>>>> Receive(ReceiveChannel receiveChannel)
		{
			if (receiveChannel == null) throw new ArgumentNullException(nameof(receiveChannel));

			return ReceiveRecord;

			async Task<StateResult<RecordState, Optional<Segment<byte>>>> ReceiveRecord(DataRequest request, RecordState state, FlowContext context)
			{
				// The header length is passed to GetLimit as the fallback, and the result is
				// capped at MaxTlsRecordLength.
				int remaining = Math.Min(MaxTlsRecordLength, request.GetLimit(RecordHeaderLength));
				// without an explicit limit the record header is read first
				bool readingHeader = (request.Limit ?? 0) == 0 && remaining == RecordHeaderLength;
				var buffer = GetBuffer(request, state, remaining);
				int received = 0;
				var target = buffer.Slice(0, remaining);

				while (remaining > 0)
				{
					int count = await TaskUtils.ConfigureAwait<int>(ChannelExtensions.ReceiveAsync(receiveChannel, (ArraySegment<byte>)target, request.Mode, request.Token), false);
					received += count;
					remaining -= count;

					// A zero-byte read means the channel has ended. If bytes were already read,
					// the partial data is returned; if nothing was read, a
					// ConnectionClosedException error is returned with a default state.
					if (count == 0)
					{
						if (received != 0)
							break;

						var error = new TlsError(Maybe.None<TlsAlert>(), new ConnectionClosedException(), true);
						return StateResult.Create(default(RecordState), Optional.FromError<Segment<byte>>(error));
					}

					target = target.Skip(count);

					if (remaining == 0 && readingHeader)
					{
						readingHeader = false;
						// The record length is big-endian in header bytes 3 and 4, so bytes 0x01
						// and 0x00 give 256.
						ushort length = (ushort)(buffer[LengthHighOffset] << 8 | buffer[LengthLowOffset]);
						// On an invalid length the loop stops, and only the 5 header bytes are
						// returned.
						if (!TlsRecordLength.IsValid(length))
							break;

						remaining = length;
						// Wrapping the unread tail of the current buffer in a RecordState lets
						// GetBuffer reuse that tail for the body when it holds at least length
						// bytes; otherwise a new buffer is rented.
						var body = GetBuffer(request, new RecordState(request, buffer.Skip(received)), length);
						buffer = buffer.Join(body);
						target = body.Slice(0, remaining);
					}
				}

				// Resetting the limit makes the next call for this request start again with a
				// header read.
				request.Limit = 0;
				var record = Optional.Of(buffer.Slice(0, received));
				// The tail after the returned bytes is kept in the new state so later calls can
				// fill it instead of renting again.
				buffer = buffer.Skip(received);
				return StateResult.Create(new RecordState(request, buffer), record);
			}
		}

		/// <summary>
		/// Null limits compare as not greater than 0, so such requests pass only when partial reads
		/// are disallowed.
		/// </summary>
		public static bool CanReceive(Optional<DataRequest> request, FlowContext context)
		{
			return request.IsDefined && (request.Value.Limit > 0 || !request.Value.AllowsPartial);
		}

		private static Segment<byte> GetBuffer(DataRequest request, RecordState state, int size)
		{
			// A default RecordState has IsValid false, so the first call for any request always
			// rents a fresh buffer.
			if (!state.IsValid || !state.BelongsTo(request) || state.Buffer.Count < size)
				return (Segment<byte>)BufferPool<byte>.Shared.Rent(MaxTlsRecordLength);

			return state.Buffer;
		}

		/// <summary>
		/// Carries the leftover receive buffer between calls, tied to the Id of the request that
		/// owns it.
		/// </summary>
		internal struct RecordState
		{
			public RecordState(DataRequest dataRequest, Segment<byte> receiveBuffer) : this()
			{
				if (dataRequest == null) throw new ArgumentNullException(nameof(dataRequest));

				RequestId = dataRequest.Id;
				Buffer = receiveBuffer;
				IsValid = true;
			}

			public long RequestId { get; private set; }

			public Segment<byte> Buffer { get; private set; }

			public bool IsValid { get; private set; }

			public bool BelongsTo(DataRequest request)
			{
				return RequestId.Equals(request.Id);
			}
		}
	}
}
