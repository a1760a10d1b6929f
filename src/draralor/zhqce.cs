namespace draralor
{
    /// <summary>
    /// The result of a step that has no output (unit type); its only value is lpeqd.
    /// </summary>
    internal sealed class zhqce
    {
        public static readonly zhqce lpeqd = new zhqce();

        private zhqce()
        {
        }
    }
}
