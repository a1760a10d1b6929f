/*
 * Parses one record from the front of a byte buffer. It reads or reuses the five-byte header,
 * reports how many bytes are missing when the body is incomplete, and decrypts when a decryption
 * is present. It then checks sizes and content rules. Results and errors travel as mmylx values,
 * and wzjox turns any exception into a failure. The read counter advances once per accepted record
 * except those of type qmlmg. The bytes after the record come back as a rest blob for the next
 * call.
 */
using System;

namespace draralor
{
	/// <summary>
	/// RecordDeserializer (TLS CORE).
	/// </summary>
	internal class gdhgk : pfstz
	{
		public const string TlsCipherTextMaxSizeExceeded = "TLS cipher text max size exceeded. The length MUST NOT exceed 2 ^ 14 + 256 bytes.";
		public const string TlsPlainTextMaxSizeExceeded = "TLS plain text max size exceeded. The length MUST NOT exceed 16384 bytes.";
		public const string TlsInnerPlainTextMaxSizeExceeded = "TLS inner plain text max size exceeded. The length MUST NOT exceed  2 ^ 14 + 1  bytes.";
		public const string ClearTextContainsOnlyZerosBytes = "Clear text contains only zero bytes (padding).";
		public const string UnknownRecordContentType = "Unknown record content type.";
		public const string HandshakeAlertProtocolDoesNotAllowEmptyRecord = "Handshake and alert protocols does not allow empty record.";

		/// <summary>
		/// Built in the constructor from a virtual method, so ReadRecord uses any override.
		/// </summary>
		private readonly Func<dzieq<byte>, deqwe<glagu>, idnrr, wjbac, mmylx<DecryptedRecord>> decryptionAndContentAfterRulesVerificationDelegate;
		private readonly osncj readerPool;

		#region Public Methods

		public gdhgk(osncj bigEndianReaderPool)
		{
			if (bigEndianReaderPool == null)
			{
				throw new ArgumentNullException(nameof(bigEndianReaderPool));
			}

			this.decryptionAndContentAfterRulesVerificationDelegate = DecryptionAndContentAfterRulesVerification;
			readerPool = bigEndianReaderPool;
		}

		public mmylx<hutcq> wzjox(dzieq<byte> data, deqwe<emmst> recordHeader, deqwe<glagu> decryption, idnrr readRecordCounter)
		{
			if (readRecordCounter == null)
			{
				throw new ArgumentNullException(nameof(readRecordCounter));
			}

			try
			{
				// An empty buffer yields hutcq.niaff and leaves the counter unchanged.
				return data.hgfpu ? hutcq.niaff : ReadRecord(data, recordHeader, decryption, readRecordCounter);
			}
			catch (Exception ex)
			{
				return hcgfj.nizwm(ex);
			}
		}
		#endregion

		#region Internal Methods

		protected virtual mmylx<DecryptedRecord> DecryptionAndContentAfterRulesVerification(dzieq<byte> record, deqwe<glagu> decryption, idnrr lastRecordCounter, wjbac contentType)
		{
			// Without a decryption, the record passes through as received and is marked
			// unencrypted.
			if (!decryption.xtkrj)
			{
				return new DecryptedRecord(record, contentType, false);
			}

			return DecryptRecord(record, decryption.rfcmq(), lastRecordCounter, contentType);
		}

