using System;
using System.Collections.Generic;
using System.Text;

using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// Server reply to the init message, carrying its protocol version and any extension name/data
    /// pairs.
    /// </summary>
    internal class clzoe : SftpPacket
    {
        private readonly int _version;

        private readonly IDictionary<string, byte[]> _extensions = new Dictionary<string, byte[]>();

        public oqkzr Session { get; set; }

        public aursy zlyck { get; set; }

        public int fsith
        {
            get
            {
                return _version;
            }
        }

        public string[] ExtensionNames()
        {
            var names = new string[_extensions.Keys.Count];
            _extensions.Keys.CopyTo(names, 0);
            return names;
        }

        /// <summary>
        /// Returns null rather than throwing when the server did not send the extension.
        /// </summary>
        public byte[] GetExtension(string name)
        {
            byte[] extension;
            if (!_extensions.TryGetValue(name, out extension))
                return null;
            return extension;
        }

        /// <summary>
        /// Decodes the raw extension bytes as text with the given encoding; null when absent.
        /// </summary>
        public string uikit(string name, Encoding encoding)
        {
            var extension = GetExtension(name);
            if (extension == null)
                return null;
            return encoding.GetString(extension, 0, extension.Length);
        }

        /// <summary>
        /// Throws when the first byte is not the version type; extension pairs are read until the
        /// buffer is used up.
        /// </summary>
        public clzoe(byte[] buffer, int offset, int count, Encoding encoding)
        {
            var stream = new mhwqh(buffer, offset, count, encoding);
            var messageType = stream.nrumc();
            if (messageType != SSH_FXP_VERSION)
                throw new InvalidOperationException("Invalid message.");
            // A version above int.MaxValue comes out negative after the cast.
            _version = (int) stream.zoxhg();
            while (stream.vvvpx > 0)
            {
                var name = stream.hgkim();
                var extension = stream.qgiif();
                // On a repeated extension name the first occurrence is kept and later ones are
                // dropped, so Add never throws.
                if (!_extensions.ContainsKey(name))
                    _extensions.Add(name, extension);
            }
        }

        public override string ToString()
        {
            return "SSH_FXP_VERSION ({0}, {1} extension{2})".cubxy(_version, _extensions.Count, _extensions.Count == 1 ? "" : "s");
        }
    }
}
