namespace draralor
{
    /// <summary>
    /// A log writer that can be handed to sub-components.
    /// </summary>
    internal interface zmbqu : vujbm
    {
    }
}
