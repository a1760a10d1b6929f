namespace draralor
{
	using System;

	/// <summary>
	/// The name of an elliptic curve as the key algorithms take it, such as "secp256r1".
	/// </summary>
	internal struct eywle : IEquatable<eywle>
	{
		private readonly string name;

		public eywle(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}
			this.name = name;
		}

		public static explicit operator string(eywle curve)
		{
			return curve.name;
		}

		public bool Equals(eywle other)
		{
			return string.Equals(name, other.name, StringComparison.Ordinal);
		}

		public override bool Equals(object obj)
		{
			return obj is eywle && Equals((eywle)obj);
		}

		public override int GetHashCode()
		{
			return name == null ? 0 : name.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
