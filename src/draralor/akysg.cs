/*
 * Handles the client Finished record during a TLS handshake. rlhjt advances the key schedule,
 * verifies the Finished verify data, passes the record to yoxkl, folds the Finished into the key
 * schedule, records the peer certificate chain, and finally moves to the bgtxa.fsyso state. The
 * steps run in a fixed order, chained through rlphg.gfcao (whose combiner lambdas pair each
 * earlier result with the next) and through rlphg.dcwxw, which maps the last pair.
 * AdvanceKeySchedule and ApplyFinishedToKeySchedule share the jgzll field, so the second step
 * reads the value the first one stored.
 */
using System;

namespace draralor
{
	/// <summary>
	/// Represents the handshake state that waits for the client Finished message and verifies it.
	/// </summary>
	internal class akysg : qgtic
	{
		/// <summary>
		/// Appended to the failure text in CheckClientFinished when the verify data does not match.
		/// </summary>
		public const string esnbm = "Bad client FinishedMessage.VerifyData.";
		private readonly jotrq m_verifyFinishedDataService;
		private readonly udqbj m_keyScheduleService;
		/// <summary>
		/// Receives the peer certificate chain in UpdatePeerCertificateChain.
		/// </summary>
		private readonly wopvz m_connectionInfo;

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="akysg"/> class.
		/// </summary>
		/// <param name="handshakeConnectionStateFactory">Connection state factory.</param>
		/// <param name="messageSerializer">TLS messages serializer.</param>
		/// <param name="serverVerifyFinishedDataService">Client's finish message verify data service.</param>
		/// <param name="previousState">A handshake state that represents the client before it has transitioned to the current state.</param>
		/// <param name="keyScheduleService">A key schedule service.</param>
		/// <param name="tlsConnectionInfo">Information about the TLS connection.</param>
		public akysg(
			cnmoq handshakeConnectionStateFactory,
			lyixp messageSerializer,
			qgtic previousState,
			jotrq serverVerifyFinishedDataService,
			udqbj keyScheduleService,
			wopvz tlsConnectionInfo)
			: base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.muknk)
		{
			// The base constructor receives the factory, serializer and previous state, so only
			// the three services kept by this class are null-checked here.
			if (serverVerifyFinishedDataService is null)
			{
				throw new ArgumentNullException(nameof(serverVerifyFinishedDataService));
			}
			if (keyScheduleService is null)
			{
				throw new ArgumentNullException(nameof(keyScheduleService));
			}
			if (tlsConnectionInfo is null)
			{
				throw new ArgumentNullException(nameof(tlsConnectionInfo));
			}

			m_verifyFinishedDataService = serverVerifyFinishedDataService;
			m_keyScheduleService = keyScheduleService;
			m_connectionInfo = tlsConnectionInfo;
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		protected override mmylx<mptrx> rlhjt(dlknq recordMessageData)
		{
			// This must run first, because it stores the advanced schedule in jgzll, which
			// ApplyFinishedToKeySchedule later reads and replaces.
			mmylx<tterw> keySchedule = AdvanceKeySchedule();
			// The step lambdas ignore p0; the earlier result is only carried along inside the
			// paired value.
			mmylx<zzdhq<tterw, zhqce>> finishedChecked = rlphg.gfcao<tterw, zhqce, zzdhq<tterw, zhqce>>(
				keySchedule,
				p0 => CheckClientFinished(recordMessageData),
				(p0, p1) => new zzdhq<tterw, zhqce>(p0, p1));
			mmylx<rnclv<zzdhq<tterw, zhqce>, sbnsj>> messageProcessed = rlphg.gfcao<zzdhq<tterw, zhqce>, sbnsj, rnclv<zzdhq<tterw, zhqce>, sbnsj>>(
				finishedChecked,
				p0 => yoxkl(recordMessageData),
				(p0, p1) => new rnclv<zzdhq<tterw, zhqce>, sbnsj>(p0, p1));
			mmylx<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>> keysApplied = rlphg.gfcao<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw, zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>>(
				messageProcessed,
				p0 => ApplyFinishedToKeySchedule(),
				(p0, p1) => new zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>(p0, p1));
			mmylx<klfbj<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce>> chainUpdated = rlphg.gfcao<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce, klfbj<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce>>(
				keysApplied,
				p0 => UpdatePeerCertificateChain(),
				(p0, p1) => new klfbj<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce>(p0, p1));
			// The next state is built for bgtxa.fsyso with yuyxq, and its ywvqk becomes the
			// returned mptrx.
			mmylx<svuvw<klfbj<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce>, nntla>> nextState = rlphg.dcwxw<klfbj<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce>, svuvw<klfbj<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce>, nntla>>(
				chainUpdated,
				p0 => new svuvw<klfbj<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce>, nntla>(p0, sdavh.bveum(this, bgtxa.fsyso, yuyxq)));
			mmylx<mptrx> movgx = rlphg.dcwxw<svuvw<klfbj<zmikb<rnclv<zzdhq<tterw, zhqce>, sbnsj>, tterw>, zhqce>, nntla>, mptrx>(
				nextState,
				p0 => new mptrx(p0.ywvqk));
			return movgx;
		}

		private mmylx<zhqce> UpdatePeerCertificateChain()
		{
			deqwe<oculp> entries = this.bhihc<oculp>();
			// Keeps only entries whose gyoef is set, takes their siyrc, and then reads the chain
			// found at faepu.ihofo.jgcvp.
			deqwe<oculp> selectedEntries = dnatw.wduzs<oculp>(entries, p0 => p0.gyoef);
			deqwe<opaof> cert = dnatw.ednrx<oculp, opaof>(selectedEntries, p0 => p0.siyrc);
			deqwe<Rebex.Security.Certificates.CertificateChain> certChain = dnatw.ednrx<opaof, Rebex.Security.Certificates.CertificateChain>(cert, p0 => p0.faepu.ihofo.jgcvp);
			// Wraps the found chain in a vjhkd whose second part is pmvke; guwmf with vjhkd.ahszp
			// turns the optional result into a plain vjhkd.
			vjhkd d = dnatw.ymxeh<Rebex.Security.Certificates.CertificateChain, vjhkd>(certChain, p0 => new vjhkd((deqwe<Rebex.Security.Certificates.CertificateChain>)p0.cauwj(), deqwe<Rebex.Security.Certificates.CertificateChain>.pmvke))
				.guwmf(vjhkd.ahszp);

			// Only when the vjhkd holds a chain is it stored in ffrqa and in the connection info.
			// The new hhtlh keeps the chain and carries over the wvlrq part of the previous hhtlh
			// through oafdh.
			if (d.jgcvp.xtkrj)
			{
				Rebex.Security.Certificates.CertificateChain v = d.jgcvp.rfcmq();
				ffrqa = (deqwe<Rebex.Security.Certificates.CertificateChain>)v.cauwj();
				m_connectionInfo.hhtlh = new vjhkd(
					(deqwe<Rebex.Security.Certificates.CertificateChain>)v.cauwj(),
					dnatw.oafdh<Rebex.Security.Certificates.CertificateChain>(dnatw.ymxeh<vjhkd, deqwe<Rebex.Security.Certificates.CertificateChain>>(m_connectionInfo.hhtlh, p0 => p0.wvlrq)));
			}

			// Returns zhqce.lpeqd whether or not a chain was found.
			return zhqce.lpeqd;
		}

		private mmylx<tterw> AdvanceKeySchedule()
		{
			// rfcmq extracts the current schedule from jgzll, and jxlyh derives the next one,
			// which is both stored and returned.
			tterw e = jgzll.rfcmq();
			tterw v = m_keyScheduleService.jxlyh(e);
			jgzll = v;
			return v;
		}

		private mmylx<zhqce> CheckClientFinished(dlknq recordMessageData)
		{
			// The record's aujrq bytes are taken as the client's verify data.
			dzieq<byte> verifyData = recordMessageData.aujrq;
			fgycu cxjtr = ybxtq.rfcmq();
			kgypu finishedKey = cxjtr.xxgqf;
			// Verification uses the schedule that qrpxm returns for iooty.tlwql and the finished
			// key from ybxtq, not the schedule just advanced into jgzll.
			tterw finishedSchedule = qrpxm(iooty.tlwql).rfcmq();
			if (!m_verifyFinishedDataService.qteoc((vidak)finishedSchedule.imypp.iwmko,
					finishedKey,
					verifyData,
					cxjtr.vwtnv))
			{
				// A mismatch returns a failure built by hcgfj.xfdif instead of throwing.
				return hcgfj.xfdif("ClientWaitForFinishedState/checkClientFinished - " + esnbm);
			}

			return zhqce.lpeqd;
		}

		private mmylx<tterw> ApplyFinishedToKeySchedule()
		{
			// Combines the current jgzll with ybxtq through fzeet and writes the result back to
			// jgzll, so the schedule advanced earlier is updated in place for later states.
			jgzll = dnatw.tpcir<tterw, fgycu, tterw>(jgzll, p0 => ybxtq, (p0, p1) => m_keyScheduleService.fzeet(p0, p1));
			return jgzll.rfcmq();
		}

		#endregion
	}
}
