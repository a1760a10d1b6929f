/*
 * Accepts every transition: each check returns true regardless of the current message, next
 * message or handshake type.
 */
namespace draralor {
    internal class rrzkf : wumbz {
        public bool bqjui(bgtxa currentType, bgtxa nextType, wiesh handshakeType) {
            return true;
        }

        public bool vbnzk(nntla currentMessage, nntla nextMessage, wiesh handshakeType) {
            return true;
        }

        public bool tmckk(nntla currentMessage, nntla nextMessage, sbnsj handshakeMessage) {
            return true;
        }
    }
}
