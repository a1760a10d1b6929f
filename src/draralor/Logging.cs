/*
 * Declares small enums for logging, file operations, transfers, connections, streams and
 * compression, plus result and error codes. Most start at 0, so their default value is named.
 * LogCategory, NodeOperation and StreamEventKind have no zero member, so default(T) on those is an
 * unnamed value.
 */
namespace draralor
{
    /// <summary>
    /// Severity members are negative, with more severe ones smaller (Emergency -4 is below Warning
    /// -1); verbosity runs upward from Notice 1 to Detail 6, and the remaining members name
    /// protocol areas from 10 up.
    /// </summary>
    enum LogCategory : int
    {
        Emergency = -4,
        Fatal = -3,
        Error = -2,
        Warning = -1,
        Notice = 1,
        Info = 2,
        Debug = 3,
        Trace = 4,

        Verbose = 5,
        Detail = 6,

        Protocol = 10,

        Transport = 16,
        Session = 17,

        Authentication = 19,
        Channel = 20,
        Transfer = 22,
        Directory = 23,
        Command = 24,
        Response = 25,
        Data = 26,
        Certificate = 27,
        Cipher = 28,
        Compression = 30,

        /// <summary>
        /// Declared last but valued 12, so declaration order and numeric order differ; values such
        /// as 11, 13 to 15, 18, 21 and 29 have no name.
        /// </summary>
        Connection = 12,
    }

    enum ExistsAction : int
    {
        Overwrite = 0,

        Skip = 1,

        Rename = 2,
    }

    enum BitOrder : int
    {
        LeastSignificantFirst = 0,

        MostSignificantFirst = 1,

        Native = 2,
    }

    /// <summary>
    /// Numbers skip 5, 12 and 13, so casting those integers gives unnamed operations.
    /// </summary>
    enum NodeOperation : int
    {
        Open = 1,
        Close = 2,
        Read = 3,
        Write = 4,

        Delete = 6,

        Rename = 7,
        Move = 8,

        Copy = 9,

        CreateDirectory = 10,
        RemoveDirectory = 11,

        GetAttributes = 14,
        SetAttributes = 15,
        List = 16
    }

    enum MessageReadState : int
    {
        Header = 0,

        Body = 1,

        Done = 2
    }

    enum TransferState : int
    {
        Idle = 0,

        Starting = 1,

        Transferring = 2,

        Paused = 3,

        Completing = 4,

        Completed = 5,

        Failed = 6,
    }

    enum FileSystemErrorCode : int
    {
        None = 0,

        NotFound = 1,

        AccessDenied = 2,

        AlreadyExists = 3,

        NotEmpty = 4,

        InvalidPath = 5,

        ReadOnly = 6,

        DiskFull = 7,

        Locked = 8,

        Timeout = 9,

        Cancelled = 10,

        Unsupported = 11,

        Unknown = 12,
    }

    enum OperationResult : int
    {
        None = 0,

        Success = 1,

        Cancelled = 2,

        Skipped = 3,

        Failed = 4,

        Aborted = 5,
    }

    enum ValidationMode : int
    {
        Lenient = 0,

        Strict = 1,
    }

    enum ShutdownMode : int
    {
        None = 0,

        Graceful = 1,

        Immediate = 2,
    }

    enum StreamEventKind : uint
    {
        Opened = 1u,

        Data = 2u,

        Flushed = 3u,

        Closed = 4u,

        Failed = 5u,
    }

    enum ConnectionState : int
    {
        Disconnected = 0,

        Connecting = 1,

        Connected = 2,

        Closing = 3,
    }

    enum RenegotiationMode : int
    {
        Disabled = 0,

        Allowed = 1,

        Required = 2,
    }

    enum CompressionMode : byte
    {
        None = 0,

        Zlib = 1,

        DelayedZlib = 2,
    }

    enum EndpointSide : int
    {
        Local = 0,

        Remote = 1,
    }
}
