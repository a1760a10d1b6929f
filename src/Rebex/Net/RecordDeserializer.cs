using System;

namespace Rebex.Net
{
	/// <summary>
	/// RecordDeserializer (TLS CORE).
	/// </summary>
	internal class RecordDeserializer : IRecordDeserializer
	{
		public const string TlsCipherTextMaxSizeExceeded = "TLS cipher text max size exceeded. The length MUST NOT exceed 2 ^ 14 + 256 bytes.";
		public const string TlsPlainTextMaxSizeExceeded = "TLS plain text max size exceeded. The length MUST NOT exceed 16384 bytes.";
		public const string TlsInnerPlainTextMaxSizeExceeded = "TLS inner plain text max size exceeded. The length MUST NOT exceed  2 ^ 14 + 1  bytes.";
		public const string ClearTextContainsOnlyZerosBytes = "Clear text contains only zero bytes (padding).";
		public const string UnknownRecordContentType = "Unknown record content type.";
		public const string HandshakeAlertProtocolDoesNotAllowEmptyRecord = "Handshake and alert protocols does not allow empty record.";

		private readonly Func<ArrayView<byte>, Optional<IDecryption>, IReadRecordCounter, WireContentType, Try<DecryptedRecord>> decryptionAndContentAfterRulesVerificationDelegate;
		private readonly BigEndianReaderPool readerPool;

		#region Public Methods

		public RecordDeserializer(BigEndianReaderPool bigEndianReaderPool)
		{
			if (bigEndianReaderPool == null)
			{
				throw new ArgumentNullException(nameof(bigEndianReaderPool));
			}

			this.decryptionAndContentAfterRulesVerificationDelegate = DecryptionAndContentAfterRulesVerification;
			readerPool = bigEndianReaderPool;
		}

		/// <summary>
		/// Parses at most one record from the front of data. Empty input yields the default info;
		/// any unexpected exception is returned as an internal-error failure instead of being
		/// thrown.
		/// </summary>
		public Try<RecordInfo> TryReadRecord(ArrayView<byte> data, Optional<WireRecordHeader> recordHeader, Optional<IDecryption> decryption, IReadRecordCounter readRecordCounter)
		{
			if (readRecordCounter == null)
			{
				throw new ArgumentNullException(nameof(readRecordCounter));
			}

			try
			{
				return data.IsEmpty ? RecordInfo.@default : ReadRecord(data, recordHeader, decryption, readRecordCounter);
			}
			catch (Exception ex)
			{
				return TlsFailure.InternalError(ex);
			}
		}
		#endregion

		#region Internal Methods

		protected virtual Try<DecryptedRecord> DecryptionAndContentAfterRulesVerification(ArrayView<byte> record, Optional<IDecryption> decryption, IReadRecordCounter lastRecordCounter, WireContentType contentType)
		{
			if (!decryption.HasValue)
			{
				return new DecryptedRecord(record, contentType, false);
			}

			return DecryptRecord(record, decryption.GetValue(), lastRecordCounter, contentType);
		}

