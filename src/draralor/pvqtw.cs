/*
 * Exception that carries a hjvfm status and a native error code alongside its message. The three
 * shorter constructors all chain to the four-argument one with a native code of 0. The status-only
 * and status-plus-inner forms take their message from
 * VfsExceptionHelper.GetDefaultMessage(status). Status and NativeErrorCode have private setters,
 * so they are fixed at construction.
 */
using System;

namespace draralor
{
    /// <exclude />
    internal class pvqtw : Exception
    {

        private hjvfm fStatus;


        /// <exclude />
        public hjvfm Status
        {
            get { return this.fStatus; }
            private set { this.fStatus = value; }
        }


        private int fNativeErrorCode;
        /// <exclude />
        public int NativeErrorCode
        {
            get { return this.fNativeErrorCode; }
            private set { this.fNativeErrorCode = value; }
        }

        #region Constructors & destructor         ---------------------------

        /// <exclude />
        public pvqtw(hjvfm status)
            : this(status, 0, VfsExceptionHelper.GetDefaultMessage(status), null)
        {
        }

        /// <exclude />
        public pvqtw(hjvfm status, Exception inner)
            : this(status, 0, VfsExceptionHelper.GetDefaultMessage(status), inner)
        {
        }

        /// <exclude />
        public pvqtw(hjvfm status, String message)
            : this(status, 0, message, null)
        {
        }

        /// <exclude />
        public pvqtw(hjvfm status, int nativeErrorCode, String message, Exception inner)
            : base(message, inner)
        {
            // base(message, inner) has already set Message and InnerException, so only the status
            // and the code remain to be stored here.
            this.Status = status;
            this.NativeErrorCode = nativeErrorCode;
        }
        #endregion Constructors & destructor  ---------------------------
    }
}
