namespace draralor
{
    /// <summary>
    /// Network constants.
    /// </summary>
    /// <exclude />
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal abstract class NetworkConstants
    {
        /// <summary>
        /// "Network channel: {0} #".
        /// </summary>
        public const string NetworkChannelFormat = "Network channel: {0} #";

        /// <summary>
        /// 0.
        ///  </summary>
        public const int Zero = 0;

        /// <summary>
        /// "Cannot run operation after shutdown."
        ///</summary>
        public const string ShutdownMessage = "Cannot run operation after shutdown.";

        /// <summary>
        /// "Unexpected method call."
        ///</summary>
        public const string UnexpectedCallMessage = "Unexpected method call.";

        /// <summary>
        /// 1.
        ///  </summary>
        public const int One = 1;

        /// <summary>
        /// 1.
        /// </summary>
        public const int OneOperation = 1;

        /// <summary>
        /// "Another read operation is in progress."
        ///</summary>
        public const string ReadInProgressMessage = "Another read operation is in progress.";

        /// <summary>
        /// "Another write operation is in progress."
        ///</summary>
        public const string WriteInProgressMessage = "Another write operation is in progress.";

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkConstants"/> class.
        /// </summary>
        protected NetworkConstants()
        {
        }
    }
}
