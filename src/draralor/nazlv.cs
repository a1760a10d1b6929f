namespace draralor
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Provides access to the standard .NET file system.<br/>
    /// Can deal with relative paths and current .NET working directory.
    /// Returns <see cref="T:draralor.pvqtw"/> when an error is encountered.
    /// </summary>
    internal class nazlv : uroym
    {
        private readonly FileShare fileShare;

        /// <summary>
        /// Initializes a new instance of the <see cref="nazlv"/> class with the specified 
        /// <see cref="T:System.IO.FileShare">share mode</see> used when opening files. By default, Read share mode is used.
        /// </summary>
        
        public nazlv()
            : this(FileShare.Read)
        {
        }

        public nazlv(FileShare share)
        {
            // Only the Read, Write and Delete share bits are kept, so other FileShare flags such
            // as Inheritable passed by the caller are dropped.
            fileShare = share & (FileShare.Read | FileShare.Write | FileShare.Delete);
        }

        /// <summary>
        /// Opens a directory and begins iteration through its contents.
        /// </summary>
        /// <param name="path">The path to the directory to enumerate.<br/></param>
        /// <param name="pattern">File system entry name pattern. Use '*' wildcard for any characters and '?' for a single character. Nullable.<br/></param>
        public override rujpp rmfxd(string path, string pattern)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            // A null or empty pattern means every entry.
            if (pattern == null || pattern.Length == 0)
                pattern = "*";

            // Check existence.
            FileSystemInfo info = CreateDirectoryInfo(path);
            // The existence check happens before enumeration so a missing folder maps to the
            // not-found error rather than a converted .NET exception.
            if (!info.Exists)
                throw uroym.kautc(hjvfm.pofls);
            // The folder's own information is reported twice, under the names "." and "..", so the
            // parent entry carries the current folder's data.
            iazol ditem = ToItem(info, ".");
            iazol ditemParent = ToItem(info, "..");
            try
            {
                // One branch loads all entries at once into an array and the other enumerates
                // lazily; either way the call happens inside the try so its errors are converted.
                return new DirectoryIterator(ditem, ditemParent, vcxwq.ebuir ? (IEnumerable<string>)Directory.GetFileSystemEntries(path, pattern) : Directory.EnumerateFileSystemEntries(path, pattern));
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Provides iteration to directory content.
        /// </summary>
        /// <devdoc>
        /// Knows also parent dir ([..]) and virtual dir for current dir ([.]).
        /// </devdoc>
        private class DirectoryIterator : rujpp, qtqiy
        {
            private IEnumerator<string> entries;
            private iazol currentItem;
            private iazol parentItem;
            private bool hasNext;

            /// <summary>
            /// Initializes a new instance of the <see cref="DirectoryIterator"/> class.
            /// </summary>
            /// <param name="current">Current item.</param>
            /// <param name="parent">Parent item.</param>
            /// <param name="fileSystemEntries">File system entries using .NET structure.</param>
            public DirectoryIterator(iazol current, iazol parent, IEnumerable<string> fileSystemEntries)
            {
                currentItem = current;
                parentItem = parent;
                entries = fileSystemEntries.GetEnumerator();
                // The first entry is fetched ahead, so an error on the first read comes from the
                // constructor and hasNext tells whether an entry is waiting.
                hasNext = entries.MoveNext();
            }

            private string NextEntryPath()
            {
                // A null enumerator marks the iterator as disposed.
                if (entries == null)
                    throw new ObjectDisposedException(GetType().FullName);
                if (!hasNext)
                    return null;

                string retValue = entries.Current;
                hasNext = entries.MoveNext();
                return retValue;
            }

            /// <summary>
            /// Reads and returns the information about the next file system entry in a directory.
            /// </summary>
            /// <returns>The next entry in a directory; null if there are no more entries.</returns>
            public iazol wlnco()
            {
                // The "." and ".." items are returned before any real entries, each only once.
                if (currentItem != null)
                {
                    iazol retValue = currentItem;
                    currentItem = null;
                    return retValue;
                }
                if (parentItem != null)
                {
                    iazol retValue = parentItem;
                    parentItem = null;
                    return retValue;
                }

                // Get next item;
                string itemStr = null;
                try
                {
                    itemStr = NextEntryPath();
                }
                catch (Exception e)
                {
                    throw ConvertException(e);
                }
                if (itemStr == null)
                    return null;
                // Each entry is looked up again from its path; an entry removed after listing
                // yields null, which also ends the iteration.
                return vyauq(itemStr);
            }

            /// <summary>
            /// The value is ignored.
            /// </summary>
            public void qbnlg(iazol item)
            {
            }

            /// <summary>
            /// Releases resources.
            /// </summary>
            /// <param name="disposing">Free resources.</param>
            public void dksav(bool disposing)
            {
                // Disposing twice is allowed; the second call does nothing.
                if (entries != null)
                {
                    entries.Dispose();
                    entries = null;
                }
            }
        }

        /// <summary>
        /// Wraps a <see cref="T:System.IO.FileStream"/> opened on the local file system.
        /// </summary>
        private class LocalFileStream : ypkzj
        {
            private FileStream fileStream;

            /// <summary>
            /// Initializes a new instance of the <see cref="LocalFileStream"/> class.
            /// </summary>
            /// <param name="file">The underlying file stream.</param>
            /// <param name="accessMode">Access mode.</param>
            public LocalFileStream(FileStream file, gqgip accessMode)
                : base(accessMode)
            {
                fileStream = file;
            }

            /// <summary>
            /// Flushes and closes the underlying file stream.
            /// </summary>
            public override void dksav(bool disposing)
            {
                if (fileStream != null)
                {
                    // Flush(true) writes the operating system buffers to disk before the file is
                    // closed.
                    fileStream.Flush(true);
                    fileStream.Close();
                    fileStream = null;
                }
            }

            /// <summary>
            /// Reads a sequence of bytes from the file.
            /// </summary>
            public override int ikhjj(byte[] buffer, int offset, int count)
            {
                vcxwq.tsqes(buffer, offset, count);
                CheckDisposed();
                // The base access check runs after the disposed check, so a closed stream reports
                // ObjectDisposedException first.
                jmwcz();
                try
                {
                    return fileStream.Read(buffer, offset, count);
                }
                catch (Exception exception)
                {
                    throw uroym.xaeny(hjvfm.kltxq, exception);
                }
            }

            /// <summary>
            /// Writes a sequence of bytes to the file.
            /// </summary>
            public override void bbmcl(byte[] buffer, int offset, int count)
            {
                vcxwq.tsqes(buffer, offset, count);
                CheckDisposed();
                lbyez();
                try
                {
                    fileStream.Write(buffer, offset, count);
                }
                catch (Exception exception)
                {
                    throw uroym.xaeny(hjvfm.jawji, exception);
                }
            }

            /// <summary>
            /// Sets the position within the file.
            /// </summary>
            public override long kwicx(tpgms origin, long offset)
            {
                CheckDisposed();
                try
                {
                    return fileStream.Seek(offset, ToSeekOrigin(origin));
                }
                catch (Exception exception)
                {
                    throw uroym.xaeny(hjvfm.gaxgw, exception);
                }
            }

            /// <summary>
            /// Sets the file length when it is specified in the metadata.
            /// </summary>
            public override void qbnlg(iazol info)
            {
                CheckDisposed();
                try
                {
                    // The size is set only when the length flag is present; other metadata is
                    // ignored here.
                    if ((info.dcxbk & mphbb.polxq) != 0)
                        fileStream.SetLength(info.vgxqj);
                }
                catch (Exception exception)
                {
                    throw ConvertException(exception);
                }
            }

            private SeekOrigin ToSeekOrigin(tpgms origin)
            {
                switch (origin)
                {
                    case tpgms.djdjq:
                        return SeekOrigin.Begin;
                    case tpgms.nccmq:
                        return SeekOrigin.Current;
                    case tpgms.rhflr:
                        return SeekOrigin.End;
                    default:
                        throw new InvalidOperationException(licmh.cubxy("Unknown FileSeekOrigin: {0}", new object[] { origin }));
                }
            }

            private void CheckDisposed()
            {
                if (fileStream == null)
                    throw new ObjectDisposedException(GetType().FullName);
            }

            /// <summary>
            /// Flushes the file stream to the disk.
            /// </summary>
            public override void qvszd()
            {
                // There is no disposed check here, so calling this after disposal throws
                // NullReferenceException.
                fileStream.Flush(true);
            }
        }

        /// <summary>
        /// Opens a <see cref="T:System.IO.FileStream"/> on the specified path, having the specified mode 
        /// with read, write, or read/write access and the configured sharing option.<br/>
        /// Wraps the <see cref="M:System.IO.File.Open(System.String,System.IO.FileMode,System.IO.FileAccess,System.IO.FileShare)"/> method.
        /// </summary>
        /// <param name="path">A relative or absolute path for the file that the current <see cref="T:System.IO.FileStream"/> object will encapsulate.<br/></param>
        /// <param name="mode">Specifies whether a file is created if one does not exist, and determines whether the contents of existing files are retained or overwritten.</param>
        /// <param name="accessMode">Specifies how the file can be accessed.</param>
        public override feove gjrtu(string path, zknrx mode, gqgip accessMode)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            uroym.wtyaq(mode, accessMode);
            try
            {
                gqgip desiredAccess = accessMode;
                // When the requested access has no write bit, modes in this list still open the
                // file with the full access value, since those modes cannot open a file read-only;
                // the wrapper keeps the caller's original access.
                if ((accessMode & gqgip.opdfu) == gqgip.lmejo)
                {
                    switch (mode)
                    {
                        case zknrx.ofhok:
                        case zknrx.qrvqb:
                        case zknrx.lhvws:
                            // Definitely want to write.
                            desiredAccess = gqgip.opdfu;
                            break;
                    }
                }

                // The mode and access values are cast straight to FileMode and FileAccess, so
                // their numbers must match those enums.
                FileStream stream = File.Open(path, (FileMode)mode, (FileAccess)desiredAccess, fileShare);
                return new LocalFileStream(stream, accessMode);
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Creates a directory the same way as <see cref="M:System.IO.Directory.CreateDirectory(System.String)" /> method.<br/>
        /// Fails when the target directory already exists or its parent directory does not exist.
        /// </summary>
        /// <param name="path">The directory to create.<br/></param>
        public override void xayyk(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            // Directory.CreateDirectory succeeds on an existing folder and creates missing
            // parents, so both cases are rejected here first.
            if (Directory.Exists(path))
                throw uroym.kautc(hjvfm.ttygi);
            string parentDir = Path.GetDirectoryName(path);
            // For a root path GetDirectoryName returns null, and Directory.Exists(null) is false,
            // so a root path is reported as not found.
            if (!Directory.Exists(parentDir))
                throw uroym.kautc(hjvfm.pofls);

            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Deletes an empty directory the same way as <see cref="M:System.IO.Directory.Delete(System.String)" />.
        /// </summary>
        /// <param name="path">The name of the empty directory to remove.<br/></param>
        public override void umxum(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            try
            {
                Directory.Delete(path);
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Deletes a file the same way as <see cref="M:System.IO.File.Delete(System.String)" />.<br/>
        /// Fails when the file is not found or the path is not valid.
        /// </summary>
        /// <param name="path">The name of the file to be deleted.<br/></param>
        public override void qhlle(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            FileInfo info = CreateFileInfo(path);
            // File.Delete does not fail on a missing file, so the check here turns that case into
            // a not-found error.
            if (!info.Exists)
                throw uroym.kautc(hjvfm.rcike);

            try
            {
                File.Delete(path);
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Returns information about the file or directory at the specified path.
        /// </summary>
        /// <param name="path">The path to the file or directory.<br/></param>
        /// <remarks>
        /// This is alias for <see cref="M:vyauq(System.String)"/>
        /// </remarks>
        public override iazol bjimg(string path)
        {
            return vyauq(path);
        }

        /// <summary>
        /// Returns information about the file or directory at the specified path.
        /// </summary>
        /// <param name="path">The path to the file or directory.<br/></param>
        /// <remarks>
        /// This method throws no exception when path does not exist. Returns null instead.<br/>
        /// Returns <see cref="T:draralor.pvqtw"/> when the path is not valid.
        /// </remarks>
        internal static iazol vyauq(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            FileSystemInfo info = CreateFileInfo(path);
            // The path is checked as a file first and then as a folder; null means neither exists.
            if (!info.Exists)
            {
                // Not file but a directory.
                info = CreateDirectoryInfo(path);
                if (!info.Exists)
                    return null;
            }
            return ToItem(info, null);
        }

        /// <summary>
        /// Converts the file system info to an item.
        /// </summary>
        /// <param name="info">File system info to be converted.</param>
        /// <param name="altName"> Name used instead of one from <paramref name="info"/>. Nullable.<br/></param>
        private static iazol ToItem(FileSystemInfo info, string altName)
        {
            Rebex.IO.ItemType? type = (info is FileInfo ? Rebex.IO.ItemType.File : Rebex.IO.ItemType.Directory);
            FileAttributes supportedAttributes = FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System | FileAttributes.Archive | FileAttributes.SparseFile | FileAttributes.ReparsePoint;
            // Only the listed attribute bits are copied; the cast assumes the target enum uses the
            // same bit values as FileAttributes.
            alkdw? attributes = (alkdw)(int)(info.Attributes & supportedAttributes);
            string name = altName ?? info.Name;
            // Folders get a null length, files their byte size.
            long? length = (!(info is FileInfo) ? null : (long?)((FileInfo)info).Length);

            return new iazol(type, attributes, name, length, info.CreationTime, info.LastWriteTime, info.LastAccessTime);
        }

        /// <summary>
        /// Sets the file metadata at the specified path.
        /// </summary>
        /// <param name="path">The path to the file or directory.<br/></param>
        /// <param name="info">Metadata to be set.<br/></param>
        public override void vamsv(string path, iazol info)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            FileInfo finfo = CreateFileInfo(path);
            if (!finfo.Exists)
            {
                // Not file but a directory.
                DirectoryInfo dinfo = CreateDirectoryInfo(path);
                // For a folder, no metadata is set and the call returns quietly.
                if (dinfo.Exists)
                {
                    return;
                }
                throw uroym.kautc(hjvfm.pofls);
            }

            if ((info.dcxbk & mphbb.polxq) != 0)
            {
                try
                {
                    // The file is reopened to change its size; this fails if another handle holds
                    // it without sharing.
                    using (FileStream sw = File.Open(path, FileMode.Open))
                    {
                        sw.SetLength(info.vgxqj);
                    }
                }
                catch (Exception exception)
                {
                    throw ConvertException(exception);
                }
            }

            // Each time is set only when its own flag is present, so missing fields leave the
            // existing times unchanged.
            if ((info.dcxbk & (mphbb.cyerr | mphbb.uusex | mphbb.ucpsb)) != 0)
            {
                if ((info.dcxbk & mphbb.ucpsb) != 0)
                    finfo.LastAccessTime = info.abdhu;
                if ((info.dcxbk & mphbb.uusex) != 0)
                    finfo.LastWriteTime = info.vagzm;
                if ((info.dcxbk & mphbb.cyerr) != 0)
                    finfo.CreationTime = info.sxkfv;
            }
        }

        /// <summary>
        /// Copies an existing file to a new file.<br/>
        /// Wraps the <see cref="M:System.IO.File.Copy(System.String,System.String)" /> method, copies only files.
        /// </summary>
        /// <param name="sourcePath">The file to copy.<br/></param>
        /// <param name="targetPath">The name of the destination file. This cannot be a directory or an existing file.<br/></param>
        public override void lqbeu(string sourcePath, string targetPath)
        {
            if (sourcePath == null)
                throw new ArgumentNullException("sourcePath");
            if (targetPath == null)
                throw new ArgumentNullException("targetPath");

            try
            {
                // Copying of directories is not supported.
                if (Directory.Exists(sourcePath))
                    throw new NotSupportedException("COPY is not supported for directories.");
                // The two-argument File.Copy fails when the target exists, so nothing is
                // overwritten.
                File.Copy(sourcePath, targetPath);
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Moves a file or a directory and its contents to a new location.
        /// </summary>
        /// <param name="sourcePath">The name of the file to move.<br/></param>
        /// <param name="targetPath">The new path for the file.<br/></param>
        public override void rafya(string sourcePath, string targetPath)
        {
            if (sourcePath == null)
                throw new ArgumentNullException("sourcePath");
            if (targetPath == null)
                throw new ArgumentNullException("targetPath");

            try
            {
                // Directory.Move moves both files and folders.
                Directory.Move(sourcePath, targetPath);
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Returns informations about the file system.
        /// </summary>
        public override yuevp xszac()
        {
            return new yuevp(
                Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar,
                Path.VolumeSeparatorChar,
                false,
                true,
                vcxwq.ytoun());
        }

        #region [Wraps 'system' functions.]

        /// <summary>
        /// Wraps the <see cref="T:System.IO.FileInfo"/> constructor, returns <see cref="T:draralor.pvqtw"/>
        /// when some file error is encountered (unsupported file path, exception during create ...).
        /// </summary>
        /// <param name="path">Path for the new <see cref="T:System.IO.FileInfo"/>.</param>
        private static FileInfo CreateFileInfo(string path)
        {
            try
            {
                return new FileInfo(path);
            }
            catch (NotSupportedException)
            {
                throw new pvqtw(hjvfm.recou);
            }
            catch (ArgumentException)
            {
                throw new pvqtw(hjvfm.recou);
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Wraps the <see cref="T:System.IO.DirectoryInfo"/> constructor, returns <see cref="T:draralor.pvqtw"/>
        /// when some file error is encountered (unsupported file path, exception during create ...).
        /// </summary>
        /// <param name="path">Path for the new <see cref="T:System.IO.DirectoryInfo"/>.</param>
        private static DirectoryInfo CreateDirectoryInfo(string path)
        {
            try
            {
                return new DirectoryInfo(path);
            }
            catch (NotSupportedException)
            {
                throw new pvqtw(hjvfm.recou);
            }
            catch (ArgumentException)
            {
                throw new pvqtw(hjvfm.recou);
            }
            catch (Exception exception)
            {
                throw ConvertException(exception);
            }
        }

        /// <summary>
        /// Converts .NET exceptions to the file system exceptions.
        /// </summary>
        private static Exception ConvertException(Exception exception)
        {
            ArgumentException argException = exception as ArgumentException;
            if (argException != null)
            {
                // An argument error about the path is thrown from here directly rather than
                // returned.
                if (argException.ParamName == "path")
                    throw uroym.kautc(hjvfm.recou);
                throw new pvqtw(hjvfm.utlpv, 0, "Invalid argument.", exception);
            }
            if (exception is FileNotFoundException)
                return uroym.kautc(hjvfm.rcike);
            if (exception is DirectoryNotFoundException)
                return uroym.kautc(hjvfm.pofls);
            if (exception is DriveNotFoundException)
                return uroym.kautc(hjvfm.recou);
            if (exception is PathTooLongException)
                return uroym.kautc(hjvfm.recou);
            // Any IOException not matched above, and any other exception, becomes the same generic
            // I/O error with the original as inner exception.
            if (exception is IOException)
                return new pvqtw(hjvfm.utlpv, 0, "I/O error.", exception);
            return new pvqtw(hjvfm.utlpv, 0, "I/O error.", exception);
        }
        #endregion

    }
}