		protected virtual Try<DecryptedRecord> DecryptRecord(ArrayView<byte> record, IDecryption decryption, IReadRecordCounter lastRecordCounter, WireContentType contentType)
		{
			// A two-byte alert is passed through without decryption, since an encrypted record
			// always carries an authentication tag and at least a content type byte.
			if (contentType == WireContentType.Alert && record.Length == 2)
			{
				return new DecryptedRecord(record, contentType, false);
			}

			// Change-cipher-spec records are never decrypted and are returned as received.
			if (contentType == WireContentType.ChangeCipherSpec)
			{
				return new DecryptedRecord(record, contentType, false);
			}

			// The additional data is built from the outer record length, tag included, so it must
			// match the length field written by the sender.
			AdditionalData additionalData = AdditionalDataBuilder.Build(record.Length, contentType, decryption.GetRecordVersion());
			decryption.SetAdditionalData(additionalData);

			// The tag is the last AuthenticationTagLength bytes of the record; everything before
			// it is cipher text.
			AuthenticationTag authenticationTag = new AuthenticationTag(record.SubView(record.Length - (int)decryption.AuthenticationTagLength), decryption.AuthenticationTagLength);
			decryption.SetAuthenticationTag(authenticationTag);
			decryption.SetRecordCounter(lastRecordCounter);

			ArrayView<byte> cipherText = record.SubView(0, record.Length - (int)decryption.AuthenticationTagLength);
			// Decryption runs in place on a duplicate so the caller's input bytes stay unchanged.
			ArrayView<byte> plainText = cipherText.Duplicate();

			try
			{
				decryption.Transform(plainText, plainText);
			}
			catch (Exception ex)
			{
				// Any decryption failure, including a tag mismatch, is reported only as a bad
				// record MAC, without further detail.
				TeaTime.DoNothing(ex);

				return TlsFailure.BadRecordMac(ex);
			}

			// The inner plain text may hold 16384 content bytes plus one content type byte, so
			// 16385 is the limit.
			if (plainText.Length > 16385)
			{
				return TlsFailure.RecordOverflow("RecordDeserializer/DecryptRecord - " + TlsInnerPlainTextMaxSizeExceeded);
			}

			// Trailing zeros are padding; scanning backwards finds the last non-zero byte, which
			// is the real content type.
			int recordToDeserializeStartIdx = plainText.Length - 1;

			while (recordToDeserializeStartIdx >= 0 && plainText[recordToDeserializeStartIdx] == 0)
			{
				recordToDeserializeStartIdx--;
			}

			// A plain text made only of zeros has no content type byte and is rejected.
			if (recordToDeserializeStartIdx < 0)
			{
				return TlsFailure.UnexpectedMessage("RecordDeserializer/DecryptRecord - " + ClearTextContainsOnlyZerosBytes);
			}

			ArrayView<byte> decryptedRecordTrimmed = plainText.SubView(0, recordToDeserializeStartIdx + 1);

			WireContentType innerContentType = (WireContentType)decryptedRecordTrimmed[decryptedRecordTrimmed.Length - 1];
			Try<Unit> tryCheckContentTypeValidity = CheckContentType(innerContentType);
			if (tryCheckContentTypeValidity.IsError)
			{
				return tryCheckContentTypeValidity.Error;
			}

			// Drops the content type byte; the rest is the message, which may be empty.
			ArrayView<byte> decryptedRecordAsArrayView = decryptedRecordTrimmed.SubView(0, decryptedRecordTrimmed.Length - 1);

			return new DecryptedRecord(decryptedRecordAsArrayView, innerContentType, true);
		}

		protected virtual Try<Unit> CheckMaxCipherTextLength(ushort recordToDeserializeLength)
		{
			if (!WireRecordHeader.IsCipherTextLengthOk(recordToDeserializeLength))
			{
				return TlsFailure.RecordOverflow("RecordDeserializer/CheckMaxCipherTextLength - " + TlsCipherTextMaxSizeExceeded);
			}

			return Unit.Instance;
		}

		protected virtual Try<Unit> CheckContentType(WireContentType contentType)
		{
			if (RecordHelper.IsKnownContentType(contentType))
			{
				return Unit.Instance;
			}

			return TlsFailure.UnexpectedMessage("RecordDeserializer/CheckContentType - " + UnknownRecordContentType);
		}

		#endregion

		#region Private Methods

