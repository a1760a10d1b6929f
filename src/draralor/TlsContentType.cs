/*
 * Byte-sized TLS record content types, numbered 20 to 23 as on the wire.
 */
namespace draralor
{
    enum TlsContentType : byte
    {
        Invalid = 0,

        ChangeCipherSpec = 20,

        Alert = 21,

        Handshake = 22,

        ApplicationData = 23,
    }
}
