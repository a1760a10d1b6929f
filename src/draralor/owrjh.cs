using System.Linq;

namespace draralor
{
	/// <summary>
	/// The server state after its flight is sent (bgtxa.xltah), the twin of TlsSharp's
	/// ServerWaitFlight2State: when the flight (the transition that led here) carried a
	/// CertificateRequest, the client's Certificate is awaited next (vwung, xihcl), otherwise its
	/// Finished (nlsjb, akysg).
	/// </summary>
	internal class owrjh : qgtic
	{
		public owrjh(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState)
			: base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.xltah)
		{
		}

		protected override mmylx<mptrx> aqgsk(ohypl input)
		{
			return from result in base.aqgsk(input)
				   let certificateRequested = input.tmcpu.odmne(
					   transition => transition.xerdv.Any(sent => sent.xjckx.wqnfw.oaakm == wiesh.CertificateRequest),
					   () => false)
				   select new mptrx(sdavh.bveum(this, certificateRequested ? bgtxa.vwung : bgtxa.nlsjb, yuyxq), result.xerdv);
		}
	}
}
