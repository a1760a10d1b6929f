/*
 * Passes the data behind x, y and result to kifgr.mtlzh with length x.pgxxk; all three pgxxk
 * values must match, else ArgumentException is thrown.
 */
using System;




namespace draralor

{
	internal class ArrayViewOperations

	{

		static public dzieq<byte> Combine(dzieq<byte> x, dzieq<byte> y, dzieq<byte> result)

		{

			if (x.hgfpu && y.hgfpu && result.hgfpu)

				return result;



			if (x.pgxxk != y.pgxxk || x.pgxxk != result.pgxxk)

				throw new ArgumentException("All views should have same length.");



			kifgr.mtlzh(x.dxivr(), 0, y.dxivr(), 0, result.dxivr(), 0, x.pgxxk);



			return result;

		}

	}

}
