/*
 * Bundles a byte buffer, a completion source for an int result, a cancellation token and a timeout
 * into one object. All four are set once by the constructor and only read afterwards, since every
 * setter is private.
 */
using System;
using System.Threading;

namespace draralor
{
    internal class rbzal
    {
        private dzieq<byte> buffer;

        private izqwi<int> completionSource;

        private CancellationToken token;

        private TimeSpan timeout;

        public dzieq<byte> wzskf
        {
            get
            {
                return buffer;
            }
            private set
            {
                buffer = value;
            }
        }

        public izqwi<int> hmvaq
        {
            get
            {
                return completionSource;
            }
            private set
            {
                completionSource = value;
            }
        }

        public CancellationToken bjflc
        {
            get
            {
                return token;
            }
            private set
            {
                token = value;
            }
        }

        public TimeSpan hrrog
        {
            get
            {
                return timeout;
            }
            private set
            {
                timeout = value;
            }
        }

        /// <summary>
        /// No argument is checked: an empty buffer, a null completion source or a zero timeout is
        /// stored as given.
        /// </summary>
        public rbzal(dzieq<byte> userBuffer, izqwi<int> tcs, CancellationToken cancellationToken, TimeSpan receiveTimeout)
        {
            wzskf = userBuffer;
            hmvaq = tcs;
            bjflc = cancellationToken;
            hrrog = receiveTimeout;
        }
    }
}
