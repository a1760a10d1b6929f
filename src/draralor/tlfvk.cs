/*
 * Handles the client handshake step that follows a Finished message from the server. rlhjt runs a
 * fixed chain of steps: check the verify data in the token, then move the key schedule through its
 * initialize, update and complete stages while rzwjl's helpers work with a shared message list,
 * and finally record both certificate chains on the shared connection info and name the next
 * state. The inherited fields jgzll, ffrqa and jqajb are read and replaced by these steps, so the
 * order of the query matters.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace draralor
{
	class tlfvk : qgtic // TlsClientWaitForFinishedState
	{
		const string BadVerifyDataMessage = "Bad server FinishedMessage.VerifyData.";

		readonly cpgov verifyFinishedDataService;
		readonly amrjj certificateService;
		readonly udqbj keyScheduleService;
		readonly wopvz connectionInfo;

		public tlfvk (cnmoq handshakeConnectionStateFactory,
			qgtic previousState,
			lyixp handshakeSerializer,
			udqbj keyScheduleService,
			cpgov clientVerifyFinishedDataService,
			amrjj certificateService,
			wopvz tlsConnectionInfo)
			: base (
				handshakeConnectionStateFactory,
				handshakeSerializer,
				previousState,
				bgtxa.gcivp)
		{
			if (clientVerifyFinishedDataService == null)
				throw new ArgumentNullException ("clientVerifyFinishedDataService");

			if (certificateService == null)
				throw new ArgumentNullException ("certificateService");

			if (tlsConnectionInfo == null)
				throw new ArgumentNullException ("tlsConnectionInfo");

			this.keyScheduleService = keyScheduleService;
			this.verifyFinishedDataService = clientVerifyFinishedDataService;
			this.certificateService = certificateService;
			this.connectionInfo = tlsConnectionInfo;
		}

		protected override mmylx<mptrx> rlhjt (dlknq token)
		{
			// Each from clause runs after the one before it and can use its values. The messages
			// list is shared by AppendMessage and both rzwjl calls, and its final contents become
			// the array handed on with nextState.
			return
				from val in vejrg ()
				from _2 in CheckServerFinished (token)
				let messages = new List<wuquk> ()
				from _3 in yoxkl (token)
				from extension in FindRequestedExtension ()
				from _4 in AppendMessage (messages, extension, val)
				from _5 in InitializeKeySchedule ()
				let certificateRequests = bhihc<osdku> ()
				let message = zzpag (iooty.tlwql).rfcmq ()
				from _6 in UpdateKeySchedule ()
				let finished = ybxtq.rfcmq ()
				from chain in rzwjl.mtjdt (certificateRequests, dzieq<Rebex.Security.Certificates.CertificateChain>.pklaw, message, val, messages, certificateService, finished, this, nvvkm.zgpch, nvvkm.zgpch, xhboo)
				from _7 in rzwjl.xftwj (messages, val, verifyFinishedDataService.eujwy, message, true, finished, this)
				from _8 in SetLocalCertificateChain (chain)
				from _9 in CompleteKeySchedule ()
				from _10 in SetRemoteCertificateChain ()
				from _11 in epokn ()
				let nextState = sdavh.bveum (this, bgtxa.lthxi, yuyxq)
				select new mptrx (
					nextState, messages.ToArray ()
				)
			;
		}

		mmylx<zhqce> SetLocalCertificateChain (deqwe<Rebex.Security.Certificates.CertificateChain> serverCertificateChain)
		{
			// When gdtyz is false, the chain goes into ffrqa and connectionInfo.hhtlh is rebuilt
			// with that chain in its first slot, keeping the existing wvlrq part. Otherwise
			// nothing changes.
			if (!serverCertificateChain.gdtyz) {
				var chain = serverCertificateChain.rfcmq ();

				ffrqa = chain.cauwj ();

				connectionInfo.hhtlh = new vjhkd (
					ffrqa.ymxeh (c => c.cauwj ()),
					connectionInfo.hhtlh.ymxeh (x => x.wvlrq).oafdh ()
				);
			}

			return zhqce.lpeqd;
		}

		mmylx<zhqce> CompleteKeySchedule ()
		{
			// Extends the jgzll value left by UpdateKeySchedule, so this stage must run after that
			// one.
			jgzll = jgzll.tpcir (_ => ybxtq, keyScheduleService.fzeet);
			return zhqce.lpeqd;
		}

		mmylx<zhqce> SetRemoteCertificateChain ()
		{
			// Mirrors SetLocalCertificateChain: jqajb is built by matching each zehca entry's
			// ihofo.wvlrq to a chain, and it replaces the second slot of hhtlh while the jgcvp
			// part is kept.
			if (!jqajb.xtkrj) {
				jqajb =
					zehca.tpcir (entry => entry.ihofo.wvlrq, (entry, chain) => chain).ymxeh (c => c.cauwj ());

				connectionInfo.hhtlh = new vjhkd (
					connectionInfo.hhtlh.ymxeh (x => x.jgcvp).oafdh (),
					jqajb.ymxeh (c => c.cauwj ())
				);
			}

			return zhqce.lpeqd;
		}

		mmylx<zhqce> InitializeKeySchedule ()
		{
			var st = zzpag (iooty.ujedh).rfcmq ();

			// Starts a fresh key schedule and overwrites any earlier jgzll. UpdateKeySchedule and
			// CompleteKeySchedule then build on this value.
			jgzll = keyScheduleService.ujaxl (st);

			return zhqce.lpeqd;
		}

		mmylx<zhqce> CheckServerFinished (dlknq token)
		{
			var verifyData = token.aujrq;

			var finished = ybxtq.rfcmq ();

			var message = qrpxm (iooty.ujedh).rfcmq ();

			// pytbx checks the token's verify data against the hwoxy, xxgqf and vwtnv values. On a
			// mismatch the step returns the xfdif result carrying BadVerifyDataMessage instead of
			// zhqce.lpeqd.
			if (!verifyFinishedDataService.pytbx (message.imypp.hwoxy, finished.xxgqf, verifyData, finished.vwtnv))
				return hcgfj.xfdif ("ClientWaitForFinishedState/checkServerFinished - " + BadVerifyDataMessage);

			return zhqce.lpeqd;
		}

		mmylx<zhqce> UpdateKeySchedule ()
		{
			jgzll = jgzll.tpcir (_ => ybxtq, keyScheduleService.mrecv);
			return zhqce.lpeqd;
		}

		mmylx<List<wuquk>> AppendMessage (List<wuquk> list, jexme extension, bool somebool)
		{
			var message = zzpag (iooty.mklqm).rfcmq ();

			// When zywfc is false, nothing is queued: the gjlgb result is disposed and the list is
			// returned unchanged.
			if (!extension.zywfc) {
				message.gjlgb ().Dispose ();
				return list;
			}

			var context = new ufjml ();

			var entry = new wuquk (context, message, true, somebool);
			list.Add (entry);

			// The entry is already in the list before bxunk is given the context, and yoxkl then
			// receives what bxunk produced.
			return
				from sent in bxunk (context)
				from _ in yoxkl (sent)
				select list
			;
		}

		mmylx<jexme> FindRequestedExtension ()
		{
			var request = bhihc<pkkpy> ().rfcmq ();

			// SingleOrDefault throws if the request holds more than one dwfed entry. When there is
			// none, the method returns default(jexme).
			var extension = request.rixbd (hvxvq.dwfed).SingleOrDefault ();

			return extension == null ? default (jexme) : extension.jyfjm<jexme> ();
		}
	}
}
