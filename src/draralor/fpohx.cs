namespace draralor
{
	/// <summary>
	/// Gives the product descriptor that the TLS socket's activation check is made for.
	/// </summary>
	internal static class fpohx
	{
		public static tdkyh ngkhp()
		{
			return ProductInfo.GetInfo();
		}
	}
}
