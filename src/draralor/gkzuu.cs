namespace draralor
{
    /// <summary>
    /// How far a codec must push its output after input.
    /// </summary>
    internal enum gkzuu
    {
        /// <summary>No flush: output may be held back.</summary>
        vdkbc,
        /// <summary>Sync flush: all output so far is made available.</summary>
        aknmo,
        /// <summary>Finish: the compressed stream is ended.</summary>
        benes,
    }
}
