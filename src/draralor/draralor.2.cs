using System;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// Translates propagated values.
    /// </summary>
    static class PropagatedValueTranslator
    {
        /// <summary>
        /// Translates one propagated value. Returns no flags when unable to translate.
        /// </summary>
        private static kuoxf TranslateSingle(hpelb value)
        {
            switch (value)
            {
                case hpelb.pnphf:
                    return kuoxf.agwru | kuoxf.bpqdq | kuoxf.vebnx | kuoxf.vdjcr | kuoxf.idhob;

                case hpelb.oosvd:
                    return kuoxf.agwru | kuoxf.bpqdq | kuoxf.ojgck;

                case hpelb.dwsvf:
                    return kuoxf.agwru | kuoxf.vjerr | kuoxf.bpqdq;

                case hpelb.iffwt:
                    return kuoxf.agwru | kuoxf.qvmtc | kuoxf.bvqkf | kuoxf.fovox | kuoxf.bpqdq | kuoxf.dsrkv | kuoxf.rbeat;

                case hpelb.nnewt:
                    return kuoxf.agwru | kuoxf.kyxat | kuoxf.bpqdq | kuoxf.zlqjv;

                case hpelb.dccvu:
                    return kuoxf.agwru | kuoxf.csuvp;

                case hpelb.btpmi:
                    return kuoxf.agwru | kuoxf.kyxat | kuoxf.xukfe | kuoxf.vjerr | kuoxf.bpqdq | kuoxf.ojgck | kuoxf.zlqjv;

                case hpelb.okhrh:
                    return kuoxf.agwru | kuoxf.kyxat | kuoxf.bpqdq | kuoxf.ojgck | kuoxf.vebnx | kuoxf.vdjcr | kuoxf.idhob | kuoxf.zlqjv;

                case hpelb.dtkyr:
                    return kuoxf.All;

                case hpelb.hrmnf:
                    return kuoxf.agwru | kuoxf.bpqdq | kuoxf.vitdg;

                case hpelb.pymfq:
                    return kuoxf.agwru | kuoxf.mbxer;

                case hpelb.izhsh:
                    return kuoxf.agwru | kuoxf.cottg;

                case hpelb.xklbe:
                    return kuoxf.agwru | kuoxf.bpqdq | kuoxf.yrdma;

                case hpelb.tpohq:
                    return kuoxf.agwru | kuoxf.bpqdq | kuoxf.nkfws;

                default:
                    return default(kuoxf);
            }
        }

        /// <summary>
        /// Translates propagated values. Unable to translate are omitted.
        /// </summary>
        public static kuoxf Translate(hpelb value)
        {
            kuoxf result = TranslateSingle(value);
            // A value that matches a case exactly is returned as is and is never split into bits.
            // A value that matches no case and has no bits set returns no flags.
            if (result != 0)
                return result;
            // Composite values are split into single bits, and each bit is translated on its own.
            // Only bits 0 to 30 are tested: after 1 << 30, shifting again makes i negative, so the
            // i > 0 test ends the loop and bit 31 is never read. Bits with no case add nothing, so
            // a value with no known bits yields no flags.
            for (int i = 1; i > 0 && i <= 1 << (32 - 2); i <<= 1)
            {
                if ((i & (int)value) == i)
                    result |= TranslateSingle((hpelb)i);
            }
            return result;
        }
    }
}

namespace draralor
{
    /// <summary>
    /// Logs to the provided instance of ILogWriter.
    /// </summary>
    class xzccw : zmbqu, Rebex.ILogWriter, vujbm
    {
        private readonly Type ownerType;
        private readonly int ownerId;
        private bool hidingData;
        private Rebex.ILogWriter destination;
        private bool cryptoLogging;

        /// <summary>
        /// Gets or sets log destination.
        /// </summary>
        public Rebex.ILogWriter dqren
        {
            get { return this.destination; }
            set { this.destination = value; }
        }

