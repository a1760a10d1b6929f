/*
 * Wraps a stream so that changes are tracked and, when the rzymi override runs, a modified stream
 * is rewound and its content is passed to the node through ztjhg. The extension method is the
 * entry point: it checks its arguments and either returns an existing wrapper as it is or builds a
 * new one around the stream, content and node. Reads, seeks and length queries pass straight
 * through, while SetLength, Write, WriteByte and BeginWrite set a modified flag first.
 * Lock-protected disposing and disposed flags let the body of rzymi run at most once per instance.
 */
using System;
using System.IO;

namespace draralor
{

    /// <summary>
    /// Stream notifies target node after Dispose if something was changed.
    /// </summary>
    internal static class FileNodeContentNotifyStreamExtensions
    {

        public static Stream AsContentNotifyStream(this Stream originalStream, mjaeq vfsNode, Rebex.IO.FileSystem.NodeContent content)
        {

            if (originalStream == null)
            {
                throw new ArgumentNullException("originalStream");
            }

            if (vfsNode == null)
            {
                throw new ArgumentNullException("vfsNode");
            }

            // A stream that is already a wrapper comes back unchanged, so wrapping twice never
            // stacks two wrappers, and the vfsNode and content given here are then ignored;
            // content is not checked here, but a null content reaching the constructor throws
            // ArgumentNullException.
            FileNodeContentNotifyStream closeOnRebexDispose = originalStream as FileNodeContentNotifyStream;

            if (closeOnRebexDispose == null)
            {
                closeOnRebexDispose = new FileNodeContentNotifyStream(originalStream, content, vfsNode);
            }

            return closeOnRebexDispose;
        }
    }

    internal class FileNodeContentNotifyStream : azqtu
    {
        /// <summary>
        /// Guards only the disposing and disposed flags in rzymi; being private to the instance, no
        /// outside code can lock on it.
        /// </summary>
        private readonly object _lockObject;
        private readonly Rebex.IO.FileSystem.NodeContent _content;
        private readonly mjaeq _node;
        private readonly Stream _stream;
        private bool _isDisposing;
        private bool _isDisposed;
        /// <summary>
        /// Set before any call that can change data and cleared only after ztjhg returns in rzymi;
        /// Read, Seek and Position leave it untouched.
        /// </summary>
        private bool _isModified;

        public FileNodeContentNotifyStream(Stream originalStream, Rebex.IO.FileSystem.NodeContent content, mjaeq node)
        {

            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (originalStream == null)
            {
                throw new ArgumentNullException("originalStream");
            }

            this._stream = originalStream;
            this._content = content;
            this._node = node;
            this._isDisposed = false;
            this._isModified = false;
            this._isDisposing = false;

            this._lockObject = new object();
        }

        /// <summary>
        /// Derives the content from the wrapped stream itself through CreateReadOnlyContent instead
        /// of taking it as an argument.
        /// </summary>
        public FileNodeContentNotifyStream(Stream originalStream, mjaeq node)
            : this(originalStream, Rebex.IO.FileSystem.NodeContent.CreateReadOnlyContent(originalStream), node)
        {
        }

        public override bool CanRead
        {
            get
            {
                return this._stream.CanRead;
            } //get
        }

        public override bool CanSeek
            {
            get
            {
                return this._stream.CanSeek;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return this._stream.CanWrite;
            } //get
        }

        public override long Length
        {
            get
            {
                return this._stream.Length;
            } //get
        }

        public override long Position
            {
            get
            {
                return this._stream.Position;
            }

            set 
            {
                this._stream.Position = value;
            } 
        }

        public override void Flush()
        {
            this._stream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return this._stream.Seek(offset, origin);
        }

        public override void SetLength(long value )
        {
            // The flag is set before delegating, so a SetLength that throws still counts as a
            // modification and the node is still given the content later.
            this._MarkModified();
            this._stream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return this._stream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this._MarkModified();
            this._stream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            this._MarkModified();
            base.WriteByte(value);
        }

        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count,
            AsyncCallback callback, object state)
        {
            // Only the start of an asynchronous write is seen here, so the flag is set before any
            // bytes reach the stream.
            this._MarkModified();
            return base.BeginWrite(buffer, offset, count, callback, state);
        }

        protected override void rzymi()
        {
// Mark as disposing, so that the release cannot be entered twice
            lock (this._lockObject)
            {
                // Checking both flags makes a second call return without effect, whether it
                // overlaps a cleanup still running or comes after one has finished.
                if (this._isDisposed || this._isDisposing)
                {
                    return;
                }

                this._isDisposing = true;
            }

            try
            {
                if (this._isModified)
                {
                    // The rewind happens before ztjhg, so the wrapped stream is at offset 0 when
                    // the node gets the content; the flag is cleared only if ztjhg returns
                    // normally.
                    this.Position = 0;
                    this._node.ztjhg(this._content);
                    this._isModified = false;
                }

                // The wrapped stream is disposed here only when the content's rywrl is true;
                // otherwise it stays open after the wrapper's cleanup.
                if (this._content.rywrl)
                {
                    this._stream.Dispose();
                }

                base.rzymi();
            }
            finally
            {
// Mark as disposed

                lock (this._lockObject)
                {
                    // Set in finally, so even if ztjhg, the dispose or the base cleanup throws,
                    // the wrapper ends up marked disposed and a later call will not retry the
                    // notification.
                    this._isDisposed = true;
                    this._isDisposing = false;
                }
            }
        }

        private void _MarkModified()
        {
            this._isModified = true;
        }
    } //class FileNodeContentNotifyStream

}
