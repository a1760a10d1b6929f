/*
 * Adapts an Ftp client to the multi-file transfer engine it inherits from avflw, so that batch
 * copy, move, delete and listing runs work against a remote server. The overrides describe the
 * remote path syntax, fetch single items and directory listings, and upload, download, delete or
 * create directories through the client. Paths are kept absolute internally and converted to paths
 * relative to the server's current directory. That directory is read from the server once and
 * cached. Protocol-level FtpExceptions are rewrapped as vvbqe, other statuses are rethrown as they
 * are, and events and progress are raised on the client.
 */
using System;
using System.IO;
using Rebex;
using Rebex.IO;
using Rebex.Net;

namespace draralor
{
    class recnt : avflw
    {
        /// <summary>
        /// Link hops allowed in thbhg. The counter is pre-incremented before the comparison, so at
        /// most 9 links are followed: depth runs 1..9, and the check fails at 10.
        /// </summary>
        private const int MaxLinkDepth = 10;
        private Ftp client;
        /// <summary>
        /// Caller's object, handed back unchanged through zmmlm.
        /// </summary>
        private Object state;
        /// <summary>
        /// Null until GetCurrentDirectory first runs. From then on it holds the server's absolute
        /// working directory with trailing separators removed, and it is not refreshed.
        /// </summary>
        private string currentDirectory;
        /// <summary>
        /// Copied from client settings once, in the constructor. When true, vdogc normalizes paths
        /// without joining them to the current directory.
        /// </summary>
        private bool legacyPaths;
        /// <summary>
        /// Set by the npjih override. When true, GetItem always asks the server instead of
        /// short-cutting on a path equal to the current directory.
        /// </summary>
        private bool ignoreCurrentDirectory;
        /// <summary>
        /// Either a backslash or '/'. When it is '/', both separator properties return the same
        /// character.
        /// </summary>
        private char alternateSeparator;
        /// <summary>
        /// Set by xgaap before the run starts, so emgfg reports true for the whole listing pass.
        /// </summary>
        private bool listingOnly;
        /// <summary>
        /// Static and filled on first read of ebpsl. Every instance then shares the array built
        /// from the separators of the instance that read it first.
        /// </summary>
        private static char[] invalidCharacters;

        // public

        public recnt(Ftp ftp, Object userState)
        {
            client = ftp;
            state = userState;
            // The two settings are captured here, so later changes to client.Settings do not
            // affect this instance.
            legacyPaths = client.Settings.UseLegacyPaths;
            alternateSeparator = client.Settings.BackslashIsRemoteDirectorySeparator ? '\\' : '/';
        }

        public void qrmtg(TransferAction action, umxrb source, string target, TransferMethod method, MoveMode moveMode, LinkProcessingMode linkMode, ActionOnExistingFiles existingFiles)
        {
            // Passes null as the last argument of sttrz; xgaap does the same.
            sttrz(action, new pucdl(source), target, method, moveMode, linkMode, existingFiles, null);
        }

        public FtpItemCollection xgaap(umxrb source, LinkProcessingMode linkMode)
        {
            // Must be set before sttrz runs, because the engine reads it through emgfg during the
            // run.
            this.listingOnly = true;
            sttrz(TransferAction.Listing, new pucdl(source), null, TransferMethod.Copy, MoveMode.All, linkMode, ActionOnExistingFiles.ThrowException, null);

            FtpItemCollection items = new FtpItemCollection();
            items.UsePath = true;

            // Walks duoqd from the end, so the returned collection holds the entries in reverse
            // order of duoqd.
            for (int i = this.duoqd.Count - 1; i >= 0; i--) {
                wqgfl entry = this.duoqd[i].Item;
                // For a link entry, yjusc is used in place of the entry's own Item.
                FtpItem item = (entry.IsLink ? entry.yjusc : entry.Item) as FtpItem;
                items.Add(item);
            }
            return items;
        }

        protected override void npjih()
        {
            base.npjih();
            // Runs after the base step, so the flag is set even if the base changes other state.
            ignoreCurrentDirectory = true;
        }

