/*
 * Builds a new tdkyh from fixed constant arguments on every call.
 */
using Rebex;
using draralor;

namespace draralor
{
	internal static class ProductInfo
	{
		public static tdkyh GetInfo()
		{
			return new tdkyh(kuoxf.bpqdq, "Networking", 7733, "R5.1", ".NET 4.0-4.8", xcqkq.qijne);
		}
	}
}
