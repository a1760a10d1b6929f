using System;
using System.Runtime.Serialization;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Error of a virtual file system operation.
    /// </summary>
    [Serializable]
    public class FileSystemException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemException"/> class.
        /// </summary>
        public FileSystemException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemException"/> class with a specified error message.
        /// </summary>
        public FileSystemException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemException"/> class with a specified error message and the inner exception.
        /// </summary>
        public FileSystemException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <exclude />
        protected FileSystemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
