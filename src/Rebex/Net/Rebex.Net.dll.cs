/*
 * Remote file operations for an SFTP session: opening streams, reading file info, single-file and
 * batch transfers, listings, existence checks and checksums. Most public methods pass their
 * arguments to helpers such as zxvug, kdqsk, eflhv, eobso and the draralor.adwnc checks, log batch
 * calls through labne, and then hand off to private workers (nrkxz, bumss, uumjl, mjerh, uqwkm,
 * fzzli, dbepx, balva, yhyeu). Reads of pzwuk, ytoar and hmrxj happen after uzjzu, under a lock on
 * sessionLock. The value of exjhx decides how Truncate is carried out and how DirectoryExists
 * behaves when no item comes back. The Settings flags DisablePutFileZeroOffsetTruncate and
 * DisableFxpStatWorkaround switch two of those behaviours off.
 */
namespace Rebex.Net {

    using Rebex.IO;
    using Rebex.Utils;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Text.RegularExpressions;
    
    
    public partial class Sftp : NetworkSession, IFtp, IDisposable {

        /// <summary>
        /// The default access depends only on the mode. FileMode.Append gets Write alone, and every
        /// other mode gets ReadWrite. For example, GetStream(path, FileMode.Open) opens with
        /// ReadWrite, just as the three-argument overload would with FileAccess.ReadWrite.
        /// </summary>
        public Stream GetStream(string remotePath, FileMode mode) {
            System.IO.FileAccess access = mode == FileMode.Append ? System.IO.FileAccess.Write : System.IO.FileAccess.ReadWrite;
            return this.OpenRemoteStream(remotePath, mode, access);
        }

        [AsyncMethod()]
        public Stream GetStream(string remotePath, FileMode mode, System.IO.FileAccess access) {
            return this.OpenRemoteStream(remotePath, mode, access);
        }

        [AsyncMethod()]
        internal Stream OpenRemoteStream(string remotePath, FileMode mode, System.IO.FileAccess access) {
            bool truncate;
            // GetOpenFlags returns the flag set and also tells, through truncate, whether
            // truncation must happen after the open. Both results go to nrkxz with a null
            // OperationState.
            draralor.stgmo flags = this.GetOpenFlags(remotePath, mode, access, out truncate);
            return this.nrkxz(remotePath, flags, truncate, null);
        }

        /// <summary>
        /// Builds the open flags by starting from fdfbo and adding one group chosen by mode and one
        /// chosen by access. For example, FileMode.Create with FileAccess.Write gives fdfbo | nkfhg
        /// | aarpy | tsoeh, and FileMode.Open with FileAccess.Read gives fdfbo | dtbpi.
        /// </summary>
        private draralor.stgmo GetOpenFlags(string remotePath, FileMode mode, System.IO.FileAccess access, out bool truncate) {
            // zxvug and wtyvj are called before any flag is computed, so their exceptions come
            // ahead of the out-of-range errors thrown by the two switch defaults.
            this.zxvug(remotePath);
            this.wtyvj(mode, access);
            draralor.stgmo flags = draralor.stgmo.fdfbo;
            truncate = false;
            switch (mode) {
                case FileMode.Append:
                    flags |= draralor.stgmo.lpxas | draralor.stgmo.nkfhg;
                    break;
                case FileMode.Create:
                    flags |= draralor.stgmo.nkfhg | draralor.stgmo.aarpy;
                    break;
                case FileMode.CreateNew:
                    flags |= draralor.stgmo.nkfhg | draralor.stgmo.fmdzk;
                    break;
                case FileMode.OpenOrCreate:
                    flags |= draralor.stgmo.nkfhg;
                    break;
                // Truncate adds no flag here, so Truncate and Open produce the same flags. The
                // difference is carried only by truncate = true, which nrkxz acts on after the
                // file is open.
                case FileMode.Truncate:
                    truncate = true;
                    break;
                case FileMode.Open:
                    break;
                default:
                    throw draralor.zjdis.cpbwk("mode", mode, "Argument is out of range of valid values.");
            }
            // Access bits are added on top of the mode bits: dtbpi for reading, tsoeh for writing,
            // and both for ReadWrite.
            switch (access) {
                case System.IO.FileAccess.Read:
                    flags |= draralor.stgmo.dtbpi;
                    break;
                case System.IO.FileAccess.ReadWrite:
                    flags |= draralor.stgmo.dtbpi | draralor.stgmo.tsoeh;
                    break;
                case System.IO.FileAccess.Write:
                    flags |= draralor.stgmo.tsoeh;
                    break;
                default:
                    throw draralor.zjdis.cpbwk("access", access, "Argument is out of range of valid values.");
            }
            return flags;
        }

