using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor {
	internal static class AlgorithmActivationExtensions {
		public static AlgorithmActivation<TFactoryObject>
			ToAlgorithmActivation<TFactoryObject>(
				this IEnumerable<Func<string, Func<string, TFactoryObject>>> factories) {
			return new AlgorithmActivation<TFactoryObject>(factories);
		}
	}

	internal class AlgorithmActivation<T0>
	{
		#region Fields
		readonly IEnumerable<Func<String, Func<String, T0>>> Plugwood;
		readonly Func<string, Func<string, T0>> TheArtifice;
		#endregion

		#region Constructors
		public AlgorithmActivation(
			IEnumerable<Func<string,Func<string,T0>>> factories
		) {
			if (factories == null)
				throw new ArgumentNullException("factories");
			
			// Copied once, so providers are enumerated a single time and later changes to the
			// source have no effect.
			Plugwood = factories
				.ToArray();
			TheArtifice =
				this.ResolveFactory;
			TheArtifice =
				qsgsb.dfnof<Func<string,T0>, string>(TheArtifice);
		}
		#endregion

		#region Methods
		public Func<string,T0> GetFactory(string algorithm) {
			return TheArtifice(algorithm);
		}
		#endregion

		#region Helper Methods
		Func<string,T0> ResolveFactory(string algorithm) {
			// Providers are asked in order, stopping at the first non-null factory. If none match,
			// a factory returning default(T0) is used, so this never returns null.
			var ret = Plugwood
				.Select(p=>p(algorithm))
				.FirstOrDefault(p=>p != null);

			if (ret == null)
				ret = name=>default(T0);
			
			return ret;
		}
		#endregion
	}
}
