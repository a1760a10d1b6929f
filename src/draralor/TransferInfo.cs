/*
 * Holds the state of one transfer operation: its action, the FileSystemItem involved, the remote
 * and local paths, overall and per-item byte and item counters, the last progress report point and
 * an opaque user object. Most members are plain accessors over the private fields at the end, so
 * callers set and read the counters directly, with no checks or synchronization here. Static
 * factories build ready instances, each with rwnvj true: ewlsg for a single upload or download,
 * cqthk on top of ewlsg for a stream, uqppg and iqeiq for a listing, and CreateEmpty for a bare
 * instance.
 */
using Rebex;
using Rebex.IO;
using System;
using System.IO;

namespace draralor
{
    internal class iifoc
    {
        public bool rwnvj
        {
            get
            {
                return this.isForSingleOperation;
            }
            private set
            {
                this.isForSingleOperation = value;
            }
        }

        public bool xtxnc
        {
            get
            {
                return this.isLocking;
            }
            private set
            {
                this.isLocking = value;
            }
        }

        public TransferAction yprtt
        {
            get
            {
                return this.action;
            }
            private set
            {
                this.action = value;
            }
        }

        public FileSystemItem Item
        {
            get
            {
                return this.item;
            }
            private set
            {
                this.item = value;
            }
        }

        /// <summary>
        /// Uploading returns the remote path and every other action returns the local one. For
        /// listing instances the local path is set to null, so the result is null.
        /// </summary>
        public string TargetPath
        {
            get
            {
                if (this.yprtt != TransferAction.Uploading)
                {
                    return this.jjmob;
                }
                return this.ltboq;
            }
        }

        public string jjmob
        {
            get
            {
                return this.localPath;
            }
            set
            {
                this.localPath = value;
            }
        }

        public string ltboq
        {
            get
            {
                return this.remotePath;
            }
            set
            {
                this.remotePath = value;
            }
        }

        public long hkyty
        {
            get
            {
                return this.totalBytes;
            }
            set
            {
                this.totalBytes = value;
            }
        }

        public long dsixz
        {
            get
            {
                return this.processedBytes;
            }
            set
            {
                this.processedBytes = value;
            }
        }

        public int xeidv
        {
            get
            {
                return this.itemsTotal;
            }
            set
            {
                this.itemsTotal = value;
            }
        }

        public int ItemsProcessed
        {
            get
            {
                return this.itemsProcessed;
            }
            set
            {
                this.itemsProcessed = value;
            }
        }

        public int ItemsSkipped
        {
            get
            {
                return this.itemsSkipped;
            }
            set
            {
                this.itemsSkipped = value;
            }
        }

        public long dozuj
        {
            get
            {
                return this.currentItemTotalBytes;
            }
            set
            {
                this.currentItemTotalBytes = value;
            }
        }

        public long wvsqc
        {
            get
            {
                return this.currentItemProcessedBytes;
            }
            set
            {
                this.currentItemProcessedBytes = value;
            }
        }

        public long LastReportedBytes
        {
            get
            {
                return this.lastReportedBytes;
            }
            set
            {
                this.lastReportedBytes = value;
            }
        }

        public long LastReportTicks
        {
            get
            {
                return this.lastReportTicks;
            }
            set
            {
                this.lastReportTicks = value;
            }
        }

        /// <summary>
        /// Files transferred, items done (the ItemsProcessed the progress events report) and bytes
        /// of the transferred files (the Sftp and Ftp cores count them), and the last measured speed in bytes per second.
        /// </summary>
        public int nlufs { get; set; }

        /// <summary>
        /// Has no storage of its own and reads and writes ItemsProcessed, so a change through
        /// either name shows through both.
        /// </summary>
        public int lkgar
        {
            get { return this.ItemsProcessed; }
            set { this.ItemsProcessed = value; }
        }

        /// <summary>
        /// This and rphnl are auto-properties with their own storage, apart from the field-backed
        /// counters.
        /// </summary>
        public long jqwjw { get; set; }

        public long rphnl { get; set; }

        public object fbjto
        {
            get
            {
                return this.userState;
            }
            set
            {
                this.userState = value;
            }
        }

        public bool IsUploading
        {
            get
            {
                return this.yprtt == TransferAction.Uploading;
            }
        }

        public bool IsDownloading
        {
            get
            {
                return this.yprtt == TransferAction.Downloading;
            }
        }

        public bool IsDeleting
        {
            get
            {
                return this.yprtt == TransferAction.Deleting;
            }
        }

        public bool IsListing
        {
            get
            {
                return this.yprtt == TransferAction.Listing;
            }
        }

        /// <summary>
        /// Action, rwnvj and xtxnc go through private setters. Afterwards only fbeez can change
        /// xtxnc, and action and rwnvj stay fixed.
        /// </summary>
        public iifoc(TransferAction action, bool isForSingleOperation, bool isLocking)
        {
            this.yprtt = action;
            this.rwnvj = isForSingleOperation;
            this.xtxnc = isLocking;
        }

