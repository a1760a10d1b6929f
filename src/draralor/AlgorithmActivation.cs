/*
 * Combines an ordered list of resolvers into one lookup, where each resolver maps an algorithm
 * name to a factory or to null. uhbye sends every query through TheArtifice, which is
 * ResolveFactory wrapped by qsgsb.dfnof.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor {
	internal static class oqxcu {
		public static bkqpt<TFactoryObject>
			daieb<TFactoryObject>(
				this IEnumerable<Func<string, Func<string, TFactoryObject>>> factories) {
			return new bkqpt<TFactoryObject>(factories);
		}
	}

	internal class bkqpt<T0>
	{
		#region Fields
		readonly IEnumerable<Func<String, Func<String, T0>>> Plugwood;
		readonly Func<string, Func<string, T0>> TheArtifice;
		#endregion

		#region Constructors
		public bkqpt(
			IEnumerable<Func<string,Func<string,T0>>> factories
		) {
			if (factories == null)
				throw new ArgumentNullException("factories");
			
			// ToArray takes a copy, so the caller's sequence is enumerated only here.
			Plugwood = factories
				.ToArray();
			TheArtifice =
				this.ResolveFactory;
			TheArtifice =
				qsgsb.dfnof<Func<string,T0>, string>(TheArtifice);
		}
		#endregion

		#region Methods
		public Func<string,T0> uhbye(string algorithm) {
			return TheArtifice(algorithm);
		}
		#endregion

		#region Helper Methods
		Func<string,T0> ResolveFactory(string algorithm) {
			// Resolvers are asked in order and FirstOrDefault stops at the first non-null factory,
			// so for a name that several resolvers handle, the earliest one wins.
			var ret = Plugwood
				.Select(p=>p(algorithm))
				.FirstOrDefault(p=>p != null);

			// If no resolver handles the name, the caller gets a factory that returns default(T0)
			// instead of null.
			if (ret == null)
				ret = name=>default(T0);
			
			return ret;
		}
		#endregion
	}
}
