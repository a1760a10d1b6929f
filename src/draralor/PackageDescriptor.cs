namespace draralor
{
    /// <summary>
    /// Creates the descriptor of the FTP package.
    /// </summary>
    /// <exclude />
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal static class PackageDescriptor
    {
        public static tdkyh Create()
        {
            // The values are passed by position, so their meaning follows the parameter order of
            // the tdkyh constructor.
            return new tdkyh(
                kuoxf.vjerr,
                "Ftp",
                7733,
                "R5.1",
                ".NET 4.0-4.8",
                xcqkq.qijne
                );
        }
    }
}