		private Try<RecordInfo> ReadRecord(ArrayView<byte> data, Optional<WireRecordHeader> recordHeader, Optional<IDecryption> decryption, IReadRecordCounter readRecordCounter)
		{
			// The header is always 5 bytes: type (1), version (2), length (2). With fewer bytes,
			// all data is returned as unconsumed and nothing more is needed yet.
			if (data.Length < 5)
			{
				// too small to parse record header
				return new RecordInfo(
					RecordReadStatus.Incomplete,
					ArrayView<byte>.@default,
					ArrayView<byte>.@default,
					data,
					default(WireContentType),
					null,
					Optional<WireRecordHeader>.None,
					0);
			}

			WireRecordHeader fetchedHeader;
			// A header passed in from an earlier incomplete read is reused rather than parsed
			// again, so its type and length checks are not repeated.
			if (recordHeader.IsNone)
			{
				WireContentType contentTypeRaw;
				ProtocolVersion protocolVersion;
				ushort recordToDeserializeLength;

				using (BigEndianReader dataReader = readerPool.Rent(data))
				{
					contentTypeRaw = (WireContentType)dataReader.ReadByte();

					Try<Unit> tryCheckContentType = CheckContentType(contentTypeRaw);
					if (tryCheckContentType.IsError)
					{
						return tryCheckContentType.Error;
					}

					protocolVersion = (ProtocolVersion)dataReader.ReadUInt16();
					recordToDeserializeLength = dataReader.ReadUInt16();
				}

				Try<Unit> tryCheckMaxCipherTextLength = CheckMaxCipherTextLength(recordToDeserializeLength);
				if (tryCheckMaxCipherTextLength.IsError)
				{
					return tryCheckMaxCipherTextLength.Error;
				}

				fetchedHeader = new WireRecordHeader(contentTypeRaw, protocolVersion, recordToDeserializeLength);
			}
			else
			{
				fetchedHeader = recordHeader.GetValue();
			}

			ArrayView<byte> recordAfterHeaderView = data.SubView(5);

			// Example: OuterLength 100 with 60 bytes after the header reports 40 more bytes
			// needed.
			if (recordAfterHeaderView.Length < fetchedHeader.OuterLength)
			{
				int moreBytesNeededToParseWholeRecord = fetchedHeader.OuterLength - recordAfterHeaderView.Length;

				return new RecordInfo(
					RecordReadStatus.Incomplete,
					ArrayView<byte>.@default,
					ArrayView<byte>.@default,
					data,
					fetchedHeader.ContentType,
					null,
					fetchedHeader,
					moreBytesNeededToParseWholeRecord);
			}

			ArrayView<byte> theRestBlobAfterThisRecord = recordAfterHeaderView.SubView(fetchedHeader.OuterLength);

			// Order: decrypt, check plain text size, check empty handshake and alert records, then
			// build the result.
			Try<RecordInfo> tryRecord = TryChain.ThenWithArguments(
				TryChain.Then(
					TryChain.Then(
						decryptionAndContentAfterRulesVerificationDelegate.Invoke(
							recordAfterHeaderView.SubView(0, fetchedHeader.OuterLength),
							decryption,
							readRecordCounter,
							fetchedHeader.ContentType),
						checkMaxPlainTextSizeDelegate),
					checkContentTypeAndContentRulesDelegate),
				createRecordInfoDelegate,
				fetchedHeader,
				theRestBlobAfterThisRecord,
				data);

			// Change-cipher-spec records do not advance the read counter, so the sequence number
			// used for the next decryption is unchanged.
			if (tryRecord.IsOk && tryRecord.Value.ContentType != WireContentType.ChangeCipherSpec)
			{
				readRecordCounter.IncrementReadRecordCounter();
			}

			// On failure, the bytes after this record are attached to the error so the caller can
			// still see them.
			if (tryRecord.IsError && !theRestBlobAfterThisRecord.IsEmpty)
			{
				tryRecord = tryRecord.Error.WithState(theRestBlobAfterThisRecord);
			}

			return tryRecord;
		}

		private static Try<RecordInfo> CreateRecordInfo(DecryptedRecord record, WireRecordHeader header, ArrayView<byte> restBlob, ArrayView<byte> data)
		{
			// The raw span length is computed from the message length, so for encrypted records it
			// may differ from the bytes actually consumed.
			return new RecordInfo(RecordReadStatus.Complete, data.SubView(0, 5 + record.Message.Length),
				record.Message, restBlob, record.WireContentType, record.WasContentEncrypted, header, 0);
		}

		private static Try<DecryptedRecord> CheckContentTypeAndContentRules(DecryptedRecord arg)
		{
			// Only application data and change-cipher-spec may arrive with an empty message.
			if (arg.Message.IsEmpty && (arg.WireContentType == WireContentType.Handshake || arg.WireContentType == WireContentType.Alert))
			{
				return TlsFailure.UnexpectedMessage("RecordDeserializer/checkContentTypeAndContentRules - " + HandshakeAlertProtocolDoesNotAllowEmptyRecord);
			}

			return arg;
		}

		private static Try<DecryptedRecord> CheckMaxPlainTextSize(DecryptedRecord arg)
		{
			if (arg.Message.Length > 16384)
			{
				return TlsFailure.RecordOverflow("RecordDeserializer/checkMaxPlainTextSize - " + TlsPlainTextMaxSizeExceeded);
			}

			return arg;
		}

		private static readonly Func<DecryptedRecord, Try<DecryptedRecord>> checkMaxPlainTextSizeDelegate = CheckMaxPlainTextSize;
		private static readonly Func<DecryptedRecord, Try<DecryptedRecord>> checkContentTypeAndContentRulesDelegate = CheckContentTypeAndContentRules;
		private static readonly Func<DecryptedRecord, WireRecordHeader, ArrayView<byte>, ArrayView<byte>, Try<RecordInfo>> createRecordInfoDelegate = CreateRecordInfo;

		#endregion

		/// <summary>
		/// Result of the decryption step: the message view, its effective content type, and whether
		/// it came from an encrypted record.
		/// </summary>
		protected struct DecryptedRecord
		{
			public DecryptedRecord(ArrayView<byte> arrayView, WireContentType contentType, bool wasContentEncrypted)
			{
				Message = arrayView;
				WireContentType = contentType;
				WasContentEncrypted = wasContentEncrypted;
			}

			public ArrayView<byte> Message { get; }
			public WireContentType WireContentType { get; }
			public bool WasContentEncrypted { get; }
		}
	}
}