        /// <summary>
        /// Gets type of the writer owner.
        /// </summary>
        public Type OwnerType
        {
            get { return this.ownerType; }
        }

        /// <summary>
        /// Gets id of the writer owner.
        /// </summary>
        public int OwnerId
        {
            get { return this.ownerId; }
        }

        /// <summary>
        /// Gets the common instance.
        /// </summary>
        public static vujbm Common
        {
            get { return xzccw.commonInstance; }
        }

        /// <summary>
        /// True when data hiding is enabled.
        /// </summary>
        public bool IsHidingData
        {
            get { return this.hidingData; }
        }

        /// <summary>
        /// True when special logging for cryptography is enabled.
        /// </summary>
        public bool CryptoLoggingEnabled
        {
            get { return this.cryptoLogging; }
            set { this.cryptoLogging = value; }
        }

        private xzccw()
        {
        }

        /// <summary>
        /// Type of the writer owner.
        /// </summary>
        public xzccw(Type objectType, int? objectId, Rebex.ILogWriter logger = null)
        {
            this.dqren = logger;

            this.ownerType = objectType;
            // A missing id is stored as 0.
            this.ownerId = objectId ?? 0;
        }

        #region Rebex.ILogWriter

        /// <summary>
        /// Gets the destination's log level. Can't be changed.
        /// </summary>
        Rebex.LogLevel Rebex.ILogWriter.Level
        {
            get
            {
                return this.Level;
            }
            set
            {
                // The level always comes from the destination, so it is read-only here.
                throw new InvalidOperationException("Unable to change log level.");
            }
        }

        /// <summary>
        /// Gets the destination's log level, or <see cref="Rebex.LogLevel.Off"/> when no destination is set.
        /// </summary>
        public Rebex.LogLevel Level
        {
            get
            {
                Rebex.ILogWriter writer = this.dqren;
                if (writer != null)
                    return writer.Level;
                // With no destination, the level is Off, so level checks fail for every level
                // below Off and nothing is written.
                return Rebex.LogLevel.Off;
            }
        }

        /// <summary>
        /// Writes the data if log level is at least writer level.
        /// </summary>
        public void dzmko(Rebex.LogLevel level, string area, string message)
        {
            this.WriteCore(level, null, null, area, message);
        }

        /// <summary>
        /// Writes the data if log level is at least writer level.
        /// </summary>
        void Rebex.ILogWriter.Write(Rebex.LogLevel level, System.Type objectType, int objectId, string area, string message)
        {
            // The caller's objectType and objectId are ignored. Passing null makes the owner's
            // type and id be used.
            this.WriteCore(level, null, null, area, message);
        }

        /// <summary>
        /// Writes the data if log level is at least writer level.
        /// </summary>
        public void meykt(Rebex.LogLevel level, string area, string message, byte[] buffer, int offset, int length)
        {
            this.WriteDataCore(level, null, null, area, message, buffer, offset, length);
        }

