/*
 * An in-memory FileSystemItem holding only a path, a name, a length and a file-or-directory flag,
 * with no file system access. iifoc's factories use it to describe a remote file, a stream upload
 * or a listed directory. The length is the only value that can change after construction, through
 * nliwa. No timestamps are reported, and the item is never a link.
 */
using Rebex.IO;
using System;

namespace draralor
{
    internal class kblkh : FileSystemItem
    {
        private kblkh(bool isFile, string path, string name, long length)
        {
            this.path = path;
            this.name = name;
            this.length = length;
            this.isFile = isFile;
        }

        /// <summary>
        /// Pass -1 as the length when the size is not yet known. nliwa can fill it in later.
        /// </summary>
        public static kblkh CreateFile(string path, string name, long length)
        {
            return new kblkh(true, path, name, length);
        }

        /// <summary>
        /// Builds a directory item whose length is fixed at 0.
        /// </summary>
        public static kblkh ohauj(string path, string name)
        {
            return new kblkh(false, path, name, 0L);
        }

        /// <summary>
        /// Accepts any value, including negatives, without checks. Holders that copied Length
        /// earlier keep the old value until they read it again.
        /// </summary>
        public void nliwa(long length)
        {
            this.length = length;
        }

        public override string Name
        {
            get
            {
                return this.name;
            }
        }

        public override string Path
        {
            get
            {
                return this.path;
            }
        }

        public override long Length
        {
            get
            {
                return this.length;
            }
        }

        /// <summary>
        /// None of the three timestamps is known, so each getter returns null.
        /// </summary>
        protected override DateTime? GetLastWriteTime()
        {
            return null;
        }

        protected override DateTime? GetLastAccessTime()
        {
            return null;
        }

        protected override DateTime? GetCreationTime()
        {
            return null;
        }

        public override bool IsFile
        {
            get
            {
                return this.isFile;
            }
        }

        /// <summary>
        /// Derived from the same flag as IsFile, so exactly one of the two is true.
        /// </summary>
        public override bool IsDirectory
        {
            get
            {
                return !this.isFile;
            }
        }

        /// <summary>
        /// Neither factory can create a link.
        /// </summary>
        public override bool IsLink
        {
            get
            {
                return false;
            }
        }

        private string path;

        private string name;

        private long length;

        private bool isFile;
    }
}