        /// <summary>
        /// Queries the server through client.amuve only on the first call. It rejects an empty
        /// answer or one that does not start with a separator, then trims the result. For example,
        /// "/home/u/" is cached as "/home/u".
        /// </summary>
        private string GetCurrentDirectory()
        {
            if (this.currentDirectory == null) {
                currentDirectory = client.amuve();
                if (string.IsNullOrEmpty(this.currentDirectory)) {
                    throw new FtpException("Unable to determine current directory.", FtpExceptionStatus.ServerProtocolViolation);
                }
                else if (!this.IsAbsolutePath(this.currentDirectory)) {
                    throw new FtpException("Server reports current directory as a relative path. Multi-file operations cannot be used with this server. Changing directory to an absolute path first could help to solve this problem.", FtpExceptionStatus.ServerProtocolViolation);
                }
                this.currentDirectory = this.TrimTrailingSeparators(this.currentDirectory);
            }
            return currentDirectory;
        }

        private bool IsAbsolutePath(string path)
        {
            // Reads path[0], so the string must be non-empty. GetCurrentDirectory checks for empty
            // first, and thbhg passes only non-empty link targets.
            return path[0] == this.vsymy || path[0] == this.xdhhi;
        }

        private string TrimTrailingSeparators(string path)
        {
            // Removes both separators. "/data//" becomes "/data", and "///" trims to empty, which
            // the next step turns back into "/".
            path = path.TrimEnd(this.vsymy, xdhhi);
            if (path.Length == 0) {
                path = this.vsymy.ToString();
            }
            return path;
        }

        protected override bool emgfg
        {
            get { return listingOnly; }
        }

        protected override char vsymy
        {
            get { return '/'; }
        }

        protected override char xdhhi
        {
            get { return alternateSeparator; }
        }

        protected override char[] ebpsl
        {
            get {
                if (invalidCharacters == null) {
                    int count = Ftp.unkpk.Length;
                    // Four fixed extra slots ('*', '?', ':' and '/'), plus one when the alternate
                    // separator differs from '/'. If Ftp.unkpk has 3 characters and the backslash
                    // is in use, the array holds 8.
                    invalidCharacters = new char[count + (this.vsymy != this.xdhhi ? 5 : 4)];
                    Array.Copy(Ftp.unkpk, 0, invalidCharacters, 0, count);
                    invalidCharacters[count] = '*';
                    invalidCharacters[count + 1] = '?';
                    invalidCharacters[count + 2] = ':';
                    invalidCharacters[count + 3] = this.vsymy;
                    if (this.vsymy != this.xdhhi) {
                        invalidCharacters[count + 4] = xdhhi;
                    }
                }
                return invalidCharacters;
            }
        }

        protected override bool ofwje
        {
            get { return legacyPaths; }
        }

        protected override bool uzlmw
        {
            get { return true; }
        }

        protected override TimeComparisonGranularity jkmnv
        {
            get { return client.Settings.TimeComparisonGranularity; }
        }

        protected override ChecksumAlgorithm lnndc
        {
            get {
                // Only extensions the server offers and the client has enabled count.
                FtpExtensions extensions = this.client.SupportedExtensions & this.client.EnabledExtensions;
                // The preferred type wins when available. Otherwise control falls through to the
                // SHA1, MD5, CRC order below. For example, preferring MD5 when only CRC and SHA1
                // are available yields SHA1.
                switch (this.client.Settings.PreferredChecksumType) {
                    case FtpChecksumType.Crc:
                        if ((extensions & (FtpExtensions.CrcChecksum)) != 0) {
                            return ChecksumAlgorithm.CRC32;
                        }
                        break;

                    case FtpChecksumType.MD5:
                        if ((extensions & (FtpExtensions.MD5Hash)) != 0) {
                            return ChecksumAlgorithm.MD5;
                        }
                        break;

                    case FtpChecksumType.SHA1:
                        if ((extensions & (FtpExtensions.SHA1Hash)) != 0) {
                            return ChecksumAlgorithm.SHA1;
                        }
                        break;

                    default:
                        // A PreferredChecksumType outside Crc, MD5 and SHA1 throws here instead of
                        // falling back.
                        throw new InvalidOperationException(licmh.cubxy("PreferredChecksumType has an usupported value '{0}'.", this.client.Settings.PreferredChecksumType));
                }

                if ((extensions & (FtpExtensions.SHA1Hash)) != 0) {
                    return ChecksumAlgorithm.SHA1;
                }
                if ((extensions & (FtpExtensions.MD5Hash)) != 0) {
                    return ChecksumAlgorithm.MD5;
                }
                if ((extensions & (FtpExtensions.CrcChecksum)) != 0) {
                    return ChecksumAlgorithm.CRC32;
                }
                // The default value means no usable algorithm; xmqtm checks for it before
                // comparing files.
                return default(ChecksumAlgorithm);
            }
        }

