using System;
using System.IO;

namespace draralor
{
    /// <summary>
    /// Values are distinct bits so that several reactions can be offered at once. The convenience
    /// members below are plain unions of them, and Fail sits at 0x8000, clear of the other bits.
    /// </summary>
    [Flags]
    internal enum dwyhi
    {
        /// <summary>
        /// Ignore error and skip the operation. (File is not processed.)
        /// </summary>
        Skip = 1,

        /// <summary>
        /// Choose new destination file name by appending underscore character and 
        /// incrementing number to the original filename, and retry operation.
        /// </summary>
        Append = 2,

        /// <summary>
        /// Overwrite destination file.
        /// </summary>
        Overwrite = 4,

        /// <summary>
        /// Overwrite destination file, but only if it's older.
        /// </summary>
        OverwriteIfOlder = 8,

        /// <summary>
        /// Overwrite destination file, but only if it has different size.
        /// </summary>
        OverwriteIfDifferentSize = 0x0010,

        /// <summary>
        /// Ask user for destination file name and retry operation.
        /// </summary>
        Rename = 0x0020,

        /// <summary>
        /// Retry operation as soon as possible.
        /// </summary>
        Retry = 0x0040,

        /// <summary>
        /// Follow link.
        /// </summary>
        FollowLink = 0x0080,

        /// <summary>
        /// Cancel operation.
        /// </summary>
        Cancel = 0x0100,

        /// <summary>
        /// Resume data transfer from last position, if possible, and retry operation.
        /// </summary>
        Resume = 0x0200,

        /// <summary>
        /// Overwrite destination file, but only if it has different checksum.
        /// </summary>
        OverwriteIfDifferentChecksum = 0x0400,

        /// <summary>
        /// Return error.
        /// </summary>
        Fail = 0x8000,

        /// <summary>
        /// Skip item, or ask user for new filename before overwrite (convenience batch problem reaction).
        /// </summary>
        SkipRename = Skip | Rename,

        /// <summary>
        /// Skip item, or retry operation (convenience batch problem reaction).
        /// </summary>
        SkipRetry = Skip | Retry,

        /// <summary>
        /// Skip item, retry operation, or ask user for new filename before overwrite (convenience batch problem reaction).
        /// </summary>
        SkipRetryRename = Skip | Retry | Rename,

        /// <summary>
        /// Skip item, retry operation, or follow link (convenience batch problem reaction).
        /// </summary>
        SkipRetryFollowLink = Skip | Retry | FollowLink,

        
        /// <summary>
        /// All overwrites.
        /// </summary>
        AllOverwrites = Overwrite + OverwriteIfOlder + OverwriteIfDifferentSize + OverwriteIfDifferentChecksum
    }
}
