using System;
using System.IO;
using draralor;

namespace Rebex.Net
{
    /// <summary>
    /// Wraps the stream produced by FtpWebRequest. For downloads, closing this response closes the
    /// stream that holds the connection.
    /// </summary>
    public class FtpWebResponse : System.Net.WebResponse
    {
        private const System.String DefaultContentType = "binary/octet-stream";
        private System.Net.WebHeaderCollection headers = default(System.Net.WebHeaderCollection);
        private System.Uri responseUri = default(System.Uri);
        private System.IO.Stream stream = default(System.IO.Stream);

        internal FtpWebResponse(System.IO.Stream stream, System.Uri uri)
        {
            headers = new System.Net.WebHeaderCollection();
            // The header collection is built once, with only the fixed content type. It never
            // reflects the actual file type.
            headers.Add("Content-type", DefaultContentType);
            responseUri = uri;
            this.stream = stream;
        }

        /// <summary>
        /// Gets or sets the content length of the FTP data in the FTP response.
        /// </summary>
        /// <remarks>
        /// This property is not supported and throws <see cref="NotSupportedException"/> every time it is accessed.
        /// </remarks>
        /// <exception cref="NotSupportedException">Always, since this property is not supported by FTP.</exception>
        public override System.Int64 ContentLength
        {
            get { throw new System.NotSupportedException(draralor.licmh.cubxy("FtpWebRequest does not support {0}.", "ContentLength")); }
        }

        /// <summary>
        /// Gets or sets the content type of the FTP data being returned in the FTP response.
        /// </summary>
        /// <remarks>
        /// Always returns <b>binary/octet-stream</b>.
        /// </remarks>
        public override System.String ContentType
        {
            get { return DefaultContentType; }
        }

        /// <summary>
        /// Holds the constructed collection of <see cref="System.Net.WebHeaderCollection"/> objects returned with the FTP/FTPS response.
        /// </summary>
        /// <remarks>
        /// This collection contains only:
        /// <list type="bullet">
        /// <item><description>Content type (<b>binary/octet-stream</b>)</description></item>
        /// </list>
        /// </remarks>
        public override System.Net.WebHeaderCollection Headers
        {
            get { return headers; }
        }

        /// <summary>
        /// Gets the URI that sent the response to the request.
        /// </summary>
        public override System.Uri ResponseUri
        {
            get { return responseUri; }
        }

        /// <summary>
        /// Returns the data stream from the FTP response.
        /// </summary>
        public override System.IO.Stream GetResponseStream()
        {
            // Returns the same stream instance on every call, so reading it twice continues from
            // the current position.
            return stream;
        }

        /// <summary>
        /// Closes a response and frees any resources associated with the response.
        /// </summary>
        public override void Close()
        {
            // Closing the response closes the stream, which releases the connection that the
            // request handed over with it.
            stream.Close();
        }
    }
}
