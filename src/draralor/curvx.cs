namespace draralor
{
    /// <summary>
    /// Unknown is -1 so that zero is not a valid direction.
    /// </summary>
    enum curvx : int
    {
            Unknown = -1,

            racbv = 1,

            wqshs = 2,
    }
}
