namespace Rebex.Net
{
	/// <summary>
	/// The range of local ports a listening socket may bind to.
	/// </summary>
	public class PortRange
	{
		/// <summary>
		/// Any port the system picks.
		/// </summary>
		public static readonly PortRange Any = new PortRange();

		private PortRange()
		{
		}
	}
}
