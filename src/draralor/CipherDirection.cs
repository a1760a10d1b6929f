namespace draralor
{
    /// <summary>
    /// Unknown is -1 so that zero is not a valid direction.
    /// </summary>
    enum CipherDirection : int
    {
            Unknown = -1,

            Encrypt = 1,

            Decrypt = 2,
    }
}
