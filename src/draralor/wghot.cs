/*
 * Adapts a stream tied to an Ftp client to the Stream API: every member forwards to the inner
 * stream, and Read, Write and Close catch FtpException and throw what its elgnr method returns
 * instead. Closing also disconnects the client, so closing this stream ends the whole FTP session,
 * not only the transfer.
 */
using Rebex.Net;
using System.IO;

namespace draralor
{
    /// <summary>
    /// Wrapper for .NET FTP stream over Rebex FTP stream.
    /// </summary>
    /// <exclude />
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class wghot : Stream
    {
        /// <summary>
        /// Stream every member forwards to; Close closes it before the client is disconnected.
        /// </summary>
        private readonly Stream innerStream;
        /// <summary>
        /// Client that Close disconnects.
        /// </summary>
        private readonly Ftp ftpClient;

        public override int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                return innerStream.Read(buffer, offset, count);
            }
            catch (FtpException ex)
            {
                // Callers see the exception elgnr returns rather than the FtpException itself;
                // Write and Close convert it the same way.
                throw ex.elgnr();
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            try
            {
                innerStream.Write(buffer, offset, count);
            }
            catch (FtpException ex)
            {
                throw ex.elgnr();
            }
        }

        /// <summary>
        /// CanRead, CanWrite, CanSeek, Length, Position, SetLength, Seek and Flush forward without
        /// converting FtpException.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                return innerStream.CanRead;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return innerStream.CanWrite;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return innerStream.CanSeek;
            }
        }

        public override long Length
        {
            get
            {
                return innerStream.Length;
            }
        }

        public override long Position
        {
            get
            {
                return innerStream.Position;
            }
            set
            {
                innerStream.Position = value;
            }
        }

        public override void SetLength(long length)
        {
            innerStream.SetLength(length);
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            return innerStream.Seek(offset, origin);
        }

        public override void Flush()
        {
            innerStream.Flush();
        }

        public override void Close()
        {
            try
            {
                innerStream.Close();
            }
            catch (FtpException ex)
            {
                throw ex.elgnr();
            }
            finally
            {
                // Runs even when closing the inner stream throws, so the client is always
                // disconnected; if Disconnect throws too, its exception replaces the one thrown
                // above.
                ftpClient.Disconnect();
            }
        }

        public wghot(Stream stream, Ftp ftp)
        {
            this.innerStream = stream;
            this.ftpClient = ftp;
        }
    }
}
