/*
 * Splits a message into TLS records that carry at most 16384 payload bytes each, and writes them
 * one after another into a single buffer, either plain or encrypted. SerializeWholeMessage checks
 * its arguments and turns any exception raised during the work into an internal-error failure.
 * SerializeWholeMessageInternal loops, and each pass chains four steps: cut the next slice, choose
 * its padding, write the record, and drop the written bytes from the input. The write record
 * counter also serves as the encryption's sequence number and advances once per record written.
 * Its growth during the call is the record count returned.
 */
using System;

namespace Rebex.Net
{
	internal class TlsRecordSerializer : IRecordSerializer, IDisposable
	{
		/// <summary>
		/// Bound passed to the random generator when it picks padding for an empty application data
		/// record.
		/// </summary>
		private const uint maxRandomPaddingLength = 4096u;

		private readonly RandomBytesGenerator randomBytesGenerator;

		#region Public Methods
		public TlsRecordSerializer(RandomBytesGenerator randomBytesGenerator)
		{
			if (randomBytesGenerator == null)
			{
				throw new ArgumentNullException(nameof(randomBytesGenerator));
			}

			this.randomBytesGenerator = randomBytesGenerator;
		}

		public Try<SerializedRecord> SerializeWholeMessage(ArrayView<byte> rawData, WireContentType contentType, Optional<IEncryption> encryption, IWriteRecordCounter writeRecordCounter)
		{
			// TLS 1.2 is the version written into plain record headers. Encrypted records always
			// carry TLS 1.2 in their outer header.
			return SerializeWholeMessage(rawData, contentType, ProtocolVersion.Tls12, encryption, writeRecordCounter);
		}

		public Try<SerializedRecord> SerializeWholeMessage(ArrayView<byte> rawData, WireContentType contentType, ProtocolVersion protocolVersionForRecords, Optional<IEncryption> encryption, IWriteRecordCounter writeRecordCounter)
		{
			RecordHelper.EnsureKnownContentType(contentType);

			// These checks throw instead of returning a failure. Empty input is allowed only for
			// application data, and it still yields one record because the loop below runs at
			// least once.
			if (rawData.IsEmpty && contentType != WireContentType.ApplicationData)
			{
				throw new ArgumentException("rawData");
			}

			if (protocolVersionForRecords == default(ProtocolVersion))
			{
				throw new ArgumentException("protocolVersionForRecords");
			}

			if (writeRecordCounter == null)
			{
				throw new ArgumentNullException(nameof(writeRecordCounter));
			}

			try
			{
				return SerializeWholeMessageInternal(rawData, contentType, encryption, writeRecordCounter, protocolVersionForRecords);
			}
			catch (Exception ex)
			{
				return TlsFailure.InternalError(ex);
			}
		}
		#endregion

