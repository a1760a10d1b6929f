using System.Text;

namespace Rebex
{
    /// <summary>
    /// The text encodings the library uses.
    /// </summary>
    internal static class EncodingTools
    {
        static EncodingTools()
        {
            // Code pages such as windows-1252 or ibm437, named by servers, are not built in.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static Encoding ASCII
        {
            get { return Encoding.ASCII; }
        }

        public static Encoding UTF8
        {
            get { return Encoding.UTF8; }
        }

        public static Encoding Default
        {
            get { return Encoding.Default; }
        }

        public static Encoding GetEncoding(string name)
        {
            return Encoding.GetEncoding(name);
        }

        /// <summary>Decodes count bytes from offset with the encoding.</summary>
        public static string lvpwg(Encoding encoding, byte[] bytes, int offset, int count)
        {
            return encoding.GetString(bytes, offset, count);
        }
    }
}
