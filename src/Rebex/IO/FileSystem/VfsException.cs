using System;

namespace Rebex.IO.FileSystem
{
    /// <exclude />
    internal class VfsException : Exception
    {

        private VfsStatus fStatus;


        /// <exclude />
        public VfsStatus Status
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
        public VfsException(VfsStatus status)
            : this(status, 0, VfsExceptionHelper.GetDefaultMessage(status), null)
        {
        }

        /// <exclude />
        public VfsException(VfsStatus status, Exception inner)
            : this(status, 0, VfsExceptionHelper.GetDefaultMessage(status), inner)
        {
        }

        /// <exclude />
        public VfsException(VfsStatus status, String message)
            : this(status, 0, message, null)
        {
        }

        /// <exclude />
        public VfsException(VfsStatus status, int nativeErrorCode, String message, Exception inner)
            : base(message, inner)
        {
            this.Status = status;
            this.NativeErrorCode = nativeErrorCode;
        }
        #endregion Constructors & destructor  ---------------------------
    }
}