        /// <summary>
        /// Writes the data if log level is at least writer level. Use when dumping confidential data.
        /// </summary>
        void Rebex.ILogWriter.Write(Rebex.LogLevel level, System.Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
        {
            this.WriteDataCore(level, null, null, area, message, buffer, offset, length);
        }
        #endregion

        private void WriteCore(Rebex.LogLevel level, Type type, int? id, string area, string message)
        {
            // Destination is read once into a local. A concurrent set to null between the check
            // and the write then cannot cause a null call.
            Rebex.ILogWriter writer = this.dqren;
            if (writer != null && (int)writer.Level <= (int)level)
                writer.Write(level, type ?? this.ownerType, id ?? this.ownerId, area, message);
        }

        private void WriteDataCore(Rebex.LogLevel level, Type type, int? id, string area, string message, byte[] buffer, int offset, int length)
        {
            Rebex.ILogWriter writer = this.dqren;
            if (writer != null && (int)writer.Level <= (int)level)
            {
                // While hiding is on, only messages whose level value is 10 or lower have their
                // bytes replaced by a count. Higher levels still get the full dump. For example,
                // "Key: " with length 16 is written as "Key: (16 hidden bytes).".
                if (this.hidingData && (int)level <= 10)
                {
                    message = licmh.cubxy("{0} ({1} hidden bytes).", new object[] { message.TrimEnd(), length });
                    writer.Write(level, type ?? this.ownerType, id ?? this.ownerId, area, message);
                }
                else
                {
                    writer.Write(level, type ?? this.ownerType, id ?? this.ownerId, area, message, buffer, offset, length);
                }
            }
        }

        /// <summary>
        /// Hide confidential information, usually encryption keys.
        /// </summary>
        public IDisposable ixtyk(bool confidential)
        {
            // No scope is started when the data is not confidential or crypto logging is on. The
            // returned value is then only default(ipnuz).
            if (confidential && !this.CryptoLoggingEnabled)
                return new xzccw.DataHidingScope(this);
            return default(ipnuz);
        }

        /// <summary>
        /// Creates sub-writer with the same owner.
        /// </summary>
        public Rebex.ILogWriter CreateChildWriter()
        {
            return new xzccw.SubWriter(this, this.ownerType, this.ownerId, null, false);
        }

        /// <summary>
        /// Creates sub-writer.
        /// </summary>
        public Rebex.ILogWriter CreateSubWriter(Type type, int? id)
        {
            // A null type or id takes the owner's value.
            return new xzccw.SubWriter(this, type ?? this.ownerType, id ?? this.ownerId, null, false);
        }

        /// <summary>
        /// Creates sub-writer.
        /// </summary>
        public Rebex.ILogWriter xnpmw(string prefix)
        {
            return new xzccw.SubWriter(this, this.ownerType, this.ownerId, prefix, false);
        }

        /// <summary>
        /// Logging messages at log level Info will be stored as Debug.
        /// </summary>
        public Rebex.ILogWriter CreateInfoAsDebugWriter()
        {
            return new xzccw.SubWriter(this, this.ownerType, this.ownerId, null, true);
        }

        /// <summary>
        /// Creates sub-writer.
        /// </summary>
        public zmbqu CreateSubLogger(Type type, int? id)
        {
            return new xzccw.SubWriter(this, type ?? this.ownerType, id ?? this.ownerId, null, false);
        }

        /// <summary>
        /// This instance has no destination, so its level is Off and it drops every message while
        /// Destination stays null.
        /// </summary>
        private static readonly xzccw commonInstance = new xzccw();

        /// <summary>
        /// Scope during which confidential data is hidden from the produced log.
        /// </summary>
        private class DataHidingScope : IDisposable
        {
            private readonly xzccw owner;

            /// <summary>
            /// Starts hiding data.
            /// </summary>
            public DataHidingScope(xzccw owner)
            {
                // The flag is a single bool on the owner, so scopes cannot nest. Any Dispose
                // clears it, so overlapping scopes would end hiding early.
                if (owner.hidingData)
                    throw new InvalidOperationException("Multiple data hiding is not supported.");

                this.owner = owner;
                // Sub-writers send data through the owner's WriteDataCore, so this hides data for
                // every writer created from this owner.
                this.owner.hidingData = true;
            }

            /// <summary>
            /// Stops hiding data.
            /// </summary>
            public void Dispose()
            {
                this.owner.hidingData = false;
            }
        }

        private class SubWriter : zmbqu, Rebex.ILogWriter, vujbm
        {
            private readonly xzccw holder;
            private readonly Type type;
            private readonly int id;
            private readonly string prefix;
            private readonly bool infoToDebug;

            public SubWriter(xzccw holder, Type type, int id, string prefix, bool infoToDebug)
            {
                this.holder = holder;
                this.type = type;
                this.id = id;
                this.prefix = prefix;
                this.infoToDebug = infoToDebug;
            }

            #region Rebex.ILogWriter

            /// <summary>
            /// Log level.
            /// </summary>
            public Rebex.LogLevel Level
            {
                get { return this.holder.Level; }
            }

            /// <summary>
            /// Set log level.
            /// </summary>
            Rebex.LogLevel Rebex.ILogWriter.Level
            {
                get { return this.holder.Level; }
                // This reaches the owner's explicit setter, which always throws, so a sub-writer's
                // level can never be changed this way either.
                set { (this.holder as Rebex.ILogWriter).Level = value; }
            }

            /// <summary>
            /// Writes the data as specified log level.
            /// </summary>
            public void dzmko(Rebex.LogLevel level, string area, string message)
            {
                if (this.PrepareMessage(ref level, ref message))
                {
                    this.holder.WriteCore(level, this.type, this.id, area, message);
                }
            }

            /// <summary>
            /// Writes data as specified log level.
            /// </summary>
            void Rebex.ILogWriter.Write(Rebex.LogLevel level, System.Type objectType, int objectId, string area, string message)
            {
                // The caller's objectType and objectId are ignored. This sub-writer's own type and
                // id are used instead.
                this.dzmko(level, area, message);
            }

            /// <summary>
            /// Writes data as specified log level.
            /// </summary>
            public void meykt(Rebex.LogLevel level, string area, string message, byte[] buffer, int offset, int length)
            {
                if (this.PrepareMessage(ref level, ref message))
                {
                    this.holder.WriteDataCore(level, this.type, this.id, area, message, buffer, offset, length);
                }
            }

            /// <summary>
            /// Writes data as specified log level. Use when dumping confidential data.
            /// </summary>
            void Rebex.ILogWriter.Write(Rebex.LogLevel level, System.Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
            {
                this.meykt(level, area, message, buffer, offset, length);
            }

            private bool PrepareMessage(ref Rebex.LogLevel level, ref string message)
            {
                // Info is turned into Debug before the level check, so the message is filtered as
                // Debug. It is dropped when the destination accepts Info but not Debug.
                if (level == Rebex.LogLevel.Info && this.infoToDebug)
                    level = Rebex.LogLevel.Debug;

                if ((int)this.holder.Level > (int)level)
                    return false;

                if (this.prefix != null)
                    message = this.prefix + message;
                return true;
            }
            #endregion
        }
    }
}

namespace draralor
{
    /// <summary>
    /// Utility, never connected channel.
    /// </summary>
    class qdsqv : eroju, eoyir, hmevj, unnqi, IDisposable, dsoxq
    {
        /// <summary>
        /// Common exception message.
        /// </summary>
        public const string RejectedMessage = "Attempt to call Send/Receive method on the instance of the AlwaysDisconnectedChannel rejected.";

