using System;

namespace draralor
{
	/// <summary>
	/// A chain of selectors tried in order: each looks at a name and returns the function that handles it, or null to pass
	/// the name on.
	/// </summary>
	internal class bkqpt<T>
	{
		private readonly Func<string, Func<string, T>>[] selectors;

		public bkqpt(Func<string, Func<string, T>>[] selectors)
		{
			if (selectors == null)
				throw new ArgumentNullException("selectors");
			this.selectors = selectors;
		}

		/// <summary>
		/// Gets the function that handles the name; for a name no selector takes, one that returns the default value.
		/// </summary>
		public Func<string, T> uhbye(string name)
		{
			foreach (var selector in selectors)
			{
				Func<string, T> handler = selector(name);
				if (handler != null)
					return handler;
			}
			return _ => default(T);
		}
	}
}
