/*
 * Holds the mutable state of one handshake: parameters and cipher that start as pmvke, a
 * collection of hfpoe entries, a description text and a completion flag. The flag is an fvldy
 * created once in the constructor; omzqe and tpdph forward to its gesqn and ofmzz, and wbhqt reads
 * its akfzm.
 */
using Rebex.Net;

namespace draralor
{
    internal class kgvxj : wopvz
    {
        private readonly fvldy _completedFlag;

        private deqwe<vjhkd> _parameters;

        private deqwe<TlsCipher> _cipher;

        private hbeuc<hfpoe> _entries;

        private string _description;


        // constructor

        public kgvxj()
        {
            // The flag field is readonly and is created before anything else, so omzqe, tpdph and
            // wbhqt act on this same object for the context's whole lifetime.
            _completedFlag = new fvldy();

            hhtlh = deqwe<vjhkd>.pmvke;
            cpwbp = deqwe<TlsCipher>.pmvke;
            ecjck = new hbeuc<hfpoe>();
            xcggw = string.Empty;
        }


        public deqwe<vjhkd> hhtlh
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
        public deqwe<TlsCipher> cpwbp
        {
            get { return _cipher; }
            set { _cipher = value; }
        }
        public hbeuc<hfpoe> ecjck
        {
            get { return _entries; }
            // The private setter lets callers use the collection but not swap in a different one.
            private set { _entries = value; }
        }
        public bool wbhqt
        {
            get { return _completedFlag.akfzm; }
        }
        public string xcggw
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool omzqe()
        {
            return _completedFlag.gesqn();
        }

        public bool tpdph()
        {
            return _completedFlag.ofmzz();
        }
    }
}
