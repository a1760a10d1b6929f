namespace draralor
{
	using System.Threading.Tasks;

	/// <summary>
	/// A message handed to the TLS data flow channel (pshef), which it dispatches by its kind.
	/// </summary>
	internal interface ygpyk
	{
		Task njeuh(pshef visitor);
	}
}
