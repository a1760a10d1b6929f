namespace draralor
{
    /// <summary>
    /// Creates optional values.
    /// </summary>
    internal static class jjgzg
    {
        /// <summary>An optional holding the value (none for null).</summary>
        public static deqwe<T> fxdua<T>(this T value)
        {
            return (deqwe<T>)value;
        }

        /// <summary>An empty optional.</summary>
        public static deqwe<T> pbivd<T>()
        {
            return deqwe<T>.pmvke;
        }
    }
}
