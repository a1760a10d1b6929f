/*
 * Exposes one shared wopvz instance, flcwv, on which every property accessor and method throws
 * InvalidOperationException. The exception message asks for an ITlsConnectionInfo implementation
 * to be registered in the TLS connection scoped services. Code that reads connection information
 * through flcwv therefore fails on its first member access.
 */
namespace draralor
{
    internal class xuwkh : wopvz
    {
        //// Status: Not implemented currently.
        public deqwe<Rebex.Net.TlsCipher> cpwbp
        {
            get
            {
                throw CreateMissingRegistrationException();
            }
            // Setting the value throws just as reading it does, so an assignment cannot silently
            // do nothing.
            set
            {
                throw CreateMissingRegistrationException();
            }
        }

        //// Status:: Not implemented currently.
        public hbeuc<hfpoe> ecjck
        {
            get
            {
                throw CreateMissingRegistrationException();
            }
        }

        //// Status: Not implemented currently.
        public deqwe<vjhkd> hhtlh
        {
            get
            {
                throw CreateMissingRegistrationException();
            }
            set
            {
                throw CreateMissingRegistrationException();
            }
        }

        //// Status: Not implemented currently.
        public bool wbhqt
        {
            get
            {
                throw CreateMissingRegistrationException();
            }
        }

        //// Status: Not implemented currently.
        public string xcggw
        {
            get
            {
                throw CreateMissingRegistrationException();
            }
            set
            {
                throw CreateMissingRegistrationException();
            }
        }

        //// Status: Not implemented currently.
        public bool omzqe()
        {
            throw CreateMissingRegistrationException();
        }

        //// Status: Not implemented currently.
        public bool tpdph()
        {
            throw CreateMissingRegistrationException();
        }

        /// <summary>
        /// Each call builds a new exception object, so no exception instance is shared between
        /// callers.
        /// </summary>
        private static System.InvalidOperationException CreateMissingRegistrationException()
        {
            return new System.InvalidOperationException(MissingRegistrationMessage);
        }

        public static readonly xuwkh flcwv;
        private const string MissingRegistrationMessage = "You should register ITlsConnectionInfo implementation in the TLS connection scoped services.";
        /// <summary>
        /// The static constructor runs once, before xuwkh is first used, and creates the single
        /// flcwv instance.
        /// </summary>
        static xuwkh()
        {
            flcwv = new xuwkh();
        }
        /// <summary>
        /// The constructor is private, so code outside this class can only reach the flcwv
        /// instance.
        /// </summary>
        private xuwkh()
        {
        }
    }
}
