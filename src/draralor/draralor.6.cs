namespace draralor
{
    /// <summary>
    /// Represents default implementation of binder.
    /// </summary>
    internal class mwfcg : cpgov, jotrq, System.IDisposable
    {
        private readonly sqfbp _deriver;
        private readonly dcdxd _hashServiceProvider;

        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="mwfcg" /> class.
        /// </summary>
        /// <param name="deriver">Key schedule deriver.</param>
        /// <param name="hashServiceProvider">Hash service provider.</param>
        public mwfcg(sqfbp deriver, dcdxd hashServiceProvider)
        {
            if (deriver == null)
                throw new System.ArgumentNullException("deriver");
            if (hashServiceProvider == null)
                throw new System.ArgumentNullException("hashServiceProvider");

            _deriver = deriver;
            _hashServiceProvider = hashServiceProvider;
        }

        #endregion // Constructor

        #region Private methods

        /// <summary>
        /// Derives finished key.
        /// </summary>
        /// <param name="baseKey">Base key.</param>
        /// <param name="hash">Hash data.</param>
        /// <param name="hashAlgorithmId">Hash algorithm.</param>
        /// <returns>Derived key.</returns>
        private dzieq<byte> ComputeFinishedKey(vidak baseKey, kgypu hash, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId)
        {
            return pikkd.wrevg(_hashServiceProvider, _deriver, baseKey, hash, hashAlgorithmId);
        }
        #endregion // Private methods

        #region IPskKeySchedulerBinder Members

        /// <summary>
        /// Computes finished key.
        /// </summary>
        /// <param name="clientHandshakeTrafficSecret">Client handshake traffic secret.</param>
        /// <param name="transcriptHash">Transcript hash.</param>
        /// <param name="hashAlgorithmId">Hash algorithm.</param>
        /// <returns>Finished key.</returns>
        public dzieq<byte> eujwy(vidak clientHandshakeTrafficSecret, kgypu transcriptHash, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId)
        {
            ThrowIfDisposed();

            // The secret must be initialised and non-empty, and the transcript hash must be
            // non-empty, before any key is derived.
            if (!clientHandshakeTrafficSecret.uznir || clientHandshakeTrafficSecret.aeiyr.hgfpu)
                throw new System.ArgumentException("baseKey");
            if (transcriptHash.qnuwc.hgfpu)
                throw new System.ArgumentException("transcriptHash");

            // The client and server paths share one derivation. The only difference between them
            // is which traffic secret the caller passes in.
            return ComputeFinishedKey(clientHandshakeTrafficSecret, transcriptHash, hashAlgorithmId);
        }

        /// <summary>
        /// Checks if client finished key equals to computed finished key.
        /// </summary>
        /// <param name="clientHandshakeTrafficSecret">Client handshake traffic secret.</param>
        /// <param name="transcriptHash">Transcript hash.</param>
        /// <param name="clientVerifyData">Client verify data.</param>
        /// <param name="hashAlgorithmId">Hash algorithm.</param>
        /// <returns>Boolean. True if checks succesfully, otherwise false.</returns>
        public bool qteoc(vidak clientHandshakeTrafficSecret, kgypu transcriptHash, dzieq<byte> clientVerifyData, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId)
        {
            ThrowIfDisposed();

            if (!clientHandshakeTrafficSecret.uznir || clientHandshakeTrafficSecret.aeiyr.hgfpu)
                throw new System.ArgumentException("clientHandshakeTrafficSecret");
            if (transcriptHash.qnuwc.hgfpu)
                throw new System.ArgumentException("transcriptHash");
            if (clientVerifyData.hgfpu)
                throw new System.ArgumentException("clientVerifyData");

            dzieq<byte> finishedKey = ComputeFinishedKey(clientHandshakeTrafficSecret, transcriptHash, hashAlgorithmId);

            // Only finishedKey.pgxxk bytes are compared, so the key's length decides how much of
            // the verify data is checked.
            return kifgr.uumwp(finishedKey.dxivr(), 0, clientVerifyData.dxivr(), 0, finishedKey.pgxxk);
        }

        /// <summary>
        /// Computes finished key.
        /// </summary>
        /// <param name="serverHandshakeTrafficSecret">Server handshake traffic secret.</param>
        /// <param name="transcriptHash">Transcript hash.</param>
        /// <param name="hashAlgorithmId">Hash algorithm.</param>
        /// <returns>Finished key value.</returns>
        public dzieq<byte> zymmx(vidak serverHandshakeTrafficSecret, kgypu transcriptHash, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId)
        {
            ThrowIfDisposed();

            if (!serverHandshakeTrafficSecret.uznir || serverHandshakeTrafficSecret.aeiyr.hgfpu)
                throw new System.ArgumentException("baseKey");
            if (transcriptHash.qnuwc.hgfpu)
                throw new System.ArgumentException("transcriptHash");

            return ComputeFinishedKey(serverHandshakeTrafficSecret, transcriptHash, hashAlgorithmId);
        }

        /// <summary>
        /// Checks if server finished key equals to computed finished key.
        /// </summary>
        /// <param name="serverHandshakeTrafficSecret">Server handshake traffic secret.</param>
        /// <param name="transcriptHash">Transcript hash.</param>
        /// <param name="serverVerifyData">Server verify data.</param>
        /// <param name="hashAlgorithmId">Hash algorithm.</param>
        /// <returns>Boolean. True if checks succesfully, otherwise false.</returns>
        public bool pytbx(vidak serverHandshakeTrafficSecret, kgypu transcriptHash, dzieq<byte> serverVerifyData, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId)
        {
            ThrowIfDisposed();

            if (!serverHandshakeTrafficSecret.uznir || serverHandshakeTrafficSecret.aeiyr.hgfpu)
                throw new System.ArgumentException("baseKey");
            if (transcriptHash.qnuwc.hgfpu)
                throw new System.ArgumentException("transcriptHash");
            if (serverVerifyData.hgfpu)
                throw new System.ArgumentException("serverVerifyData");

            dzieq<byte> finishedKey = ComputeFinishedKey(serverHandshakeTrafficSecret, transcriptHash, hashAlgorithmId);

            return kifgr.uumwp(finishedKey.dxivr(), 0, serverVerifyData.dxivr(), 0, finishedKey.pgxxk);
        }
        #endregion // IPskKeySchedulerBinder Members

        #region IDisposable Members

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Releases all unmanaged and managed resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // A second Dispose call has no further effect.
            if (_disposed)
                return;

            _disposed = true;
        }

        /// <summary>
        /// Throws an exception if this instance has been disposed. Has no effect otherwise.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Thrown when this instance has been disposed.</exception>
        /// <seealso cref="Dispose()"/>
        protected virtual void ThrowIfDisposed()
        {
            if (_disposed)
                ywjvt.uycel(this.GetType());
        }

        /// <summary>
        /// Disposes of unmanaged and, optionally, managed resources.
        /// </summary>
        /// <param name="canDisposeManagedResources">
        /// If <b>true</b>, the method was invoked by the object itself and managed resources may be disposed too;
        /// otherwise only unmanaged resources are disposed.
        /// </param>
        protected void Dispose(bool canDisposeManagedResources)
        {
        }

        #endregion // IDisposable Members
    }
    /// <summary>
    /// Contains the supported named groups for key exchange.
    /// </summary>
    internal static class jdclm
    {
        /// <summary>
        /// The name of the group is not found.
        /// </summary>
        public const string zrbkf = "Named group is not supported ('{0}').";

        private static readonly System.Collections.Generic.Dictionary<hyeyu, osunz> _keyShareGroups;
        static jdclm()
        {
            System.Collections.Generic.Dictionary<hyeyu, osunz> dictionary = new System.Collections.Generic.Dictionary<hyeyu, osunz>();
            dictionary.Add(
                (hyeyu)23,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH,
                    new eywle("secp256r1")));

            dictionary.Add(
                (hyeyu)24,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH,
                    new eywle("secp384r1")));

            dictionary.Add(
                (hyeyu)25,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH,
                    new eywle("secp521r1")));

            dictionary.Add(
                (hyeyu)29,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH,
                    new eywle("curve25519")));
            dictionary.Add(
                (hyeyu)256,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman,
                    new dhmjx(2048)));

            dictionary.Add(
                (hyeyu)257,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman,
                    new dhmjx(3072)));

            dictionary.Add(
                (hyeyu)258,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman,
                    new dhmjx(4096)));

            dictionary.Add(
                (hyeyu)259,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman,
                    new dhmjx(6144)));

            dictionary.Add(
                (hyeyu)260,
                new osunz(
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman,
                    new dhmjx(8192)));

            _keyShareGroups = dictionary;
        }

        public static osunz qyxpl(this hyeyu keyShareGroup)
        {
            osunz keyInfo;
            // Group IDs that are not in the table throw NotSupportedException, with the ID
            // formatted into the message.
            if (!_keyShareGroups.TryGetValue(keyShareGroup, out keyInfo))
            {
                string errorMessage = licmh.cubxy(zrbkf, lokxk.gymds(keyShareGroup));
                throw new System.NotSupportedException(errorMessage);
            }

            return _keyShareGroups[keyShareGroup];
        }

        private static System.Func<hyeyu, bool> _groupFilter;

        public static System.Collections.Generic.IEnumerable<hyeyu> vhtzz(this System.Collections.Generic.IEnumerable<hyeyu> namedGroups)
        {
            if (namedGroups == null)
                throw new System.ArgumentNullException("namedGroups");

            // The delegate is cached lazily. If two threads race here they both store the same
            // method, which is harmless.
            return System.Linq.Enumerable.Where<hyeyu>(namedGroups, _groupFilter ?? (_groupFilter = IsNotFlagged));
        }

        private static bool IsNotFlagged(hyeyu group)
        {
            // Groups with the dqone bit set are filtered out. All other groups pass, including
            // ones that are not in the table.
            return (group & hyeyu.dqone) == 0;
        }

    }
    /// <summary>
    /// Abstract base for PSK session stores that delegate to an inner implementation.
    /// </summary>
    internal abstract class hvvoa : rbynw, imbqi, zmrlm, System.IDisposable
    {
        private readonly rbynw _inner;

        /// <summary>
        /// Creates a new instance of <see cref="hvvoa"/>
        /// </summary>
        /// <param name="serverPskServiceImpl">PSK service implementation.</param>
        protected hvvoa(rbynw serverPskServiceImpl)
        {
            if (serverPskServiceImpl == null)
                throw new System.ArgumentNullException("serverPskServiceImpl");

            _inner = serverPskServiceImpl;
        }

        #region IPskSessions Members

        /// <summary>
        /// Gets a valid session ticket matching the input criteria.
        /// </summary>
        /// <param name="listIdentity">List identity.</param>
        /// <param name="keyScheduleResult">Key schedule result.</param>
        /// <param name="possibleSessionData">Possible session data.</param>
        /// <returns>Returns a <see cref="hfpoe" />.</returns>
        public virtual hfpoe dsmri(sbrww listIdentity, tterw keyScheduleResult, qtsxh possibleSessionData)
        {
            return _inner.dsmri(listIdentity, keyScheduleResult, possibleSessionData);
        }

        /// <summary>
        /// Gets identities that are valid for use.
        /// </summary>
        /// <param name="sessionTickets">Session tickets.</param>
        /// <param name="fakeClientHelloNonce">Fake client hello nonce.</param>
        /// <param name="schedules">Schedules.</param>
        /// <returns>Returns valid identities matching the input criteria.</returns>
        public virtual System.Collections.Generic.IEnumerable<qkbqa> phkus(System.Collections.Generic.IEnumerable<hfpoe> sessionTickets, dzieq<byte> fakeClientHelloNonce, euqhz schedules)
        {
            return _inner.phkus(sessionTickets, fakeClientHelloNonce, schedules);
        }

        /// <summary>
        /// Gets a first valid session ticket matching the input criteria.
        /// </summary>
        /// <param name="keyScheduleResult">Key schedule result</param>
        /// <param name="possibleSessionData">Possible session data.</param>
        /// <returns>Returns a <see cref="hfpoe" />.</returns>
        public virtual hfpoe ohoac(qtsxh keyScheduleResult, tterw possibleSessionData)
        {
            return _inner.ohoac(keyScheduleResult, possibleSessionData);
        }
        #endregion // IPskSessions Members

        #region IServerPskSessions Members

        /// <summary>
        /// Approves the use of a session ticket matching the input criteria.
        /// </summary>
        /// <param name="sessionId">Session id.</param>
        /// <returns>Returns a <see cref="hfpoe" />.</returns>
        public virtual deqwe<hfpoe> bkeps(dzieq<byte> sessionId)
        {
            return _inner.bkeps(sessionId);
        }

        /// <summary>
        /// Approves the use of a list of session tickets.
        /// </summary>
        /// <param name="sessionIds">Session ids.</param>
        /// <returns>Returns a <see cref="deqwe{hfpoe}" />.</returns>
        public deqwe<hfpoe> bfwhn(dzieq<byte> sessionIds)
        {
            return _inner.bfwhn(sessionIds);
        }

        /// <summary>
        /// Gets a collection of sessions.
        /// </summary>
        public virtual System.Collections.Concurrent.ConcurrentDictionary<System.Guid, hfpoe> fmvpp
        {
            get
            {
                return _inner.fmvpp;
            }
        }

        #endregion // IServerPskSessions Members

        #region IDisposable Members

        /// <summary>
        /// Releases all unmanaged and managed resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Subclass cleanup runs before the inner store is disposed, because that cleanup still
            // reads the inner session dictionary.
            Dispose(true);

            _inner.Dispose();
        }

        /// <summary>
        /// Disposes of unmanaged and, optionally, managed resources.
        /// </summary>
        /// <param name="canDisposeManagedResources">
        /// If <b>true</b>, the method was invoked by the object itself and managed resources may be disposed too;
        /// otherwise only unmanaged resources are disposed.
        /// </param>
        protected virtual void Dispose(bool canDisposeManagedResources)
        {
        }

        #endregion IDisposable Members
    }

    /// <summary>
    /// Session store that limits the number of kept sessions.
    /// </summary>
    internal class ljmmp : hvvoa
    {
        private readonly int _maxItems;
        private readonly int _maxItemsTolerance;
        private readonly hbeuc<hfpoe> _sessionQueue;
        private System.Threading.Tasks.Task _cleanupTask;
        private readonly fvldy _cleanupGate;
        private readonly System.Threading.CancellationTokenSource _cancellationTokenSource;
        private readonly int _cleanupThreshold;

        /// <summary>
        /// Constructor, initializes the values.
        /// </summary>
        /// <param name="serverPskServiceImpl">PSK service implementation.</param>
        /// <param name="maxItems">The maximum number of active sessions.</param>
        /// <param name="maxItemsTolerance">Not all inactive sessions are deleted, there is a small tolerance.</param>
        public ljmmp(rbynw serverPskServiceImpl, int maxItems, int maxItemsTolerance)
            : base(serverPskServiceImpl)
        {
            // A limit of zero is rejected because the store must be able to keep at least one
            // ticket.
            if (maxItems <= 0)
                throw new System.ArgumentOutOfRangeException("maxItems");

            if (maxItemsTolerance < 0)
                throw new System.ArgumentOutOfRangeException("maxItemsTolerance");

            _maxItems = maxItems;
            _maxItemsTolerance = maxItemsTolerance;

            // This is the queue size above which cleanup is triggered. A tolerance of zero makes
            // every add past maxItems start a cleanup.
            _cleanupThreshold = _maxItems + _maxItemsTolerance;
            _sessionQueue = new hbeuc<hfpoe>();
            _cleanupTask = hympc.gsqfc;
            _cleanupGate = new fvldy();
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
        }

        #region ISessions Interface

        public override hfpoe ohoac(qtsxh p0, tterw p1)
        {
            hfpoe sessionTicket = base.ohoac(p0, p1);

            // Every ticket handed out is queued in creation order. Cleanup relies on this order to
            // find the oldest ticket.
            _sessionQueue.kkaoc(sessionTicket);

            // Cleanup only starts once the queue exceeds the maximum plus the tolerance. This lets
            // the store go up to maxItems + maxItemsTolerance entries without starting a
            // background task on every add. Example: with 100 and 10, the 111th ticket triggers
            // cleanup, and cleanup then trims the queue back to 100.
            if (_sessionQueue.embqq > _cleanupThreshold)
                StartCleanup();

            return sessionTicket;
        }

        public override deqwe<hfpoe> bkeps(dzieq<byte> sessionId)
        {
            deqwe<hfpoe> incosisNullableSessionTicket = base.bkeps(sessionId);

            if (incosisNullableSessionTicket.xtkrj)
            {
                // A ticket that was approved is taken out of the eviction queue, so cleanup will
                // no longer remove it by age order.
                _sessionQueue.faemp(incosisNullableSessionTicket.rfcmq());
            }

            return incosisNullableSessionTicket;
        }

        #endregion ISessions Interface

        #region IDisposable Members

        protected override void Dispose(bool canDisposeManagedResources)
        {
            base.Dispose(canDisposeManagedResources);

            // The token is cancelled before waiting on the task, so a running cleanup exits
            // promptly instead of trimming the whole queue.
            _cancellationTokenSource.Cancel();

            // The current task is read only when the wait runs. If a cleanup started just before
            // this point, it is the one awaited.
            qsgsb.ngdnh(GetCleanupTask).Wait();

            // The queue is cleared only after the cleanup has finished, so the clear does not race
            // with the background run.
            _sessionQueue.idphe();
        }
        #endregion IDisposable Members

        #region Private Methods

        /// <summary>
        /// Starts the background cleanup of sessions unless it is already running.
        /// </summary>
        private void StartCleanup()
        {
            // The gate lets only one cleanup run at a time. If a cleanup is already running, the
            // trigger is dropped rather than queued.
            if (_cleanupGate.gesqn())
                _cleanupTask = hympc.ylndk(CleanupFunc, this);
        }

        private static readonly System.Func<object, zhqce> CleanupFunc = Cleanup;
        private static zhqce Cleanup(object state)
        {
            ljmmp session = (ljmmp)state;

            try
            {
                hbeuc<hfpoe> sessionQueue = session._sessionQueue;
                System.Collections.Concurrent.ConcurrentDictionary<System.Guid, hfpoe> sessions = session.fmvpp;

                System.Threading.CancellationToken cancelToken = session._cancellationTokenSource.Token;
                cancelToken.ThrowIfCancellationRequested();

                // Expired tickets and tickets marked for deletion are removed from both the
                // dictionary and the queue before the size limit is enforced. This way live
                // tickets are not evicted while dead ones remain.
                ssrqg.jfciu(
                    System.Linq.Enumerable.Where(sessions.Values, s => s.wbogp || s.scwig),
                    (hfpoe loadedSession) =>
                    {
                        hfpoe removedSession;
                        // The dictionary key is a Guid built from the ticket bytes. A ticket whose
                        // byte length is not what the Guid constructor accepts throws here, and
                        // the catch below swallows that.
                        sessions.TryRemove(new System.Guid(loadedSession.decqq.pgzuq.uwori), out removedSession);

                        sessionQueue.faemp(loadedSession);
                    });

                // The oldest entries are dropped first until the queue is back to maxItems. The
                // dictionary removal ignores tickets that are already gone.
                while (sessionQueue.embqq > session._maxItems)
                {
                    // The token is checked on every eviction, so Dispose can stop a long trim part
                    // way through.
                    cancelToken.ThrowIfCancellationRequested();

                    hfpoe oldestSession = sessionQueue.qkxfw().rfcmq();
                    hfpoe removedOldestSession;
                    sessions.TryRemove(new System.Guid(oldestSession.decqq.pgzuq.uwori), out removedOldestSession);
                }
            }
            catch (System.OperationCanceledException)
            {
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // The gate is released in finally so that a cancelled or failed run still lets the
                // next cleanup start.
                session._cleanupGate.ofmzz();
            }

            return zhqce.lpeqd;
        }

        private System.Threading.Tasks.Task GetCleanupTask() => _cleanupTask;

        #endregion Private Methods
    }
    /// <summary>
    /// Ticket for session resumption.
    /// </summary>
    internal class sbrww
    {
        #region Public Properties

        /// <summary>
        /// Ticket lifetime in seconds. (Max value = 7 days = 604800 seconds).
        /// </summary>
        public uint pjwnl
        {
            get
            {
                return _ticketLifetime;
            }
            private set
            {
                _ticketLifetime = value;
            }
        }

        private uint _ticketLifetime;

        /// <summary>
        /// Ticket age add.
        /// </summary>
        public uint vuely
        {
            get
            {
                return _ticketAgeAdd;
            }
            private set
            {
                _ticketAgeAdd = value;
            }
        }

        private uint _ticketAgeAdd;

        /// <summary>
        /// Ticket nonce.
        /// </summary>
        public dzieq<byte> mpbfg
        {
            get
            {
                return _ticketNonce;
            }
            private set
            {
                _ticketNonce = value;
            }
        }

        private dzieq<byte> _ticketNonce;

        /// <summary>
        /// Ticket.
        /// </summary>
        public dzieq<byte> pgzuq
        {
            get
            {
                return _ticket;
            }
            private set
            {
                _ticket = value;
            }
        }

        private dzieq<byte> _ticket;

        #endregion Public Properties

        #region Constructors
        public sbrww(uint ticketLifeTime, uint ticketAgeAdd, dzieq<byte> ticketNonce, dzieq<byte> ticket)
        {
            if (ticket.hgfpu)
                throw new System.ArgumentException("ticket");

            pjwnl = ticketLifeTime;
            vuely = ticketAgeAdd;
            mpbfg = ticketNonce;
            pgzuq = ticket;
        }
        #endregion Constructors
    }
    /// <summary>
    /// Represents PSK value used to compute key schedule. PSK can be obtained from multiple sources.
    /// </summary>
    internal struct wxiei
    {
        /// <summary>
        /// Gets a value indicating whether was initialized.
        /// </summary>
        [Rebex.Utils.ReadOnlyField]
        private bool _isInitialized;

        /// <summary>
        /// Gets a value indicating whether was initialized.
        /// </summary>
        public bool ekwmd
        {
            get
            {
                return _isInitialized;
            }

            set
            {
                _isInitialized = value;
            }
        }

        /// <summary>
        /// Gets or sets a pre-shared key value.
        /// </summary>
        [Rebex.Utils.ReadOnlyField]
        private dzieq<byte> _value;

        /// <summary>
        /// Gets or sets a pre-shared key value.
        /// </summary>
        public dzieq<byte> ahkbh
        {
            get
            {
                return _value;
            }

            private set
            {
                _value = value;
            }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="wxiei"/> struct.
        /// </summary>
        /// <param name="pskValue">Value.</param>
        public wxiei(dzieq<byte> pskValue)
        {
            // Every field is cleared first so that the struct is fully assigned before its
            // properties are set.
            this = default(wxiei);

            if (pskValue.hgfpu)
                throw new System.ArgumentException("pskValue");

            ahkbh = pskValue;
            // The struct is marked initialised only after the value check passes. A default
            // instance stays uninitialised.
            ekwmd = true;
        }

        #region Implicit Operators
        public static implicit operator vidak(wxiei psk)
        {
            // Converting an uninitialised PSK throws instead of producing a key with no value.
            if (!psk.ekwmd)
            {
                ywjvt.yavjm<wxiei>();
            }

            return new vidak(psk.ahkbh);
        }

        public static implicit operator ciqvx(wxiei psk)
        {
            if (!psk.ekwmd)
            {
                ywjvt.yavjm<wxiei>();
            }

            return new ciqvx(psk.ahkbh);
        }
        #endregion Implicit Operators
        #endregion Constructors
    }

    /// <summary>
    /// Represents default implementation of the PSK base key computer.
    /// </summary>
    internal class avptp : jkopr, System.IDisposable
    {
        /// <summary>
        /// Creates a new instance of <see cref="avptp" /> class.
        /// </summary>
        public avptp(dcdxd hashServiceProvider, sqfbp deriver)
        {
            if (hashServiceProvider == null)
                throw new System.ArgumentNullException("hashServiceProvider");
            if (deriver == null)
                throw new System.ArgumentNullException("deriver");

            _hashServiceProvider = hashServiceProvider;
            _deriver = deriver;

            _disposed = false;
        }

        #region IPskBaseKeyComputer Members

        private readonly dcdxd _hashServiceProvider;
        private readonly sqfbp _deriver;

        /// <summary>
        /// Computes a PSK finished key.
        /// </summary>
        /// <param name="psk">PSK.</param>
        /// <param name="transcriptRawData">Transcript raw data.</param>
        /// <param name="hashAlgorithmId">Hash algorithm id.</param>
        /// <returns>PSK finished key.</returns>
        public gzcdq kwxgo(vidak psk, dzieq<byte> transcriptRawData, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId)
        {
            ThrowIfDisposed();

            if (!psk.uznir)
                throw new System.ArgumentException("baseKey");
            if (transcriptRawData.hgfpu)
                throw new System.ArgumentException("transcriptRawData");

            // The transcript is hashed with the requested algorithm, and the finished key is
            // derived from that hash.
            using (fgycu hashState = _hashServiceProvider.ozxha(hashAlgorithmId))
            {
                kgypu transcriptHash = hashState.krdwf(transcriptRawData);

                dzieq<byte> pskFinishedKey = pikkd.wrevg(_hashServiceProvider, _deriver, psk, transcriptHash, hashAlgorithmId);

                return new gzcdq(pskFinishedKey);
            }
        }

        #endregion IPskBaseKeyComputer Members

        #region IDisposable Members

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Releases all unmanaged and managed resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
        }

        /// <summary>
        /// Throws an exception if this instance has been disposed. Has no effect otherwise.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Thrown when this instance has been disposed.</exception>
        /// <seealso cref="Dispose()"/>
        private void ThrowIfDisposed()
        {
            if (_disposed)
                ywjvt.uycel(this.GetType());
        }

        #endregion IDisposable Members
    }
    /// <summary>
    /// Represents session ticket.
    /// </summary>
    internal class hfpoe
    {
        #region Constants

        /// <summary>
        /// Modulus of the obfuscated ticket age (2^32).
        /// </summary>
        public const long tpklu = 4294967296L;

        /// <summary>
        /// Session ticket is valid max for 7 days after <see cref="uconz"/>.
        /// </summary>
        public const int jxicd = 7;

        #endregion Constants

        #region Private Properties

        [Rebex.Utils.ReadOnlyField]
        private wxiei _psk;
        [Rebex.Utils.ReadOnlyField]
        private System.DateTime _creationDate;
        [Rebex.Utils.ReadOnlyField]
        private System.DateTime _validTo;

        private readonly System.Func<System.DateTime> _getCurrentUtcDateTime;

        private readonly fvldy _deletionGate;
        #endregion

        #region Public Properties

        /// <summary>
        /// Session ID.
        /// </summary>
        public string saxtb
        {
            get
            {
                return _id;
            }
            private set
            {
                _id = value;
            }
        }

        private string _id;

        /// <summary>
        /// Session ticket.
        /// </summary>
        public sbrww decqq
        {
            get
            {
                return _ticket;
            }
            private set
            {
                _ticket = value;
            }
        }

        private sbrww _ticket;

        /// <summary>
        /// Original session data.
        /// </summary>
        public qtsxh ctpdf
        {
            get
            {
                return _originalSessionData;
            }
            private set
            {
                _originalSessionData = value;
            }
        }

        private qtsxh _originalSessionData;

        /// <summary>
        /// Cipher suite, that was used on original session.
        /// </summary>
        public vjhkd ihofo
        {
            get
            {
                return ctpdf.xvegt;
            }
        }

        /// <summary>
        /// PSK.
        /// </summary>
        public wxiei oaxak
        {
            get
            {
                return _psk;
            }
        }

        /// <summary>
        /// When the ticket was created.
        /// </summary>
        public System.DateTime uconz
        {
            get
            {
                return _creationDate;
            }
            private set
            {
                _creationDate = value;
            }
        }

        /// <summary>
        /// When the ticket is no longer valid.
        /// </summary>
        public System.DateTime ljefr
        {
            get
            {
                return _validTo;
            }
            private set
            {
                _validTo = value;
            }
        }

        /// <summary>
        /// Age of ticket (current UTC time - <see cref="uconz"/>).
        /// </summary>
        public System.TimeSpan lzjgd
        {
            get
            {
                return _getCurrentUtcDateTime() - uconz;
            }
        }

        /// <summary>
        /// Obfuscated age of the ticket in milliseconds: <see cref="lzjgd"/> + <see cref="decqq"/>.<see cref="sbrww.vuely"/>
        /// (value modulo 2^32).
        /// </summary>
        public uint ljqvy
        {
            get
            {
                // The age is truncated to whole milliseconds before the age-add is added. The sum
                // is done in ulong, so it cannot overflow before the modulo step.
                ulong obfuscatedAge = (ulong)lzjgd.TotalMilliseconds + decqq.vuely;
                // The sum is reduced modulo 2^32 so it always fits in a uint. Example: an age of
                // 5000 ms plus an age-add of 4294966296 is 4294971296, which wraps to 4000.
                return (uint)(obfuscatedAge % tpklu);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="hfpoe"/> session ticket is active.
        /// </summary>
        public bool dsgyd
        {
            get
            {
                // A ticket counts as inactive at the exact instant its expiry equals the current
                // time, because the comparison is strict.
                return ljefr > _getCurrentUtcDateTime();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="hfpoe"/> session ticket is not active.
        /// </summary>
        public bool wbogp
        {
            get
            {
                return !dsgyd;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the session ticket is waiting to be deleted.
        /// </summary>
        public bool scwig
        {
            get
            {
                // This becomes true once bqorf has claimed the deletion gate. The cleanup pass
                // treats such tickets the same as expired ones.
                return _deletionGate.akfzm;
            }
        }
        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Tries to mark the session ticket for deletion.
        /// </summary>
        /// <returns>True, if the mark was acquired by this call.</returns>
        public bool bqorf()
        {
            // Only the first caller can acquire the mark, so concurrent deleters can tell which of
            // them won.
            return _deletionGate.gesqn();
        }

        /// <summary>
        /// PSK description.
        /// </summary>
        public override string ToString()
        {
            return licmh.cubxy("Id: {0}, CreationDate: {1}, ValidTo: {2}", saxtb, uconz, ljefr);
        }

        #endregion Methods

        #region Constructors
        public hfpoe(sbrww newSessionTicket, qtsxh tlsOriginalSessionData, wxiei psk, System.Func<System.DateTime> getCurrentUtcDateTimeFunc)
        {
            if (newSessionTicket == null)
                throw new System.ArgumentNullException("newSessionTicket");
            if (tlsOriginalSessionData == null)
                throw new System.ArgumentNullException("tlsOriginalSessionData");
            if (getCurrentUtcDateTimeFunc == null)
                throw new System.ArgumentNullException("getCurrentUtcDateTimeFunc");

            if (!psk.ekwmd)
                throw new System.ArgumentException("psk");


            // The ID is the original session's value followed by the Base64 ticket bytes. Two
            // tickets that differ only in their bytes therefore get different IDs.
            saxtb = tlsOriginalSessionData.ugowe + System.Convert.ToBase64String(newSessionTicket.pgzuq.dxivr());
            decqq = newSessionTicket;
            _psk = psk;
            _getCurrentUtcDateTime = getCurrentUtcDateTimeFunc;
            ctpdf = tlsOriginalSessionData;

            // The creation time comes from the injected clock, not from DateTime.UtcNow. The age,
            // expiry and activity checks all read the same clock, so they stay consistent with
            // each other.
            uconz = getCurrentUtcDateTimeFunc();

            // Konec platnosti
            var remotelyVerySpecifiedTicketLifetime = uconz.AddSeconds(newSessionTicket.pjwnl);

            // Podle specifikace musí klient uchovat session ticket nejdéle 7 dní
            var remotelyVerySpecificated7DaysTicketLifetime = uconz.AddDays(jxicd);

            // The expiry is the earlier of the lifetime the ticket states and seven days after
            // creation. Example: a stated lifetime of 864000 s (ten days) is capped at seven days,
            // while 3600 s stays at one hour.
            ljefr = remotelyVerySpecifiedTicketLifetime < remotelyVerySpecificated7DaysTicketLifetime ? remotelyVerySpecifiedTicketLifetime : remotelyVerySpecificated7DaysTicketLifetime;

            _deletionGate = new fvldy();
        }
        #endregion Constructors
    }

    /// <summary>
    /// Represents a PSK identity selected together with its binder.
    /// </summary>
    internal class opaof
    {
        #region Private Properties

        [Rebex.Utils.ReadOnlyField]
        private gzcdq _binderValue;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the session ticket matching the selected identity.
        /// </summary>
        public hfpoe faepu
        {
            get
            {
                return _sessionTicket;
            }
            private set
            {
                _sessionTicket = value;
            }
        }

        private hfpoe _sessionTicket;

        /// <summary>
        /// Gets the index of ticket.
        /// </summary>
        public int yrull
        {
            get
            {
                return _identityIndex;
            }
            private set
            {
                _identityIndex = value;
            }
        }

        private int _identityIndex;

        /// <summary>
        /// Gets PSK key exchange modes.
        /// </summary>
        public ynfek hwhai
        {
            get
            {
                return _keyExchangeModes;
            }
        }

        [Rebex.Utils.ReadOnlyField]
        private ynfek _keyExchangeModes;

        /// <summary>
        /// Gets PSK binder value.
        /// </summary>
        public gzcdq jmlxs
        {
            get
            {
                return _binderValue;
            }
        }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="opaof" /> class.
        /// </summary>
        /// <param name="pskSessionTicket">Session ticket.</param>
        /// <param name="binderValue">Binder value.</param>
        /// <param name="clientIdentityIndex">Client identity index.</param>
        /// <param name="pskKeyExchangeModes">PSK key exchange modes.</param>
        public opaof(hfpoe pskSessionTicket, gzcdq binderValue, int clientIdentityIndex, ynfek pskKeyExchangeModes)
        {
            if (pskSessionTicket == null)
                throw new System.ArgumentNullException("pskSessionTicket");

            // The binder value must be initialised. The identity index must be zero or greater.
            if (!binderValue.ucdqw)
                throw new System.ArgumentException("binderValue");

            if (clientIdentityIndex < 0)
                throw new System.ArgumentOutOfRangeException("clientIdentityIndex");

            faepu = pskSessionTicket;
            yrull = clientIdentityIndex;
            _keyExchangeModes = pskKeyExchangeModes;

            _binderValue = binderValue;
        }
        #endregion Constructors
    }

    /// <summary>
    /// Computes PSK key schedule.
    /// </summary>
    internal class qaewn : zmrlm, System.IDisposable
    {
        private readonly sqfbp _scheduleDeriver;
        private readonly dcdxd _hashServiceProvider;
        private readonly udqbj _keyScheduleService;
        private readonly System.Func<System.DateTime> _getDateTime;

        /// <summary>
        /// Creates a new instance of <see cref="qaewn" /> class.
        /// </summary>
        public qaewn(sqfbp scheduleDeriver, dcdxd hashServiceProvider, udqbj keyScheduleService, System.Func<System.DateTime> getDateTimeFunc)
        {
            if (scheduleDeriver == null)
                throw new System.ArgumentNullException("scheduleDeriver");

            if (hashServiceProvider == null)
                throw new System.ArgumentNullException("hashServiceProvider");

            if (keyScheduleService == null)
                throw new System.ArgumentNullException("keyScheduleService");

            if (getDateTimeFunc == null)
                throw new System.ArgumentNullException("getDateTimeFunc");

            _scheduleDeriver = scheduleDeriver;
            _hashServiceProvider = hashServiceProvider;
            _keyScheduleService = keyScheduleService;
            _getDateTime = getDateTimeFunc;
            _disposed = false;
        }

        #region ISessionSchedulerService Members

        /// <summary>
        /// Computes PSK from <see cref="sbrww"/> and <see cref="tterw"/>.
        /// </summary>
        /// <param name="newSessionTicket">The new session ticket.</param>
        /// <param name="keySchedule">The key schedule.</param>
        /// <param name="originalSessionData">The original session data.</param>
        /// <returns>Returns a <see cref="hfpoe" />.</returns>
        public hfpoe dsmri(sbrww newSessionTicket, tterw keySchedule, qtsxh originalSessionData)
        {
            ThrowIfDisposed();

            if (newSessionTicket == null)
                throw new System.ArgumentNullException("newSessionTicket");

            if (keySchedule == null)
                throw new System.ArgumentNullException("keySchedule");

            if (originalSessionData == null)
                throw new System.ArgumentNullException("originalSessionData");

            lhsom ecbvl = keySchedule.imypp;
            Rebex.Security.Cryptography.HashingAlgorithm hashingAlgorithm = new Rebex.Security.Cryptography.HashingAlgorithm(keySchedule.eqxhc);

            using (hashingAlgorithm)
            {
                // The PSK is derived from the resumption secret and the ticket nonce, with the
                // output length set to the hash size.
                vidak psk = _scheduleDeriver.ljyzx(new utumy(ecbvl.yurkt, lrotn.trvdv, new nkjey(newSessionTicket.mpbfg), (int)ofjvg.ofcnk(hashingAlgorithm), hashingAlgorithm));

                // Vytvoření obálky
                wxiei protectedPsk = new wxiei(psk.aeiyr);

                return new hfpoe(newSessionTicket, originalSessionData, protectedPsk, _getDateTime);
            }
        }

        /// <summary>
        /// Computes PSK value and extracts PSKs.
        /// </summary>
        /// <param name="sessionTickets">List of PSK sessions.</param>
        /// <param name="fakeClientHelloNonce">Fake client hello nonce. Use default, if no PSK was provided.</param>
        /// <param name="schedules">Key schedules.</param>
        /// <returns>Returns a <see cref="System.Collections.Generic.IEnumerable{qkbqa}" />.</returns>
        public System.Collections.Generic.IEnumerable<qkbqa> phkus(System.Collections.Generic.IEnumerable<hfpoe> sessionTickets, dzieq<byte> fakeClientHelloNonce, euqhz schedules)
        {
            ThrowIfDisposed();

            // ToArray makes the results eager, so every key schedule is built while this object
            // has not yet been disposed.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(sessionTickets, (session) =>
            {
                Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId = session.ctpdf.frjbf;

                using (fgycu hashState = _hashServiceProvider.ozxha(hashAlgorithmId))
                {
                    // Each ticket's schedule starts from a hash of the same nonce, computed with
                    // that ticket's own hash algorithm.
                    hashState.krdwf(fakeClientHelloNonce);

                    tterw keySchedule = _keyScheduleService.gymzl(exokn.aixxt, (ciqvx)session.oaxak, hashState, schedules.zxtsd());

                    return new qkbqa(session, keySchedule);
                }
            }));
        }

        #endregion ISessionSchedulerService Members

        #region IDisposable Members

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Releases all unmanaged and managed resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
        }

        /// <summary>
        /// Throws an exception if this instance has been disposed. Has no effect otherwise.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Thrown when this instance has been disposed.</exception>
        /// <seealso cref="Dispose()"/>
        private void ThrowIfDisposed()
        {
            if (_disposed)
                ywjvt.uycel(this.GetType());
        }

        #endregion IDisposable Members
    }
    /// <summary>
    /// Represents fully upscaled pre-shared key.
    /// </summary>
    internal sealed class qkbqa
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="qkbqa" /> class.
        /// </summary>
        /// <param name="sessionTicket">Session ticket.</param>
        /// <param name="keyScheduleResult">Key schedule required by the session ticket.</param>
        public qkbqa(hfpoe sessionTicket, tterw keyScheduleResult)
        {
            if (sessionTicket == null)
                throw new System.ArgumentNullException("sessionTicket");

            if (keyScheduleResult == null)
                throw new System.ArgumentNullException("keyScheduleResult");

            // Only key schedules that are in the mklqm state are accepted.
            if (keyScheduleResult.awxtc != iooty.mklqm)
                throw new System.ArgumentException("keyScheduleResult");

            ddwsq = sessionTicket;
            dzhfj = keyScheduleResult;
        }

        #region Public Properties

        /// <summary>
        /// Gets session related to the key schedule result.
        /// </summary>
        public hfpoe ddwsq
        {
            get
            {
                return _sessionTicket;
            }
            private set
            {
                _sessionTicket = value;
            }
        }

        private hfpoe _sessionTicket;

        /// <summary>
        /// Gets the hash ID required for using the key schedule.
        /// </summary>
        public Rebex.Security.Cryptography.HashingAlgorithmId ayqrm
        {
            get
            {
                return ddwsq.ctpdf.frjbf;
            }
        }

        /// <summary>
        /// Gets PSK key schedule.
        /// </summary>
        public tterw dzhfj
        {
            get
            {
                return _keyScheduleResult;
            }
            private set
            {
                _keyScheduleResult = value;
            }
        }

        private tterw _keyScheduleResult;

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Frees used hash algorithm state.
        /// </summary>
        public void qxgpf()
        {
            dzhfj.gjlgb().Dispose();
        }

        public override string ToString()
        {
            return licmh.cubxy("PskTicketWithKeySchedule: RequiredHashAlgorithmId: {0}, SessionTicket: {1}", ayqrm, ddwsq);
        }

        #endregion Methods
    }
}
