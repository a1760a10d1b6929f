/*
 * Holds the fixed message texts for exceptions raised by the FTP client code, as public string
 * constants in an internal class that has no other members. Because constants are static, callers
 * in the same assembly use them by name without an instance. Several texts contain a {0}
 * placeholder and are filled in by a composite-format call before being shown. The texts cover
 * argument checks, connection and locking state, response parsing, timeouts, data transfer, stream
 * capabilities and TLS/SSL setup.
 */
using System.Net;
using Rebex;

namespace draralor
{
	internal class wgqwy
	{
		public const string futbi = "Cannot set null proxy.";

		public const string wzauk = "If 'offset' is specified, 'count' must be specified as well.";

		public const string vafxt = "Unknown listing type.";

		public const string uqmal = "Two different server ports specified.";

		public const string faixz = "FTP response is too long.";

		/// <summary>
		/// The {0} placeholder needs one format argument. Passing this text to string.Format with
		/// no arguments raises a FormatException, while extra arguments are ignored.
		/// </summary>
		public const string htzpg = "Invalid FTP response ({0}).";

		public const string mlpzm = "Invalid FTP code.";

		public const string zogno = "Ftp object was disposed while an operation was in progress.";

		public const string qbxrk = "Ftp object was disposed.";

		public const string cjytp = "Abort timeout exceeded.";

		public const string vaswc = "Timeout exceeded.";

		public const string elvbb = "Timeout exceeded while waiting for server response. The server was probably unable to establish the active mode data connection.";

		public const string dalnx = "The operation was aborted.";

		public const string jlglt = "Invalid transfer type.";

		public const string fkylv = "Invalid item type.";

		public const string edrnx = "Invalid item format.";

		public const string xvfzl = "Invalid proxy type.";

		public const string mtswh = "Unable to transfer data because the FTP control channel is running over a non-TCP socket.";

		public const string oseml = "Local path is not a file path or you do not have permission to access it.";

		public const string pqkta = "Premature success response was received from the server even though the upload is still in progress.";

		public const string qdnzj = "Not connected to the server.";

		public const string kcgby = "Already connected to the server.";

		public const string btidd = "Cannot change working directory back to the original location.";

		/// <summary>
		/// The {0} slot completes the phrase 'the Ftp object is ...', so the argument should read
		/// as a state description.
		/// </summary>
		public const string iulbl = "Cannot flush control connection because the Ftp object is {0}.";

		/// <summary>
		/// Enforces one request at a time on the control connection: a new command cannot go out
		/// until the reply to the earlier one has been read.
		/// </summary>
		public const string qsjdf = "Cannot send command to the server because the response for previous one was not received.";

		public const string mflaf = "No response from the server is expected.";

		public const string nsynh = "Another operation is pending.";

		public const string uhfqa = "Ftp object is not locked.";

		/// <summary>
		/// Holds exactly the same text as jlglt, so the message alone does not tell which of the
		/// two constants produced it.
		/// </summary>
		public const string kmryf = "Invalid transfer type.";

		public const string ukajd = "Unable to parse server response to {0} command.";

		public const string veiij = "Unclassifiable FTP error.";

		public const string xujuw = "The server has closed the connection.";

		public const string fqgwk = "Error while receiving response from the server.";

		public const string ivuwj = "Error while sending request to the server.";

		public const string aovba = "Error while transferring data.";

		public const string dbkxl = "This stream does not support seek operations.";

		public const string cecxk = "This stream does not support reading.";

		public const string jkqdj = "This stream does not support writing.";

		public const string zyltv = "Stream is closed.";

		public const string uguox = "FtpWebRequest does not support {0}.";

		public const string zqezc = "Unsupported verb-type.";

		public const string gjhhf = "Cannot send data with this verb-type.";

		public const string vjliu = "Cannot set the property while operation is pending.";

		public const string anjlb = "The requested operation is not supported.";

		public const string yfrnj = "Not logged on.";

		/// <summary>
		/// wpcrk throws this same text as a literal when a block-mode descriptor is cut short or
		/// carries an unknown flag byte.
		/// </summary>
		public const string bdbgg = "Unsupported block descriptor.";

		public const string madue = "Timeout exceeded while waiting for welcome message. Make sure you are connecting to an ordinary FTP or explicitly secured FTP/SSL server.";

		public const string zdixn = "Unable to connect to an ordinary FTP or explicitly secured FTP/SSL server using implicit FTP/SSL. Try using explicit security mode instead.";

		public const string qmcyu = "TLS/SSL through FTP proxy is not possible.";

		public const string gxjnz = "TLS/SSL is not currently in use.";

		public const string tyrpb = "Reinitialize is not supported by this server at this time.";

		public const string dhbai = "Incoming data detected during upload.";

		public const string pnlwi = "One or both servers do not support secure server-to-server transfers.";

		public const string uwtzs = "Rebex FTP/SSL does not support SFTP/SSH protocol. Use Rebex SFTP or SSH component instead.";

		public const string pacla = "Cannot seek before the beginning of the file.";

		public const string axibs = "It is not easily possible to determine whether a file or directory exists at this server. Multi-file operations will not work.";

		public const string njntb = "No Tumbleweed server detected.";

		public const string rcipy = "Tumbleweed bug detected, cannot continue.";

		public const string dagqv = "Active mode not supported on this socket type.";

		/// <summary>
		/// The {0} slot takes the name of the item that was seen twice.
		/// </summary>
		public const string wible = "Duplicate item '{0}' encountered.";
	}
}