        protected override bool jdakr
        {
            get { return client.Settings.RecheckItemExistence; }
        }

        protected override bool lmqpg()
        {
            return client.mbpag;
        }

        protected override string vdogc(string path)
        {
            // In legacy mode the path is normalized on its own and is never joined to the server's
            // current directory.
            if (this.ofwje) {
                return vcxwq.qbdsy(path, oevni, true, true);
            }
            // An empty path stands for the current directory itself.
            if (path.Length == 0) {
                return GetCurrentDirectory();
            }
            else if (Array.IndexOf(oevni, path[0]) >= 0) {
                return vcxwq.qbdsy(path, oevni, true, false);
            }
            // A relative path is resolved against the cached current directory.
            return vcxwq.nfbyb(path, GetCurrentDirectory(), oevni, true, false);
        }

        /// <summary>
        /// Converts a path into the form sent to the server. "./a/b/" becomes "a/b" and "./"
        /// becomes ".". With current directory "/home/u", "/home/u/docs/" becomes "docs". A path
        /// equal to the current directory stays absolute, because the remainder is empty.
        /// </summary>
        private string ToRelativePath(string path)
        {
            if (path.Length == 0) {
                return path;
            }
            // Dot-prefixed paths are handled without contacting the server; a lone "." is returned
            // as it is.
            if (path[0] == '.') {
                if (path.Length > 1 && (path[1] == this.vsymy || path[1] == xdhhi)) {
                    string rest = path.Remove(0, 2).TrimStart(this.vsymy, xdhhi);
                    if (rest.Length != 0) {
                        path = rest;
                    }
                    else {
                        path = ".";
                    }
                }
                return TrimTrailingSeparators(path);
            }
            // Other paths need the cached directory, which may query the server on first use.
            string current = this.GetCurrentDirectory();
            if (path.StartsWith(current, StringComparison.Ordinal)) {
                string relative = path.Remove(0, current.Length).TrimStart(this.vsymy, xdhhi);
                if (relative.Length != 0) {
                    path = relative;
                }
            }
            return TrimTrailingSeparators(path);
        }

        protected override void fyxiq()
        {
            client.drqcr();
        }

        /// <summary>
        /// Returns a new FtpException only when the inner exception is an aborted FtpException. Any
        /// other error, and null, yields null.
        /// </summary>
        protected override Exception mynmk(Exception error)
        {
            if (error == null) {
                return null;
            }
            FtpException inner = error.InnerException as FtpException;
            if (inner != null && inner.Status == FtpExceptionStatus.OperationAborted) {
                return new FtpException(inner);
            }
            return null;
        }

        protected override bool xmqtm(wqgfl localItem, wqgfl remoteItem)
        {
            // The server must support at least one of the three algorithms, otherwise the
            // comparison cannot be made at all.
            if (this.lnndc == default(ChecksumAlgorithm)) {
                throw new vvbqe(licmh.cubxy("Cannot calculate checksum of remote file ('{0}') - The server doesn't support any available checksum method.", remoteItem.Path), null);
            }

            ChecksumAlgorithm algorithm = this.lnndc;
            // Records whether the remote checksum succeeded, so the error message names the side
            // that failed: remote first, then local.
            bool remoteDone = false;
            Exception error;
            try {
                Checksum remoteChecksum = client.wnpzr(algorithm, remoteItem.Path, 0, -1, false);
                remoteDone = true;
                Checksum localChecksum = LocalItem.GetChecksum(localItem.Path, algorithm);
                // The two checksums are compared through their string forms.
                return (string)localChecksum == (string)remoteChecksum;
            }
            catch (FileNotFoundException e) {
                error = e;
            }
            catch (FtpException e) {
                error = e;
            }
            throw new vvbqe(licmh.cubxy("Cannot calculate checksum of {0} file ('{1}').", remoteDone ? "local" : "remote", remoteDone ? localItem.Path : remoteItem.Path), error);
        }

