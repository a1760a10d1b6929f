using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using Rebex.IO;

namespace Rebex.Net
{
    /// <summary>
    /// The exception that is thrown when a call to the sftp protocol fails.
    /// </summary>
    [Serializable]
    public class SftpException : NetworkSessionException
    {
        /// <summary>
        /// Gets the SFTP exception status that gives detailed information about the nature of the exception.
        /// </summary>
        /// <value>The SFTP exception status.</value>
        public SftpExceptionStatus Status
        {
            // The status lives in Data rather than a field, so it travels with the exception's
            // data dictionary. If the key is missing or holds another type, the "as" cast yields
            // null and the status reads as UnclassifiableError.
            get { return Data["SftpStatus"] as SftpExceptionStatus? ?? SftpExceptionStatus.UnclassifiableError; }
        }

        /// <summary>
        /// Gets the SFTP error code that gives detailed information about the reason of <see cref="SftpExceptionStatus.ProtocolError"/>.
        /// </summary>
        /// <value>The SFTP error code.</value>
        public SftpErrorCode Code
        {
            // Only the constructor taking a numeric code sets this key, or it is copied from an
            // inner exception. In every other case it reads as UnknownError.
            get { return Data["SftpCode"] as SftpErrorCode? ?? SftpErrorCode.UnknownError; }
        }

        /// <summary>
        /// Gets the number of <see cref="BatchTransfer"/> or <see cref="BinaryTransfer"/> transferred bytes before the error occurred.
        /// Returns 0 if not relevant.
        /// </summary>
        /// <value>The number of transferred bytes.</value>
        public long Transferred
        {
            // A missing or null entry reads as 0, which is the "not relevant" value.
            get { return Data["Transferred"] as long? ?? 0; }
        }

        /// <summary>
        /// Gets the remote path, related to <see cref="BatchTransfer"/> and <see cref="Rebex.IO.FileSystemItem"/>.
        /// </summary>
        /// <value>The remote path. May be null.</value>
        public string RemotePath
        {
            // This is null unless a transfer constructor or SetTransferInfo stored a path.
            get { return Data["RemotePath"] as string; }
        }

        /// <summary>
        /// Gets the local path, related to <see cref="BatchTransfer"/> and <see cref="Rebex.IO.FileSystemItem"/>.
        /// </summary>
        /// <value>The local path. May be null.</value>
        public string LocalPath
        {
            get { return Data["LocalPath"] as string; }
        }

        /// <summary>
        /// Gets the type of <see cref="BatchTransfer"/> problem.
        /// </summary>
        public TransferProblemType ProblemType
        {
            // A missing entry reads as the enum's zero value.
            get { return Data["ProblemType"] as TransferProblemType? ?? default(TransferProblemType); }
        }

        #region Constructors

