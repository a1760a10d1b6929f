namespace draralor
{
    /// <summary>
    /// A compression or decompression codec: data is pushed in with otcgv and pulled out with
    /// cadnh, and sdnkk tells which of the two comes next.
    /// </summary>
    internal interface gbwnn
    {
        /// <summary>The codec state.</summary>
        elast sdnkk { get; }

        /// <summary>Pushes input; the flush mode says whether the output must be completed.</summary>
        void otcgv(byte[] buffer, int offset, int count, gkzuu flush);

        /// <summary>Takes up to count bytes of output; returns how many were written.</summary>
        int cadnh(byte[] buffer, int offset, int count);
    }
}