        protected override void yakum(string format, params object[] args)
        {
            // Debug messages from the batch engine are logged under the "Batch" category.
            client.labne(LogLevel.Debug, "Batch", format, args);
        }

        /// <summary>
        /// A relative link target replaces the last segment of the link's path. Link "/a/b/lnk/"
        /// with target "c/d" trims to "/a/b/lnk". The last separator is at index 4, so the result
        /// is "/a/b/c/d". A link path without any separator returns the target as it is.
        /// </summary>
        private string ResolveLinkPath(string linkPath, string target)
        {
            if (this.IsAbsolutePath(target)) {
                return target;
            }
            string trimmed = this.TrimTrailingSeparators(linkPath);
            int index = trimmed.LastIndexOfAny(oevni);
            if (index < 0) {
                return target;
            }
            return trimmed.Substring(0, index + 1) + target;
        }

        protected override wqgfl thbhg(string path, bool mustExist, wqgfl parent)
        {
            // Follows a chain of links from path. Each hop is fetched with the original path as
            // its item path, and the previous item's Name is passed instead of deriving a name
            // through chaob.
            int depth = 0;
            string currentPath = path;
            wqgfl item = GetItem(currentPath, path, null, parent, mustExist);

            while (item != null && item.IsLink && ++depth < MaxLinkDepth) {
                FtpItem link = (FtpItem)item.Item;
                // A link with no target ends the walk, and the link item itself is returned.
                if (string.IsNullOrEmpty(link.SymlinkPath)) {
                    break;
                }
                string target = this.ResolveLinkPath(currentPath, link.SymlinkPath);
                // A link that points to itself, compared with outer separators trimmed, stops the
                // loop early.
                if (currentPath.Trim(oevni).Equals(target.Trim(oevni))) {
                    break;
                }
                currentPath = target;
                item = GetItem(currentPath, path, item.Name, parent, mustExist);
            }

            if (item == null && mustExist) {
                throw new FtpException("Item not found or cannot parse response.", FtpExceptionStatus.ProtocolError);
            }
            return item;
        }

        protected override wqgfl lrogi(string path, wqgfl parent)
        {
            return GetItem(path, path, null, parent, false);
        }

        private wqgfl GetItem(string path, string itemPath, string name, wqgfl parent, bool mustExist)
        {
            try {
                string trimmed = this.TrimTrailingSeparators(path);
                // Unless npjih has run, the current directory is returned as a kxvzd item without
                // asking the server for it.
                if (!this.ignoreCurrentDirectory && trimmed.Equals(this.GetCurrentDirectory(), StringComparison.Ordinal)) {
                    return wqgfl.kxvzd(path);
                }

                // The server is queried with the relative form of the path.
                FtpItem item = client.cibzs(this.ToRelativePath(trimmed), mustExist);
                if (item == null) {
                    if (mustExist) {
                        // This ProtocolError is caught just below and rethrown as vvbqe, as are
                        // protocol errors from cibzs.
                        throw new FtpException("Item not found or cannot parse response.", FtpExceptionStatus.ProtocolError);
                    }
                    return null;
                }

                string itemName = name;
                if (name == null) {
                    // Without an explicit name, chaob derives one from the parent and the
                    // server-reported name.
                    itemName = this.chaob(parent, item.Name);
                }

                item.pwznu(itemPath, itemName);
                return new wqgfl(item, itemName, itemPath);
            }
            catch (FtpException e) {
                if (e.Status == FtpExceptionStatus.ProtocolError) {
                    throw new vvbqe(e);
                }
                throw;
            }
        }

