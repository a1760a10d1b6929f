/*
 * Wraps a handshake message together with its key schedule and tracks which of the two it must
 * dispose. Ownership of the message is fixed at construction. Ownership of the key schedule can be
 * dropped later through fuzqk, after which Dispose leaves the secrets alone.
 */
namespace draralor {
    using System;

    internal sealed class wuquk : IDisposable {
        private readonly sbnsj message;
        private readonly bool ownMessage;
        private bool disposed = false;

        private readonly deqwe<tterw> keySchedule;
        private string messageDescription;

        public wuquk(sbnsj handshakeMessage, deqwe<tterw> keySchedule, bool ownKeySchedule = false, bool ownMessage = false) {
            if (handshakeMessage == null) {
                throw new ArgumentNullException(nameof(handshakeMessage));
            }

            if (keySchedule == null) {
                throw new ArgumentNullException(nameof(keySchedule));
            }

            this.aoaim = ownKeySchedule;

            this.message = handshakeMessage;
            this.ownMessage = ownMessage;

            // Each secret goes through gjlgb when the schedule is owned; otherwise the caller's
            // secret instance is kept as is.
            this.keySchedule = dnatw.ymxeh(keySchedule, secret => ownKeySchedule ? secret.gjlgb() : secret);

            // Captured once at construction and never refreshed afterwards.
            this.messageDescription = handshakeMessage.tarnj();

            this.disposed = false;
        }

        public bool aoaim { get; private set; }

        public sbnsj xjckx {
            get {
                this.EnsureNotDisposed();

                return this.message;
            }
        }

        public deqwe<tterw> ezokd {
            get {
                this.EnsureNotDisposed();

                return this.keySchedule;
            }
        }

        public string kpvnj {
            get {
                this.EnsureNotDisposed();

                return this.messageDescription;
            }
        }

        /// <summary>
        /// Call this after handing the key schedule to another owner, so that this wrapper no
        /// longer disposes it.
        /// </summary>
        public void fuzqk() {
            this.EnsureNotDisposed();
            this.aoaim = false;
        }

        public void Dispose() {
            if (!this.disposed) {
                if (this.aoaim) {
                    // Passes a dispose action for each secret and an empty second callback.
                    this.keySchedule.mgrpv(secret => secret.Dispose(), () => {
                    });
                }

                if (this.ownMessage) {
                    this.message.Dispose();
                }
                this.disposed = true;
            }
        }

        private void EnsureNotDisposed() {
            if (this.disposed) {
                ywjvt.uycel(this.GetType());
            }
        }
    }
}
