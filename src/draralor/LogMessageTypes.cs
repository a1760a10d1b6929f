namespace draralor {
	/// <summary>
	/// Category names attached to log messages. The values are constants, so they are copied into
	/// each compiled caller. Changing a value needs those callers rebuilt, and anything that
	/// filters logs by this text sees the new name.
	/// </summary>
	class LogMessageTypes {
		/// <summary>
		/// Log message type: Information sent towards the server.
		/// </summary>
		public const string LogTypeInfo = "Info";

		/// <summary>
		/// Log message type: Command sent towards the server.
		/// </summary>
		public const string LogTypeCommand = "Command";

		/// <summary>
		/// Log message type: Response received from the server.
		/// </summary>
		public const string LogTypeResponse = "Response";

		/// <summary>
		/// Log message type: SOCKS server transfer.
		/// </summary>
		public const string LogTypeSocksServer = "SocksServer";

		/// <summary>
		/// Log message type: Batch operation.
		/// </summary>
		public const string LogTypeBatch = "Batch";

		/// <summary>
		/// Log message type: Proxy server status message (such as authentication).
		/// </summary>
		public const string LogTypeProxy = "Proxy";

		/// <summary>
		/// Log message type: Information about the
		/// DEFLATE compressed transfer into or out of the connection.
		/// </summary>
		public const string LogTypeDeflate = "DEFLATE";

		/// <summary>
		/// Log message type: Information about the certificate.
		/// </summary>
		public const string LogTypeCert = "CERT";

		/// <summary>
		/// Log message type: Information about the
		/// HTTP protocol communication.
		/// </summary>
		public const string LogTypeHttp = "HTTP";

		/// <summary>
		/// Log message type: Information about the
		/// CRL protocol communication.
		/// </summary>
		public const string LogTypeCrl = "CRL";

		/// <summary>
		/// Log message type: Information about the
		/// EWS protocol communication.
		/// </summary>
		public const string LogTypeEws = "EWS";

		/// <summary>
		/// Log message type: Information about the TLS protocol communication.
		/// </summary>
		public const string LogTypeTls = "TLS";

		/// <summary>
		/// Log message type: Information about the
		/// SSH protocol communication.
		/// </summary>
		public const string LogTypeSsh = "SSH";

		/// <summary>
		/// Log message type: Information about the
		/// ZIP compressing operation.
		/// </summary>
		public const string LogTypeZip = "ZIP";

		/// <summary>
		/// Log message type: Information about the
		/// WebSocket protocol communication.
		/// </summary>
		public const string LogTypeWebSocket = "WebSocket";

		/// <summary>
		/// Log message type: Information about the File Transfer log messages
		/// that are redirected from the redirector.
		/// </summary>
		public const string LogTypeFileTransfer = "FileTransfer";

		/// <summary>
		/// Log message type: Information about the scripting activity.
		/// </summary>
		public const string LogTypeScripting = "Scripting";
	}
}
