/*
 * An exception that carries an HTTP-specific status and, optionally, the response that caused it.
 * The HTTP status is kept in the base exception's Data dictionary under a fixed key rather than in
 * its own field. Every constructor funnels into the four-argument one, which stores the status and
 * response and also sets the base class's coarser Status through MapStatus.
 */
using System;

namespace miraBex.Packages.Http
{
    /// <summary>
    /// Represents an exception which occurs during HTTP session. The exception contains information about HTTP status and message.
    /// </summary>
    [Serializable]
    internal class HttpException : Rebex.Net.NetworkSessionException
    {
        /// <summary>Defines the <see cref="Exception.Data"/> entry which is used to store <see cref="HttpStatus"/> property.</summary>
        internal const string HttpStatusKey = "HttpStatus";

        /// <summary>Gets HTTP session status code.</summary>
        /// <value>HTTP response status code.</value>
        public HttpExceptionStatus HttpStatus
        {
            get
            {
                // The type check returns UnclassifiableError whenever the entry is missing or
                // holds a value of another type, for example if other code has overwritten the
                // Data entry.
                return Data[HttpStatusKey] is HttpExceptionStatus ? (HttpExceptionStatus)Data[HttpStatusKey] : HttpExceptionStatus.UnclassifiableError;
            }
            private set
            {
                Data[HttpStatusKey] = value;
            }
        }

        /// <summary>
        /// Because the field is excluded from serialization, a deserialized instance always reports
        /// a null Response.
        /// </summary>
        [NonSerialized]
        private readonly HttpResponse _response;

        /// <summary>Gets the HTTP response associated with the exception, if any.</summary>
        public HttpResponse Response
        {
            get
            {
                return _response;
            }
        }

        internal HttpException(string message, HttpExceptionStatus status) : this(message, status, null, null)
        {
        }

        internal HttpException(string message, HttpExceptionStatus status, HttpResponse response) : this(message, status, response, null)
        {
        }

        internal HttpException(string message, HttpExceptionStatus status, Exception innerException) : this(message, status, null, innerException)
        {
        }

        /// <summary>
        /// The base constructor runs first, so Data exists before HttpStatus writes to it. The HTTP
        /// status is stored as given, while Status receives its mapped network-level equivalent.
        /// </summary>
        internal HttpException(string message, HttpExceptionStatus status, HttpResponse response, Exception innerException)
            : base(message, innerException)
        {
            this.HttpStatus = status;
            this._response = response;
            this.Status = MapStatus(status);
        }

        /// <summary>
        /// Several HTTP statuses collapse into one value: ConnectFailure and NameResolutionFailure
        /// both become SocketError. Any status not listed here, including UnclassifiableError,
        /// falls through to the default case.
        /// </summary>
        private static Rebex.Net.NetworkSessionExceptionStatus MapStatus(HttpExceptionStatus httpStatus)
        {
            HttpExceptionStatus status = httpStatus;

            switch (status)
            {
                case HttpExceptionStatus.ConnectFailure:
                case HttpExceptionStatus.NameResolutionFailure:
                    return Rebex.Net.NetworkSessionExceptionStatus.SocketError;

                case HttpExceptionStatus.RequestCanceled:
                    return Rebex.Net.NetworkSessionExceptionStatus.OperationAborted;

                case HttpExceptionStatus.ProtocolError:
                    return Rebex.Net.NetworkSessionExceptionStatus.ProtocolError;

                case HttpExceptionStatus.ConnectionClosed:
                    return Rebex.Net.NetworkSessionExceptionStatus.ConnectionClosed;

                case HttpExceptionStatus.ServerProtocolViolation:
                    return Rebex.Net.NetworkSessionExceptionStatus.ServerProtocolViolation;

                case HttpExceptionStatus.Timeout:
                    return Rebex.Net.NetworkSessionExceptionStatus.Timeout;

                default:
                    return Rebex.Net.NetworkSessionExceptionStatus.UnclassifiableError;
            }
        }

        /// <summary>
        /// Only base state is restored here, so HttpStatus comes back solely through Data.
        /// </summary>
        public HttpException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
