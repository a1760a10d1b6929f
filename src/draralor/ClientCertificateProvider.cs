/*
 * Base certificate provider whose kdbaw always throws InvalidOperationException, so a request can
 * only be served by a subclass that overrides it.
 */
using System;

namespace draralor
{
    internal class ClientCertificateProvider : ygjac
    {
        public virtual void kdbaw(kxruk request)
        {
            throw new InvalidOperationException(ImplementationRequiredMessage);
        }

        private const string ImplementationRequiredMessage = "Specific implementation required.";
    }
}