		protected virtual mmylx<DecryptedRecord> DecryptRecord(dzieq<byte> record, glagu decryption, idnrr lastRecordCounter, wjbac contentType)
		{
			// A two-byte feeei record and any qmlmg record skip decryption even when a decryption
			// is set.
			if (contentType == wjbac.feeei && record.pgxxk == 2)
			{
				return new DecryptedRecord(record, contentType, false);
			}

			if (contentType == wjbac.qmlmg)
			{
				return new DecryptedRecord(record, contentType, false);
			}

			// The additional data is rebuilt from the wire content type, fwocq.dhuti and the
			// received length.
			decryption.Attach(new emmst(contentType, fwocq.dhuti, (ushort)record.pgxxk).ToAdditionalData());

			// The tag is the last (int)decryption.State bytes of the record; everything before it
			// is cipher text. Decryption writes into a new buffer so the caller's input bytes stay
			// unchanged.
			dzieq<byte> plainText;

			try
			{
				// If the record is shorter than the tag, this size is negative. The resulting
				// exception is reported as a bad record MAC, like any decryption failure.
				plainText = new byte[record.pgxxk - (int)decryption.State];
				decryption.Process(record, plainText);
			}
			catch (Exception ex)
			{
				return hcgfj.BadRecordMac(ex);
			}

			// The limit 16385 allows 16384 content bytes plus the content type byte.
			if (plainText.pgxxk > 16385)
			{
				return hcgfj.RecordOverflow("RecordDeserializer/DecryptRecord - " + TlsInnerPlainTextMaxSizeExceeded);
			}

			// Trailing zeros are padding, and the last nonzero byte is the inner content type. For
			// plain text m1 m2 T 0 0, the scan stops at index 2, the content type is T and the
			// message is m1 m2.
			int recordToDeserializeStartIdx = plainText.pgxxk - 1;

			while (recordToDeserializeStartIdx >= 0 && plainText[recordToDeserializeStartIdx] == 0)
			{
				recordToDeserializeStartIdx--;
			}

			if (recordToDeserializeStartIdx < 0)
			{
				return hcgfj.rghvx("RecordDeserializer/DecryptRecord - " + ClearTextContainsOnlyZerosBytes);
			}

			dzieq<byte> decryptedRecordTrimmed = plainText.vwwze(0, recordToDeserializeStartIdx + 1);

			wjbac innerContentType = (wjbac)decryptedRecordTrimmed[decryptedRecordTrimmed.pgxxk - 1];
			mmylx<zhqce> tryCheckContentTypeValidity = CheckContentType(innerContentType);
			if (tryCheckContentTypeValidity.nzijp)
			{
				return tryCheckContentTypeValidity.iausw;
			}

			dzieq<byte> decryptedRecordAsArrayView = decryptedRecordTrimmed.vwwze(0, decryptedRecordTrimmed.pgxxk - 1);

			return new DecryptedRecord(decryptedRecordAsArrayView, innerContentType, true);
		}

		protected virtual mmylx<zhqce> CheckMaxCipherTextLength(ushort recordToDeserializeLength)
		{
			if (!emmst.IsCipherTextLengthOk(recordToDeserializeLength))
			{
				return hcgfj.RecordOverflow("RecordDeserializer/CheckMaxCipherTextLength - " + TlsCipherTextMaxSizeExceeded);
			}

			return zhqce.lpeqd;
		}

		/// <summary>
		/// Only these four types are accepted, both in the outer header and inside decrypted
		/// records.
		/// </summary>
		protected virtual mmylx<zhqce> CheckContentType(wjbac contentType)
		{
			if (contentType == wjbac.qmlmg || contentType == wjbac.feeei || contentType == wjbac.kppcl || contentType == wjbac.ucqsb)
			{
				return zhqce.lpeqd;
			}

			return hcgfj.rghvx("RecordDeserializer/CheckContentType - " + UnknownRecordContentType);
		}

		#endregion

		#region Private Methods

