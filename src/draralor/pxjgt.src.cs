namespace draralor
{
    /// <summary>
    /// Message texts shared by the socket and proxy code. Socks4RequestFailed takes one format
    /// argument. HttpProxyError takes two: argument {1} is printed first and argument {0} goes in
    /// the parentheses, so the order of arguments passed to String.Format matters. Texts that read
    /// alike, such as SocketClosed and SocketAlreadyClosed or ConnectionTimedOut and
    /// OperationTimedOut, are separate constants, and editing one leaves the other unchanged.
    /// </summary>
    internal class SocketMessages
    {
        /// <summary>
        /// Control socket is not connected.
        /// </summary>        
        public const string ControlSocketNotConnected = "Control socket is not connected.";

        /// <summary>
        /// Socket is not connected.
        /// </summary>        
        public const string SocketNotConnected = "Socket is not connected.";

        /// <summary>
        /// The socket is already connected or listening.
        /// </summary>        
        public const string SocketAlreadyConnected = "The socket is already connected or listening.";

        /// <summary>
        /// The socket is not listening.
        /// </summary>        
        public const string SocketNotListening = "The socket is not listening.";

        /// <summary>
        /// The socket is no longer accepting connections.
        /// </summary>        
        public const string SocketNotAccepting = "The socket is no longer accepting connections.";

        /// <summary>
        /// Unsupported protocol.
        /// </summary>        
        public const string UnsupportedProtocol = "Unsupported protocol.";

        /// <summary>
        /// Unsupported endpoint.
        /// </summary>        
        public const string UnsupportedEndpoint = "Unsupported endpoint.";

        /// <summary>
        /// Operation is not allowed in the current state.
        /// </summary>        
        public const string InvalidState = "Operation is not allowed in the current state.";

        /// <summary>
        /// Unable to resolve hostname.
        /// </summary>        
        public const string UnableToResolveHostname = "Unable to resolve hostname.";

        /// <summary>
        /// A socket of a same socket type and settings must be used as a control socket.
        /// </summary>        
        public const string ControlSocketMismatch = "A socket of a same socket type and settings must be used as a control socket.";

        /// <summary>
        /// Only stream sockets are supported.
        /// </summary>        
        public const string OnlyStreamSockets = "Only stream sockets are supported.";

        /// <summary>
        /// Non-blocking sockets are not supported.
        /// </summary>        
        public const string NonBlockingNotSupported = "Non-blocking sockets are not supported.";

        /// <summary>
        /// Only TCP sockets are supported.
        /// </summary>        
        public const string OnlyTcpSockets = "Only TCP sockets are supported.";

        /// <summary>
        /// Socket has been closed.
        /// </summary>        
        public const string SocketClosed = "Socket has been closed.";

        /// <summary>
        /// The socket has been already closed.
        /// </summary>        
        public const string SocketAlreadyClosed = "The socket has been already closed.";

        /// <summary>
        /// Socks4/Socks5 does not support IPv6 protocol.
        /// </summary>        
        public const string SocksIPv6NotSupported = "Socks4/Socks5 does not support IPv6 protocol.";

        /// <summary>
        /// Socks4 request failed with code {0}.
        /// </summary>        
        public const string Socks4RequestFailed = "Socks4 request failed with code {0}.";

        /// <summary>
        /// General server failure.
        /// </summary>        
        public const string GeneralServerFailure = "General server failure.";

        /// <summary>
        /// Connection not allowed by ruleset.
        /// </summary>        
        public const string ConnectionNotAllowed = "Connection not allowed by ruleset.";

        /// <summary>
        /// Network unreachable.
        /// </summary>        
        public const string NetworkUnreachable = "Network unreachable.";

        /// <summary>
        /// Host unreachable.
        /// </summary>        
        public const string HostUnreachable = "Host unreachable.";

        /// <summary>
        /// Connection refused.
        /// </summary>        
        public const string ConnectionRefused = "Connection refused.";

        /// <summary>
        /// TTL expired.
        /// </summary>        
        public const string TtlExpired = "TTL expired.";

        /// <summary>
        /// Command not supported.
        /// </summary>        
        public const string CommandNotSupported = "Command not supported.";

        /// <summary>
        /// Address type not supported.
        /// </summary>        
        public const string AddressTypeNotSupported = "Address type not supported.";

        /// <summary>
        /// Unknown error.
        /// </summary>        
        public const string UnknownError = "Unknown error.";

        /// <summary>
        /// Server returned domain name, but IPv4 address was expected.
        /// </summary>        
        public const string DomainNameReturned = "Server returned domain name, but IPv4 address was expected.";

        /// <summary>
        /// Server returned IPv6 address, which is not supported yet.
        /// </summary>        
        public const string IPv6AddressReturned = "Server returned IPv6 address, which is not supported yet.";

        /// <summary>
        /// Unknown address type.
        /// </summary>        
        public const string UnknownAddressType = "Unknown address type.";

        /// <summary>
        /// Invalid Socks5 response.
        /// </summary>        
        public const string InvalidSocks5Response = "Invalid Socks5 response.";

        /// <summary>
        /// Authentication failed.
        /// </summary>        
        public const string AuthenticationFailed = "Authentication failed.";

        /// <summary>
        /// No acceptable authentication method found.
        /// </summary>        
        public const string NoAcceptableAuthMethod = "No acceptable authentication method found.";

        /// <summary>
        /// Socks5 not supported by the Socks server.
        /// </summary>        
        public const string Socks5NotSupported = "Socks5 not supported by the Socks server.";

        /// <summary>
        /// This method is not supported by a HTTP proxy.
        /// </summary>        
        public const string NotSupportedByHttpProxy = "This method is not supported by a HTTP proxy.";

        /// <summary>
        /// Invalid HTTP response.
        /// </summary>        
        public const string InvalidHttpResponse = "Invalid HTTP response.";

        /// <summary>
        /// Error {1} returned by a HTTP proxy ({0}).
        /// </summary>        
        public const string HttpProxyError = "Error {1} returned by a HTTP proxy ({0}).";

        /// <summary>
        /// An incomplete block of data was sent.
        /// </summary>        
        public const string IncompleteBlockSent = "An incomplete block of data was sent.";

        /// <summary>
        /// Connection attempt timed out.
        /// </summary>        
        public const string ConnectionTimedOut = "Connection attempt timed out.";

        /// <summary>
        /// An operation timed out.
        /// </summary>        
        public const string OperationTimedOut = "An operation timed out.";
    }
}
