namespace Rebex.Net
{
	/// <summary>
	/// Settings that accept options by name, outside their typed properties.
	/// </summary>
	internal interface IWithCustomOptions
	{
		object GetCustomOption(string key);

		void SetCustomOption(string key, object value);
	}
}