        /// <summary>
        /// Common instance.
        /// </summary>
        public static eroju xwnqp = new qdsqv();

        /// <summary>
        /// The private constructor means all users share Instance.
        /// </summary>
        private qdsqv()
        {
        }

        #region eroju

        /// <summary>
        /// Clears resources associated with this instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Closes the channel immediately.
        /// </summary>
        public Task yviyf()
        {
            return hympc.lwjdz;
        }

        /// <summary>
        /// Receiving is rejected, the channel is never connected.
        /// </summary>
        /// <param name="buffer">Destination buffer.</param>
        /// <returns>Never returns; always throws.</returns>
        public Task<int> cfpiw(ArraySegment<byte> buffer)
        {
            // This throws synchronously instead of returning a faulted task, so the caller gets
            // the exception at the call itself, before any await.
            throw new InvalidOperationException(RejectedMessage);
        }

        /// <summary>
        /// Sending is rejected, the channel is never connected.
        /// </summary>
        /// <param name="data">Data to be sent.</param>
        /// <returns>Never returns; always throws.</returns>
        public Task<int> yvkux(ArraySegment<byte> data)
        {
            throw new InvalidOperationException(RejectedMessage);
        }
        #endregion

        #region unnqi

        /// <summary>
        /// Closes the writer.
        /// </summary>
        public Task vuqgd()
        {
            return hympc.gsqfc;
        }
        #endregion
    }
}