        /// <summary>
        /// Opens the stream with qwcne. When truncate is false, that stream is the result.
        /// Otherwise the file is emptied in one of two ways, chosen by exjhx: by reopening it or by
        /// calling SetLength(0).
        /// </summary>
        private Stream nrkxz(string remotePath, draralor.stgmo flags, bool truncate, OperationState context) {
            Stream stream = this.qwcne(remotePath, flags, context);
            if (!truncate) {
                return stream;
            }
            // For these four exjhx values, the first stream is closed and the file is opened again
            // with nkfhg | aarpy added. Those are the same two flags that FileMode.Create adds in
            // GetOpenFlags. The caller receives the second stream.
            if (this.exjhx == draralor.aursy.asttb
                        || this.exjhx == draralor.aursy.dyedg
                        || this.exjhx == draralor.aursy.wkffy
                        || this.exjhx == draralor.aursy.cfsoj) {
                stream.Close();
                return this.qwcne(remotePath, flags | draralor.stgmo.nkfhg | draralor.stgmo.aarpy, context);
            }
            // For any other exjhx value, truncation is a SetLength(0) call on the stream that is
            // already open. That stream is returned if the call succeeds.
            try {
                stream.SetLength(0L);
            }
            catch (SftpException ex) {
                // Only an SftpException with ProtocolError status closes the stream before the
                // exception is rethrown. Other statuses, and other exception types, propagate
                // without this method closing the stream.
                if (ex.Status == SftpExceptionStatus.ProtocolError) {
                    stream.Close();
                }
                throw;
            }
            return stream;
        }

        public SftpItem GetInfo(string remotePath) {
            // The one-argument overload always passes true as the second argument of the
            // two-argument GetInfo.
            return this.GetInfo(remotePath, true);
        }

        public string GetCurrentDirectory() {
            // uzjzu and the read of pzwuk run under the lock on sessionLock, as in GetHomeDirectory and
            // TryGetChecksum.
            lock (this.sessionLock) {
                this.uzjzu();
                return this.pzwuk;
            }
        }

        public string GetHomeDirectory() {
            // Same lock-then-uzjzu sequence as GetCurrentDirectory, so ytoar is returned only
            // after uzjzu has finished under the lock.
            lock (this.sessionLock) {
                this.uzjzu();
                return this.ytoar;
            }
        }

        [AsyncMethod()]
        public long GetFileLength(string remotePath) {
            this.zxvug(remotePath);
            // Unlike ccsvr, this passes true as the second argument and reads Length
            // with no null check on the item.
            return this.balva(remotePath, true, true, true, false, null).Length;
        }

        [AsyncMethod()]
        public DateTime GetFileDateTime(string remotePath) {
            this.zxvug(remotePath);
            return this.eqkqf(remotePath);
        }

        private DateTime eqkqf(string remotePath) {
            // When the item has no LastWriteTime, the result is 1 January 1970 with
            // DateTimeKind.Unspecified, not an exception. An item of null itself is not checked
            // before LastWriteTime is read.
            return this.balva(remotePath, true, true, true, false, null).LastWriteTime.GetValueOrDefault(new DateTime(1970, 1, 1));
        }

        [AsyncMethod()]
        public long PutFile(Stream sourceStream, string remotePath) {
            // The whole-stream upload always passes aarpy, remote offset 0 and length -1 to bumss.
            return this.bumss(draralor.stgmo.aarpy, remotePath, sourceStream, 0, -1, this.nqpac(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream));
        }

