using System;
using Rebex.IO;

namespace draralor
{
	/// <summary>
	/// Checks that the enum arguments of the batch operations hold a defined value.
	/// </summary>
	internal static class adwnc
	{
		public static void dhibo(TraversalMode value, string paramName)
		{
			Check(value, paramName);
		}

		public static void gnmwr(TransferMethod value, string paramName)
		{
			Check(value, paramName);
		}

		public static void aqgpm(ActionOnExistingFiles value, string paramName)
		{
			Check(value, paramName);
		}

		private static void Check<T>(T value, string paramName) where T : struct, Enum
		{
			if (!Enum.IsDefined(typeof(T), value))
				throw zjdis.cpbwk(paramName, value, "Argument is out of range of valid values.");
		}
	}
}
