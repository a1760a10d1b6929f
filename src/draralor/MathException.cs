using System;

namespace draralor
{
    /// <summary>
    /// The custom exception class that is used by the math expression parser
    /// </summary>
    internal class MathException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="draralor.MathException" /> class.
        /// </summary>
        public MathException() : base() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="draralor.MathException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MathException(string message) : base(message) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="draralor.MathException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MathException(string message, Exception innerException) : base(message, innerException) { }
    }
}
