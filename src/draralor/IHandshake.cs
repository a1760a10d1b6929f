/*
 * Disposable handshake contract: owner attachment, state, completion and byte-buffer processing.
 */
using System;

namespace draralor
{
    interface IHandshake : IDisposable
    {
        rkfqv State
        {
            get;
        }

        void Attach(irmfi owner);

        estfw Complete();

        int Process(dzieq<byte> input, dzieq<byte> output);
    }
}
