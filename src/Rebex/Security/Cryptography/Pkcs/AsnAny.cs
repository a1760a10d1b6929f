using System;
using System.Collections.Generic;
using draralor;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Keeps any ASN.1 element as read, so that it can be written again unchanged.
	/// </summary>
	internal class AsnAny : yxqtu
	{
		private int _identifier;
		private byte[] _content;
		private readonly List<AsnAny> _children = new List<AsnAny>();

		void yxqtu.qprjn(qliey tag, bool constructed, int length)
		{
			_identifier = (tag == qliey.vruzx ? 0x80 | _identifier : (int)tag) | (constructed ? 0x20 : 0);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
		{
			var child = new AsnAny();
			_children.Add(child);
			// the context-specific tag number travels in the index
			if (index >= draralor.mmqvf.ContextSpecificIndex)
				child._identifier = index - draralor.mmqvf.ContextSpecificIndex;
			return child;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
			_content = new byte[count];
			Buffer.BlockCopy(buffer, offset, _content, 0, count);
		}

		void yxqtu.bzrvn() { }

		void yxqtu.tofpd(gxcsx writer)
		{
			if ((_identifier & 0x20) == 0)
			{
				writer.vxdwq((qliey)_identifier, _content ?? new byte[0]);
				return;
			}
			writer.gftyv((qliey)(_identifier & ~0x20), _children);
		}
	}
}
