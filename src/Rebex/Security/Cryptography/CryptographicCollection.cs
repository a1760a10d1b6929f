using System.Collections;
using System.Collections.Generic;
using draralor;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// A collection that is read and written as an ASN.1 SEQUENCE OF or SET OF its items.
	/// </summary>
	public class CryptographicCollection<T> : IEnumerable<T>, yxqtu
	{
		internal readonly List<T> plotf = new List<T>();

		private readonly qliey tag;

		internal CryptographicCollection(qliey tag)
		{
			this.tag = tag;
		}

		public int Count
		{
			get { return plotf.Count; }
		}

		public T this[int index]
		{
			get { return plotf[index]; }
			set { plotf[index] = value; }
		}

		public void Add(T item)
		{
			plotf.Add(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return plotf.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return plotf.GetEnumerator();
		}

		void yxqtu.qprjn(qliey tag, bool isConstructed, int length)
		{
			draralor.mmqvf.sbzcg(this.tag, tag, isConstructed);
			plotf.Clear();
		}

		yxqtu yxqtu.rxaer(qliey tag, bool isConstructed, int index)
		{
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.gftyv(tag, plotf);
		}
	}
}
