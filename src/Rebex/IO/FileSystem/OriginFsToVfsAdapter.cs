using System;
using System.Collections.Concurrent;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Result of an adapter operation: either a node or an error message.
    /// </summary>
    internal class OriginFsToVfsAdapter
    {
        /// <summary>
        /// forbid default ctor
        /// </summary>
        private OriginFsToVfsAdapter()
        {
            Node = null;
            // An empty string, not null, means no error, so ErrorMsg never returns null.
            ErrorMsg = string.Empty;
        }


        /// <summary>是否关联了节点信息</summary>
        public bool IsFile => fRootNode != null;

        private INode fRootNode;

        /// <summary>
        /// 获取或设置关联的节点信息
        /// </summary>
        public INode Node
        {
            get { return this.fRootNode; }
            private set { this.fRootNode = value; }
        }

        /// <exclude />
        /// <summary>
        /// 自定义的错误信息字符串
        /// </summary>
        private String fErrorMsg;

        /// <exclude />
        /// <summary>
        /// A custom error message string
        /// </summary>
        public String ErrorMsg
        {
            get { return this.fErrorMsg; }
            private set { this.fErrorMsg = value; }
        }

        /// <summary>
        /// 创建一个正确的实例
        /// </summary>
        /// <param name="targetNode"></param>      
        /// <returns></returns>
        public static OriginFsToVfsAdapter CreateValidInstance(INode targetNode)
        {
            // A null node would produce a result that is neither valid nor an error, so it is
            // rejected.
            if (targetNode == null)
                throw new ArgumentNullException(nameof(targetNode));

            var retval = new OriginFsToVfsAdapter();
            retval.Node = targetNode;
            return retval;
        }

        /// <summary>
        /// 创建一个错误的错误信息
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static OriginFsToVfsAdapter CreateErrorInstance(String errorMessage)
        {
            if (errorMessage == null)
                throw new ArgumentNullException(nameof(errorMessage));

            var retval = new OriginFsToVfsAdapter();
            retval.ErrorMsg = errorMessage;

            return retval;

        }
    }
}
