using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

using Rebex;
using Rebex.IO;

namespace Rebex.Net
{
    #region class Sftp

    public partial class Sftp : NetworkSession, IFtp
    {
        #region APM, EAP



        #region methods with state

        /// <summary>
        /// Deletes the specified set of files or directories (and their subdirectories recursively).
        /// </summary>
        /// <param name="set">The set of files and directories to be deleted.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>No data is returned.</returns>
        public Task DeleteAsync(FileSet set, object state = null)
        {
            // The null check must precede the log call, which reads set.BasePath.
            if (set == null)
                throw new ArgumentNullException(nameof(set), "Set cannot be null.");
            Log(LogLevel.Info, "Batch", "Calling Delete(FileSet = '{0}').", set.BasePath);

            // Deletion reuses the folder-transfer procedure and is told apart by
            // TransferAction.Deleting. The argument order follows the TransferFolder call in
            // BeginPutFiles, where the slot holding null carries the search pattern. The copy
            // method, move mode, link mode and existing-files action fill the rest of that list.
            return BeginEndAsync<object>(this, ThreadProcedureFunc.TransferFolder,
                        state,
                        TransferAction.Deleting,
                        new RepetitiveResultAttribute(state),
                        new BatchTransferRequest(set),
                        null,
                        TransferMethod.Copy,
                        MoveMode.All,
                        Settings.MultiFileLinkMode,
                        ActionOnExistingFiles.ThrowException);
        }

        /// <summary>
        /// The procedure given here must be the one DeleteAsync started, TransferFolder. The string
        /// is the operation name passed to EndInternal.
        /// </summary>
        internal void DeleteEnd(IAsyncResult asyncResult)
        {
            EndInternal(asyncResult, this, "Delete", ThreadProcedureFunc.TransferFolder);
        }

        #region create symlink

        internal void CreateSymlinkEnd(IAsyncResult asyncResult)
        {
            EndInternal(asyncResult, this, "CreateSymlink", ThreadProcedureFunc.CreateLink);
        }