        [AsyncMethod()]
        public long PutFile(string localPath, string remotePath) {
            // uumjl takes the remote offset before the local offset. Both are 0 here, and the
            // length is -1, with aarpy always set.
            return this.uumjl(draralor.stgmo.aarpy, remotePath, localPath, 0, 0, -1, this.wyhmz(Rebex.IO.TransferAction.Uploading, remotePath, localPath));
        }

        [AsyncMethod()]
        public long PutFile(Stream sourceStream, string remotePath, long remoteOffset, long length) {
            draralor.stgmo flags = 0;
            // aarpy is added only when remoteOffset is zero or negative and
            // DisablePutFileZeroOffsetTruncate is off. For example, remoteOffset 0 with default
            // settings gives the same flags as the plain overload, while remoteOffset 4096 gives
            // flags 0.
            if (remoteOffset <= 0 && !this.Settings.DisablePutFileZeroOffsetTruncate) {
                flags = draralor.stgmo.aarpy;
            }
            return this.bumss(flags, remotePath, sourceStream, remoteOffset, length, this.nqpac(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream));
        }

        [AsyncMethod()]
        public long PutFile(string localPath, string remotePath, long localOffset, long remoteOffset, long length) {
            draralor.stgmo flags = 0;
            if (remoteOffset <= 0 && !this.Settings.DisablePutFileZeroOffsetTruncate) {
                flags = draralor.stgmo.aarpy;
            }
            // The public signature lists localOffset before remoteOffset, but uumjl receives them
            // in the other order, matching the call in the two-argument overload. Keep that order
            // if either call is changed.
            return this.uumjl(flags, remotePath, localPath, remoteOffset, localOffset, length, this.wyhmz(Rebex.IO.TransferAction.Uploading, remotePath, localPath));
        }

