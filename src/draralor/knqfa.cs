/*
 * Issues and tracks session tickets on top of another zmrlm service. dsmri and phkus pass straight
 * through. ohoac builds ticket parameters, has the inner service create the ticket and records it
 * in a concurrent dictionary keyed by a fresh Guid. That Guid's bytes are the ticket identity, so
 * bkeps and bfwhn can rebuild the key from an identity to consume a ticket or look it up. Each
 * public member checks disposal first, and disposing also disposes the wrapped service.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace draralor
{
    internal class knqfa : rbynw, imbqi, zmrlm, IDisposable
    {
        /// <summary>
        /// Upper bound, in seconds, on the lifetime given to a new ticket.
        /// </summary>
        public const uint xcyff = 3600u;

        private const uint ZeroSeconds = 0u;

        private bool disposed;

        private readonly zmrlm pskSessionTicketService;

        private readonly oofrq randomBytesGenerator;

        private readonly ConcurrentDictionary<Guid, hfpoe> issuedTickets;

        private int ticketCounter;

        public knqfa(zmrlm pskSessionTicketService, oofrq randomBytesGenerator)
        {
            if (pskSessionTicketService == null)
            {
                throw new ArgumentNullException("pskSessionTicketService");
            }
            if (randomBytesGenerator == null)
            {
                throw new ArgumentNullException("randomBytesGenerator");
            }
            this.pskSessionTicketService = pskSessionTicketService;
            this.randomBytesGenerator = randomBytesGenerator;
            issuedTickets = new ConcurrentDictionary<Guid, hfpoe>();
            ticketCounter = 0;
            disposed = false;
        }

        public virtual ConcurrentDictionary<Guid, hfpoe> fmvpp
        {
            get
            {
                ThrowIfDisposed();
                return issuedTickets;
            }
        }

        public virtual hfpoe dsmri(sbrww ticketParameters, tterw keySchedule, qtsxh originalSession)
        {
            ThrowIfDisposed();
            return pskSessionTicketService.dsmri(ticketParameters, keySchedule, originalSession);
        }

        public virtual IEnumerable<qkbqa> phkus(IEnumerable<hfpoe> tickets, dzieq<byte> data, euqhz context)
        {
            ThrowIfDisposed();
            return pskSessionTicketService.phkus(tickets, data, context);
        }

        public virtual hfpoe ohoac(qtsxh originalSession, tterw keySchedule)
        {
            ThrowIfDisposed();
            if (originalSession == null)
            {
                throw new ArgumentNullException("tlsOriginalSessionData");
            }
            if (keySchedule == null)
            {
                throw new ArgumentNullException("keySchedule");
            }
            // ageAdd comes from the random generator. The nonce is the 4-byte BitConverter form of
            // a counter, and Interlocked keeps each counter value distinct across threads.
            uint ageAdd = randomBytesGenerator.lltcj();
            int ticketNumber = Interlocked.Increment(ref ticketCounter);
            byte[] nonce = BitConverter.GetBytes(ticketNumber);
            Guid ticketId = Guid.NewGuid();
            // If the original session carries a ticket, the new lifetime is what remains of 3600
            // seconds after that ticket's lzjgd, floored at zero. For example, 1000.5 s gives
            // (uint)2599.5 = 2599, and 4000 s gives 0. Without a ticket, the full 3600 applies.
            uint lifetime = originalSession.hfoob.odmne(
                (hfpoe ticket) => ticket.lzjgd.TotalSeconds >= xcyff ? ZeroSeconds : (uint)(xcyff - ticket.lzjgd.TotalSeconds),
                () => xcyff);
            sbrww ticketParameters = new sbrww(lifetime, ageAdd, (dzieq<byte>)nonce, (dzieq<byte>)ticketId.ToByteArray());
            hfpoe newTicket = dsmri(ticketParameters, keySchedule, originalSession);
            issuedTickets.TryAdd(ticketId, newTicket);
            return newTicket;
        }

        public virtual deqwe<hfpoe> bkeps(dzieq<byte> ticketIdentity)
        {
            ThrowIfDisposed();
            // Removing the entry lets an identity be consumed once, so a second call with the same
            // identity finds nothing. new Guid throws unless the identity is exactly 16 bytes.
            Guid ticketId = new Guid(ticketIdentity.uwori);
            hfpoe removedTicket;
            issuedTickets.TryRemove(ticketId, out removedTicket);
            return (deqwe<hfpoe>)removedTicket;
        }

        public virtual deqwe<hfpoe> bfwhn(dzieq<byte> ticketIdentity)
        {
            ThrowIfDisposed();
            // Unlike bkeps, this leaves the ticket in the dictionary.
            Guid ticketId = new Guid(ticketIdentity.dxivr());
            return sfuwb.vxskf<Guid, hfpoe>(issuedTickets, ticketId);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            rkalk(true);
            disposed = true;
        }

        protected virtual void rkalk(bool disposing)
        {
            pskSessionTicketService.Dispose();
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                ywjvt.uycel(GetType());
            }
        }
    }
}
