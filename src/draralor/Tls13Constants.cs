/*
 * Shared constants for the TLS 1.3 code: record and handshake size limits, message and format
 * strings for errors and text, fixed numeric limits, and one shared empty byte array.
 */
namespace draralor
{
    internal static class Tls13Constants
    {
        // static String

        public const string NullText = "<Null>";

        public const string ProtocolName = "TLS 1.3";


        // Number

        public const int MaxPlaintextLength = 16384;

        /// <summary>
        /// Equals MaxPlaintextLength plus 256 (16384 + 256 = 16640).
        /// </summary>
        public const int MaxCiphertextLength = 16640;

        /// <summary>
        /// One byte more than MaxPlaintextLength (16384 + 1).
        /// </summary>
        public const int MaxInnerPlaintextLength = 16385;

        public const int RecordHeaderLength = 5;

        public const byte ZeroByte = 0;

        /// <summary>
        /// Takes one argument and prints it in hexadecimal through {0:X}, so a value of 26 renders
        /// as "0x1A".
        /// </summary>
        public const string ValueNotDefinedMessage = "The value is not defined (0x{0:X}).";

        public const string UnexpectedAlertSizeMessage = "Unexpected alert size.";

        public const string InvalidExtensionDataMessage = "Invalid raw (byte[]) data for extension.";


        public const int UndefinedValue = -1;

        public const int ShortLimit = 5;

        public const int LongLimit = 100;

        public const int MediumLimit = 50;


        /// <summary>
        /// A zero-length array has no elements to overwrite, so every user can share this one
        /// instance instead of allocating a new empty array.
        /// </summary>
        public static readonly byte[] EmptyBytes = new byte[] { };


        public static readonly ulong RecordLimit = 24000000;


        // Error ouput

        internal const string DisposedInstanceMessage = "TLS 1.3: Cannot access a disposed instance ({0}).";

        public const string UnexpectedErrorMessage = "TLS 1.3 - Unexpected error.";

        public const string RecordCounterOverflowMessage = "TLS 1.3 Record counter overflow.";

        public const string ReceiveChannelClosedMessage = "Receive channel closed (read 0 bytes).";

        public const byte HandshakeHeaderLength = 4;

        public const string InvalidObjectMessage = "TLS 1.3: Object is not valid ({0}).";
    }
}
