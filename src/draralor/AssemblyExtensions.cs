using System.Collections.Generic;



using System.Reflection;



namespace draralor

{
	/// <summary>

	/// Extensions for System.Reflection assemblies.

	/// </summary>

	static class AssemblyExtensions

	{

		/// <summary>
		/// The cache is keyed by the exact name string passed in. Every caller shares it, and
		/// access is guarded by locking on the dictionary itself.
		/// </summary>
		static Dictionary<string, Assembly> loadedAssemblies =

			new Dictionary<string, Assembly>();



		/// <summary>

		/// Loads the given assembly name to the current application domain.

		/// Returns an already loaded instance or loads the assembly.

		/// </summary>

		static public Assembly LoadAssembly(string assemblyName)

		{

			lock (loadedAssemblies)

			{

				Assembly assembly;

				if (loadedAssemblies.TryGetValue(assemblyName, out assembly))

					return assembly;

				

				// If Load throws, nothing is cached, so the next call for that name tries the load
				// again.
				assembly = Assembly.Load(assemblyName);

				loadedAssemblies.Add(assemblyName, assembly);



				return assembly;

			}

		}

	}

}
