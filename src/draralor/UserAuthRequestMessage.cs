namespace draralor
{
    /// <summary>
    /// SSH_MSG_USERAUTH_REQUEST (RFC 4252 §5): user, service and method, then the method's fields.
    /// </summary>
    internal class UserAuthRequestMessage : ojmox
    {
        private readonly string userName;
        private readonly string serviceName;
        private readonly string methodName;
        private readonly object[] fields;

        public UserAuthRequestMessage(string userName, string serviceName, string methodName, params object[] fields)
        {
            this.userName = userName;
            this.serviceName = serviceName;
            this.methodName = methodName;
            this.fields = fields;
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 50);
            eqhyn(bufferWriter, userName);
            eqhyn(bufferWriter, serviceName);
            eqhyn(bufferWriter, methodName);
            syorb(bufferWriter, fields);
        }
    }
}
