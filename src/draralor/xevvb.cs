namespace draralor
{
    /// <summary>
    /// Each value packs ASCII letters into an int; azpuv (ECDH on a named curve) holds only three bytes, so it is
    /// 256 times smaller than qxalg and cannot be compared to it directly.
    /// </summary>
    internal enum xevvb : int
    {
        khqjs = 0,

        fvvzy = 0x45435300,

        qxalg = 0x45434B00,

        zbblf = 0x45434450,

        tqcjh = 0x45434456,

        qhwgq = 0x45434B50,

        gwxby = 0x45434B56,

        mqzwl = 0x45434400,

        azpuv = 0x45434B
    }
}
