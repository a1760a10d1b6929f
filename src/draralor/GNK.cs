/*
 * Holds the parts of PKCS content structures (a content info, an encrypted content info, and a
 * name built from sets of type and value attributes) and lets them be filled and written through
 * the yxqtu interface. When reading, rxaer is called with a field index and returns a fresh child
 * object for the caller to fill, so each case also stores that child in its owning field. bzrvn
 * then checks that required fields are present, and tofpd hands the fields, in order, to a gxcsx
 * writer through bfwbq. RawContentWrapper only supports writing, passing stored content through
 * unchanged.
 */
using System;
using System.Linq;
using Rebex;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace draralor
{
	/// <summary>
	/// A content type plus optional content; content stays null when the data is detached or when
	/// no index 65536 was read.
	/// </summary>
	class ContentInfoData : yxqtu
	{
		pcuik contentType;
		udvdf content;
		public ContentInfoData() {}
		public ContentInfoData(Rebex.Security.Cryptography.Pkcs.ContentInfo contentInfo, bool detached)
		{
			// A null contentInfo yields only the fixed default type and no content, whatever
			// detached says.
			if (contentInfo == null)
			{
				contentType = new pcuik("1.2.840.113549.1.7.1");
			}
			else
			{
				contentType = new pcuik(contentInfo.ContentType);
				// With detached set the type is kept but content stays null, so tofpd later writes
				// the type alone.
				if (detached == false)
					content = contentInfo.gimyi();
			}
		}
		public pcuik ContentType							{ get { return contentType; } }
		public udvdf GetContent()							{ return content; }
		public void SetContent(udvdf value)					{ this.content = value; }
		/// <summary>
		/// The type object is shared with the copy, while content is copied through gxvqg only when
		/// present.
		/// </summary>
		public ContentInfoData Clone()
		{
			ContentInfoData copy = new ContentInfoData();
			copy.contentType = contentType;
			if (content != null)
				copy.content = content.gxvqg();
			return copy;
		}
		void yxqtu.qprjn(qliey p0, bool p1, int p2)			{ mmqvf.sbzcg(qliey.xhsvy, p0, p1); }
		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
		{
			// Index 0 creates and returns the type, index 65536 creates content and returns a
			// yidjr around it, and any other index returns null.
			switch (p2)
			{
				case 0 : { contentType = new pcuik(); return contentType; }
				case 65536 : { content = new udvdf(); return new yidjr(content, 0); }
			}
			return null;
		}
		void yxqtu.dgiwg(byte[] p0, int p1, int p2)			{}
		/// <summary>
		/// Only the type is required; missing content passes this check.
		/// </summary>
		void yxqtu.bzrvn()									{ if (contentType == null) throw new System.Security.Cryptography.CryptographicException("Content info does not contain a type."); }
		void yxqtu.tofpd(gxcsx p0)
		{
			// Content is written only when present, so a detached instance emits just its type.
			if (content == null)
				p0.bfwbq(contentType);
			else
				p0.bfwbq(contentType, new yidjr(content, 0));
		}
	}
	/// <summary>
	/// Every reading or checking member throws NotSupportedException; only tofpd works, giving the
	/// stored content straight to the writer.
	/// </summary>
	class RawContentWrapper : yxqtu
	{
		readonly udvdf content;
		public RawContentWrapper(udvdf content) { this.content = content; }
		void yxqtu.qprjn(qliey p0, bool p1, int p2)			{ throw new System.NotSupportedException(); }
		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)		{ throw new System.NotSupportedException(); }
		void yxqtu.dgiwg(byte[] p0, int p1, int p2)			{ throw new System.NotSupportedException(); }
		void yxqtu.bzrvn()									{ throw new System.NotSupportedException(); }
		void yxqtu.tofpd(gxcsx p0)							{ p0.bfwbq(content); }
	}
	class EncryptedContentInfoData : yxqtu
	{
		pcuik contentType;
		AlgorithmIdentifier encryptionAlgorithm;
		udvdf encryptedContent;
		public EncryptedContentInfoData() {}
		/// <summary>
		/// Unlike the ContentInfoData constructor there is no null branch, since the type is read
		/// from contentInfo directly.
		/// </summary>
		public EncryptedContentInfoData(Rebex.Security.Cryptography.Pkcs.ContentInfo contentInfo, AlgorithmIdentifier encryptionAlgorithm)
		{
			contentType = new pcuik(contentInfo.ContentType);
			encryptedContent = contentInfo.gimyi();
			this.encryptionAlgorithm = encryptionAlgorithm;
		}
		/// <summary>
		/// Type and algorithm objects are shared with the copy; encrypted content is copied through
		/// gxvqg.
		/// </summary>
		public EncryptedContentInfoData Clone()
		{
			EncryptedContentInfoData copy = new EncryptedContentInfoData();
			copy.contentType = contentType;
			copy.encryptionAlgorithm = encryptionAlgorithm;
			copy.encryptedContent = encryptedContent.gxvqg();
			return copy;
		}
		public pcuik ContentType						{ get { return contentType; } }
		public AlgorithmIdentifier EncryptionAlgorithm	{ get { return encryptionAlgorithm; } }
		internal udvdf GetEncryptedContent()			{ return encryptedContent; }
		void yxqtu.qprjn(qliey p0, bool p1, int p2)		{ mmqvf.sbzcg(qliey.xhsvy, p0, p1); }
		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
		{
			switch (p2)
			{
				case 0 : { contentType = new pcuik();							return contentType; }
				case 1 : { encryptionAlgorithm = new AlgorithmIdentifier();		return encryptionAlgorithm; }
				// Reading wraps the content in rjvwe with qliey.vyujs, while tofpd writes it
				// through RawContentWrapper with qliey.xhsvy.
				case 65536 : { encryptedContent = new udvdf(); return new rjvwe(encryptedContent, 0, qliey.vyujs); }
			}
			return null;
		}
		void yxqtu.dgiwg(byte[] p0, int p1, int p2)		{}
		/// <summary>
		/// Type and algorithm are both required; encrypted content may be absent.
		/// </summary>
		void yxqtu.bzrvn()
		{
			if (contentType == null) throw new System.Security.Cryptography.CryptographicException("Content info does not contain a type.");
			if (encryptionAlgorithm == null) throw new System.Security.Cryptography.CryptographicException("Content info does not contain an encryption algorithm.");
		}
		void yxqtu.tofpd(gxcsx p0)
		{
			if (encryptedContent == null)
				p0.bfwbq(contentType, encryptionAlgorithm);
			else
				p0.bfwbq(contentType, encryptionAlgorithm, new rjvwe(new RawContentWrapper(encryptedContent), 0, qliey.xhsvy));
		}
		/// <summary>
		/// Needs encryptionAlgorithm set by the constructor or by reading index 1, since it is used
		/// here without a check.
		/// </summary>
		internal SymmetricKeyAlgorithm CreateSymmetricAlgorithm()	{ return encryptionAlgorithm.bsloj(); }
	}
	/// <summary>
	/// Each read child is a new RelativeDistinguishedNameSet appended to plotf and returned for
	/// filling, so item order follows read order.
	/// </summary>
	class RdnSequence : CryptographicCollection<RelativeDistinguishedNameSet>, yxqtu
	{
		internal RdnSequence() : base(qliey.xhsvy) {}
		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)		{ RelativeDistinguishedNameSet item = new RelativeDistinguishedNameSet(); plotf.Add(item); return item; }
	}
	class RelativeDistinguishedNameSet : CryptographicCollection<AttributeTypeAndValueData>, yxqtu
	{
		internal RelativeDistinguishedNameSet() : base(qliey.qqncg) {}
		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)		{ AttributeTypeAndValueData item = new AttributeTypeAndValueData(); plotf.Add(item); return item; }
	}
	/// <summary>
	/// Reading fills the existing type and value objects in place rather than replacing them, which
	/// lets both fields stay readonly.
	/// </summary>
	class AttributeTypeAndValueData : yxqtu
	{
		readonly pcuik type;
		readonly qraoa value;
		public AttributeTypeAndValueData() { type = new pcuik(); value = new qraoa(); }
		/// <summary>
		/// The value is produced by passing the given object to gxcsx.jbwia and wrapping the result
		/// in qraoa.
		/// </summary>
		public AttributeTypeAndValueData(ObjectIdentifier oid, yxqtu value) { type = new pcuik(oid); this.value = new qraoa(gxcsx.jbwia(value)); }
		public ObjectIdentifier Oid						{ get { return type.malhf; } }
		public byte[] RawValue							{ get { return value.nyaba; } }
		void yxqtu.qprjn(qliey p0, bool p1, int p2)		{ mmqvf.sbzcg(qliey.xhsvy, p0, p1); }
		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
		{
			switch (p2)
			{
				case 0 : return type;
				case 1 : return value;
			}
			return null;
		}
		void yxqtu.dgiwg(byte[] p0, int p1, int p2)		{}
		void yxqtu.bzrvn()									{}
		void yxqtu.tofpd(gxcsx p0)							{ p0.bfwbq(type, value); }
	}
}
