using System;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// A hostname and its type.
	/// </summary>
	internal struct rieji : IEquatable<rieji>
	{
		/// <summary>
		/// Hostname of the server to contact.
		/// </summary>
		public string ydyig
		{
			get
			{
				return name;
			}
			private set
			{
				name = value;
			}
		}

		private string name;

		/// <summary>
		/// Gets the length of the hostname.
		/// </summary>
		public int Length
		{
			get
			{
				// This is the character count. It throws on a default instance because ydyig is
				// null.
				return this.ydyig.Length;
			}
		}

		/// <summary>
		/// The type of the name.
		/// </summary>
		public ServerNameType Type
		{
			get
			{
				return type;
			}
		}

		[ReadOnlyField]
		private ServerNameType type;

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and can be used without error.
		/// </summary>
		public bool mcunu
		{
			get
			{
				return isValid;
			}
			private set
			{
				isValid = value;
			}
		}

		private bool isValid;

		/// <summary>
		/// Converts the specified <see cref="rieji"/> structure to a <see cref="String"/> object.
		/// </summary>
		/// <param name="serverName">The <see cref="rieji"/> to convert.</param>
		/// <returns>The hostname of the server.</returns>
		public static implicit operator string(rieji serverName)
		{
			// Converting an invalid (default) instance to string throws instead of yielding null.
			if (!serverName.mcunu)
				throw new ArgumentException("serverName");

			return serverName.ydyig;
		}

		public static implicit operator rieji(string serverName)
		{
			return new rieji(serverName);
		}

		/// <summary>
		/// Initializes the structure with the given hostname.
		/// </summary>
		/// <param name="serverName">The hostname of the server to contact.</param>
		public rieji(string serverName)
			: this(serverName, ServerNameType.HostName)
		{
		}

		/// <summary>
		/// Initializes the structure with the given parameters.
		/// </summary>
		/// <param name="serverName">The hostname of the server to contact.</param>
		/// <param name="type">The type of the name.</param>
		public rieji(string serverName, ServerNameType type)
			: this()
		{
			// A null or empty name is rejected. A valid instance always has a non-empty ydyig,
			// while default(rieji) has mcunu false and ydyig null.
			if (string.IsNullOrEmpty(serverName))
				throw new ArgumentException("name");

			this.type = type;
			this.ydyig = serverName;

			this.mcunu = true;
		}

		/// <summary>
		/// Checks whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other"><see cref="rieji"/> object to compare with this instance.</param>
		/// <returns>true if the current object is equal to the other parameter, false otherwise.</returns>
		public bool Equals(rieji other)
		{
			// Equality ignores Type, so the same name with different types compares equal.
			return mcunu == other.mcunu && string.Equals(ydyig, other.ydyig);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			return obj is rieji && Equals((rieji)obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current object.</returns>
		public override int GetHashCode()
		{
			return (mcunu.GetHashCode() * 397 ^ ((ydyig != null) ? ydyig.GetHashCode() : 0));
		}

		/// <inheritdoc />
		public override string ToString()
		{
			// This returns null for a default instance, unlike the string conversion.
			return ydyig;
		}
	}
}
