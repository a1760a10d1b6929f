/*
 * Implements the same completion interface as DirectCompletionStrategy, but forwards each call to
 * a static member of ksckn with the task source first and the value second. Result, fault and
 * cancel requests map one-to-one, and each bool comes straight back from ksckn.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// Completes tasks through the shared completion helpers.
	/// </summary>
	/// <typeparam name="T0">The type for the result.</typeparam>
	internal class HelperCompletionStrategy<T0> : edvfw<T0>
	{
        /// <summary>
        /// A single instance is created on first use of the type. CompletionStrategySelector
        /// returns it when direct completion is off.
        /// </summary>
        private static edvfw<T0> instance = new HelperCompletionStrategy<T0>();

        public static edvfw<T0> Instance
		{
			get { return instance; }
		}


		public bool xuhrs( T0 value, TaskCompletionSource<T0> task )
		{
			return ksckn.fivfi( task, value );
		}

		public void gqqun( T0 value, TaskCompletionSource<T0> task )
		{
			ksckn.bieik( task, value );
		}

		public bool ximau( IEnumerable<Exception> exceptions, TaskCompletionSource<T0> task )
		{
			return ksckn.ehvnl( task, exceptions );
		}

		public bool dxhuz( Exception exception, TaskCompletionSource<T0> task )
		{
			return ksckn.akbvk( task, exception );
		}

		public void nsoxz( IEnumerable<Exception> exceptions, TaskCompletionSource<T0> task )
		{
			ksckn.hguhz( task, exceptions );
		}

		public void lofqg( Exception exception, TaskCompletionSource<T0> task )
		{
			ksckn.ullgc( task, exception );
		}

		public void awdnu( TaskCompletionSource<T0> task )
		{
			ksckn.wkfjf( task );
		}

		public bool irzip( TaskCompletionSource<T0> task )
		{
			return ksckn.bohnh( task );
		}
	}
}