        /// <overloads>
        /// Initializes a new instance of the <see cref="SftpException"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="info"/> is <B>null</B>.</para>
        /// </exception>
        protected SftpException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class.
        /// </summary>
        public SftpException() : this("Unclassifiable SFTP error.", null, SftpExceptionStatus.UnclassifiableError) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public SftpException(string message) : this(message, null, SftpExceptionStatus.UnclassifiableError) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified error message
        /// and a <see cref="SftpExceptionStatus"/>.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="status">The SFTP exception status describing the error.</param>
        public SftpException(string message, SftpExceptionStatus status) : this(message, null, status) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified inner exception.
        /// </summary>
        /// <param name="inner">The exception that is the cause of the current exception, or is a <B>null</B> reference.</param>
        internal SftpException(SftpException inner) : this(inner, inner.Message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified inner exception.
        /// </summary>
        /// <param name="inner">The exception that is the cause of the current exception, or is a <B>null</B> reference.</param>
        /// <param name="message">The message that describes the error.</param>
        internal SftpException(SftpException inner, string message) : this(inner, message, inner.Status) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified error message, a specified inner exception
        /// and a <see cref="SftpExceptionStatus"/>.
        /// </summary>
        /// <param name="message">The message that describes the new exception.</param>
        /// <param name="inner">The exception that is the cause of this exception, or is a <B>null</B> reference.</param>
        /// <param name="status">The SFTP exception status describing the error.</param>
        internal SftpException(SftpException inner, string message, SftpExceptionStatus status)
            : this(message, inner, status, inner.Transferred) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified error message, a specified inner exception,
        /// a <see cref="SftpExceptionStatus"/> and the number of transferred bytes.
        /// </summary>
        /// <param name="message">The message that describes the new exception.</param>
        /// <param name="inner">The exception that is the cause of this exception, or is a <B>null</B> reference.</param>
        /// <param name="status">The SFTP exception status describing the error.</param>
        /// <param name="transferred">The number of transferred bytes.</param>
        internal SftpException(string message, SftpException inner, SftpExceptionStatus status, long transferred) : base(message, inner)
        {
            // Entries are copied even when the inner exception lacks them. A missing key becomes a
            // null value here, and the getters above then fall back to their defaults.
            if (inner != null)
            {
                Data["ProtocolCode"] = inner.Data["ProtocolCode"];
                Data["ProtocolMessage"] = inner.Data["ProtocolMessage"];
                Data["SftpCode"] = inner.Data["SftpCode"];
                Data["RemotePath"] = inner.Data["RemotePath"];
                Data["LocalPath"] = inner.Data["LocalPath"];
                Data["ProblemType"] = inner.Data["ProblemType"];
            }

            // These two keys are written after the copy, so they always take the parameters, not
            // the inner exception's values. That lets a wrapper change the status.
            Data["Transferred"] = transferred;
            Data["SftpStatus"] = status;
            // This must run after SftpStatus is stored, because it reads Status. Called earlier,
            // it would map the fallback UnclassifiableError.
            UpdateSessionStatus();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified error message
        /// and a specified inner exception.
        /// </summary>
        /// <param name="e">Transport or protocol layer exception.</param>
        internal SftpException(SshException e) : base(e.lcxcc(), e)
        {
            // Only these three transport statuses keep their meaning. Every other SSH status is
            // reported as UnclassifiableError.
            switch (e.Status)
            {
                case SshExceptionStatus.ConnectFailure: Data["SftpStatus"] = SftpExceptionStatus.ConnectFailure; break;
                case SshExceptionStatus.Timeout: Data["SftpStatus"] = SftpExceptionStatus.Timeout; break;
                case SshExceptionStatus.ConnectionClosed: Data["SftpStatus"] = SftpExceptionStatus.ConnectionClosed; break;
                default: Data["SftpStatus"] = SftpExceptionStatus.UnclassifiableError; break;
            }

            // This runs after the switch for the same reason: the base status is derived from
            // SftpStatus.
            UpdateSessionStatus();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified error message
        /// and a specified inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or is a <B>null</B> reference.</param>
        public SftpException(string message, Exception innerException) : this(message, innerException, SftpExceptionStatus.UnclassifiableError) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified error message, a specified inner exception
        /// and a <see cref="SftpExceptionStatus"/>.
        /// </summary>
        /// <param name="message">The message that describes the new exception.</param>
        /// <param name="innerException">The exception that is the cause of this exception, or is a <B>null</B> reference.</param>
        /// <param name="status">The SFTP exception status describing the error.</param>
        public SftpException(string message, Exception innerException, SftpExceptionStatus status) : base(message, innerException)
        {
            // This is set before UpdateSessionStatus, which derives the base status from it.
            Data["SftpStatus"] = status;
            UpdateSessionStatus();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified inner exception, status and error message.
        /// </summary>
        /// <param name="innerException">The exception that is the cause of the current exception, or is a <B>null</B> reference.</param>
        /// <param name="status">The SFTP exception status describing the error.</param>
        internal SftpException(System.Net.Sockets.SocketException innerException, SftpExceptionStatus status)
            : this(draralor.pdnzi.pgssz(innerException),
                innerException, status) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with a specified status.
        /// </summary>
        /// <param name="status">The SFTP status describing the error.</param>
        internal SftpException(draralor.ikmir status) : this(status.qpfhq, status.jfbhp) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with specified code and error message.
        /// </summary>
        /// <param name="code">The error code describing the error.</param>
        /// <param name="message">The message that describes the error.</param>
        internal SftpException(uint code, string message) : base(createmessage(code, message))
        {
            // A numeric code always means the server returned an error status, so this is
            // ProtocolError.
            Data["SftpStatus"] = SftpExceptionStatus.ProtocolError;
            // SftpCode holds the folded code, while ProtocolCode keeps the raw number as an
            // invariant-culture string. For example, raw 10 is stored as "10" here but reported as
            // code 2 in SftpCode.
            Data["SftpCode"] = mapsftpcode(code);
            Data["ProtocolCode"] = code.ToString(System.Globalization.CultureInfo.InvariantCulture);
            Data["ProtocolMessage"] = message;
            UpdateSessionStatus();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with specified message, exception, problem type, remote and
        /// local path.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or is a <B>null</B> reference.</param>
        /// <param name="problemType">Type of transfer problem.</param>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="localPath">Local path.</param>
        internal SftpException(string message, SftpException inner, TransferProblemType problemType, string remotePath, string localPath)
            : this(inner, message, problemType == TransferProblemType.OperationCanceled ? SftpExceptionStatus.OperationAborted : inner.Status)
        {
            // These run after the chained constructor copied the inner exception's values, so
            // these arguments override them. A canceled operation becomes OperationAborted; any
            // other problem keeps the inner exception's status.
            Data["RemotePath"] = remotePath;
            Data["LocalPath"] = localPath;
            Data["ProblemType"] = problemType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SftpException"/> class with specified message, exception, problem type, remote and
        /// local path.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or is a <B>null</B> reference.</param>
        /// <param name="problemType">Type of transfer problem.</param>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="localPath">Local path.</param>
        internal SftpException(string message, Exception inner, TransferProblemType problemType, string remotePath, string localPath) : this(
            message, inner, problemType == TransferProblemType.OperationCanceled
                ? SftpExceptionStatus.OperationAborted
                : SftpExceptionStatus.OperationFailure)
        {
            // Here a canceled problem becomes OperationAborted and everything else becomes
            // OperationFailure, whatever the inner exception's status was.
            Data["RemotePath"] = remotePath;
            Data["LocalPath"] = localPath;
            Data["ProblemType"] = problemType;
        }

        /// <summary>
        /// This overwrites the paths and problem type on an existing exception. Unlike the
        /// constructors, it leaves SftpStatus and the base status unchanged, even for
        /// OperationCanceled.
        /// </summary>
        internal void zvdyv(TransferProblemType problemType, string remotePath, string localPath)
        {
            Data["RemotePath"] = remotePath;
            Data["LocalPath"] = localPath;
            Data["ProblemType"] = problemType;
        }

        #endregion Constructors

        /// <summary>
        /// This mirrors SftpStatus into the base "Status" key, so code that only reads the base
        /// status sees a matching value. ProxyNameResolutionFailure collapses into
        /// NameResolutionFailure, and unlisted statuses become UnclassifiableError.
        /// </summary>
        void UpdateSessionStatus()
        {
            switch (Status)
            {
                case SftpExceptionStatus.ConnectFailure: Data["Status"] = NetworkSessionExceptionStatus.ConnectFailure; break;
                case SftpExceptionStatus.ConnectionClosed: Data["Status"] = NetworkSessionExceptionStatus.ConnectionClosed; break;
                case SftpExceptionStatus.NameResolutionFailure: Data["Status"] = NetworkSessionExceptionStatus.NameResolutionFailure; break;
                case SftpExceptionStatus.OperationAborted: Data["Status"] = NetworkSessionExceptionStatus.OperationAborted; break;
                case SftpExceptionStatus.ProtocolError: Data["Status"] = NetworkSessionExceptionStatus.ProtocolError; break;
                case SftpExceptionStatus.OperationFailure: Data["Status"] = NetworkSessionExceptionStatus.OperationFailure; break;
                case SftpExceptionStatus.ServerProtocolViolation: Data["Status"] = NetworkSessionExceptionStatus.ServerProtocolViolation; break;
                case SftpExceptionStatus.SocketError: Data["Status"] = NetworkSessionExceptionStatus.SocketError; break;
                case SftpExceptionStatus.ProxyNameResolutionFailure: Data["Status"] = NetworkSessionExceptionStatus.NameResolutionFailure; break;
                case SftpExceptionStatus.Timeout: Data["Status"] = NetworkSessionExceptionStatus.Timeout; break;
                case SftpExceptionStatus.AsyncError: Data["Status"] = NetworkSessionExceptionStatus.AsyncError; break;
                case SftpExceptionStatus.UnclassifiableError: Data["Status"] = NetworkSessionExceptionStatus.UnclassifiableError; break;
                default: Data["Status"] = NetworkSessionExceptionStatus.UnclassifiableError; break;
            }
        }

        /// <summary>
        /// Codes 1 to 13 get fixed text; any other code, including 0, becomes "Error N".
        /// </summary>
        static string createmessage(uint p0, string p1)
        {
            string a;
            switch (p0)
            {
                case 1: a = "End of file"; break;
                case 2: a = "No such file"; break;
                case 3: a = "Permission denied"; break;
                case 4: a = "Failure"; break;
                case 5: a = "Bad message"; break;
                case 6: a = "No connection"; break;
                case 7: a = "Connection lost"; break;
                case 8: a = "Unsupported operation"; break;
                case 9: a = "Invalid handle"; break;
                case 10: a = "No such path"; break;
                case 11: a = "File already exists"; break;
                case 12: a = "Write protected"; break;
                case 13: a = "No media"; break;
                default: a = "Error " + p0; break;
            }
            // Trailing dots are trimmed from the detail so the "{0}; {1}." pattern ends with a
            // single period. For example, code 2 with "x.txt." gives "No such file; x.txt." A null
            // or empty detail gives just "No such file."
            return p1 != null && p1.Length > 0 ? draralor.licmh.cubxy("{0}; {1}.", new object[] { a, p1.TrimEnd('.') }) : a + ".";
        }

        /// <summary>
        /// These codes are folded into older ones before the enum lookup: 10 is reported as 2, and
        /// 9, 11, 12 and 13 are reported as 4.
        /// </summary>
        static SftpErrorCode mapsftpcode(uint p0)

        {
            switch (p0)
            {
                case 10: /* NO_SUCH_PATH */ p0 = 2; break;
                case 9: /* INVALID_HANDLE */
                case 11: /* FILE_ALREADY_EXISTS */
                case 12: /* WRITE_PROTECT */
                case 13: /* NO_MEDIA */
                    p0 = 4; break;
            }

            // Values above int.MaxValue go straight to UnknownError rather than being cast to a
            // negative int. Undefined values also become UnknownError.
            return p0 <= int.MaxValue && Enum.IsDefined(typeof(SftpErrorCode), (int)p0) ? (SftpErrorCode)(int)p0 : SftpErrorCode.UnknownError;
        }
    }

    /// <summary>
    /// The exception that is thrown when a call to the <see cref="BatchTransfer"/>/<see cref="BinaryTransfer"/> fails.
    /// </summary>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("SftpBatchTransferException has been deprecated. Please use SftpException instead.", false)]
    [System.ComponentModel.Browsable(false)]
    public class SftpBatchTransferException : SftpException
    {
        /// <summary>
        /// This wraps through the single-exception constructor, which keeps the inner exception's
        /// message, status, transferred count, code, paths and problem type.
        /// </summary>
        internal SftpBatchTransferException(SftpException ex) : base(ex) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SftpBatchTransferException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="info"/> is <B>null</B>.</para>
        /// </exception>
        protected SftpBatchTransferException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
