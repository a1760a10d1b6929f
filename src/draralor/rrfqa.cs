namespace draralor
{
	static class rrfqa
	{
		/// <summary>
		/// Gets a value indicating whether and how to cast the specified socket to <see cref="System.Net.Sockets.Socket"/>.
		/// </summary>
		public static rrfqa.Result ebkhd(this Rebex.Net.ISocket socket)
		{
			if (socket == null)
			{
				throw new System.ArgumentNullException("socket");
			}

			// A socket is returned only for ryiwk; otherwise nyidf is false.
			var x = socket as ryiwk;
			if (x != null)
			{
				return new Result(true, x.ldtlf);
			}

			// caller must assume that the direct access to the socket is not available
			return new Result(false, jjgzg.pbivd<System.Net.Sockets.Socket>());
		}
		/// <summary>
		/// Result of a try-cast to <see cref="System.Net.Sockets.Socket"/>.
		/// </summary>
		internal struct Result
		{
	        [Rebex.Utils.ReadOnlyField]
			private bool isKnown;

	        [Rebex.Utils.ReadOnlyField]
			private readonly deqwe<System.Net.Sockets.Socket> socket;

			/// <summary>
			/// Initializes a new instance of the <see cref="Result"/> struct.
			/// </summary>
			/// <param name="isKnownSocketOwnerImplementor">Value indicating that the object is a known socket owner implementation.</param>
			/// <param name="socket">Socket obtained from the known implementation. Undefined if <paramref name="isKnownSocketOwnerImplementor"/> is <c>false</c>.</param>
			public Result(bool isKnownSocketOwnerImplementor, deqwe<System.Net.Sockets.Socket> socket)
			{
				isKnown = isKnownSocketOwnerImplementor;
				this.socket = socket;
			}
			/// <summary>
			/// Gets a value indicating whether the socket was obtained from a known implementation.
			/// </summary>
			public bool nyidf
			{
				get
				{
					return this.isKnown;
				}
			}

			/// <summary>
			/// Gets the actual value of the parameter.
			/// </summary>
			public deqwe<System.Net.Sockets.Socket> tries
			{
				get
				{
					return this.socket;
				}
			}
		}
	}
}