		#region Internal Methods
		protected virtual Try<SerializedRecord> SerializeWholeMessageInternal(ArrayView<byte> rawData, WireContentType contentType, Optional<IEncryption> encryption, IWriteRecordCounter writeRecordCounter, ProtocolVersion protocolVersionForRecords)
		{
			// Sizes the buffer for one record beyond the full 16384-byte slices, at 16640 body
			// bytes plus a 5-byte header per record. For 20000 bytes: 20000 / 16384 = 1, plus 1
			// gives 2 records, and 2 * 16640 + 2 * 5 = 33290 bytes. Empty input gives 1 record and
			// 16645 bytes.
			int expectedNumberOfRecords = (rawData.Length / 16384) + 1;
			int bufferSize = expectedNumberOfRecords * 16640 + expectedNumberOfRecords * 5;

			byte[] outRecord = NakedBufferAllocator<byte>.Default.Allocate(bufferSize);
			BufferSerializer serializer = new BufferSerializer(outRecord);
			Try<ArrayView<byte>> remainingData = TryChain.Success(rawData);
			// ConstructResult subtracts this from the final counter value to get the number of
			// records written.
			ulong writeRecordCounterBefore = writeRecordCounter.WriteRecordCounter;

			do
			{
				// Each step works on the previous step's result. GetRemainingData gets this pass's
				// input and returns what follows the slice just written.
				remainingData = TryChain.ThenWithArgument(
					TryChain.ThenWithArguments(
						TryChain.ThenWithArgument(
							prepareToSerializeSubMessageDelegate.Invoke(remainingData.Value, contentType, protocolVersionForRecords),
							addPaddingDelegate,
							randomBytesGenerator),
						serializeRecordDelegate,
						encryption,
						writeRecordCounter,
						serializer),
					getRemainingDataDelegate,
					remainingData.Value);

				// The counter advances only after the record is written, because EncryptRecord
				// passes it to PrepareEncryption as this record's sequence number.
				if (remainingData.IsOk)
				{
					writeRecordCounter.IncrementWriteRecordCounter();
				}

				if (!remainingData.IsOk)
				{
					break;
				}
			}
			while (!remainingData.Value.IsEmpty);

			// A failure on any pass discards the records already written, but the counter keeps
			// the increments from the passes that succeeded.
			if (!remainingData.IsOk)
			{
				return new Try<SerializedRecord>(remainingData.Error);
			}

			return ConstructResult(writeRecordCounter, serializer, bufferSize, outRecord, writeRecordCounterBefore);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			if (!isDisposing)
			{
				return;
			}

			randomBytesGenerator.Dispose();
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// With 20000 input bytes, the first pass leaves 3616 bytes. The second pass leaves an
		/// empty view, which ends the loop.
		/// </summary>
		private static Try<ArrayView<byte>> GetRemainingData(PaddedRecord serialized, ArrayView<byte> rawData)
		{
			return rawData.SubView(serialized.Data.Length);
		}

		private static void WriteRecordTypeAndVersion(BufferSerializer serializer, WireContentType contentType, ProtocolVersion protocolVersion)
		{
			serializer.WriteByte((byte)contentType);
			serializer.WriteUInt16((ushort)protocolVersion);
		}

		/// <summary>
		/// When Position has moved past the end of the original array, the records are taken from
		/// the serializer's own view. Otherwise they are the first Position bytes of outRecord.
		/// </summary>
		private static SerializedRecord ConstructResult(IWriteRecordCounter writeRecordCounter, BufferSerializer serializer, int bufferSize, byte[] underlyingData, ulong writeRecordCounterBefore)
		{
			ArrayView<byte> records;
			if (serializer.Position > underlyingData.Length)
			{
				records = serializer.ToArrayView();
			}
			else
			{
				records = ArrayViews.Create(underlyingData, 0, serializer.Position);
			}

			ulong recordsCount = writeRecordCounter.WriteRecordCounter - writeRecordCounterBefore;

			return new SerializedRecord(records, recordsCount);
		}

		private static Try<PaddedRecord> SerializeRecord(PaddedRecord record, Optional<IEncryption> encryption, IWriteRecordCounter writeRecordCounter, BufferSerializer serializer)
		{
			if (encryption.HasValue)
			{
				EncryptRecord(record, encryption.GetValue(), writeRecordCounter, serializer);
			}
			else
			{
				WritePlainRecord(record.Data, serializer);
			}

			return record;
		}

		/// <summary>
		/// A plain record is the header, the slice length and the slice itself. Padding chosen by
		/// AddPadding is not written here.
		/// </summary>
		private static void WritePlainRecord(SerializableData data, BufferSerializer serializer)
		{
			WriteRecordTypeAndVersion(serializer, data.ContentType, data.ProtocolVersion);
			serializer.WriteUInt16(data.Length);
			SerializerWriter.Write(serializer, data.Data);
		}

		/// <summary>
		/// The inner plain text is the message, one content type byte, then PaddingLength zeros. It
		/// is encrypted in place and written under an application data header, followed by the
		/// authentication tag.
		/// </summary>
		private static void EncryptRecord(PaddedRecord record, IEncryption encryption, IRecordSequenceNumber recordSequenceNumber, BufferSerializer serializer)
		{
			int innerPlainTextLength = record.LengthWithPadding + 1;

			ArrayView<byte> innerPlainText = ArrayViews.Create(NakedBufferAllocator<byte>.Default.Allocate(innerPlainTextLength), 0, innerPlainTextLength);
			BufferSerializer innerPlainTextSerializer = new BufferSerializer(innerPlainText);

			SerializerWriter.Write(innerPlainTextSerializer, record.Message);
			innerPlainTextSerializer.WriteByte((byte)record.ContentType);
			innerPlainTextSerializer.WriteZeros(record.PaddingLength);

			encryption.PrepareEncryption(recordSequenceNumber);

			// The length field includes the tag. With LengthWithPadding 100 and a 16-byte tag, the
			// inner plain text is 101 bytes and the length field is 117.
			int cipherTextLength = innerPlainText.Length + (int)encryption.AuthenticationTagLength;

			AdditionalData additionalData = AdditionalDataBuilder.Build(cipherTextLength, WireContentType.ApplicationData, encryption.GetRecordVersion());
			encryption.SetAdditionalData(additionalData);

			encryption.Transform(innerPlainText, innerPlainText);

			WriteRecordTypeAndVersion(serializer, WireContentType.ApplicationData, ProtocolVersion.Tls12);
			serializer.WriteUInt16((ushort)cipherTextLength);
			SerializerWriter.Write(serializer, innerPlainText);

			// The tag goes straight into free space after the cipher text, so that room must exist
			// first. Position is then moved past the tag by hand.
			EnsureCapacityForAuthenticationTag(encryption, serializer);

			ArrayView<byte> freeSpace = SerializerBuffer.GetFreeSpace(serializer);
			ArrayView<byte> authenticationTag = freeSpace.SubView(0, (int)encryption.AuthenticationTagLength);
			encryption.FillAuthenticationTag(new AuthenticationTag(authenticationTag));

			serializer.Position += (int)encryption.AuthenticationTagLength;

			BufferRecycler.Recycle(innerPlainText);
		}

		private static void EnsureCapacityForAuthenticationTag(IEncryption encryption, BufferSerializer serializer)
		{
			if (serializer.Capacity < serializer.Position + (int)encryption.AuthenticationTagLength)
			{
				serializer.MinimumCapacity = serializer.Capacity + (int)encryption.AuthenticationTagLength;
			}
		}

		/// <summary>
		/// Only an empty application data slice gets random padding. Every other slice gets none.
		/// </summary>
		private static Try<PaddedRecord> AddPadding(SerializableData data, RandomBytesGenerator randomBytesGenerator)
		{
			uint paddingLength = data.Data.IsEmpty && data.ContentType == WireContentType.ApplicationData
				? randomBytesGenerator.NextUInt32(maxRandomPaddingLength)
				: 0u;

			return new PaddedRecord(data, (int)paddingLength);
		}

		/// <summary>
		/// Takes at most 16384 bytes from the front. Shorter input, including empty input, becomes
		/// one slice of its full length.
		/// </summary>
		private static Try<SerializableData> PrepareToSerializeSubMessage(ArrayView<byte> originalMessage, WireContentType contentType, ProtocolVersion protocolVersionForRecords)
		{
			int lengthToSerialize = Math.Min(originalMessage.Length, 16384);

			return new SerializableData(contentType, originalMessage.SubView(0, lengthToSerialize), protocolVersionForRecords);
		}
		#endregion

		private static readonly Func<ArrayView<byte>, WireContentType, ProtocolVersion, Try<SerializableData>> prepareToSerializeSubMessageDelegate = PrepareToSerializeSubMessage;
		private static readonly Func<SerializableData, RandomBytesGenerator, Try<PaddedRecord>> addPaddingDelegate = AddPadding;
		private static readonly Func<PaddedRecord, Optional<IEncryption>, IWriteRecordCounter, BufferSerializer, Try<PaddedRecord>> serializeRecordDelegate = SerializeRecord;
		private static readonly Func<PaddedRecord, ArrayView<byte>, Try<ArrayView<byte>>> getRemainingDataDelegate = GetRemainingData;
	}
}
