/*
 * Serves a request from the TlsParameters given at construction: it passes the parameters' hsgnh
 * value to the request, then hands the request on to the parameters' cdojg provider.
 */
using System;
using Rebex.Net;

namespace draralor
{
    internal class ParametersCertificateProvider : ClientCertificateProvider
    {
        public ParametersCertificateProvider(TlsParameters parameters)
        {
            bool flag = parameters == null;
            if (flag)
            {
                throw new ArgumentNullException("parameters");
            }

            this.parameters = parameters;
        }

        public override void kdbaw(kxruk request)
        {
            // exyjg runs before delegation, so cdojg receives the request only after this call.
            request.exyjg(this.parameters.hsgnh);
            this.parameters.cdojg.kdbaw(request);
        }

        private readonly TlsParameters parameters;
    }
}
