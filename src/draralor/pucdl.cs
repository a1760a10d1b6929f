/*
 * List of umxrb items, optionally created already holding one item.
 */
using System.Collections.Generic;

namespace draralor
{
	class pucdl : List<umxrb>
	{
		public pucdl()		{		}
		public pucdl(umxrb initialSet)		{			Add(initialSet);		}
	}
}
