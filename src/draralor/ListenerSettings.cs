/*
 * Holds a listener's configuration: the endpoint clients connect to, handler objects, an error
 * callback, a logger, options and a timeout. The constructor requires a non-null endpoint, which
 * cannot change afterward, creates the logger and sets a 60-second timeout. Every other value is a
 * plain read-write property with no validation. LogWriter reads and writes through the logger, so
 * it depends on the logger the constructor creates.
 */
using System;

namespace draralor
{
    class ListenerSettings
    {
        private bool isActive;

        private System.Net.IPEndPoint clientListeningEndPoint;

        private aopmy connectionHandler;

        private erwla sessionHandler;

        private pcjsl requestHandler;

        private System.Action<System.Exception> errorHandler;

        private xzccw logger;

        private dfuos options;

        private System.TimeSpan timeout;

        /// <summary>
        /// Throws ArgumentNullException for a null endpoint. Handlers, options and the error
        /// callback start as null and IsActive starts false, so callers assign them after
        /// construction.
        /// </summary>
        public ListenerSettings(System.Net.IPEndPoint clientListeningEndPoint)
        {
            if (clientListeningEndPoint == null)
            {
                throw new System.ArgumentNullException("clientListeningEndPoint");
            }

            ClientListeningEndPoint = clientListeningEndPoint;
            // The logger must exist before LogWriter is used, because LogWriter dereferences it
            // and Logger has only a private setter.
            Logger = new xzccw(typeof(kvexk), null, null);
            // This is the default timeout. The setter accepts any TimeSpan, including zero or
            // negative values, without checking.
            Timeout = System.TimeSpan.FromSeconds(60);
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                isActive = value;
            }
        }

        public System.Net.IPEndPoint ClientListeningEndPoint
        {
            get
            {
                return clientListeningEndPoint;
            }

            // The setter is private, so the endpoint is fixed once the constructor has run.
            private set
            {
                clientListeningEndPoint = value;
            }
        }

        public aopmy ConnectionHandler
        {
            get
            {
                return connectionHandler;
            }

            set
            {
                connectionHandler = value;
            }
        }

        public erwla SessionHandler
        {
            get
            {
                return sessionHandler;
            }

            set
            {
                sessionHandler = value;
            }
        }

        public pcjsl RequestHandler
        {
            get
            {
                return requestHandler;
            }

            set
            {
                requestHandler = value;
            }
        }

        /// <summary>
        /// This stays null unless a caller assigns a callback. Nothing in this class invokes it.
        /// </summary>
        public System.Action<System.Exception> ErrorHandler
        {
            get
            {
                return errorHandler;
            }

            set
            {
                errorHandler = value;
            }
        }

        /// <summary>
        /// Passes straight through to the logger's dqren member, so setting it changes the same
        /// logger object that Logger exposes.
        /// </summary>
        public Rebex.ILogWriter LogWriter
        {
            get
            {
                return Logger.dqren;
            }

            set
            {
                Logger.dqren = value;
            }
        }

        internal xzccw Logger
        {
            get
            {
                return logger;
            }

            private set
            {
                logger = value;
            }
        }

        public dfuos Options
        {
            get
            {
                return options;
            }

            set
            {
                options = value;
            }
        }

        public System.TimeSpan Timeout
        {
            get
            {
                return timeout;
            }

            set
            {
                timeout = value;
            }
        }
    }
}
