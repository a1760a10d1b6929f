namespace draralor
{
	/// <summary>
	/// Thrown by the activation check (mteui.lfgif).
	/// </summary>
	internal class gwxiq : Rebex.Net.ActivationException
	{
		public gwxiq(string message) : base(message)
		{
		}
	}
}