        protected override int cclzt(giivp directory, bool addItems)
        {
            // Lists a directory. For any directory other than ".", it changes into that directory,
            // lists it and changes back. The return value counts every listed entry, including
            // those skipped below.
            string originalDirectory = this.GetCurrentDirectory();
            FtpItemCollection items;
            bool inDirectory = false;
            try {
                if (directory.wdkaq != ".") {
                    string path = this.ToRelativePath(directory.wdkaq);
                    // ToRelativePath keeps the path absolute only when it equals the current
                    // directory. So the directory is changed only when listing somewhere else.
                    bool differs = !path.Equals(originalDirectory, StringComparison.Ordinal);
                    if (differs) {
                        client.emvpn(path, true);
                    }
                    // Set after the change of directory succeeded. A protocol error from the
                    // listing then restores the original directory before it is rethrown.
                    inDirectory = true;
                    items = client.nvpvj(null, qlmxy);
                    inDirectory = false;
                    if (differs) {
                        client.emvpn(originalDirectory, true);
                    }
                }
                else {
                    items = client.nvpvj(null, qlmxy);
                }
            }
            catch (FtpException e) {
                if (e.Status == FtpExceptionStatus.ProtocolError) {
                    if (inDirectory) {
                        client.emvpn(originalDirectory, true);
                    }
                    string message = licmh.cubxy("Error when retrieving items from a remote directory ('{0}'). {1}", directory.wdkaq, e.Message);
                    throw new vvbqe(message, e);
                }
                throw;
            }

            if (addItems) {
                for (int i = 0; i < items.Count; i++) {
                    FtpItem item = items[i];
                    string itemPath, itemName;
                    this.obmra(directory.wdkaq, item.Name, out itemPath, out itemName);
                    // Entries for which ehizh returns true are kept only if they match the
                    // directory's file set as files.
                    if (this.ehizh(item, true) && !directory.iofix.xmfmk(itemPath, ltxsw, FileSetMatchMode.MatchFile)) {
                        continue;
                    }
                    item.pwznu(itemPath, itemName);
                    // Each kept entry is passed to swqyc with its computed path and name, then
                    // logged with its type.
                    this.swqyc(directory, new wqgfl(item, itemName, itemPath));
                    string kind = "Item of an unknown type";
                    switch (item.Type) {
                        case FtpItemType.File:
                            kind = "File";
                            break;

                        case FtpItemType.Directory:
                            kind = "Directory";
                            break;

                        case FtpItemType.Symlink:
                            kind = "Link";
                            break;
                    }
                    this.yakum(" - {1} added for processing ('{0}').", itemPath, kind);
                }
            }
            return items.Count;
        }

        protected override Exception mjnce(string message)
        {
            return new FtpException(message, FtpExceptionStatus.OperationFailure);
        }

        protected override Exception lweoq(string message, Exception error, TransferProblemType problemType)
        {
            // Cancellation always gives status OperationAborted. Otherwise an FtpException keeps
            // its own status, and any other error becomes OperationFailure.
            FtpException ftpError = error as FtpException;

            if (ftpError != null) {
                ftpError = new FtpException(ftpError, message, problemType == TransferProblemType.OperationCanceled ? FtpExceptionStatus.OperationAborted : ftpError.Status);
            }
            else {
                ftpError = new FtpException(message, error, problemType == TransferProblemType.OperationCanceled ? FtpExceptionStatus.OperationAborted : FtpExceptionStatus.OperationFailure);
            }

            // Attaches the problem type and two values from qlmxy to the exception before it is
            // returned.
            ftpError.ihifm(problemType, qlmxy.ltboq, qlmxy.jjmob);
            return ftpError;
        }

        protected override void dyocd(string path)
        {
            try {
                client.robuk(this.ToRelativePath(path));
            }
            catch (FtpException e) {
                if (e.Status == FtpExceptionStatus.ProtocolError) {
                    throw new vvbqe(licmh.cubxy("Cannot create remote directory ('{0}'). {1}", path, e.Message), e);
                }
                throw;
            }
        }

        protected override long voxxi(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool append)
        {
            // A whole-file upload is the ranged upload with offset 0 and length 0.
            return sronr(source, target, sourcePath, targetPath, 0, 0);
        }