		private mmylx<hutcq> ReadRecord(dzieq<byte> data, deqwe<emmst> recordHeader, deqwe<glagu> decryption, idnrr readRecordCounter)
		{
			// With fewer than five bytes nothing is parsed. Status qhiti returns all the data as
			// the rest so it can be kept until more bytes arrive.
			if (data.pgxxk < 5)
			{
				// too small to parse record header
				return new hutcq(
					drsad.qhiti,
					dzieq<byte>.pklaw,
					dzieq<byte>.pklaw,
					data,
					default(wjbac),
					null,
					deqwe<emmst>.pmvke,
					0);
			}

			emmst fetchedHeader;
			// When gdtyz is set, the header is read from the data and its type and length are
			// checked. Otherwise the header in recordHeader is used without those checks. In both
			// cases the data must begin with the five header bytes, because they are skipped next.
			if (recordHeader.gdtyz)
			{
				wjbac contentTypeRaw;
				fwocq protocolVersion;
				ushort recordToDeserializeLength;

				using (hywmj dataReader = readerPool.zgjxp(data))
				{
					contentTypeRaw = (wjbac)dataReader.kpspf();

					mmylx<zhqce> tryCheckContentType = CheckContentType(contentTypeRaw);
					if (tryCheckContentType.nzijp)
					{
						return tryCheckContentType.iausw;
					}

					protocolVersion = (fwocq)dataReader.wiroe();
					recordToDeserializeLength = dataReader.wiroe();
				}

				mmylx<zhqce> tryCheckMaxCipherTextLength = CheckMaxCipherTextLength(recordToDeserializeLength);
				if (tryCheckMaxCipherTextLength.nzijp)
				{
					return tryCheckMaxCipherTextLength.iausw;
				}

				fetchedHeader = new emmst(contentTypeRaw, protocolVersion, recordToDeserializeLength);
			}
			else
			{
				fetchedHeader = recordHeader.rfcmq();
			}

			dzieq<byte> recordAfterHeaderView = data.dxmwr(5);

			// Status jqyzh returns the parsed header, which the caller can pass back in, and the
			// missing byte count. With OuterLength 100 and 60 body bytes, 40 more are needed.
			if (recordAfterHeaderView.pgxxk < fetchedHeader.OuterLength)
			{
				int moreBytesNeededToParseWholeRecord = fetchedHeader.OuterLength - recordAfterHeaderView.pgxxk;

				return new hutcq(
					drsad.jqyzh,
					dzieq<byte>.pklaw,
					dzieq<byte>.pklaw,
					data,
					fetchedHeader.ContentType,
					null,
					fetchedHeader,
					moreBytesNeededToParseWholeRecord);
			}

			dzieq<byte> theRestBlobAfterThisRecord = recordAfterHeaderView.dxmwr(fetchedHeader.OuterLength);

			// Decrypt, check the plain text size, apply the empty-record rule, then build the
			// result. A failure at any step skips the later ones.
			mmylx<hutcq> tryRecord = rlphg.Bind(
				rlphg.lzsxw(
					rlphg.lzsxw(
						decryptionAndContentAfterRulesVerificationDelegate.Invoke(
							recordAfterHeaderView.vwwze(0, fetchedHeader.OuterLength),
							decryption,
							readRecordCounter,
							fetchedHeader.ContentType),
						checkMaxPlainTextSizeDelegate),
					checkContentTypeAndContentRulesDelegate),
				createRecordInfoDelegate,
				fetchedHeader,
				theRestBlobAfterThisRecord,
				data);

			// A failed or incomplete record leaves the counter unchanged, so a retry sees the same
			// value.
			if (tryRecord.qmtpb && tryRecord.otyfh.dtqqu != wjbac.qmlmg)
			{
				readRecordCounter.pkuxi();
			}

			// A failure carries the bytes after the failing record when there are any.
			if (tryRecord.nzijp && !theRestBlobAfterThisRecord.hgfpu)
			{
				tryRecord = tryRecord.iausw.WithCustomData(theRestBlobAfterThisRecord);
			}

			return tryRecord;
		}

		/// <summary>
		/// Status bpqja marks a complete record.
		/// </summary>
		private static mmylx<hutcq> CreateRecordInfo(DecryptedRecord record, emmst header, dzieq<byte> restBlob, dzieq<byte> data)
		{
			// The raw span is the header and the whole record as received, so for encrypted records
			// it ends where the rest blob starts.
			return new hutcq(drsad.bpqja, data.vwwze(0, 5 + header.OuterLength),
				record.Message, restBlob, record.WireContentType, record.WasContentEncrypted, header, 0);
		}

		private static mmylx<DecryptedRecord> CheckContentTypeAndContentRules(DecryptedRecord arg)
		{
			// Empty records are refused for kppcl and feeei. Other types may be empty.
			if (arg.Message.hgfpu && (arg.WireContentType == wjbac.kppcl || arg.WireContentType == wjbac.feeei))
			{
				return hcgfj.rghvx("RecordDeserializer/checkContentTypeAndContentRules - " + HandshakeAlertProtocolDoesNotAllowEmptyRecord);
			}

			return arg;
		}

		private static mmylx<DecryptedRecord> CheckMaxPlainTextSize(DecryptedRecord arg)
		{
			// Measured after the content type byte and padding have been removed.
			if (arg.Message.pgxxk > 16384)
			{
				return hcgfj.RecordOverflow("RecordDeserializer/checkMaxPlainTextSize - " + TlsPlainTextMaxSizeExceeded);
			}

			return arg;
		}

		private static readonly Func<DecryptedRecord, mmylx<DecryptedRecord>> checkMaxPlainTextSizeDelegate = CheckMaxPlainTextSize;
		private static readonly Func<DecryptedRecord, mmylx<DecryptedRecord>> checkContentTypeAndContentRulesDelegate = CheckContentTypeAndContentRules;
		private static readonly Func<DecryptedRecord, emmst, dzieq<byte>, dzieq<byte>, mmylx<hutcq>> createRecordInfoDelegate = CreateRecordInfo;

		#endregion

		/// <summary>
		/// After decryption, WireContentType is the inner content type, not the one from the
		/// header.
		/// </summary>
		protected struct DecryptedRecord
		{
			public DecryptedRecord(dzieq<byte> arrayView, wjbac contentType, bool wasContentEncrypted)
			{
				Message = arrayView;
				WireContentType = contentType;
				WasContentEncrypted = wasContentEncrypted;
			}

			public dzieq<byte> Message { get; }
			public wjbac WireContentType { get; }
			public bool WasContentEncrypted { get; }
		}
	}
}
