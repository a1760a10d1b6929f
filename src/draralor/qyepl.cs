using System;


using System.Collections.Generic;

using System.Linq;




namespace draralor

{
	/// <summary>

	/// Extensions for array views.

	/// </summary>

	static internal class qyepl

	{

		#region Concat



		/// <summary>

		/// Concatenates array with <paramref name="arrayViews"/> so new array

		/// containig items from all arrays is returned.

		/// </summary>

		static public dzieq<T> Concat<T>(this dzieq<T> array, params dzieq<T>[] arrayViews)

		{

			// A null passed explicitly as the params array is rejected here instead of being
			// treated as no views.
			if (arrayViews == null)

				throw new ArgumentNullException("arrayViews");



			// The current view is combined with the others through ssrqg.bvazg, and the joined
			// sequence goes through ConcatAll.
			return ConcatAll(ssrqg.bvazg<dzieq<T>>(arrayViews, array));

		}



		/// <summary>

		/// Concatenates the current array with <paramref name="array"/>, so new array

		/// containing items from both arrays is returned.

		/// </summary>

		static public dzieq<T> eknah<T>(this dzieq<T> arrayView, dzieq<T> array)

		{

			// When hgfpu holds on both views, pklaw is returned and no new view is allocated.
			if (arrayView.hgfpu && array.hgfpu)

				return dzieq<T>.pklaw;



			// If only one side has hgfpu set, the other view is returned as it is, not wrapped in
			// a new view.
			if (arrayView.hgfpu)

				return array;

				

			if (array.hgfpu)

				return arrayView;

			

			return new dzieq<T>(new dzieq<T>[] { arrayView, array });

		}

		

		/// <summary>

		/// Concatenates all array views in <paramref name="arrayViews"/>

		/// and returns one array view instance.

		/// </summary>

		static public dzieq<T> ConcatAll<T>(this IEnumerable<dzieq<T>> arrayViews)

		{

			if (arrayViews == null)

				throw new ArgumentNullException("arrayViews");



			// ToArray enumerates the sequence once, so later changes to a lazy source do not
			// affect the result.
			return new dzieq<T>(arrayViews.ToArray());

		}



		/// <summary>

		/// Concatenates array with <paramref name="arrayViews"/> so new array

		/// containig items from all arrays is returned.

		/// </summary>

		static public dzieq<T> Concat<T>(this dzieq<T> array, IEnumerable<dzieq<T>> arrayViews)

		{

			if (arrayViews == null)

				throw new ArgumentNullException("arrayViews");



			return ConcatAll(ssrqg.bvazg<dzieq<T>>(arrayViews, array));

		}



		#endregion Concat



		#region Clear



		/// <summary>

		/// Clears array. All values in the array will be initialized to zero.

		/// </summary>

		/// <summary>The first item (jrpqs: the first server name); the view must not be empty.</summary>
		static public T yzigo<T>(this dzieq<T> array) { return array[0]; }

		/// <summary>Whether the view holds any item (jrpqs: a key share was sent).</summary>
		static public bool lkglb<T>(this dzieq<T> array) { return array.pgxxk != 0; }

		static public dzieq<byte> njwqo(this dzieq<byte> array)

		{

			// Writes go through the indexer, and the same view is returned so calls can be
			// chained.
			for (int i = 0; i < array.pgxxk; i++)

				array[i] = 0;



			return array;

		}



		/// <summary>

		/// Combines the array with <paramref name="numberOfItems"/> items

		/// initialized to default(<typeparamref name="T"/>).

		/// </summary>

		/// <typeparam name="T">Type of array elements.</typeparam>

		static public dzieq<T> AppendDefaults<T>(this dzieq<T> array, int numberOfItems)

		{

			// A negative count throws; zero returns the view unchanged without allocating.
			if (numberOfItems < 0)

				throw new ArgumentOutOfRangeException("numberOfItems");



			// A new T[n] holds default(T) in every slot, which supplies the appended items.
			return numberOfItems == 0 ? array : array.nfwub(new T[numberOfItems]);

		}



		/// <summary>

		/// Combines the array with <paramref name="numberOfItems"/> items

		/// initialized to default(<typeparamref name="T"/>).

		/// </summary>

		/// <typeparam name="T">Type of array elements.</typeparam>

		static public dzieq<T> PrependDefaults<T>(this dzieq<T> array, int numberOfItems)

		{

			if (numberOfItems < 0)

				throw new ArgumentOutOfRangeException("numberOfItems");



			return numberOfItems == 0 ? array : array.pblcs(new T[numberOfItems]);

		}



		#endregion Clear



		#region Sum



		/// <summary>

		/// Computes the sum of a sequence of int values.

		/// </summary>

		static public int Sum(this dzieq<int> array)

		{

			// When hgfpu is set, the result is 0 without walking the view.
			if (array.hgfpu)

				return 0;

			

			int result = 0;

			int end = array.pgxxk;

			// checked makes overflow throw OverflowException instead of wrapping; for example,
			// int.MaxValue plus 1 throws.
			for (int i = 0; i < end; i++)

				result = checked(result + array[i]);

			

			return result;

		}



		/// <summary>

		/// Computes the sum of a sequence of long values.

		/// </summary>

		static public long Sum(this dzieq<long> array)

		{

			if (array.hgfpu)

				return 0L;

			

			long result = 0L;

			int end = array.pgxxk;

			for (int i = 0; i < end; i++)

				result = checked(result + array[i]);

			

			return result;

		}



		#endregion Sum

	}

}
