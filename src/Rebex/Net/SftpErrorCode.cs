/*
 * Status codes for SFTP operations, numbered like the protocol's status values 0 to 15;
 * UnknownError at -1 lies outside that range.
 */
namespace Rebex.Net
{
    public enum SftpErrorCode : int
    {
        UnknownError = -1,

        Ok = 0,

        Eof = 1,

        NoSuchFile = 2,

        PermissionDenied = 3,

        Failure = 4,

        BadMessage = 5,

        NoConnection = 6,

        ConnectionLost = 7,

        OperationUnsupported = 8,

        InvalidHandle = 9,

        NoSuchPath = 10,

        FileAlreadyExists = 11,

        WriteProtect = 12,

        NoMedia = 13,

        NoSpaceOnFileSystem = 14,

        QuotaExceeded = 15,
    }
}
