namespace draralor
{
    /// <summary>
    /// Options shared by nodes: the buffering collection type, how completion is handled, and
    /// whether synchronous input acceptance across all output nodes is allowed.
    /// </summary>
    internal class uajbq
    {
        /// <summary>
        /// The parameterless constructor picks a ConcurrentQueue, whereas Default below uses
        /// FifoBlockingCollection, so new uajbq() and Default are not the same.
        /// </summary>
        public uajbq()
        {
            CompletionStrategy = dlbzx.dwmfn;
            ProducerConsumerCollectionType = ekyon.qlvid;
            // Synchronous acceptance across all output nodes is off unless explicitly enabled.
            SyncAcceptInputOnAllOutputNodesAllowed = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="uajbq"/> class.
        /// </summary>
        /// <param name="producerConsumerCollectionType">Type of producer consumer collection.</param>
        /// <param name="completionStrategy">Completion strategy.</param>
        /// <param name="syncAcceptInputOnAllOutputNodesAllowed">If set to <c>true</c> sync accept input on all output nodes allowed.</param>
        public uajbq(ekyon producerConsumerCollectionType, dlbzx completionStrategy, bool syncAcceptInputOnAllOutputNodesAllowed)
        {
            ProducerConsumerCollectionType = producerConsumerCollectionType;
            CompletionStrategy = completionStrategy;
            SyncAcceptInputOnAllOutputNodesAllowed = syncAcceptInputOnAllOutputNodesAllowed;
        }

        /// <summary>
        /// Gets the type of producer consumer collection.
        /// </summary>
        /// <value>Type of producer consumer collection.</value>
        public ekyon ProducerConsumerCollectionType { get; private set; }

        /// <summary>
        /// Gets the completion strategy.
        /// </summary>
        /// <value>Completion strategy.</value>
        public dlbzx CompletionStrategy { get; private set; }

        /// <summary>
        /// Gets a value indicating whether sync accept input on all output nodes allowed.
        /// </summary>
        /// <value>If set to <c>true</c> sync accept input on all output nodes allowed.</value>
        public bool SyncAcceptInputOnAllOutputNodesAllowed { get; private set; }

        /// <summary>
        /// Gets the default settings.
        /// </summary>
        /// <value>The default.</value>
        public static uajbq Default { get; } = new uajbq(ekyon.vaabr, dlbzx.dwmfn, false);
    }
}
