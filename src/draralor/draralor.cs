/*
 * TaskItem presents a wrapped file system item under its own name and path, forwarding length,
 * file or directory kind and timestamps to the wrapped item, while a pseudo item wraps a kblkh
 * built from the path. TaskEntry pairs a TaskItem with a umxrb file set and a marked path. That
 * marked path gets an end-of-directory marker and is searched for repeated segments to detect
 * recursion. TaskEntry also carries public flags and a level. TaskItemException wraps another
 * exception and reuses its message.
 */
using System;
using Rebex.IO;

namespace draralor {
    // Wraps an item of a task: an actual local file or folder, or a pseudo item standing for a
    // directory that doesn't exist locally but is included in the output.
    internal class TaskItem : FileSystemItem {
        private FileSystemItem item;
        private string name;
        private string path;

        /// <summary>
        /// Holds extra details for the item; any non-null value makes IsLink report true.
        /// </summary>
        private FileSystemItem details;

        public TaskItem(LocalItem item)
            : this(item, item.Name, item.FullPath) { }

        public TaskItem(FileSystemItem inner, string name, string path) {
            this.item = inner;
            this.name = name;
            this.path = path;
        }

        public static TaskItem CreatePseudoItem(string path) {
            // The path serves as both name and path, so a pseudo item prints and matches by that
            // same string.
            return new TaskItem(kblkh.ohauj(path, path), path, path);
        }

        public FileSystemItem Item {
            get { return this.item; }
        }

        public bool IsPseudoItem {
            get { return this.item is kblkh; }
        }

        public FileSystemItem Details {
            get { return this.details; }
            set { this.details = value; }
        }

        public override string Name {
            get { return this.name; }
        }

        public override string Path {
            get { return this.path; }
        }

        public override bool IsLink {
            // True either when the wrapped item is itself a link or when Details has been set.
            get { return this.item.IsLink || this.Details != null; }
        }

        public override long Length {
            get { return this.item.Length; }
        }

        public override bool IsFile {
            get { return this.item.IsFile; }
        }

        public override bool IsDirectory {
            get { return this.item.IsDirectory; }
        }

        protected override DateTime? GetLastWriteTime() {
            return item.LastWriteTime;
        }

        protected override DateTime? GetLastAccessTime() {
            return item.LastAccessTime;
        }

        protected override DateTime? GetCreationTime() {
            return item.CreationTime;
        }

        public override string ToString() {
            return path;
        }
    }

    internal class TaskEntry {
        // an end-of-directory marker is appended to marked paths
        private const char EndOfDirectoryMarker = '\uFFFF';
        private umxrb fileSet;
        private TaskItem item;
        private string targetPath;
        /// <summary>
        /// Null until set by the constructor or by UpdateItem; AppendDirectoryMarker and
        /// IsRecursiveLink read it, so it must be non-null before either is called.
        /// </summary>
        private string markedPath;

        public bool IsMatched;
        public bool IsIncluded;
        public bool IsVisited;
        public int Level;

        public TaskItem Item {
            get { return this.item; }
        }

        public umxrb FileSet {
            get { return this.fileSet; }
        }

        public string Path {
            get { return this.item.Path; }
        }

        public string TargetPath {
            get { return this.targetPath; }
            set { this.targetPath = value; }
        }

        public string MarkedPath {
            get { return this.markedPath; }
        }

        public TaskEntry(TaskItem item, umxrb fileSet, string markedPath) {
            this.item = item;
            this.fileSet = fileSet;
            this.markedPath = markedPath;
        }

        public bool Matches(char[] separators, FileSetMatchMode mode) {
            return this.fileSet.xmfmk(this.item.Path, separators, mode);
        }

        public void UpdateItem(TaskItem item) {
            this.item = item;
            // The marked path comes only from the first link item seen; later updates replace the
            // item but keep the existing marked path.
            if (item.IsLink && this.markedPath == null) {
                this.markedPath = item.Path;
            }
        }

        public void AppendDirectoryMarker(char[] separators) {
            // Trailing separators are trimmed first, so "a/b/" and "a/b" both become "a/b" plus
            // the marker. Because the marker is kept, a second call leaves an already marked path
            // unchanged.
            this.markedPath = this.markedPath.TrimEnd(separators);
            if (this.markedPath.Length == 0 || this.markedPath[this.markedPath.Length - 1] != EndOfDirectoryMarker) {
                this.markedPath = this.markedPath + EndOfDirectoryMarker;
            }
        }

        public bool IsRecursiveLink(char[] separators) {
            // The marked path is split at this index into head and tail; a non-positive index
            // means no recursion is reported.
            int index = licmh.uuzpf(this.markedPath, separators);
            if (index <= 0) {
                return false;
            }
            string tail = this.markedPath.Substring(index);
            string head = this.markedPath.Substring(0, index);
            // Searches use ordinal comparison, and a match at position 0 is not counted, so a
            // repeat must follow some prefix.
            int previous = head.LastIndexOf(tail, StringComparison.Ordinal);
            if (previous <= 0) {
                return false;
            }
            string lastSegment = head.Substring(previous);
            string rest = head.Substring(0, previous);
            int earlier = rest.LastIndexOf(tail, StringComparison.Ordinal);
            if (earlier < 0) {
                return false;
            }
            string earlierSegment = rest.Substring(earlier);
            // True when the stretch between the last two tail occurrences also appears just before
            // them. For "r/b/a/b/a/b" split at 9, tail "/b" gives head "r/b/a/b/a", previous 5 and
            // lastSegment "/b/a". Then earlier is 1 and earlierSegment is "/b/a", so the result is
            // true.
            return lastSegment == earlierSegment;
        }

        public override string ToString() {
            return this.item.Path;
        }
    }

    internal class TaskItemException : Exception {
        public TaskItemException(Exception inner)
            : this(inner.Message, inner) { }
        public TaskItemException(string message, Exception inner)
            : base(message, inner) { }
    }
}
