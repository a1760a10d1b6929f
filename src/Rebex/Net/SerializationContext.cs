using System;
using System.Collections.Generic;

namespace Rebex.Net
{
	/// <summary>
	/// Named values a <see cref="Proxy"/> subclass saves with the object when it is serialized.
	/// </summary>
	[Serializable]
	internal class SerializationContext
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetValue(string key, object value)
		{
			values[key] = value;
		}

		public T GetValue<T>(string key)
		{
			object value;
			return values.TryGetValue(key, out value) ? (T)value : default(T);
		}
	}
}
