namespace draralor
{

    /// <summary>
    ///     Holds whether the mount command is supported.
    /// </summary>
    internal class FileTransferProgressListenerService
    {

        /// <summary>
        ///     Initializes a new instance of the <see cref="FileTransferProgressListenerService" /> class.
        /// </summary>
        /// <param name="supportsMountCommand">Supports mount command.</param>
        public FileTransferProgressListenerService(bool supportsMountCommand)
        {
            this.SupportsMountCommand = supportsMountCommand;
        }

        /// <summary>
        ///     Gets a value indicating whether the mount command is supported.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the mount command is supported; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsMountCommand { get; private set; }

        /// <summary>
        ///     Returns a new instance of <see cref="FileTransferProgressListenerService" /> with
        ///     <see cref="SupportsMountCommand" /> set to the specified value, or this instance if it already has it.
        /// </summary>
        /// <param name="supportsMountCommand">Supports mount command.</param>
        public FileTransferProgressListenerService WithSupportsMountCommand(bool supportsMountCommand)
        {
            // Returning the same instance when the value is unchanged avoids an allocation;
            // callers must not rely on getting a new object.
            if (this.SupportsMountCommand != supportsMountCommand)
            {
                return new FileTransferProgressListenerService(supportsMountCommand);
            }
            return this;
        }
    } //class FileTransferProgressListenerService
}