        internal IAsyncResult BeginCreateSymlink(string newLinkPath, string existingPath, AsyncCallback callback, object state)
        {
            CheckPathNotIllegalChars(newLinkPath, "newLinkPath", uzlkm);
            CheckPathNotIllegalChars(existingPath, "existingPath", uzlkm);

            // Same call as BeginCreateLink with LinkType.Symbolic; the fixed true selects a
            // symbolic link.
            return BeginInternal(false, this, ThreadProcedureFunc.CreateLink,
                    callback, state,
                    newLinkPath, existingPath, true, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which creates a symbolic link. Returns a <see cref="Task"/> representing this operation.
        /// </summary>
        /// <param name="newLinkPath">The path of the symlink to create.</param>
        /// <param name="existingPath">The path the symlink will point to.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>No data is returned.</returns>
        public Task CreateSymlinkAsync(string newLinkPath, string existingPath, object state = null)
        {
            // These checks throw synchronously from this call; no Task is created for invalid
            // paths.
            CheckPathNotIllegalChars(newLinkPath, "newLinkPath", uzlkm);
            CheckPathNotIllegalChars(existingPath, "existingPath", uzlkm);

            // Equivalent to CreateLinkAsync with LinkType.Symbolic; the fixed true selects a
            // symbolic link.
            return BeginEndAsync<object>(this, ThreadProcedureFunc.CreateLink,
                        state,
                        newLinkPath, existingPath, true, new RepetitiveResultAttribute(state));
        }

        #endregion



        #region create link

        internal void CreateLinkEnd(IAsyncResult asyncResult)
        {
            EndInternal(asyncResult, this, "CreateLink", ThreadProcedureFunc.CreateLink);
        }

        internal IAsyncResult BeginCreateLink(string newLinkPath, string existingPath, LinkType linkType, AsyncCallback callback, object state)
        {
            CheckPathNotIllegalChars(newLinkPath, "newLinkPath", uzlkm);
            CheckPathNotIllegalChars(existingPath, "existingPath", uzlkm);
            // The enum is validated before it is reduced to a bool. Otherwise an undefined value
            // would compare unequal to Symbolic, map to false and create a hard link.
            Validator.CheckEnum(linkType, nameof(linkType));

            // The bool is true only for LinkType.Symbolic, so LinkType.Hard is passed as false.
            return BeginInternal(false, this, ThreadProcedureFunc.CreateLink,
                    callback, state,
                    newLinkPath, existingPath, linkType == LinkType.Symbolic, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which creates a link between a new file and an existing file (hardlink)
        /// or between a new file and an existing file or directory (symbolic link). Returns a <see cref="Task"/> representing this operation.
        /// </summary>
        /// <param name="newLinkPath">The path of the newly created link.</param>
        /// <param name="existingPath">The existing file or directory (for symlinks).</param>
        /// <param name="linkType">Type of the link to create (<see cref="LinkType.Hard"/> or <see cref="LinkType.Symbolic"/>).</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>No data is returned.</returns>
        public Task CreateLinkAsync(string newLinkPath, string existingPath, LinkType linkType, object state = null)
        {
            CheckPathNotIllegalChars(newLinkPath, "newLinkPath", uzlkm);
            CheckPathNotIllegalChars(existingPath, "existingPath", uzlkm);
            // Validated before the comparison below, for the same reason as in BeginCreateLink: an
            // undefined value must not fall through to a hard link.
            Validator.CheckEnum(linkType, nameof(linkType));

            return BeginEndAsync<object>(this, ThreadProcedureFunc.CreateLink,
                        state,
                        newLinkPath, existingPath, linkType == LinkType.Symbolic, new RepetitiveResultAttribute(state));
        }

        #endregion



        #region change directory

        internal void ChangeDirectoryEnd(IAsyncResult asyncResult)
        {
            EndInternal(asyncResult, this, "ChangeDirectory", ThreadProcedureFunc.ChangeDirectory);
        }

        internal IAsyncResult BeginChangeDirectory(string remotePath, AsyncCallback callback, object state)
        {
            // The null check comes first because IndexOfAny on a null string would throw
            // NullReferenceException rather than ArgumentNullException.
            if (remotePath == null)
                throw new ArgumentNullException(nameof(remotePath), "Path cannot be null.");
            if (remotePath.IndexOfAny(uzlkm) != -1)
                throw new ArgumentException("Illegal characters in path.", nameof(remotePath));

            return BeginInternal(false, this, ThreadProcedureFunc.ChangeDirectory,
                    callback, state,
                    remotePath, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which changes the remote working directory. Returns a <see cref="Task"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of the new remote working directory.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>No data is returned.</returns>
        public Task ChangeDirectoryAsync(string remotePath, object state = null)
        {
            // Null is rejected before IndexOfAny for the same reason as in BeginChangeDirectory.
            // Both checks throw from this call itself, not through the returned Task.
            if (remotePath == null)
                throw new ArgumentNullException(nameof(remotePath), "Path cannot be null.");
            if (remotePath.IndexOfAny(uzlkm) != -1)
                throw new ArgumentException("Illegal characters in path.", nameof(remotePath));

            return BeginEndAsync<object>(this, ThreadProcedureFunc.ChangeDirectory,
                        state,
                        remotePath, new RepetitiveResultAttribute(state));
        }

        #endregion



        #region create directory

        /// <summary>
        /// The result is the path of the created directory as returned by the operation, which may
        /// differ in form from remotePath.
        /// </summary>
        internal string CreateDirectoryEnd(IAsyncResult asyncResult)
        {
            return (string)EndInternal(asyncResult, this, "CreateDirectory", ThreadProcedureFunc.CreateDirectory);
        }

        internal IAsyncResult BeginCreateDirectory(string remotePath, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(remotePath);

            return BeginInternal(false, this, ThreadProcedureFunc.CreateDirectory,
                    callback, state,
                    remotePath, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which creates a directory. Returns a <see cref="Task{String}"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of the directory to create.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>The path of the created directory.</returns>
        public Task<string> CreateDirectoryAsync(string remotePath, object state = null)
        {
            CheckPathIllegalChars(remotePath);

            return BeginEndAsync<string>(this, ThreadProcedureFunc.CreateDirectory,
                        state,
                        remotePath, new RepetitiveResultAttribute(state));
        }

        #endregion



        #region remove directory

        internal void RemoveDirectoryEnd(IAsyncResult asyncResult)
        {
            EndInternal(asyncResult, this, "RemoveDirectory", ThreadProcedureFunc.RemoveDirectory);
        }

        internal IAsyncResult BeginRemoveDirectory(string remotePath, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(remotePath);

            // Unlike the other calls in this file, the result attribute comes before the path
            // here. GetRecursive(remotePath) is evaluated on the calling thread before the
            // operation is started.
            return BeginInternal(false, this, ThreadProcedureFunc.RemoveDirectory,
                    callback, state,
                    new RepetitiveResultAttribute(state), remotePath, GetRecursive(remotePath));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which removes a directory specified by its path. Returns a <see cref="Task"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of the directory to remove.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>No data is returned.</returns>
        public Task RemoveDirectoryAsync(string remotePath, object state = null)
        {
            CheckPathIllegalChars(remotePath);

            // Argument order must match BeginRemoveDirectory: result attribute, path, then the
            // GetRecursive value.
            return BeginEndAsync<object>(this, ThreadProcedureFunc.RemoveDirectory,
                        state,
                        new RepetitiveResultAttribute(state), remotePath, GetRecursive(remotePath));
        }

        #endregion



        #region resolve symlink

        internal string ResolveSymlinkEnd(IAsyncResult asyncResult)
        {
            return (string)EndInternal(asyncResult, this, "ResolveSymlink", ThreadProcedureFunc.ResolveSymlink);
        }

        internal IAsyncResult BeginResolveSymlink(string remotePath, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(remotePath);

            return BeginInternal(false, this, ThreadProcedureFunc.ResolveSymlink,
                    callback, state,
                    remotePath, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which resolves a symlink to its target. Returns a <see cref="Task{String}"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of the symlink to resolve.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>The path of the target (destination) of the symlink.</returns>
        public Task<string> ResolveSymlinkAsync(string remotePath, object state = null)
        {
            CheckPathIllegalChars(remotePath);

            return BeginEndAsync<string>(this, ThreadProcedureFunc.ResolveSymlink,
                        state,
                        remotePath, new RepetitiveResultAttribute(state));
        }

        #endregion



        #region get item info

        internal SftpItem GetInfoEnd(IAsyncResult asyncResult)
        {
            return (SftpItem)EndInternal(asyncResult, this, "GetInfo", ThreadProcedureFunc.GetInfo);
        }

        internal IAsyncResult BeginGetInfo(string remotePath, bool failIfNotFound, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(remotePath);
            // The three fixed flags after failIfNotFound must match GetInfoAsync so both paths
            // fetch the same item details.
            return BeginInternal(false, this, ThreadProcedureFunc.GetInfo,
                    callback, state,
                    remotePath, failIfNotFound, true, true, true, new RepetitiveResultAttribute(
                    state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which retrieves information about a file or a directory. Returns a <see cref="Task{SftpItem}"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of the remote item to be retrieved.</param>
        /// <param name="failIfNotFound">If true, the operation will fail if the file or directory doesn't exist.
        /// If false, it will return <b>null</b>.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>Item information.</returns>
        public Task<SftpItem> GetInfoAsync(string remotePath, bool failIfNotFound, object state = null)
        {
            CheckPathIllegalChars(remotePath);
            return BeginEndAsync<SftpItem>(this, ThreadProcedureFunc.GetInfo,
                        state,
                        remotePath, failIfNotFound, true, true, true,
                        new RepetitiveResultAttribute(state));
        }

        #endregion



        #region set attributes

        internal void SetAttributesEnd(IAsyncResult asyncResult)
        {
            EndInternal(asyncResult, this, "SetAttributes", ThreadProcedureFunc.SetAttributes);
        }

        internal IAsyncResult BeginSetAttributes(string remotePath, SftpAttributes attributes, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(remotePath);

            return BeginInternal(false, this, ThreadProcedureFunc.SetAttributes,
                    callback, state,
                    remotePath, attributes, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which sets file attributes.
        /// Returns a <see cref="Task"/> representing this operation.
        /// Note: To set file date and time, use <see cref="SetFileDateTimeAsync(string,DateTime,object)"/>.
        /// </summary>
        /// <param name="remotePath">The path of the file or directory.</param>
        /// <param name="attributes">File attributes.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>No data is returned.</returns>
        public Task SetAttributesAsync(string remotePath, SftpAttributes attributes, object state = null)
        {
            CheckPathIllegalChars(remotePath);

            return BeginEndAsync<object>(this, ThreadProcedureFunc.SetAttributes,
                        state,
                        remotePath, attributes, new RepetitiveResultAttribute(state));
        }

        #endregion



        #region set date time

        internal void SetFileDateTimeEnd(IAsyncResult asyncResult)
        {
            EndInternal(asyncResult, this, "SetFileDateTime", ThreadProcedureFunc.SetFileDateTime);
        }

        internal IAsyncResult BeginSetFileDateTime(string remotePath, DateTime newDateTime, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(remotePath);
            // This check runs before anything is started, so the NotSupportedException reaches the
            // caller directly from this call.
            if (exjhx == DefaultFileDateTimeStandard.Utime7 || exjhx == DefaultFileDateTimeStandard.Utime6OpenBsd)
            {
                throw new NotSupportedException("The requested operation is not supported.");
            }

            return BeginInternal(false, this, ThreadProcedureFunc.SetFileDateTime,
                    callback, state,
                    remotePath, newDateTime, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which sets the modification date-and-time of a file or directory.
        /// Returns a <see cref="Task"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of the file or directory.</param>
        /// <param name="newDateTime">A new modification date-and-time.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>No data is returned.</returns>
        /// <exception cref="NotSupportedException">The requested operation is not supported.</exception>
        public Task SetFileDateTimeAsync(string remotePath, DateTime newDateTime, object state = null)
        {
            CheckPathIllegalChars(remotePath);
            // This method is not async, so the NotSupportedException is thrown by the call itself
            // rather than surfacing through the returned Task. The same holds for the path check
            // above.
            if (exjhx == DefaultFileDateTimeStandard.Utime7 || exjhx == DefaultFileDateTimeStandard.Utime6OpenBsd)
            {
                throw new NotSupportedException("The requested operation is not supported.");
            }

            return BeginEndAsync<object>(this, ThreadProcedureFunc.SetFileDateTime,
                        state,
                        remotePath, newDateTime, new RepetitiveResultAttribute(state));
        }

        #endregion
        #region get file system info

        internal SftpFileSystemInfo GetFileSystemInfoEnd(IAsyncResult asyncResult)
        {
            return (SftpFileSystemInfo)EndInternal(asyncResult, this, "GetFileSystemInfo", ThreadProcedureFunc.GetFileSystemInfo);
        }

        internal IAsyncResult BeginGetFileSystemInfo(string path, AsyncCallback callback, object state)
        {
            CheckPathNotIllegalChars(path, "path", uzlkm);
            return BeginInternal(false, this, ThreadProcedureFunc.GetFileSystemInfo,
                    callback, state,
                    path, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which retrieves file system information for a path. Returns a <see cref="Task{SftpFileSystemInfo}"/> representing this operation.
        /// </summary>
        /// <param name="path">The path of the file or directory.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>File system information.</returns>
        public Task<SftpFileSystemInfo> GetFileSystemInfoAsync(string path, object state = null)
        {
            CheckPathNotIllegalChars(path, "path", uzlkm);
            return BeginEndAsync<SftpFileSystemInfo>(this, ThreadProcedureFunc.GetFileSystemInfo,
                        state,
                        path, new RepetitiveResultAttribute(state));
        }

        #endregion




        #region open file for read/write

        internal IAsyncResult BeginOpenFile(string path, FileMode mode, AsyncCallback callback, object state)
        {
            // When no access is given, Append is opened write-only and every other mode is opened
            // read-write.
            return BeginOpenFileCore(path, mode, (mode == FileMode.Append) ? FileAccess.Write : FileAccess.ReadWrite,
                                 callback, state);
        }

        internal IAsyncResult BeginOpenFile(string path, FileMode mode, FileAccess access, AsyncCallback callback, object state)
        {
            return BeginOpenFileCore(path, mode, access, callback, state);
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which opens a <see cref="Stream"/> to read or write a specified path.
        /// Returns a <see cref="Task{Stream}"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of the file to open.</param>
        /// <param name="mode">A <see cref="System.IO.FileMode"/> value that specifies whether a file is created if one does not exist, and determines whether the contents of existing files are retained or overwritten.</param>
        /// <param name="access">A <see cref="System.IO.FileAccess"/> value that specifies whether reading, writing, or reading-and-writing is allowed.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>A stream over the remote file.</returns>
        public Task<Stream> GetStreamAsync(string remotePath, FileMode mode, FileAccess access, object state = null)
        {
            // Validation and flag mapping happen in BeginGetStreamAsync, so argument errors are
            // thrown from this call.
            return BeginGetStreamAsync(remotePath, mode, access, state);
        }

        internal Stream GetStreamEnd(IAsyncResult asyncResult)
        {
            return GetStreamEnd(asyncResult, "GetStream");
        }

        internal IAsyncResult BeginOpenFileCore(string path, FileMode mode, FileAccess access, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(path);

            CheckFileModeAccess(mode, access);

            SftpOfMode sftpMode = SftpOfMode.None;
            bool truncate = false;
            // Each creating mode adds its own creation flags and then jumps to the Open case,
            // which adds the access flags. Open itself adds no creation flag, so the remote file
            // must already exist. For example, Create with Write yields CREAT | TRUNC | WRITE, and
            // Append with Write yields APPEND | CREAT | WRITE.
            switch (mode)
            {
                case FileMode.Append:
                    sftpMode |= (SftpOfMode.SSH_FXF_APPEND | SftpOfMode.SSH_FXF_CREAT);
                    goto case FileMode.Open;
                case FileMode.Create:
                    sftpMode |= (SftpOfMode.SSH_FXF_CREAT | SftpOfMode.SSH_FXF_TRUNC);
                    goto case FileMode.Open;
                case FileMode.CreateNew:
                    sftpMode |= (SftpOfMode.SSH_FXF_CREAT | SftpOfMode.SSH_FXF_EXCL);
                    goto case FileMode.Open;
                case FileMode.OpenOrCreate:
                    sftpMode |= (SftpOfMode.SSH_FXF_CREAT);
                    goto case FileMode.Open;
                // Truncate adds no SFTP flag here; it travels as the separate truncate argument.
                // Without CREAT, the remote file must already exist.
                case FileMode.Truncate:
                    truncate = true;
                    goto case FileMode.Open;
                case FileMode.Open:
                    switch (access)
                    {
                        case FileAccess.Read:
                            sftpMode |= SftpOfMode.SSH_FXF_READ;
                            break;
                        case FileAccess.ReadWrite:
                            sftpMode |= (SftpOfMode.SSH_FXF_READ | SftpOfMode.SSH_FXF_WRITE);
                            break;
                        case FileAccess.Write:
                            sftpMode |= SftpOfMode.SSH_FXF_WRITE;
                            break;
                        default:
                            throw ExceptionHelper.CreateArgumentOutOfRange(nameof(access), access, "Argument is out of range of valid values.");
                    }
                    break;
                default:
                    throw ExceptionHelper.CreateArgumentOutOfRange(nameof(mode), mode, "Argument is out of range of valid values.");
            }

            return BeginInternal(false, this, ThreadProcedureFunc.OpenFile,
                    callback, state,
                    path, sftpMode, truncate, new RepetitiveResultAttribute(state));
        }

        internal Task<Stream> BeginGetStreamAsync(string path, FileMode mode, FileAccess access, object state = null)
        {
            CheckPathIllegalChars(path);

            CheckFileModeAccess(mode, access);

            SftpOfMode sftpMode = SftpOfMode.None;
            bool truncate = false;
            // This mapping repeats the one in BeginOpenFileCore. Keep the two identical so the
            // callback path and the Task path open files with the same flags.
            switch (mode)
            {
                case FileMode.Append:
                    sftpMode |= (SftpOfMode.SSH_FXF_APPEND | SftpOfMode.SSH_FXF_CREAT);
                    goto case FileMode.Open;
                case FileMode.Create:
                    sftpMode |= (SftpOfMode.SSH_FXF_CREAT | SftpOfMode.SSH_FXF_TRUNC);
                    goto case FileMode.Open;
                case FileMode.CreateNew:
                    sftpMode |= (SftpOfMode.SSH_FXF_CREAT | SftpOfMode.SSH_FXF_EXCL);
                    goto case FileMode.Open;
                case FileMode.OpenOrCreate:
                    sftpMode |= (SftpOfMode.SSH_FXF_CREAT);
                    goto case FileMode.Open;
                case FileMode.Truncate:
                    truncate = true;
                    goto case FileMode.Open;
                case FileMode.Open:
                    switch (access)
                    {
                        case FileAccess.Read:
                            sftpMode |= SftpOfMode.SSH_FXF_READ;
                            break;
                        case FileAccess.ReadWrite:
                            sftpMode |= (SftpOfMode.SSH_FXF_READ | SftpOfMode.SSH_FXF_WRITE);
                            break;
                        case FileAccess.Write:
                            sftpMode |= SftpOfMode.SSH_FXF_WRITE;
                            break;
                        default:
                            throw ExceptionHelper.CreateArgumentOutOfRange(nameof(access), access, "Argument is out of range of valid values.");
                    }
                    break;
                default:
                    throw ExceptionHelper.CreateArgumentOutOfRange(nameof(mode), mode, "Argument is out of range of valid values.");
            }

            return BeginEndAsync<Stream>(this, ThreadProcedureFunc.OpenFile,
                        state,
                        path, sftpMode, truncate, new RepetitiveResultAttribute(state));
        }

        /// <summary>
        /// The operation name is a parameter so each public end method can report under its own
        /// name, as GetStreamEnd(IAsyncResult) does with "GetStream".
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        private Stream GetStreamEnd(IAsyncResult asyncResult, string operation)
        {
            return (Stream)EndInternal(asyncResult, this, operation, ThreadProcedureFunc.OpenFile);
        }

        #endregion



        #region get length

        internal IAsyncResult BeginGetFileLength(string remotePath, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(remotePath);
            // failIfNotFound is fixed to true, so a missing file fails the operation instead of
            // yielding a null item. A null item would then be dereferenced for Length. The last
            // flag is false here, unlike in GetInfo.
            return BeginInternal(false, this, ThreadProcedureFunc.GetInfo,
                    callback, state,
                    remotePath, true, true, true, false, new RepetitiveResultAttribute(
                    state));
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which retrieves the length of a particular file. Returns a <see cref="Task{Int64}"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of a remote file.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>File length in bytes.</returns>
        public Task<long> GetFileLengthAsync(string remotePath, object state = null)
        {
            CheckPathIllegalChars(remotePath);
            // The projection turns the SftpItem into its Length, so the Task completes with a
            // long. failIfNotFound is true for the same reason as in BeginGetFileLength.
            return BeginEndAsync<long, SftpItem>(this, ThreadProcedureFunc.GetInfo,
                        item => item.Length, state,
                        remotePath, true, true, true, false,
                        new RepetitiveResultAttribute(state));
        }

        internal long GetFileLengthEnd(IAsyncResult asyncResult)
        {
            // Only the Length of the returned SftpItem is handed back; the cast assumes the
            // GetInfo procedure produced an SftpItem.
            return ((SftpItem)EndInternal(asyncResult, this, "GetFileLength", ThreadProcedureFunc.GetInfo)).Length;
        }

        #endregion



        #region get datetime

        internal IAsyncResult BeginGetFileDateTime(string remotePath, AsyncCallback callback, object state)
        {
            CheckPathIllegalChars(remotePath);
            return BeginInternal(false, this, ThreadProcedureFunc.GetFileDateTime,
                    callback, state,
                    remotePath);
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which retrieves the date-and-time of a particular file. Returns a <see cref="Task{DateTime}"/> representing this operation.
        /// </summary>
        /// <param name="remotePath">The path of a remote file.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>Modification date-and-time of the file.</returns>
        public Task<DateTime> GetFileDateTimeAsync(string remotePath, object state = null)
        {
            CheckPathIllegalChars(remotePath);
            return BeginEndAsync<DateTime>(this, ThreadProcedureFunc.GetFileDateTime,
                        state,
                        remotePath);
        }

        internal DateTime GetFileDateTimeEnd(IAsyncResult asyncResult)
        {
            return (DateTime)EndInternal(asyncResult, this, "GetFileDateTime", ThreadProcedureFunc.GetFileDateTime);
        }

        #endregion



        #region put file

        internal IAsyncResult BeginPutFile(Stream sourceStream, string remotePath, AsyncCallback callback, object state)
        {
            // Offset 0 and length -1 send the whole stream to the start of the remote file.
            // SSH_FXF_TRUNC is always set, so a longer existing remote file is cut to the uploaded
            // size.
            return BeginPerformTransfer(SftpOfMode.SSH_FXF_TRUNC, remotePath, sourceStream, 0, -1,
                                 CreateTransferDetails(TransferAction.Uploading, remotePath, sourceStream),
                                 callback, state);
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which puts (uploads) a content of a stream to the specified remote file.
        /// Returns a <see cref="Task{Int64}"/> representing this operation.
        /// </summary>
        /// <param name="sourceStream">A source stream.</param>
        /// <param name="remotePath">The name of the remote file to create or overwrite with the contents of <paramref name="sourceStream"/>.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>Number of bytes successfully transferred.</returns>
        public Task<long> PutFileAsync(Stream sourceStream, string remotePath, object state = null)
        {
            // Same flags as the IAsyncResult overload. Truncation is unconditional here, so
            // DisablePutFileZeroOffsetTruncate has no effect on this overload.
            return BeginPutFileAsync(SftpOfMode.SSH_FXF_TRUNC, remotePath, sourceStream, 0, -1,
                                 CreateTransferDetails(TransferAction.Uploading, remotePath, sourceStream), state);
        }

        internal IAsyncResult BeginPutFile(string localPath, string remotePath, AsyncCallback callback, object state)
        {
            // The two zeros are the remote and local offsets, remote first as in the offset
            // overload, and -1 sends the whole local file. Truncation is unconditional here,
            // unlike in the offset overloads.
            return BeginPerformTransfer(SftpOfMode.SSH_FXF_TRUNC, remotePath, localPath, 0, 0, -1, GetTransferDetails(TransferAction.Uploading, remotePath, localPath),
                                 callback, state);
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which puts (uploads) a file. Returns a <see cref="Task{Int64}"/> representing this operation.
        /// </summary>
        /// <param name="localPath">The local source file to read.</param>
        /// <param name="remotePath">The remote destination file to write.</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>Number of bytes successfully transferred.</returns>
        public Task<long> PutFileAsync(string localPath, string remotePath, object state = null)
        {
            // Unconditional truncation, as in BeginPutFile without offsets; the setting that
            // disables zero-offset truncation is not consulted.
            return BeginPutFileAsync(SftpOfMode.SSH_FXF_TRUNC, remotePath, localPath, 0, 0, -1, GetTransferDetails(TransferAction.Uploading, remotePath, localPath), state);
        }
        internal IAsyncResult BeginPutFile(Stream sourceStream, string remotePath, long remoteOffset, long length, AsyncCallback callback, object state)
        {
            // Truncation is requested only when writing starts at offset 0 or below and the
            // setting does not disable it. With remoteOffset 0, an existing 10-byte remote file
            // overwritten with 4 bytes ends up 4 bytes long. With remoteOffset 4096, or with the
            // setting on, mode is 0 and remote bytes outside the written range are left as they
            // were.
            SftpOfMode mode = (Settings.DisablePutFileZeroOffsetTruncate || remoteOffset > 0) ? 0 : SftpOfMode.SSH_FXF_TRUNC;
            return BeginPerformTransfer(mode, remotePath, sourceStream, remoteOffset, length,
                                 CreateTransferDetails(TransferAction.Uploading, remotePath, sourceStream),
                                 callback, state);
        }
        /// <summary>
        /// Creates an asynchronous SFTP operation which puts (uploads) a content of a stream to the specified remote file.
        /// Returns a <see cref="Task{Int64}"/> representing this operation.
        /// </summary>
        /// <param name="sourceStream">A source stream.</param>
        /// <param name="remotePath">The name of the remote file to create or overwrite with the contents of the <paramref name="sourceStream"/>.</param>
        /// <param name="remoteOffset">An offset of data to write in the <paramref name='remotePath'>remote file</paramref>.</param>
        /// <param name="length">The number of bytes to read from the <paramref name="sourceStream"/>, or -1 to send
        /// the entire content (until EOF), or -2 to send all the remaining data
        /// (until EOF), or -3 to send no data (leaves at current position).</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>Number of bytes successfully transferred.</returns>
        public Task<long> PutFileAsync(Stream sourceStream, string remotePath, long remoteOffset, long length, object state = null)
        {
            // Same rule as the IAsyncResult overload: truncate only when remoteOffset is 0 or
            // below, unless DisablePutFileZeroOffsetTruncate is set.
            SftpOfMode mode = (Settings.DisablePutFileZeroOffsetTruncate || remoteOffset > 0) ? 0 : SftpOfMode.SSH_FXF_TRUNC;
            return BeginPutFileAsync(mode, remotePath, sourceStream, remoteOffset, length,
                                 CreateTransferDetails(TransferAction.Uploading, remotePath, sourceStream), state);
        }
        internal IAsyncResult BeginPutFile(string localPath, string remotePath, long localOffset, long remoteOffset, long length,
                                    AsyncCallback callback, object state)
        {
            // Only remoteOffset decides truncation; a nonzero localOffset with remoteOffset 0
            // still empties the remote file first.
            SftpOfMode mode = (Settings.DisablePutFileZeroOffsetTruncate || remoteOffset > 0) ? 0 : SftpOfMode.SSH_FXF_TRUNC;
            // BeginPerformTransfer takes the remote offset before the local offset, the reverse of
            // this method's parameters. Both are long, so swapping them would still compile and
            // would silently read from and write to the wrong positions.
            return BeginPerformTransfer(mode, remotePath, localPath, remoteOffset, localOffset, length,
                                 GetTransferDetails(TransferAction.Uploading, remotePath, localPath), callback, state);
        }

        /// <summary>
        /// Creates an asynchronous SFTP operation which puts (uploads) a file. Returns a <see cref="Task{Int64}"/> representing this operation.
        /// </summary>
        /// <param name="localPath">The local source file to read.</param>
        /// <param name="remotePath">The remote destination file to write.</param>
        /// <param name="localOffset">An offset of data to read in the <paramref name='localPath'>local file</paramref>.</param>
        /// <param name="remoteOffset">An offset of data to write in the <paramref name='remotePath'>remote file</paramref>.</param>
        /// <param name="length">The number of bytes to read from the file, or -1 to send
        /// the entire file (until EOF), or -2 to send all the remaining data from
        /// the stream (until EOF), or -3 to send no data (leaves at current position).</param>
        /// <param name="state">User state that will be passed in events.</param>
        /// <returns>Number of bytes successfully transferred.</returns>
        public Task<long> PutFileAsync(string localPath, string remotePath, long localOffset, long remoteOffset, long length, object state = null)
        {
            // Same truncation rule as BeginPutFile: localOffset plays no part, only remoteOffset
            // and the setting.
            SftpOfMode mode = (Settings.DisablePutFileZeroOffsetTruncate || remoteOffset > 0) ? 0 : SftpOfMode.SSH_FXF_TRUNC;
            // As in the matching BeginPutFile overload, remoteOffset goes ahead of localOffset in
            // this call. This matches the no-offset overload, which passes 0, 0 in those two
            // slots.
            return BeginPutFileAsync(mode, remotePath, localPath, remoteOffset, localOffset, length,
                                 GetTransferDetails(TransferAction.Uploading, remotePath, localPath), state);
        }

        internal long PutFileEnd(IAsyncResult asyncResult)
        {
            return EndTransfer(asyncResult, "PutFile");
        }

        #endregion




        #region put files

        /// <summary>
        /// error: true makes any call to this method fail to compile. The message names Upload as
        /// the replacement.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
        internal IAsyncResult BeginPutFiles(string destinationPath, string searchPattern, SftpBatchTransferOptions options, SftpActionOnExistingFiles actionOnExistingFiles, AsyncCallback callback, object state)
        {
            // Both arguments are checked before logging and before the transfer is queued, so
            // invalid input produces no log entry.
            CheckBatchPath(destinationPath);
            CheckSearchPattern(searchPattern);
            Log(LogLevel.Info, "Batch", "Calling PutFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}', FtpActionOnExistingFiles = '{3}').", destinationPath, searchPattern, options, actionOnExistingFiles);

            // The source directory is read when this method is called, not when the transfer runs.
            // The options value is converted twice, once to a traversal mode and once to a link
            // mode. The existing-files action is cast directly to ActionOnExistingFiles.
            return BeginInternal(false, this, ThreadProcedureFunc.TransferFolder, callback, state, TransferAction.Uploading, new RepetitiveResultAttribute(state), new BatchTransferRequest(GetCurrentLocalDirectory(), destinationPath, SftpBatchTransferOptionsToTraversalMode(options), TransferAction.Uploading, true), searchPattern, TransferMethod.Copy, MoveMode.All, SftpBatchTransferOptionsToLinkMode(options), (ActionOnExistingFiles)actionOnExistingFiles);
        }
        #endregion


        #endregion

        #endregion
    }

    #endregion
}
