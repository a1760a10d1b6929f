/*
 * Drives a server connection after its handshake, in three handlers. An ohypl message keeps the
 * base transition, runs epokn, and adds two session tickets ahead of the message's pending items.
 * A received webej key update is recorded and either only moves the receiving secret forward or is
 * answered with an update of its own. A qaedd command sends a key update and moves the sending
 * secret forward. Each handler chains its steps in a LINQ query over mmylx, and the
 * secret-changing steps replace jgzll with a value the key schedule service derives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
    /// <summary>
    /// Represents the state of an established server connection.
    /// </summary>
    internal class sltee : qgtic
    {
        private readonly udqbj keyScheduleService;
        private readonly imbqi serverPskSessionTicketService;

        public sltee(
            cnmoq handshakeConnectionStateFactory,
            lyixp messageSerializer,
            qgtic previousState,
            udqbj keyScheduleService,
            imbqi serverPskSessionTicketService)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.vixas)
        {
            if (keyScheduleService == null)
            {
                throw new ArgumentNullException(nameof(keyScheduleService));
            }

            if (serverPskSessionTicketService == null)
            {
                throw new ArgumentNullException(nameof(serverPskSessionTicketService));
            }

            this.keyScheduleService = keyScheduleService;
            this.serverPskSessionTicketService = serverPskSessionTicketService;
        }

        protected override mmylx<mptrx> aqgsk(ohypl message)
        {
            // The next state comes from the base transition, not from this object; tickets are put
            // in front of the items pending in message.tmcpu.
            return from transition in base.aqgsk(message)
                   from verified in this.epokn()
                   from tickets in this.CreateSessionTickets()
                   let pending = message.tmcpu.rfcmq()
                   select new mptrx(transition.llalh, tickets.Concat(pending.xerdv).ToArray());
        }

        protected override mmylx<mptrx> nydsd(webej message)
        {
            // The state stays the same after a key update; the response may be empty, which sends
            // nothing.
            return from accepted in AcceptKeyUpdate(message)
                   from recorded in this.yoxkl(message)
                   from response in this.RespondToKeyUpdate(message)
                   select new mptrx(this, response.qawxj().ToArray());
        }

        protected override mmylx<mptrx> xyorb(qaedd command)
        {
            // The key update is created before the sending secret changes, and its item carries
            // the secret from before the change.
            return from recorded in this.yoxkl(command)
                   from keyUpdate in this.CreateKeyUpdate()
                   from secret in this.UpdateSendingSecret()
                   select new mptrx(this, new[] { new wuquk(keyUpdate, secret.gjlgb(), false, false) });
        }

        // Creates a key update message that asks the peer to update its keys as well.
        private mmylx<webej> CreateKeyUpdate()
        {
            // The message is encoded and recorded before it is returned, so it takes part in
            // whatever yoxkl keeps.
            return from keyUpdate in rlphg.trabs(new webej(nuitc.vgekc))
                   from encoded in this.bxunk(keyUpdate)
                   from recorded in this.yoxkl(encoded)
                   select keyUpdate;
        }

        // Advances the sending secret and returns the secret in use before.
        private mmylx<tterw> UpdateSendingSecret()
        {
            var secret = this.zzpag(iooty.rjkhy).rfcmq();
            // jgzll is replaced by a value derived from the returned secret, which is then handed
            // to the caller rather than disposed.
            this.jgzll = this.keyScheduleService.dkxzi(secret);
            return secret;
        }

        // Creates the session tickets that are sent to the client.
        private mmylx<IEnumerable<wuquk>> CreateSessionTickets()
        {
            var secret = this.jgzll.rfcmq();
            // Range(0, 2) issues exactly two tickets, and both use the same secret read once
            // above.
            return rlphg.trabs(Enumerable.Range(0, 2).Select(index =>
            {
                var ticket = this.serverPskSessionTicketService.ohoac(this.asili, secret);
                var ticketMessage = new cjvmb(ticket.decqq);
                // Each ticket message is encoded and then recorded, and its item carries
                // recorded.otyfh.
                var recorded = rlphg.lzsxw<sbnsj, sbnsj>(this.bxunk(ticketMessage), this.yoxkl);
                return new wuquk(recorded.otyfh, secret, false, false);
            }));
        }

        private static mmylx<zhqce> AcceptKeyUpdate(webej message)
        {
            // The message is not inspected, so any key update is accepted.
            return zhqce.lpeqd;
        }

        // Answers a key update received from the peer.
        private mmylx<deqwe<wuquk>> RespondToKeyUpdate(webej message)
        {
            // Only a request marked nuitc.vgekc gets an answer; any other value just moves the
            // receiving side forward.
            if (message.rrvqp != nuitc.vgekc)
            {
                return this.UpdateReceivingSecret();
            }

            return rlphg.dcwxw<wuquk, deqwe<wuquk>>(this.CreateKeyUpdateResponse(), jjgzg.fxdua<wuquk>);
        }

        // Advances the receiving secret; no answer is sent.
        private deqwe<wuquk> UpdateReceivingSecret()
        {
            var secret = this.zzpag(iooty.rjkhy).rfcmq();
            this.jgzll = this.keyScheduleService.mftgn(secret);
            // The old secret is disposed here because, unlike on the sending path, nothing returns
            // it.
            secret.Dispose();
            return deqwe<wuquk>.pmvke;
        }

        // Creates the key update message that answers the peer's request.
        private mmylx<wuquk> CreateKeyUpdateResponse()
        {
            return from secret in this.AdvanceSecret()
                   let keyUpdate = new webej(nuitc.zbzqa)
                   from encoded in this.bxunk(keyUpdate)
                   from recorded in this.yoxkl(encoded)
                   select new wuquk(keyUpdate, secret.gjlgb(), true, false);
        }

        // Advances the application secret and returns the secret in use before.
        private mmylx<tterw> AdvanceSecret()
        {
            var secret = this.zzpag(iooty.rjkhy);
            // The new jgzll is derived from the current jgzll by hnoyn, and the secret read just
            // before is what gets returned.
            this.jgzll = dnatw.ymxeh<tterw, tterw>(
                this.jgzll,
                current => this.keyScheduleService.hnoyn(current));
            return secret.rfcmq();
        }
    }
}
