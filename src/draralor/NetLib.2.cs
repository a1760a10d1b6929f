/*
 * Declares a byte flag enum, a read-only string-keyed property bag, and interfaces for file read,
 * write and create and for socket observation.
 */
using System;

namespace draralor
{
    enum ChannelFlags : byte
    { None = 0 }

    interface IPropertyBag
    { 
        object this[string key] { get; }

        System.Collections.Generic.ICollection<string> Keys { get; }

        System.Collections.Generic.ICollection<object> Values { get; }

        bool ContainsKey(string key);

        /// <summary>
        /// GetEnumerator is declared directly rather than by inheriting IEnumerable, so foreach
        /// works by pattern but LINQ extension methods do not apply.
        /// </summary>
        System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, object>> GetEnumerator();
    }

    interface IFileOperations : IDisposable
    {
        vidak Read(utumy request);
        vidak Write(utumy request);

        mstdn Create(phcfq request);
    }

    interface ISocketObserver
    { 
        void OnConnected(System.Net.Sockets.Socket socket);

        void Log(Rebex.LogLevel level, string message, Exception error);
    }
}
