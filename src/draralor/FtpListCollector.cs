/*
 * Acts as the write target of a listing transfer: incoming bytes are split at LF, and a partial
 * line stays in the stream's own buffer until its LF arrives. Each complete line is decoded with
 * the Ftp's encoding, logged and handed to ProcessLine. The base ProcessLine raises the
 * item-received event and appends the line to the supplied list. Dispose flushes the last
 * unterminated line, and once a handler sets AbortTransfer, further input is dropped.
 */
using System.Collections;
using System.IO;
using System.Text;

namespace draralor
{
    /// <summary>
    ///   List collector.
    /// </summary>
    /// <remarks>
    ///   This class is used as a target Stream of LIST command operation.
    /// </remarks>
    internal class FtpListCollector : MemoryStream
    {
        private readonly Rebex.Net.Ftp ftp;
        private readonly Encoding encoding;
        private readonly Rebex.Net.FtpListingType listingType;
        private readonly ArrayList lines;
        /// <summary>
        /// Set from AbortTransfer in RaiseItemReceived and never cleared; while it is true, Write,
        /// ProcessBuffer and ProcessRemaining return at once.
        /// </summary>
        private bool cancelled;

        /// <summary>
        ///   Drop the stream contents and cancel data transfer.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return this.cancelled;
            }
        }

        public FtpListCollector(Rebex.Net.Ftp ftp, Rebex.Net.FtpListingType type, ArrayList list)
        {
            this.ftp = ftp;
            if (this.ftp != null)
                this.encoding = this.ftp.gbkvd();
            this.listingType = type;
            this.lines = list;
        }

        /// <summary>
        /// Returns the absolute buffer index of the first byte 10 (LF) among the count bytes from
        /// offset, or -1.
        /// </summary>
        private static int FindLineFeed(byte[] buffer, int offset, int count)
        {
            for (int index1 = 0; index1 < count; index1++)
            {
                int index2 = offset + index1;
                if ((int)buffer[index2] == 10)
                    return index2;
            }
            return -1;
        }

        /// <summary>
        /// Returns false only when cancelled. With no Ftp or no handlers, it returns true and
        /// leaves line and item alone. Otherwise it stores the handler's AbortTransfer, and Ignore
        /// nulls both values so the caller skips them. The current item is still processed when the
        /// handler aborts.
        /// </summary>
        protected bool RaiseItemReceived(
          ref string line,
          ref Rebex.Net.FtpItem item)
        {
            if (this.cancelled)
                return false;
            if (this.ftp == null || !this.ftp.HasListItemReceivedHandlers)
                return true;
            Rebex.Net.FtpListItemReceivedEventArgs e = new Rebex.Net.FtpListItemReceivedEventArgs(this.listingType, line, item, this.ftp.mualh);
            this.ftp.TriggerListItemReceived(e);
            this.cancelled = e.AbortTransfer;
            if (e.Ignore)
            {
                line = null;
                item = null;
            }
            return true;
        }

        /// <summary>
        ///   Process the LIST item.
        /// </summary>
        /// <param name="itemLine">The raw item line received from an FTP server.</param>
        public virtual void ProcessLine(string itemLine)
        {
            if (itemLine.Length == 0)
                return;
            Rebex.Net.FtpItem item = (Rebex.Net.FtpItem)null;
            if (!this.RaiseItemReceived(ref itemLine, ref item))
                return;
            if (itemLine != null)
                this.lines.Add(itemLine);
        }

        private void ProcessBuffer(byte[] buffer, int offset, int count)
        {
            if (this.cancelled)
                return;
            bool found = false;
            while (count > 0 && !found)
            {
                // Strips trailing CR and LF bytes, so the CR of a CRLF line end is dropped. A line
                // of only CRs becomes empty, and ProcessLine ignores it.
                byte last = buffer[offset + count - 1];
                if ((int)last == 10 || (int)last == 13)
                    --count;
                else
                    found = true;
            }
            string line = this.encoding.GetString(buffer, offset, count);
            this.ftp.labne(Rebex.LogLevel.Debug, "Info", "Item: {0}", (object)line);
            this.ProcessLine(line);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (this.cancelled)
                return;
            // A non-empty stream holds the start of a line from an earlier Write. For "ab" and
            // then "c\nde\n", the first call stores "ab". The second appends "c", processes "abc",
            // then processes "de", and stores nothing.
            if (this.Length > 0L)
            {
                int index1 = FtpListCollector.FindLineFeed(buffer, offset, count);
                if (index1 < 0)
                {
                    base.Write(buffer, offset, count);
                    return;
                }
                int count1 = index1 - offset;
                base.Write(buffer, offset, count1);
                count -= count1 + 1;
                offset = index1 + 1;
                this.ProcessBuffer(this.GetBuffer(), 0, (int)this.Length);
                // SetLength(0) also moves Position back to 0, so the next partial line is written
                // from the start of the buffer.
                this.SetLength(0L);
            }
            while (true)
            {
                int num1 = FtpListCollector.FindLineFeed(buffer, offset, count);
                if (num1 < 0)
                {
                    base.Write(buffer, offset, count);
                    return;
                }
                int count2 = num1 - offset;
                this.ProcessBuffer(buffer, offset, count2);
                count -= count2 + 1;
                offset = num1 + 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Runs before base.Dispose, while the buffered bytes are still in place.
            if (disposing)
                this.ProcessRemaining();
            base.Dispose(disposing);
        }

        private void ProcessRemaining()
        {
            if (this.cancelled)
                return;
            this.ProcessBuffer(this.GetBuffer(), 0, (int)this.Length);
        }
    }
}
