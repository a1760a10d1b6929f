using System;



namespace Rebex.Utils

{

	/// <summary>

	/// This custom attribute is used for internal async methods.

	/// </summary>

	[AttributeUsage(AttributeTargets.Method)]

	internal class AsyncMethodAttribute : Attribute

	{

		public bool CheckIncomingData;



		public bool Restartable;



		public bool SilentRestart;



		/// <summary>

		/// Initializes a new instance of this attribute.

		/// </summary>

		public AsyncMethodAttribute()

		{

			// All three flags default to false; an attribute usage can set each one as a named
			// argument.
			CheckIncomingData = false;

			Restartable = false;

			SilentRestart = false;

		}

	}

}