        /// <summary>
        /// Because Obsolete is given true, any outside call to this overload is a compile error.
        /// The call to the other obsolete overload inside it compiles only because C# does not
        /// report obsolete uses made from a member that is itself obsolete.
        /// </summary>
        [Browsable(false)]
        [Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PutFiles(string localPath, string remoteDirectoryPath, SftpBatchTransferOptions transferOptions) {
            this.labne(LogLevel.Info, "Batch", "Calling PutFiles(string = \'{0}\', string = \'{1}\', FtpBatchTransferOptions = \'{2}\').",
                new object[] { localPath, remoteDirectoryPath, transferOptions });
            // This overload logs its own call and then calls the four-argument overload, which
            // logs again. A single call therefore writes two Batch entries.
            this.PutFiles(localPath, remoteDirectoryPath, transferOptions, SftpActionOnExistingFiles.ThrowException);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
        public void PutFiles(string localPath, string remoteDirectoryPath, SftpBatchTransferOptions transferOptions, SftpActionOnExistingFiles existingFileMode) {
            this.kdqsk(localPath);
            this.eflhv(remoteDirectoryPath);
            this.labne(LogLevel.Info, "Batch", "Calling PutFiles(string = \'{0}\', string = \'{1}\', FtpBatchTransferOptions = \'{2}\', FtpActionOnExistingFiles = " +
                "\'{3}\').", new object[] { localPath, remoteDirectoryPath, transferOptions, existingFileMode });
            // Unlike Upload, this passes true as the last scqtq argument, takes its traversal mode
            // from ToTraversalMode, fixes MoveMode.All, and fills the link-mode slot with
            // hitzh(transferOptions) instead of Settings.MultiFileLinkMode. The enum cast keeps
            // the numeric value of existingFileMode.
            this.fzzli(Rebex.IO.TransferAction.Uploading, null, new draralor.scqtq(this.xwqbw(), localPath, ToTraversalMode(transferOptions), Rebex.IO.TransferAction.Uploading, true), remoteDirectoryPath, Rebex.IO.TransferMethod.Copy, Rebex.IO.MoveMode.All, this.hitzh(transferOptions), ((Rebex.IO.ActionOnExistingFiles)(existingFileMode)));
        }

        public void Upload(string localPath, string remoteDirectoryPath) {
            // The shorter overloads default to a recursive copy that throws on existing files.
            this.Upload(localPath, remoteDirectoryPath, Rebex.IO.TraversalMode.Recursive, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.ThrowException);
        }

        public void Upload(string localPath, string remoteDirectoryPath, Rebex.IO.TraversalMode traversalMode) {
            this.Upload(localPath, remoteDirectoryPath, traversalMode, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.ThrowException);
        }

        [AsyncMethod()]
        public void Upload(string localPath, string remoteDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode) {
            // Checks run in a fixed order: first the two paths, then the three enum values, then
            // ltlni on the local path against the traversal mode. The Batch log entry and the
            // transfer happen only if every check passes.
            this.kdqsk(localPath);
            this.eflhv(remoteDirectoryPath);
            draralor.adwnc.dhibo(traversalMode, "traversalMode");
            draralor.adwnc.gnmwr(transferMethod, "transferMethod");
            draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
            draralor.upqhc.ltlni(localPath, traversalMode, "localPath");
            this.labne(LogLevel.Info, "Batch", "Calling Upload(string = \'{0}\', string = \'{1}\', TraversalMode = \'{2}\', TransferMethod = \'{3}\', ActionOnExistingF" +
                "iles = \'{4}\').", new object[] { localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode });
            // Move and link behaviour come from Settings.MultiFileMoveMode and
            // Settings.MultiFileLinkMode, not from parameters.
            this.fzzli(Rebex.IO.TransferAction.Uploading, null, new draralor.scqtq(this.xwqbw(), localPath, traversalMode, Rebex.IO.TransferAction.Uploading, false), remoteDirectoryPath, transferMethod, this.Settings.MultiFileMoveMode, this.Settings.MultiFileLinkMode, existingFileMode);
        }

        public void Upload(FileSet set, string remoteDirectoryPath) {
            this.Upload(set, remoteDirectoryPath, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.ThrowException);
        }

        [AsyncMethod()]
        public void Upload(FileSet set, string remoteDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode) {
            // A FileSet carries its own base path, so there is no kdqsk call. A null set is
            // rejected here before it is dereferenced for the log entry.
            if (set == null) {
                throw new ArgumentNullException("set", "Set cannot be null.");
            }
            this.eflhv(remoteDirectoryPath);
            draralor.adwnc.gnmwr(transferMethod, "transferMethod");
            draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
            this.labne(LogLevel.Info, "Batch", "Calling Upload(FileSet = \'{0}\', string = \'{1}\', TransferMethod = \'{2}\', ActionOnExistingFiles = \'{3}\').",
                new object[] { set.BasePath, remoteDirectoryPath, transferMethod, existingFileMode });
            this.fzzli(Rebex.IO.TransferAction.Uploading, null, new draralor.scqtq(set), remoteDirectoryPath, transferMethod, this.Settings.MultiFileMoveMode, this.Settings.MultiFileLinkMode, existingFileMode);
        }

        [AsyncMethod()]
        public long GetFile(string remotePath, Stream outputStream) {
            // Stream downloads use remote offset 0 and length -1 for the whole file.
            return this.mjerh(remotePath, outputStream, 0, -1, this.nqpac(Rebex.IO.TransferAction.Downloading, remotePath, outputStream));
        }

        [AsyncMethod()]
        public long GetFile(string remotePath, string localPath) {
            // The whole-file download opens the local file with FileMode.Create, which empties an
            // existing file before writing.
            return this.uqwkm(System.IO.FileMode.Create, remotePath, localPath, 0, 0, -1, this.wyhmz(Rebex.IO.TransferAction.Downloading, remotePath, localPath));
        }

        [AsyncMethod()]
        public long GetFile(string remotePath, Stream outputStream, long remoteOffset, long length) {
            return this.mjerh(remotePath, outputStream, remoteOffset, length, this.nqpac(Rebex.IO.TransferAction.Downloading, remotePath, outputStream));
        }

        /// <summary>
        /// The explicit IFtp overloads add length -1 and forward to the public offset overloads.
        /// </summary>
        long IFtp.GetFile(string remotePath, Stream outputStream, long remoteOffset) {
            return this.GetFile(remotePath, outputStream, remoteOffset, -1);
        }

        [AsyncMethod()]
        public long GetFile(string remotePath, string localPath, long remoteOffset, long localOffset, long length) {
            // The offset variant uses FileMode.OpenOrCreate instead, so an existing local file
            // keeps its content around the part written at localOffset.
            return this.uqwkm(System.IO.FileMode.OpenOrCreate, remotePath, localPath, remoteOffset, localOffset, length, this.wyhmz(Rebex.IO.TransferAction.Downloading, remotePath, localPath));
        }

        long IFtp.GetFile(string remotePath, string localPath, long remoteOffset, long localOffset) {
            return this.GetFile(remotePath, localPath, remoteOffset, localOffset, -1);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
        [Browsable(false)]
        public void GetFiles(string remotePath, string localDirectoryPath, SftpBatchTransferOptions transferOptions) {
            this.labne(LogLevel.Info, "Batch", "Calling GetFiles(string = \'{0}\', string = \'{1}\', FtpBatchTransferOptions = \'{2}\').",
                new object[] { remotePath, localDirectoryPath, transferOptions });
            this.GetFiles(remotePath, localDirectoryPath, transferOptions, SftpActionOnExistingFiles.ThrowException);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("GetFiles method has been deprecated and will be removed. Use the Upload method instead.", true)]
        public void GetFiles(string remotePath, string localDirectoryPath, SftpBatchTransferOptions transferOptions, SftpActionOnExistingFiles existingFileMode) {
            // Here zxvug checks the remote source and eobso checks the local target. This is the
            // reverse of PutFiles, which calls kdqsk and eflhv.
            this.zxvug(remotePath);
            this.eobso(localDirectoryPath);
            this.labne(LogLevel.Info, "Batch", "Calling GetFiles(string = \'{0}\', string = \'{1}\', FtpBatchTransferOptions = \'{2}\', FtpActionOnExistingFiles " +
                "= \'{3}\').", new object[] { remotePath, localDirectoryPath, transferOptions, existingFileMode });
            // The third argument of each scqtq call shows the direction: the remote path is the
            // source here, with TransferAction.Downloading, and the local directory is the target.
            this.fzzli(Rebex.IO.TransferAction.Downloading, null, new draralor.scqtq(this.xwqbw(), remotePath, ToTraversalMode(transferOptions), Rebex.IO.TransferAction.Downloading, true), localDirectoryPath, Rebex.IO.TransferMethod.Copy, Rebex.IO.MoveMode.All, this.hitzh(transferOptions), ((Rebex.IO.ActionOnExistingFiles)(existingFileMode)));
        }

        public void Download(string remotePath, string localDirectoryPath) {
            this.Download(remotePath, localDirectoryPath, Rebex.IO.TraversalMode.Recursive, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.ThrowException);
        }

        public void Download(string remotePath, string localDirectoryPath, Rebex.IO.TraversalMode traversalMode) {
            this.Download(remotePath, localDirectoryPath, traversalMode, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.ThrowException);
        }

        [AsyncMethod()]
        public void Download(string remotePath, string localDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode) {
            this.zxvug(remotePath);
            this.eobso(localDirectoryPath);
            draralor.adwnc.dhibo(traversalMode, "traversalMode");
            draralor.adwnc.gnmwr(transferMethod, "transferMethod");
            draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
            // The remote check eorwz also receives xwqbw(), which the local check ltlni in Upload
            // does not.
            draralor.upqhc.eorwz(remotePath, traversalMode, this.xwqbw(), "remotePath");
            this.labne(LogLevel.Info, "Batch", "Calling Download(string = \'{0}\', string = \'{1}\', TraversalMode = \'{2}\', TransferMethod = \'{3}\', ActionOnExis" +
                "tingFiles = \'{4}\').", new object[] { remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode });
            this.fzzli(Rebex.IO.TransferAction.Downloading, null, new draralor.scqtq(this.xwqbw(), remotePath, traversalMode, Rebex.IO.TransferAction.Downloading, false), localDirectoryPath, transferMethod, this.Settings.MultiFileMoveMode, this.Settings.MultiFileLinkMode, existingFileMode);
        }

        public void Download(FileSet set, string localDirectoryPath) {
            this.Download(set, localDirectoryPath, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.ThrowException);
        }

        [AsyncMethod()]
        public void Download(FileSet set, string localDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode) {
            // As in Upload(FileSet, ...), a null set throws before set.BasePath is read for
            // logging. Only the local target directory goes through eobso.
            if (set == null) {
                throw new ArgumentNullException("set", "Set cannot be null.");
            }
            this.eobso(localDirectoryPath);
            draralor.adwnc.gnmwr(transferMethod, "transferMethod");
            draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
            this.labne(LogLevel.Info, "Batch", "Calling Download(FileSet = \'{0}\', string = \'{1}\', TransferMethod = \'{2}\', ActionOnExistingFiles = \'{3}\')" +
                ".", new object[] { set.BasePath, localDirectoryPath, transferMethod, existingFileMode });
            this.fzzli(Rebex.IO.TransferAction.Downloading, null, new draralor.scqtq(set), localDirectoryPath, transferMethod, this.Settings.MultiFileMoveMode, this.Settings.MultiFileLinkMode, existingFileMode);
        }

        [AsyncMethod()]
        public SftpItemCollection GetList() {
            // With no path, dxcxi gets null for path, pattern and the third argument, and yqnjg is
            // called with null.
            return this.dxcxi(null, null, null, this.yqnjg(null));
        }

        [AsyncMethod()]
        public SftpItemCollection GetList(string path) {
            Regex pattern;
            // grttl may rewrite path and also returns a Regex through pattern. Both the returned
            // path and the pattern are passed on, so the original argument is not used after this
            // line.
            path = this.grttl(path, out pattern);
            return this.dxcxi(path, pattern, null, this.yqnjg(path));
        }

        public SftpItemCollection GetItems(string remotePath) {
            return this.GetItems(remotePath, Rebex.IO.TraversalMode.Recursive);
        }

        [AsyncMethod()]
        public SftpItemCollection GetItems(string remotePath, Rebex.IO.TraversalMode traversalMode) {
            this.zxvug(remotePath);
            draralor.adwnc.dhibo(traversalMode, "traversalMode");
            draralor.upqhc.eorwz(remotePath, traversalMode, this.xwqbw(), "remotePath");
            this.labne(LogLevel.Info, "Batch", "Calling GetItems(string = \'{0}\', TraversalMode = \'{1}\').",
                new object[] { remotePath, traversalMode });
            // GetItems uses the same scqtq source as a batch download, but with
            // TransferAction.Listing and no target. dbepx collects the items instead of
            // transferring them.
            return this.dbepx(null, new draralor.scqtq(this.xwqbw(), remotePath, traversalMode, Rebex.IO.TransferAction.Listing, false));
        }

        [AsyncMethod()]
        public SftpItemCollection GetItems(FileSet set) {
            if (set == null) {
                throw new ArgumentNullException("set", "Set cannot be null.");
            }
            this.labne(LogLevel.Info, "Batch", "Calling GetItems(FileSet = \'{0}\').", new object[] { set.BasePath });
            return this.dbepx(null, new draralor.scqtq(set));
        }

        [AsyncMethod()]
        public string[] GetRawList() {
            // GetRawList and GetNameList follow the GetList pattern but without the yqnjg
            // argument. mvhav and rqvkv each receive the path and pattern that grttl returned.
            return this.mvhav(null, null, null);
        }

        [AsyncMethod()]
        public string[] GetRawList(string path) {
            Regex pattern;
            path = this.grttl(path, out pattern);
            return this.mvhav(path, pattern, null);
        }

        [AsyncMethod()]
        public string[] GetNameList() {
            return this.rqvkv(null, null, null);
        }

        [AsyncMethod()]
        public string[] GetNameList(string path) {
            Regex pattern;
            path = this.grttl(path, out pattern);
            return this.rqvkv(path, pattern, null);
        }

        [AsyncMethod()]
        public bool FileExists(string remotePath) {
            this.zxvug(remotePath);
            return this.ccsvr(remotePath, null);
        }

        private bool ccsvr(string remotePath, OperationState context) {
            // balva is called with false as its second argument, unlike GetFileLength's true. The
            // result is true only for a non-null item whose IsFile is set, so an existing
            // directory yields false.
            SftpItem item = this.balva(remotePath, false, true, true, false, context);
            return item != null && item.IsFile;
        }

        [AsyncMethod()]
        public bool DirectoryExists(string remotePath) {
            this.zxvug(remotePath);
            return this.sypsc(remotePath, null);
        }

        private bool sypsc(string remotePath, OperationState context) {
            // The result of mmnyv decides both the fourth balva argument and whether a missing
            // item ends the check at once.
            bool statSupported = this.mmnyv();
            // The fourth argument is the negation of mmnyv, unlike ccsvr, which
            // always passes true there.
            SftpItem item = this.balva(remotePath, false, true, !statSupported, false, context);
            // With no item, the method returns false straight away only when exjhx is not wvnli
            // and statSupported is false. If exjhx is wvnli, or statSupported is true, it goes on
            // to the workaround unless DisableFxpStatWorkaround is set.
            if (item == null) {
                if (this.exjhx != draralor.aursy.wvnli && !statSupported) {
                    return false;
                }
                if (!this.Settings.DisableFxpStatWorkaround) {
                    this.betvz(LogLevel.Debug, "Info", "Trying SSH_FXP_STAT problem workaround.");
                    draralor.ikmir info;
                    draralor.rbkfw handle = this.hmrxj.qyezr(remotePath, false, out info, context);
                    // Through qyezr, a null handle means false. A non-null handle is passed to
                    // tfdbl before the method returns true, so it is not left in use after the
                    // check.
                    if (handle == null) {
                        return false;
                    }
                    this.hmrxj.tfdbl(handle, false, context);
                    return true;
                }
                return false;
            }
            // When balva does return an item, its IsDirectory flag is the whole answer, and the
            // workaround is never tried.
            return item.IsDirectory;
        }

        [AsyncMethod()]
        public Checksum GetChecksum(string remotePath, ChecksumAlgorithm algorithm) {
            // The enum is turned into a name by xgiuv and sent as a one-element algorithm list.
            // Offset 0, count -1 and block size 0 are used, so GetChecksumInternal turns the count
            // into 0.
            string algorithmName = draralor.armpb.xgiuv(algorithm);
            draralor.tuqaz target = new draralor.tuqaz(remotePath);
            string[] algorithms = new string[1] {
                    algorithmName};
            return this.GetChecksumInternal(target, algorithms, 0, -1, 0);
        }

        [AsyncMethod()]
        public Checksum GetChecksum(string remotePath, ChecksumAlgorithm algorithm, long offset, long count) {
            string algorithmName = draralor.armpb.xgiuv(algorithm);
            draralor.tuqaz target = new draralor.tuqaz(remotePath);
            string[] algorithms = new string[1] {
                    algorithmName};
            return this.GetChecksumInternal(target, algorithms, offset, count, 0);
        }

        [AsyncMethod()]
        internal Checksum GetChecksumInternal(draralor.tuqaz target, string[] algorithms, long offset, long count, int blockSize) {
            // Only targets with aozup set have ybjsw passed to zxvug. Argument checks follow in a
            // fixed order: offset, count, algorithms null, then algorithms empty.
            if (target.aozup) {
                this.zxvug(target.ybjsw);
            }
            if (offset < 0) {
                throw draralor.zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
            }
            // An explicit count of 0 is rejected, but any negative count is accepted and changed
            // to 0 below. A 0 that reaches yhyeu therefore always comes from a negative input such
            // as -1.
            if (count == 0) {
                throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
            }
            if (algorithms == null) {
                throw new System.ArgumentNullException("algorithms");
            }
            if (algorithms.Length == 0) {
                throw new System.ArgumentException("Algorithms cannot be an empty array", "algorithms");
            }
            if (count < 0) {
                count = 0;
            }
            System.Nullable<Rebex.IO.Checksum> checksum = this.yhyeu(target, algorithms, offset, count, blockSize, true, null);
            // yhyeu is called with throwIfUnsupported true, so it throws instead of returning
            // null. Reading Value therefore never meets an empty Nullable here.
            return checksum.Value;
        }

        /// <summary>
        /// Takes hmrxj and resolves the target path while holding the lock, then asks that client
        /// for the checksum. It returns null only when throwIfUnsupported is false and the server
        /// sends back no hash.
        /// </summary>
        internal System.Nullable<Rebex.IO.Checksum> yhyeu(draralor.tuqaz target, string[] algorithms, long offset, long count, int blockSize, bool throwIfUnsupported, OperationState context) {
            try {
                draralor.oqkzr client;
                // hmrxj is read and the path resolved through szdrj under the same lock on sessionLock.
                // The checksum request itself runs outside the lock.
                lock (this.sessionLock) {
                    this.uzjzu();
                    client = this.hmrxj;
                    if (target.aozup) {
                        target = new draralor.tuqaz(this.szdrj(target.ybjsw));
                    }
                }
                string algorithmName;
                SftpException error;
                // All requested names travel as one comma-joined string. For example, an array of
                // names X and Y is sent as "X,Y". algorithmName receives the name of the algorithm
                // the reply belongs to.
                byte[] hash = client.rdmfm(target, string.Join(",", algorithms), offset, count, blockSize, out algorithmName, out error, context);
                // A null hash and a zero-length hash are treated alike. When throwing, an error
                // supplied by rdmfm is preferred, and only without one is an OperationFailure
                // SftpException created.
                if (hash == null || hash.Length == 0) {
                    if (throwIfUnsupported) {
                        if (error == null) {
                            error = new SftpException("Checksum algorithm is not supported by the server.", SftpExceptionStatus.OperationFailure);
                        }
                        throw error;
                    }
                    return null;
                }
                // The returned name is matched to ChecksumAlgorithm ignoring case. A name with no
                // matching member makes Enum.Parse throw, and that exception goes through the
                // catch clauses below.
                ChecksumAlgorithm algorithm = (ChecksumAlgorithm)Enum.Parse(typeof(ChecksumAlgorithm), algorithmName, true);
                return new Checksum(algorithm, hash);
            }
            catch (System.Net.Sockets.SocketException ex) {
                throw this.ijwlk(ex, context);
            }
            catch (SshException ex) {
                throw this.rsgvi(ex, context);
            }
            catch (Exception ex) {
                // Any other exception is passed to hfxze, then rethrown with throw, which keeps
                // its original stack trace.
                this.hfxze(ex);
                throw;
            }
        }

        private static TraversalMode ToTraversalMode(SftpBatchTransferOptions options) {
            // The combined check comes first, so when both bits of the mask 9 are set the result
            // is MatchFilesDeep, even though the Recursive flag alone would give Recursive. An
            // options value with only one of those bits set falls through to the checks below.
            if ((((int)options) & 9) == 9) {
                return TraversalMode.MatchFilesDeep;
            }
            if ((options & SftpBatchTransferOptions.Recursive) == SftpBatchTransferOptions.Recursive) {
                return TraversalMode.Recursive;
            }
            return TraversalMode.NonRecursive;
        }

        private SftpException CreateOperationFailure(string message, Exception innerException) {
            // Always builds an SftpException with OperationFailure status, keeping innerException
            // as its cause.
            return new SftpException(message, innerException, SftpExceptionStatus.OperationFailure);
        }
    }
}
