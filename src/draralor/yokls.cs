namespace draralor
{
	/// <summary>
	/// Names objects for the TLS 1.3 data-flow log: a node (blssm) by its name (wgtfx), anything else by
	/// ToString.
	/// </summary>
	internal static class yokls
	{
		public static string arvcx(object value)
		{
			if (value == null)
			{
				return "(null)";
			}
			blssm node = value as blssm;
			if (node != null && !string.IsNullOrEmpty(node.wgtfx))
			{
				return node.wgtfx;
			}
			return value.ToString();
		}
	}
}