        /// <summary>
        /// Shallow copy: the clone shares the same Item and fbjto objects, so a SetLength on a
        /// kblkh shows through both.
        /// </summary>
        public iifoc Clone()
        {
            return (iifoc)base.MemberwiseClone();
        }

        /// <summary>
        /// Stores the values as given, with no null or consistency checks. The listing factories
        /// pass null for localPath.
        /// </summary>
        public void SetItem(FileSystemItem item, string remotePath, string localPath)
        {
            this.Item = item;
            this.ltboq = remotePath;
            this.jjmob = localPath;
        }

        public void fbeez(bool isLocking)
        {
            this.xtxnc = isLocking;
        }

        /// <summary>
        /// hkyty is copied from the item's length. It stays -1 when the size is unknown, as
        /// for remote files or uploads with no local path.
        /// </summary>
        public static iifoc ewlsg(TransferAction action, string remotePath, string localPath, char[] separators)
        {
            // Every instance built here is single-operation, locking and counts one item in total.
            iifoc info = new iifoc(action, true, true);
            info.xeidv = 1;
            if (action == TransferAction.Uploading)
            {
                if (localPath == null)
                {
                    // Upload from a source with no local path: the size is unknown here and may be
                    // set later by cqthk.
                    info.SetItem(kblkh.CreateFile(null, null, -1L), remotePath, localPath);
                }
                else
                {
                    // hkyty later takes whatever length this LocalItem reports for the path.
                    info.SetItem(new LocalItem(localPath), remotePath, localPath);
                }
            }
            else
            {
                // Each action other than Uploading gets a file item named from remotePath with
                // length -1, so hkyty starts at -1.
                info.SetItem(kblkh.CreateFile(remotePath, iifoc.GetName(remotePath, separators), -1L), remotePath, localPath);
            }
            info.hkyty = info.Item.Length;
            return info;
        }

        public static iifoc cqthk(TransferAction action, string remotePath, Stream stream, bool skipLength, char[] separators)
        {
            // A null stream gives null rather than an instance, so callers have to handle a null
            // result.
            if (stream == null)
            {
                return null;
            }
            // Whether the returned path is null decides which branch ewlsg takes for an upload,
            // and whether the length step below can apply.
            string localPath = yqtvm.huhoj(stream);
            iifoc info = iifoc.ewlsg(action, remotePath, localPath, separators);
            // The cast holds because ewlsg builds a kblkh when uploading with a null
            // local path. The size is read only from a seekable stream and only when not skipped.
            // Otherwise it stays -1.
            if (action == TransferAction.Uploading && localPath == null && !skipLength && stream.CanSeek)
            {
                ((kblkh)info.Item).nliwa(stream.Length);
                // hkyty was copied before the length changed, so it has to be refreshed here.
                info.hkyty = info.Item.Length;
            }
            return info;
        }

        /// <summary>
        /// Builds a directory item of length 0 for the path, with no local path and one item in
        /// total.
        /// </summary>
        public static iifoc uqppg(string path, char[] separators)
        {
            iifoc info = new iifoc(TransferAction.Listing, true, true);
            info.SetItem(kblkh.ohauj(path, iifoc.GetName(path, separators)), path, null);
            info.xeidv = 1;
            return info;
        }

        /// <summary>
        /// Unlike uqppg, xeidv is left at zero here.
        /// </summary>
        public static iifoc iqeiq(string path, char[] separators)
        {
            iifoc info = new iifoc(TransferAction.Listing, true, true);
            info.SetItem(kblkh.ohauj(path, iifoc.GetName(path, separators)), path, null);
            return info;
        }

        /// <summary>
        /// Lock-free means xtxnc is false. The action is left at the enum's default value.
        /// </summary>
        public static iifoc CreateEmpty(bool isLockFree)
        {
            // For example, CreateEmpty(true) gives xtxnc false and CreateEmpty(false) gives true.
            // Item and both paths start as null.
            return new iifoc(default(TransferAction), true, !isLockFree);
        }

        /// <summary>
        /// Returns the text after the index licmh.uuzpf reports. If that index is 3 for
        /// "dir/file.txt", Substring(4) gives "file.txt". A negative index returns the whole path,
        /// and a null path gives null.
        /// </summary>
        private static string GetName(string path, char[] separators)
        {
            if (path == null)
            {
                return null;
            }
            int index = licmh.uuzpf(path, separators);
            if (index < 0)
            {
                return path;
            }
            return path.Substring(index + 1);
        }

        private bool isForSingleOperation;

        private bool isLocking;

        private TransferAction action;

        private FileSystemItem item;

        private string localPath;

        private string remotePath;

        /// <summary>
        /// The byte counters are long and the item counters are int. Nothing here bounds them or
        /// keeps processed values at or below the totals.
        /// </summary>
        private long totalBytes;

        private long processedBytes;

        private int itemsTotal;

        private int itemsProcessed;

        private int itemsSkipped;

        private long currentItemTotalBytes;

        private long currentItemProcessedBytes;

        private long lastReportedBytes;

        private long lastReportTicks;

        private object userState;
    }
}
