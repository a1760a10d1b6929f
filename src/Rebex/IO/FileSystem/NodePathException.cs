using System;
using System.Runtime.Serialization;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Error thrown when there's a problem in path for <see cref="IFileSystem"/> operation.
    /// </summary>
    [Serializable]
    public class NodePathException : FileSystemException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NodePathException"/> class.
        /// </summary>
        public NodePathException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NodePathException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public NodePathException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NodePathException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public NodePathException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <exclude />
        protected NodePathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
