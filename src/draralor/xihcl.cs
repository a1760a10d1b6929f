namespace draralor
{
	/// <summary>
	/// The server waiting for the client's Certificate (bgtxa.vwung), the twin of TlsSharp's
	/// ServerWaitForCertificateState (RFC 8446 4.4.2): the request context must be empty, and the
	/// list may be empty only when the settings do not require a client certificate; an empty
	/// list skips CertificateVerify (no key to prove), so Finished is awaited next (nlsjb),
	/// otherwise CertificateVerify (cdvjy, ikrfm). The message enters the transcript first, so the
	/// CertificateVerify hash covers it.
	/// </summary>
	internal class xihcl : qgtic
	{
		private const string EmptyCertificateRequestContextError = "CertificateMessage.CertificateRequestContext should be empty.";

		private const string ClientCertificateRequiredButNotPresentError = "Client certificate is required, but Certificate.CertificateList is empty.";

		public xihcl(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState)
			: base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.vwung)
		{
		}

		protected override mmylx<mptrx> bhtgc(iwhee message)
		{
			return from recorded in this.yoxkl(message)
				   from content in ValidateMessageFormat(message)
				   select new mptrx(sdavh.bveum(this, content.hzvfx.pgxxk == 0 ? bgtxa.nlsjb : bgtxa.cdvjy, yuyxq));
		}

		private mmylx<iwhee> ValidateMessageFormat(iwhee content)
		{
			if (!content.lymad.hgfpu)
			{
				return hcgfj.FromAlert("xihcl/validateMessageFormat - " + EmptyCertificateRequestContextError, jlldc.gbkxe);
			}
			bool required = this.bhihc<ohxfb>().odmne(settings => settings.kppya(), () => false);
			if (content.hzvfx.pgxxk == 0 && required)
			{
				// 116 certificate_required (RFC 8446 6.2).
				return hcgfj.FromAlert("xihcl/validateMessageFormat - " + ClientCertificateRequiredButNotPresentError, jlldc.bgyba);
			}
			return content;
		}
	}
}