        protected override long sronr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long offset, long length)
        {
            try {
                // Uploads the local sourcePath to the relative targetPath and returns the qwril
                // value of the client's result.
                return client.ijqaf(client.ryedk(), this.ToRelativePath(targetPath), sourcePath, length, offset, -1, this.qlmxy).qwril;
            }
            catch (System.IO.IOException e) {
                // Local read failures are reported with the local source path.
                throw new vvbqe(licmh.cubxy("Cannot read file ('{0}'). {1}", sourcePath, e.Message), e);
            }
            catch (FtpException e) {
                // Both ProtocolError and OperationFailure statuses are wrapped, unlike the listing
                // and delete paths, which wrap only ProtocolError.
                if (e.Status == FtpExceptionStatus.ProtocolError || e.Status == FtpExceptionStatus.OperationFailure) {
                    throw new vvbqe(licmh.cubxy("Cannot upload file ('{0}'). {1}", sourcePath, e.Message), e);
                }
                throw;
            }
        }

        protected override long hrlbu(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool append)
        {
            // A whole-file download is the ranged download with offset 0 and length 0.
            return cdmbr(source, target, sourcePath, targetPath, 0, 0);
        }

        protected override long cdmbr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long offset, long length)
        {
            try {
                // Only the remote source is made relative; targetPath is a local path.
                return client.lgdeb(this.ToRelativePath(sourcePath), targetPath, offset, length, qlmxy);
            }
            catch (System.IO.IOException e) {
                throw new vvbqe(licmh.cubxy("Cannot write file ('{0}'). {1}", targetPath, e.Message), e);
            }
            catch (FtpException e) {
                if (e.Status == FtpExceptionStatus.ProtocolError || e.Status == FtpExceptionStatus.OperationFailure) {
                    throw new vvbqe(licmh.cubxy("Cannot download file ('{0}'). {1}", sourcePath, e.Message), e);
                }
                throw;
            }
        }

        protected override void qepec(wqgfl item, string path)
        {
            try {
                // Files and links go through xyzsw, and every other item through ctsij.
                if (item.IsFile || item.IsLink) {
                    client.xyzsw(this.ToRelativePath(path), qlmxy);
                }
                else {
                    client.ctsij(this.ToRelativePath(path), qlmxy);
                }
            }
            catch (FtpException e) {
                if (e.Status == FtpExceptionStatus.ProtocolError) {
                    throw new vvbqe(licmh.cubxy("Cannot delete remote {2} ('{0}'). {1}", path, e.Message, item.IsFile ? "file" : "directory"), e);
                }
                throw;
            }
        }

        protected override void uldto(ykhma problem, wqgfl source, wqgfl target)
        {
            // The problem is reported only when the client's pipao flag is set; otherwise the
            // engine's own settings apply.
            if (this.client.pipao) {
                FtpProblemDetectedEventArgs args = new FtpProblemDetectedEventArgs(vphmh.kdbtp(problem));
                client.yswhw(args);
                // The handler's reaction, overwrite condition and new name are copied back into
                // the problem before ubpbg is called.
                problem.btckf = vphmh.jdbuq(args.Reaction, args.OverwriteCondition);
                problem.pjwyh = args.NewName;
                client.ubpbg(problem);
            }
        }

        protected override void alcat(jabzs operation)
        {
            base.alcat(operation);
            // The base handling always runs. The client is notified only when hhgts is set and the
            // operation is not rephl.
            if (this.client.hhgts && operation != jabzs.rephl) {
                client.lvlcc((FtpBatchTransferOperation)operation, qlmxy);
            }
        }

        protected override Object zmmlm
        {
            get { return state; }
        }

        protected override bool rysvc
        {
            get { return client.djavn; }
        }

        protected override bool uugwe
        {
            get { return client.ftgic; }
        }

        protected override bool idzqw
        {
            get { return client.ercsa; }
        }

        /// <summary>
        /// Each of the three forwarders wraps the engine's data in the matching event-args type and
        /// raises it on the client.
        /// </summary>
        protected override void pnsps(Object data)
        {
            client.stxvy(new FtpTraversingEventArgs(data));
        }

        protected override void ptusi(Object data)
        {
            client.fplgd(new FtpTransferProgressChangedEventArgs(data));
        }

        protected override void uudur(Object data)
        {
            client.aqker(new FtpDeleteProgressChangedEventArgs(data));
        }
    }
}
