using System.Collections.Generic;

namespace draralor
{
	/// <summary>
	/// Plain list whose second constructor starts it with one element.
	/// </summary>
	class ItemSetList : List<umxrb>
	{
		public ItemSetList()		{		}
		public ItemSetList(umxrb initialSet)		{			Add(initialSet);		}
	}
}
