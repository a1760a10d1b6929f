using System;

namespace Rebex.Net
{
    /// <summary>
    /// Represents the SFTP file system information.
    /// </summary>
    public class SftpFileSystemInfo
    {
        /// <summary>
        /// Gets the total number of available bytes of the storage volumed where the remote resource lives.
        /// </summary>
        public long? TotalSpace { get; private set; }

        /// <summary>
        /// Gets the free space on the storage device represented by the current remote file or directory.
        /// </summary>
        public long? FreeSpace { get; private set; }

        /// <summary>
        /// Gets the available free space on the storage device represented by the current remote file or directory, which is also
        /// the free space available to the current authenticated user.
        /// </summary>
        public long? FreeSpaceForUser { get; private set; }

        /// <summary>
        /// Gets the block size on the storage device represented by the current remote file or directory.
        /// </summary>
        public long? BlockSize { get; private set; }

        /// <summary>
        /// Gets a Boolean value that specifies readonly storage device represented by the current remote file or directory.
        /// </summary>
        public bool? IsReadOnly { get; private set; }

        /// <summary>
        /// Gets the file system serial number (id) associated with the file or directory.
        /// </summary>
        /// <value>The value holds the file system serial number associated with the file or directory.</value>
        public long? FileSystemId { get; private set; }

        /// <summary>
        /// Totals are block counts times the block size. For example, 1000 blocks of 4096 bytes
        /// give 4,096,000 bytes. If either operand is null, the lifted multiplication yields null.
        /// </summary>
        internal SftpFileSystemInfo(long? numberOfBlocks, long? blockSize, long? freeBlocksInFileSystem,
            long? freeBlocksForNonRoot, long? fileSystemId, bool isReadonly)
        {
            TotalSpace = numberOfBlocks * blockSize;
            FreeSpace = freeBlocksInFileSystem * blockSize;
            FreeSpaceForUser = freeBlocksForNonRoot * blockSize;
            BlockSize = blockSize;
            IsReadOnly = isReadonly;
            FileSystemId = fileSystemId;
        }

        /// <summary>
        /// These values are already byte counts and are stored as given. BlockSize, IsReadOnly and
        /// FileSystemId stay null.
        /// </summary>
        internal SftpFileSystemInfo(long? totalBytesOnDevice, long? unusedBytesOnDevice, long? unusedBytesAvailableToUser, int? bytesPerAllocationUnit)
        {
            TotalSpace = totalBytesOnDevice;
            FreeSpace = unusedBytesOnDevice;
            FreeSpaceForUser = unusedBytesAvailableToUser;
        }
    }
}
