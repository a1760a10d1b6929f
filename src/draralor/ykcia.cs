namespace draralor
{
	using System;

	/// <summary>
	/// The output size of a hash function in bytes.
	/// </summary>
	internal struct ykcia : IEquatable<ykcia>
	{
		[Rebex.Utils.ReadOnlyField]
		private int size;

		public ykcia(int sizeInBytes)
		{
			if (sizeInBytes <= 0)
			{
				throw new ArgumentOutOfRangeException("sizeInBytes");
			}
			size = sizeInBytes;
		}

		/// <summary>
		/// Throws when the size was never set.
		/// </summary>
		public void wxgvn()
		{
			if (size <= 0)
			{
				ywjvt.yavjm<ykcia>();
			}
		}

		public static explicit operator int(ykcia value)
		{
			return value.size;
		}

		public bool Equals(ykcia other)
		{
			return size == other.size;
		}

		public override bool Equals(object obj)
		{
			return obj is ykcia && Equals((ykcia)obj);
		}

		public override int GetHashCode()
		{
			return size;
		}

		public override string ToString()
		{
			return size.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
