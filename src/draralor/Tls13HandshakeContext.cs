using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// Mutable state for one handshake: optional parameters and cipher, a list of entries, a
    /// description and a completed flag.
    /// </summary>
    internal class Tls13HandshakeContext : wopvz
    {
        private readonly fvldy _completedFlag;

        private deqwe<vjhkd> _parameters;

        private deqwe<TlsCipher> _cipher;

        private hbeuc<hfpoe> _entries;

        private string _description;


        // constructor

        public Tls13HandshakeContext()
        {
            _completedFlag = new fvldy();

            // Begins with no parameters, no cipher, an empty entry list and an empty description,
            // so none of these are null at first.
            Parameters = deqwe<vjhkd>.pmvke;
            Cipher = deqwe<TlsCipher>.pmvke;
            Entries = new hbeuc<hfpoe>();
            Description = string.Empty;
        }


        public deqwe<vjhkd> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
        public deqwe<TlsCipher> Cipher
        {
            get { return _cipher; }
            set { _cipher = value; }
        }
        public hbeuc<hfpoe> Entries
        {
            get { return _entries; }
            // The entry list object itself is fixed; callers change its contents, not the
            // reference.
            private set { _entries = value; }
        }
        public bool IsCompleted
        {
            get { return _completedFlag.akfzm; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Marks the handshake completed; the returned bool comes straight from fvldy.gesqn.
        /// </summary>
        public bool SetCompleted()
        {
            return _completedFlag.gesqn();
        }

        /// <summary>
        /// Clears the completed flag; the returned bool comes straight from fvldy.ofmzz.
        /// </summary>
        public bool ResetCompleted()
        {
            return _completedFlag.ofmzz();
        }
    }
}
