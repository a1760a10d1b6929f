using System;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Metadata for one file or folder where every field is optional; Filter records which ones the
    /// constructor was actually given.
    /// </summary>
    internal class VfsItemInfo
    {
        /// <summary>
        /// 可用的属性
        /// </summary>        
        private VfsResponseFilter fEnabledPropetyFlag;

        /// <summary>
        /// Check the matching flag before reading a property, because an unset field keeps its
        /// default value (0, null or DateTime.MinValue) and looks like real data.
        /// </summary>
        public VfsResponseFilter Filter
        {
            get { return fEnabledPropetyFlag; }
        }

        /// <summary>
        /// 文件信息类型
        /// </summary>        
        private ItemType fFileNodeType;

        public ItemType FileNodeType
        {
            get { return fFileNodeType; }
        }

        private ItemFlags fFileNodeFlag;

        public ItemFlags FileNodeFlag
        {
            get { return fFileNodeFlag; }
        }

        private String fFileName;

        public String FileName
        {
            get { return fFileName; }
            // Setting the name here does not set VfsResponseFilter.Name, so a name added after
            // construction is not reported by Filter.
            set { fFileName = value; }
        }

        private long fFileSize;

        public long FileSize
        {
            get { return fFileSize; }

        }

        private DateTime fCreationTime;

        public DateTime FileCreationDataTime
        {
            get { return fCreationTime; }
        }

        private DateTime fModifiedTime;

        public DateTime FileModifiedTime
        {
            get { return fModifiedTime; }
        }

        private DateTime fAccessTime;

        public DateTime FileAccessTime
        {
            get { return fAccessTime; }
        }

        private bool fIsMayGetCountedFolderlessSize;

        /// <summary>
        /// Each non-null argument sets its own Filter bit, so passing all nulls gives an empty
        /// filter. A length of 0 still counts as supplied, since only null leaves the bit clear.
        /// </summary>
        public VfsItemInfo(ItemType? type, ItemFlags? flags, String name, long? length, DateTime? created, DateTime? modified, DateTime? accessed)
        {
            if (type != null)
            {
                fEnabledPropetyFlag |= VfsResponseFilter.NodeType;
                fFileNodeType = type.Value;
            }

            if (flags != null)
            {
                fEnabledPropetyFlag |= VfsResponseFilter.NodeFlag;
                fFileNodeFlag = flags.Value;
            }

            if (name != null)
            {
                fEnabledPropetyFlag |= VfsResponseFilter.Name;
                fFileName = name;
            }

            if (length != null)
            {
                fEnabledPropetyFlag |= VfsResponseFilter.FileSize;
                fFileSize = length.Value;
            }

            if (created != null)
            {
                fEnabledPropetyFlag |= VfsResponseFilter.CreationDateTime;
                fCreationTime = created.Value;
            }

            if (modified != null)
            {
                fEnabledPropetyFlag |= VfsResponseFilter.ModifyDateTime;
                fModifiedTime = modified.Value;
            }

            if (accessed != null)
            {
                fEnabledPropetyFlag |= VfsResponseFilter.AccessDateTime;
                fAccessTime = accessed.Value;
            }

            // The flag always starts false, and only the internal setter can turn it on.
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
