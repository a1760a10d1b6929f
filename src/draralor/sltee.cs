using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
	/// <summary>
	/// The server's established state (bgtxa.vixas, entered as fsyso after the client's Finished),
	/// joined with the first commit's ServerEstablishedState. On entry the
	/// messages of the transition that led here go out, with two NewSessionTickets in front of
	/// them (from the process-wide ticket cache, pskCache). A KeyUpdate from the
	/// client moves our receiving keys, and when it asks for an update we answer under the old
	/// sending keys, then move them (RFC 8446 4.6.3). An update we start (qaedd) goes out as
	/// update_requested and moves our sending keys.
	/// </summary>
	internal class sltee : qgtic
	{
		private readonly udqbj keyScheduleService;

		private readonly imbqi pskCache;

		public sltee(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState, udqbj keyScheduleService, imbqi serverPskSessionTicketService)
			: base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.vixas)
		{
			if (keyScheduleService == null)
			{
				throw new ArgumentNullException("keyScheduleService");
			}
			if (serverPskSessionTicketService == null)
			{
				throw new ArgumentNullException("serverPskSessionTicketService");
			}
			this.keyScheduleService = keyScheduleService;
			this.pskCache = serverPskSessionTicketService;
		}

		protected override mmylx<mptrx> aqgsk(ohypl input)
		{
			// Tickets are placed ahead of the pending messages, and they are created only after
			// the base handling and the handshake's check (epokn) both succeed.
			return from result in base.aqgsk(input)
				   from verified in this.epokn()
				   from tickets in CreateSessionTickets()
				   let pending = input.tmcpu.odmne(transition => transition.xerdv.ToArray(), () => new wuquk[0])
				   select new mptrx(result.llalh, (dzieq<wuquk>)tickets.Concat(pending).ToArray());
		}

		/// <summary>
		/// The two NewSessionTickets sent to the client, both bound to the application keys in use
		/// (read before the sequence is built: without them this fails here). The sequence is lazy:
		/// tickets are created, encoded and added to the transcript when it is enumerated.
		/// </summary>
		private mmylx<IEnumerable<wuquk>> CreateSessionTickets()
		{
			tterw secret = jgzll.rfcmq();
			return rlphg.trabs<IEnumerable<wuquk>>(Enumerable.Range(0, 2).Select(index =>
			{
				hfpoe ticket = pskCache.ohoac(asili, secret);
				cjvmb ticketMessage = new cjvmb(ticket.decqq);
				mmylx<sbnsj> recorded = from encoded in this.bxunk(ticketMessage)
										from added in this.yoxkl(encoded)
										select added;
				// recorded.otyfh is read without checking, so an encoding or transcript failure
				// surfaces here.
				return new wuquk(recorded.otyfh, secret, false, false);
			}));
		}

		protected override mmylx<mptrx> nydsd(webej message)
		{
			return from recorded in this.yoxkl(message)
				   from response in RespondToKeyUpdate(message)
				   select new mptrx(this, (dzieq<wuquk>)response.qawxj().ToArray());
		}

		protected override mmylx<mptrx> xyorb(qaedd command)
		{
			return from recorded in this.yoxkl(command)
				   from keyUpdate in CreateKeyUpdate(nuitc.vgekc)
				   from secret in UpdateSendingSecret()
				   select new mptrx(this, (dzieq<wuquk>)new[] { new wuquk(keyUpdate, secret.gjlgb(), false, mruul.zxtcd) });
		}

		private mmylx<webej> CreateKeyUpdate(nuitc request)
		{
			webej keyUpdate = new webej(request);
			return from encoded in this.bxunk(keyUpdate)
				   from recorded in this.yoxkl(encoded)
				   select keyUpdate;
		}

		/// <summary>Moves the sending keys and gives the schedule in use before.</summary>
		private mmylx<tterw> UpdateSendingSecret()
		{
			tterw current = zzpag(iooty.rjkhy).rfcmq();
			jgzll = keyScheduleService.dkxzi(current);
			return current;
		}

		private mmylx<deqwe<wuquk>> RespondToKeyUpdate(webej message)
		{
			if (message.rrvqp != nuitc.vgekc)
			{
				tterw current = zzpag(iooty.rjkhy).rfcmq();
				jgzll = keyScheduleService.mftgn(current);
				return deqwe<wuquk>.pmvke;
			}
			// The answer goes out under the keys in use before both directions move.
			deqwe<tterw> before = zzpag(iooty.rjkhy);
			jgzll = jgzll.ymxeh(schedule => keyScheduleService.hnoyn(schedule));
			return from keyUpdate in CreateKeyUpdate(nuitc.zbzqa)
				   select jjgzg.fxdua(new wuquk(keyUpdate, before.rfcmq().gjlgb(), true, true));
		}
	}
}
