/*
 * Holds an item's type, flags, name, size and three timestamps, each of them optional. The
 * constructor records which ones were supplied by OR-ing one mphbb bit per non-null argument into
 * a mask exposed through dcxbk. Absent values leave their fields at type defaults, so callers
 * should test the mask before trusting a getter. Only the name and the folder-size flag can change
 * after construction.
 */
using System;

namespace draralor
{
    internal class iazol
    {
        /// <summary>
        /// 可用的属性
        /// </summary>        
        private mphbb fEnabledPropetyFlag;

        /// <summary>
        /// Bit mask of the constructor arguments that were non-null; the getter of any value whose
        /// bit is clear returns its type default.
        /// </summary>
        public mphbb dcxbk
        {
            get { return fEnabledPropetyFlag; }
        }

        /// <summary>
        /// 文件信息类型
        /// </summary>        
        private Rebex.IO.ItemType fFileNodeType;

        public Rebex.IO.ItemType FileNodeType
        {
            get { return fFileNodeType; }
        }

        private alkdw fFileNodeFlag;

        public alkdw FileNodeFlag
        {
            get { return fFileNodeFlag; }
        }

        private String fFileName;

        public String fzpow
        {
            get { return fFileName; }
            // Setting the name here does not set mphbb.Name, so a name added after
            // construction is not reported by Filter.
            set { fFileName = value; }
        }

        private long fFileSize;

        /// <summary>
        /// Returns 0 both for an empty item and when no length was given; only the polxq bit in
        /// dcxbk tells these cases apart.
        /// </summary>
        public long vgxqj
        {
            get { return fFileSize; }

        }

        private DateTime fCreationTime;

        public DateTime sxkfv
        {
            get { return fCreationTime; }
        }

        private DateTime fModifiedTime;

        public DateTime vagzm
        {
            get { return fModifiedTime; }
        }

        private DateTime fAccessTime;

        public DateTime abdhu
        {
            get { return fAccessTime; }
        }

        private bool fIsMayGetCountedFolderlessSize;

        /// <summary>
        /// Each non-null argument sets its own bit; for example, passing only name "a.txt" and
        /// length 10 gives a mask of Name | polxq, and sxkfv then returns DateTime.MinValue.
        /// </summary>
        public iazol(Rebex.IO.ItemType? type, alkdw? flags, String name, long? length, DateTime? created, DateTime? modified, DateTime? accessed)
        {
            if (type != null)
            {
                fEnabledPropetyFlag |= mphbb.NodeType;
                fFileNodeType = type.Value;
            }

            if (flags != null)
            {
                fEnabledPropetyFlag |= mphbb.NodeFlag;
                fFileNodeFlag = flags.Value;
            }

            if (name != null)
            {
                fEnabledPropetyFlag |= mphbb.Name;
                fFileName = name;
            }

            if (length != null)
            {
                fEnabledPropetyFlag |= mphbb.polxq;
                fFileSize = length.Value;
            }

            if (created != null)
            {
                fEnabledPropetyFlag |= mphbb.cyerr;
                fCreationTime = created.Value;
            }

            if (modified != null)
            {
                fEnabledPropetyFlag |= mphbb.uusex;
                fModifiedTime = modified.Value;
            }

            if (accessed != null)
            {
                fEnabledPropetyFlag |= mphbb.ucpsb;
                fAccessTime = accessed.Value;
            }

            // Every new instance starts with the folder-size flag off; only the internal setter
            // can turn it on later.
            IsMayGetCountedFolderlessSize = false;
        }

        /// <summary>
        /// 是否可以获得文件夹的计数大小
        /// </summary>
        internal bool IsMayGetCountedFolderlessSize
        {
            get { return fIsMayGetCountedFolderlessSize; }
            set { fIsMayGetCountedFolderlessSize = value; }
        }
    }
}
