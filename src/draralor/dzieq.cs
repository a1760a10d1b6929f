/*
 * Gives a value-type view over part of an array, or over a chain of such views that reads as one
 * sequence, without copying elements. A plain view holds one array with an offset and a count. A
 * chained view holds an array of sub-views, and its offset is counted across the whole chain.
 * Slicing and concatenation build new views over the same storage, and the chaining constructor
 * turns a chain back into a plain view whenever its visible pieces sit end to end in one array.
 * Reads and writes through the indexer reach the underlying arrays, so every view over an array
 * sees the same elements; tqjbi copies into a fresh array and is used by zrlxb, dxivr and the T[]
 * cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace draralor
{
    /// <summary>
    /// At most one of _array and _subViews is non-null. Equality and hashing depend on array
    /// identity, not element contents.
    /// </summary>
    internal struct dzieq<T> : IEquatable<dzieq<T>>, IEnumerable<T>
    {
        private const string ChainedToSegmentMessage = "Cannot cast chained (non-contiguous) ArrayView to ArraySegment. Consider using Coalesce method before casting.";
        private const string NoContiguousBufferMessage = "Contiguous buffer is not available. Consider using Coalesce method.";
        private const string NoMatchMessage = "No matching item found in the collection.";
        private const string NoPredicateMatchMessage = "No items matched the predicate";
        private const string MoreThanOneMatchMessage = "Sequence contains more than one matching element.";
        private const string NoLastItemMessage = "No last item, sequence was empty.";

        /// <summary>
        /// Has no array and no sub-views, so IsNull and hgfpu are both true and uwori returns null.
        /// </summary>
        private static readonly dzieq<T> _empty = default(dzieq<T>);
        /// <summary>
        /// Filled by Identity on first use. Because the field is static in a generic type, each
        /// closed T gets its own cached delegate.
        /// </summary>
        private static Func<T, T> _identity;

        /// <summary>
        /// A non-null value marks the view as chained. The array passed to the chaining constructor
        /// is kept, not copied, and vwwze hands the same array on to the chains it builds.
        /// </summary>
        private dzieq<T>[] _subViews;
        /// <summary>
        /// Null for chained views and for the default view.
        /// </summary>
        private T[] _array;
        /// <summary>
        /// For a plain view this is an index into _array. For a chained view it is the number of
        /// items skipped from the start of the first sub-view, counted across the chain.
        /// </summary>
        private int _offset;
        private int _count;

        public static dzieq<T> pklaw
        {
            get { return _empty; }
        }

        public dzieq(T[] array)
            : this(array, 0, array.Length)
        {
        }

        /// <summary>
        /// The view runs from offset to the end of the array.
        /// </summary>
        public dzieq(T[] array, int offset)
            : this(array, offset, array.Length - offset)
        {
        }

        /// <summary>
        /// offset may equal array.Length, which gives an empty view at the end. With an array of 5,
        /// offset 5 and count 0 passes, but offset 3 and count 3 fails because 6 &gt; 5.
        /// </summary>
        public dzieq(T[] array, int offset, int count)
        {
            this = default(dzieq<T>);
            if (array == null)
                throw new ArgumentNullException("array");
            if (offset < 0 || offset > array.Length)
                throw new ArgumentException("offset");
            if (count < 0 || offset + count > array.Length)
                throw new ArgumentException("count");

            _array = array;
            _offset = offset;
            _count = count;
            _subViews = null;
        }

        /// <summary>
        /// The pieces are read in the order given. Leaving count null makes it the combined count
        /// after the offset.
        /// </summary>
        public dzieq(params dzieq<T>[] subViews)
            : this(0, null, subViews)
        {
        }

        /// <summary>
        /// offset is counted from the start of the first sub-view across all pieces. count, when
        /// given, must fit in what remains after it.
        /// </summary>
        private dzieq(int offset, int? count, params dzieq<T>[] subViews)
        {
            this = default(dzieq<T>);
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");

            if (subViews == null || subViews.Length == 0)
            {
                this = pklaw;
                return;
            }

            // count is null when called from the public constructor, and a null never equals a
            // pgxxk, so a single sub-view passed that way does not take this path. It is still
            // collapsed by TryGetContiguous below.
            if (subViews.Length == 1 && offset == 0 && count == subViews[0].pgxxk)
            {
                this = subViews[0];
                return;
            }

            if (count == 0)
            {
                this = pklaw;
                return;
            }

            // total is the number of items left after skipping offset. Pieces of 3 and 4 with
            // offset 2 give 5. A negative total, from an offset past the combined length, fails
            // the range check below unless count is 0, which has already returned the empty view.
            int total = -offset;
            for (int i = 0; i < subViews.Length; i++)
                total += subViews[i].pgxxk;

            if (total == 0)
            {
                this = pklaw;
                return;
            }

            _count = count ?? total;
            if (_count < 0 || _count > total)
                throw new ArgumentException("count");

            // These fields must be set before TryGetContiguous runs, because it reads them through
            // FindPosition.
            _offset = offset;
            _subViews = subViews;

            T[] array;
            int? arrayOffset;
            // A chain whose pieces turn out to be adjacent in one array is replaced by a plain
            // view, so tlnye stays false wherever a single buffer would do.
            if (TryGetContiguous(out array, out arrayOffset))
                this = new dzieq<T>(array, arrayOffset.Value, _count);
        }

        /// <summary>
        /// A plain view returns its array, which is null for the default view. A chained view has
        /// no single array and throws.
        /// </summary>
        public T[] uwori
        {
            get
            {
                if (tlnye)
                    throw new InvalidOperationException(NoContiguousBufferMessage);
                return _array;
            }
        }

        public int ymzvh
        {
            get { return _offset; }
        }

        public int pgxxk
        {
            get { return _count; }
        }

        public int vjgxz
        {
            get { return _count; }
        }

        public bool tlnye
        {
            get { return _subViews != null; }
        }

        public bool eyars
        {
            get { return !tlnye; }
        }

        /// <summary>
        /// Yields the pieces actually visible through this view, trimmed by ymzvh and pgxxk. Each
        /// piece is a view of the same storage, not a copy.
        /// </summary>
        public IEnumerable<dzieq<T>> eevpt
        {
            get
            {
                // A plain view yields no pieces at all, not itself, so only chained views should
                // be walked this way. The emptiness check also keeps FindPosition(0) away from its
                // end-of-view branch.
                if (hgfpu || eyars)
                    yield break;

                int firstIndex, firstInner;
                FindPosition(0, out firstIndex, out firstInner);
                int remaining = pgxxk;

                // The loop stops once remaining reaches 0, so sub-views past the visible end are
                // never yielded.
                for (int i = firstIndex; i < _subViews.Length && remaining > 0; i++)
                {
                    dzieq<T> subView = _subViews[i];
                    // With pieces of 3 and 4, ymzvh 2 and pgxxk 4, the first piece is sub-view 0
                    // sliced at 2 for Math.Min(1, 4) = 1 item, leaving 3. Sub-view 1 holds 4 > 3,
                    // so it is cut to 3.
                    if (i == firstIndex)
                        subView = subView.vwwze(firstInner, Math.Min(subView.pgxxk - firstInner, remaining));
                    else if (subView.pgxxk > remaining)
                        subView = subView.vwwze(0, remaining);

                    yield return subView;
                    remaining -= subView.pgxxk;
                }
            }
        }

        /// <summary>
        /// A chained view is copied into a new array and wrapped as a plain view. Later writes to
        /// the result therefore no longer reach the old pieces.
        /// </summary>
        public dzieq<T> zrlxb()
        {
            if (!tlnye)
                return this;
            return (dzieq<T>)tqjbi();
        }

        public bool hgfpu
        {
            get { return pgxxk == 0; }
        }

        /// <summary>
        /// True for default(dzieq): no array and no sub-views.
        /// </summary>
        public bool IsNull
        {
            get { return _array == null && _subViews == null; }
        }

        /// <summary>
        /// Both accessors validate the index before choosing the plain or the chained route.
        /// </summary>
        public T this[int index]
        {
            get { return GetItem(index); }
            set { SetItem(index, value); }
        }

        /// <summary>
        /// Puts other in front of this. When either side is empty, the other is returned unchanged
        /// and no chain is built.
        /// </summary>
        public dzieq<T> pblcs(dzieq<T> other)
        {
            if (other.hgfpu)
                return this;
            if (hgfpu)
                return other;
            return new dzieq<T>(other, this);
        }

        /// <summary>
        /// Puts this first and other after it, with the same empty shortcuts as pblcs.
        /// </summary>
        public dzieq<T> nfwub(dzieq<T> other)
        {
            if (other.hgfpu)
                return this;
            if (hgfpu)
                return other;
            return new dzieq<T>(this, other);
        }

        /// <summary>
        /// With pgxxk 5, dxmwr(2) gives the last 3 items and dxmwr(5) gives an empty view.
        /// </summary>
        public dzieq<T> dxmwr(int offset)
        {
            if (offset < 0 || offset > pgxxk)
                throw new ArgumentException("offset");
            return vwwze(offset, pgxxk - offset);
        }

        /// <summary>
        /// offset and count are relative to this view, and both may reach pgxxk to give an empty
        /// slice.
        /// </summary>
        public dzieq<T> vwwze(int offset, int count)
        {
            if (offset < 0 || offset > pgxxk)
                throw new ArgumentException("offset");
            if (count < 0 || offset + count > pgxxk)
                throw new ArgumentException("count");

            // A full-range request returns this unchanged. This also covers the default view,
            // where only (0, 0) passes the checks and uwori would be null.
            if (offset == 0 && count == _count)
                return this;

            // A plain view slices by adding its own ymzvh, so the new view indexes the same array
            // directly.
            if (!tlnye)
                return new dzieq<T>(uwori, offset + ymzvh, count);

            // Only count 0 is valid here, so a request that starts at the very end yields the
            // empty view.
            if (offset == _count)
                return pklaw;

            // If the requested range fits inside the sub-view holding its first item, that
            // sub-view is sliced directly. Otherwise a new chain is built over the same sub-view
            // array. With pieces of 3 and 4 and ymzvh 0, vwwze(1, 2) stays in piece 0, while
            // vwwze(2, 3) needs 3 items where piece 0 has only 1 left, so it becomes a chain with
            // offset 2 and count 3.
            int subViewIndex, innerIndex;
            FindPosition(offset, out subViewIndex, out innerIndex);
            dzieq<T> subView = _subViews[subViewIndex];
            if (subView.pgxxk - innerIndex < count)
                return new dzieq<T>(offset + ymzvh, count, _subViews);
            return subView.vwwze(innerIndex, count);
        }

        public static implicit operator dzieq<T>(ArraySegment<T> arraySegment)
        {
            // A default ArraySegment has a null Array, which this constructor rejects.
            return new dzieq<T>(arraySegment.Array, arraySegment.Offset, arraySegment.Count);
        }

        public static implicit operator ArraySegment<T>(dzieq<T> arrayView)
        {
            if (arrayView.tlnye)
                throw new InvalidOperationException(ChainedToSegmentMessage);
            // The default view has no array, so an empty one is passed; it matches the view's
            // offset 0 and count 0.
            T[] array = arrayView.uwori ?? new T[0];
            return new ArraySegment<T>(array, arrayView.ymzvh, arrayView.pgxxk);
        }

        public static implicit operator dzieq<T>(T[] sourceArray)
        {
            if (sourceArray == null)
                throw new ArgumentNullException("sourceArray");
            return new dzieq<T>(sourceArray);
        }

        public static explicit operator T[](dzieq<T> arrayView)
        {
            // This always returns a new array, even when dxivr could hand back the backing array.
            return arrayView.tqjbi();
        }

        public T[] tqjbi()
        {
            if (hgfpu)
                return new T[0];

            // For a chain, each piece is copied to the front of target, and target is then
            // advanced past it. With pieces of 1 and 3 items, the first fills index 0 and the
            // second fills indexes 1 to 3.
            var result = new T[pgxxk];
            if (tlnye)
            {
                dzieq<T> target = new dzieq<T>(result);
                foreach (dzieq<T> subView in eevpt)
                {
                    subView.nfxdp(target);
                    target = target.dxmwr(subView.pgxxk);
                }
            }
            else
            {
                Array.Copy(_array, _offset, result, 0, _count);
            }
            return result;
        }

        /// <summary>
        /// When the view covers its whole array, which count == Length forces, the backing array
        /// itself is returned. Writes to it then change the view. Any other view gets a copy.
        /// </summary>
        public T[] dxivr()
        {
            if (hgfpu)
                return new T[0];
            if (tlnye || pgxxk != uwori.Length)
                return tqjbi();
            return uwori;
        }

        /// <summary>
        /// other must hold at least pgxxk items. Only the first pgxxk positions of other are
        /// written.
        /// </summary>
        public void nfxdp(dzieq<T> other)
        {
            if (other.pgxxk < pgxxk)
                throw new ArgumentException("other");
            if (hgfpu)
                return;

            // When both views are plain, a single Array.Copy writes into other's array at other's
            // offset. Otherwise the copy goes item by item through both indexers, and each chained
            // access walks the sub-views.
            if (!tlnye && !other.tlnye)
            {
                Array.Copy(_array, _offset, other._array, other.ymzvh, _count);
                return;
            }

            for (int i = 0; i < pgxxk; i++)
                other[i] = this[i];
        }

        /// <summary>
        /// Compares array identity rather than element contents. Views over two arrays with equal
        /// contents are unequal, and so are two chains built separately from the same pieces,
        /// because their sub-view arrays are different objects.
        /// </summary>
        public bool Equals(dzieq<T> other)
        {
            return Equals(_array, other._array)
                && Equals(_subViews, other._subViews)
                && _offset == other._offset
                && _count == other._count;
        }

        public bim dmxzf()
        {
            return new bim(this);
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new bim(this);
        }

        public override int GetHashCode()
        {
            // Mixes the same four fields that Equals compares, using the arrays' reference-based
            // hash codes, so views that are equal hash alike.
            int hashCode = _subViews != null ? _subViews.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ (_array != null ? _array.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ _offset;
            hashCode = (hashCode * 397) ^ _count;
            return hashCode;
        }

        public override string ToString()
        {
            // The chained form shows no array length because there is no single buffer. Taking
            // this branch first also keeps uwori, which would throw, from being read.
            if (tlnye)
            {
                return licmh.cubxy(
                    "ArrayView({0}[], {1}, {2}, 'Chained')",
                    new object[] { typeof(T).Name, ymzvh, pgxxk });
            }

            return licmh.cubxy(
                "ArrayView({0}[{1}], {2}, {3}, 'Contiguous')",
                new object[] { typeof(T).Name, uwori != null ? uwori.Length : 0, ymzvh, pgxxk });
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // Only a boxed dzieq<T> of the same T can be equal; every other object gives false.
            return obj is dzieq<T> && Equals((dzieq<T>)obj);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dmxzf();
        }

        public static bool operator ==(dzieq<T> left, dzieq<T> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(dzieq<T> left, dzieq<T> right)
        {
            return !left.Equals(right);
        }

        public bool Any()
        {
            return !hgfpu;
        }

        /// <summary>
        /// Stops at the first item for which the predicate returns true.
        /// </summary>
        public bool yrjuo(Func<T, bool> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (hgfpu)
                return false;

            using (bim enumerator = dmxzf())
            {
                while (enumerator.MoveNext())
                {
                    if (predicate(enumerator.Current))
                        return true;
                }
            }
            return false;
        }

        public T FirstOrDefault()
        {
            if (hgfpu)
                return default(T);
            return this[0];
        }

        public T First()
        {
            // An empty view throws with NoMatchMessage.
            if (hgfpu)
                throw new InvalidOperationException(NoMatchMessage);
            return this[0];
        }

        public T czmcr(Func<T, bool> predicate)
        {
            return Find(predicate, true);
        }

        public T chxzr(Func<T, bool> predicate)
        {
            return Find(predicate, false);
        }

        /// <summary>
        /// Takes no predicate. It returns the only item, and throws when the view is empty or holds
        /// more than one item.
        /// </summary>
        public T zidpf()
        {
            if (hgfpu)
                throw new InvalidOperationException(NoPredicateMatchMessage);
            if (pgxxk > 1)
                throw new InvalidOperationException(MoreThanOneMatchMessage);
            return this[0];
        }

        public T Single(Func<T, bool> predicate)
        {
            return FindSingle(predicate, true);
        }

        public T SingleOrDefault()
        {
            // An empty view gives default(T), but two or more items still throw.
            if (hgfpu)
                return default(T);
            if (pgxxk > 1)
                throw new InvalidOperationException(MoreThanOneMatchMessage);
            return this[0];
        }

        public T SingleOrDefault(Func<T, bool> predicate)
        {
            return FindSingle(predicate, false);
        }

        public T Last()
        {
            if (hgfpu)
                throw new InvalidOperationException(NoLastItemMessage);
            return this[pgxxk - 1];
        }

        public T LastOrDefault()
        {
            if (hgfpu)
                return default(T);
            return this[pgxxk - 1];
        }

        public T Last(Func<T, bool> predicate)
        {
            return FindLast(predicate, true);
        }

        public T LastOrDefault(Func<T, bool> predicate)
        {
            return FindLast(predicate, false);
        }

        public bool ymgpc(T item)
        {
            return ymgpc(item, EqualityComparer<T>.Default);
        }

        /// <summary>
        /// A null comparer falls back to EqualityComparer&lt;T&gt;.Default.
        /// </summary>
        public bool ymgpc(T item, EqualityComparer<T> comparer)
        {
            if (hgfpu)
                return false;

            comparer = comparer ?? EqualityComparer<T>.Default;

            using (bim enumerator = dmxzf())
            {
                while (enumerator.MoveNext())
                {
                    if (comparer.Equals(enumerator.Current, item))
                        return true;
                }
            }
            return false;
        }

        public bool All(Func<T, bool> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            // An empty view returns true without calling the predicate.
            if (hgfpu)
                return true;

            using (bim enumerator = dmxzf())
            {
                while (enumerator.MoveNext())
                {
                    if (!predicate(enumerator.Current))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Folds from the first item to the last. With seed 0 and (a, x) =&gt; a + x over [1, 2,
        /// 3], result goes 1, 3, 6.
        /// </summary>
        public TReturn dalss<TReturn>(TReturn seed, Func<TReturn, T, TReturn> aggregator)
        {
            if (aggregator == null)
                throw new ArgumentNullException("aggregator");
            if (hgfpu)
                return seed;

            TReturn result = seed;
            using (bim enumerator = dmxzf())
            {
                while (enumerator.MoveNext())
                    result = aggregator(result, enumerator.Current);
            }
            return result;
        }

        public TReturn dalss<TAccumulate, TReturn>(TAccumulate seed, Func<TAccumulate, T, TAccumulate> aggregator, Func<TAccumulate, TReturn> resultSelector)
        {
            // Only resultSelector is checked here; aggregator is checked by the inner call. The
            // selector runs once, on the final accumulator.
            if (resultSelector == null)
                throw new ArgumentNullException("resultSelector");
            return resultSelector(dalss<TAccumulate>(seed, aggregator));
        }

        private T FindLast(Func<T, bool> predicate, bool throwIfNotFound)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (hgfpu)
                return NotFound(throwIfNotFound);

            // Walks backward by index. On a chained view, each index runs FindPosition from the
            // first piece again.
            for (int i = pgxxk - 1; i >= 0; i--)
            {
                T item = this[i];
                if (predicate(item))
                    return item;
            }
            return NotFound(throwIfNotFound);
        }

        public Dictionary<TKey, T> ToDictionary<TKey>(Func<T, TKey> keySelector)
        {
            // The values are the items themselves, produced by the cached identity delegate.
            return ToDictionary<TKey, T>(keySelector, Identity(), EqualityComparer<TKey>.Default);
        }

        public Dictionary<TKey, TElement> ToDictionary<TKey, TElement>(Func<T, TKey> keySelector, Func<T, TElement> elementSelector)
        {
            return ToDictionary<TKey, TElement>(keySelector, elementSelector, EqualityComparer<TKey>.Default);
        }

        public Dictionary<TKey, T> ToDictionary<TKey>(Func<T, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            return ToDictionary<TKey, T>(keySelector, Identity(), comparer);
        }

        public Dictionary<TKey, TElement> ToDictionary<TKey, TElement>(Func<T, TKey> keySelector, Func<T, TElement> elementSelector, IEqualityComparer<TKey> comparer)
        {
            if (keySelector == null)
                throw new ArgumentNullException("keySelector");
            if (elementSelector == null)
                throw new ArgumentNullException("elementSelector");

            comparer = comparer ?? EqualityComparer<TKey>.Default;

            // The dictionary is pre-sized to pgxxk. Dictionary.Add throws ArgumentException on a
            // repeated key, so duplicate keys are not merged.
            Dictionary<TKey, TElement> result = hgfpu
                ? new Dictionary<TKey, TElement>(comparer)
                : new Dictionary<TKey, TElement>(pgxxk, comparer);

            if (hgfpu)
                return result;

            using (bim enumerator = dmxzf())
            {
                while (enumerator.MoveNext())
                {
                    T item = enumerator.Current;
                    result.Add(keySelector(item), elementSelector(item));
                }
            }
            return result;
        }

        /// <summary>
        /// Always allocates a one-item array and leaves this unchanged. If this is empty, total is
        /// 1, FindPosition passes over the empty first piece, and TryGetContiguous accepts the new
        /// array, so the result is a plain view.
        /// </summary>
        public dzieq<T> Append(T item)
        {
            return new dzieq<T>(this, new dzieq<T>(new[] { item }));
        }

        /// <summary>
        /// The mirror of Append, with the one-item array placed first.
        /// </summary>
        public dzieq<T> Prepend(T item)
        {
            return new dzieq<T>(new dzieq<T>(new[] { item }), this);
        }

        public dzieq<T> ahqvu(dzieq<T> other)
        {
            return nfwub(other);
        }

        /// <summary>
        /// Runs the action on every item in order, from first to last.
        /// </summary>
        public void ftian(Action<T> action)
        {
            if (hgfpu)
                return;

            using (bim enumerator = dmxzf())
            {
                while (enumerator.MoveNext())
                    action(enumerator.Current);
            }
        }

        public int ohwba(Func<T, int> selector)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            int sum = 0;
            for (int i = 0; i < _count; i++)
                sum = checked(sum + selector(this[i]));
            return sum;
        }

        public long Sum(Func<T, long> selector)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            long sum = 0L;
            // Same as the int sum, but the overflow limit is long's.
            for (int i = 0; i < _count; i++)
                sum = checked(sum + selector(this[i]));
            return sum;
        }

        /// <summary>
        /// Returns the first item in order that the predicate accepts.
        /// </summary>
        private T Find(Func<T, bool> predicate, bool throwIfNotFound)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (hgfpu)
                return NotFound(throwIfNotFound);

            using (bim enumerator = dmxzf())
            {
                while (enumerator.MoveNext())
                {
                    T item = enumerator.Current;
                    if (predicate(item))
                        return item;
                }
            }
            return NotFound(throwIfNotFound);
        }

        /// <summary>
        /// Keeps scanning after a match so that a second match throws. An empty view fails through
        /// NotFound with NoMatchMessage, while a non-empty view without a match throws
        /// NoPredicateMatchMessage below.
        /// </summary>
        private T FindSingle(Func<T, bool> predicate, bool throwIfNotFound)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (hgfpu)
                return NotFound(throwIfNotFound);

            T result = default(T);
            bool found = false;
            using (bim enumerator = dmxzf())
            {
                while (enumerator.MoveNext())
                {
                    T item = enumerator.Current;
                    if (predicate(item))
                    {
                        if (found)
                            throw new InvalidOperationException(MoreThanOneMatchMessage);
                        found = true;
                        result = item;
                    }
                }
            }

            if (!found && throwIfNotFound)
                throw new InvalidOperationException(NoPredicateMatchMessage);
            return result;
        }

        /// <summary>
        /// Shared by the search helpers: either throws NoMatchMessage or returns default(T).
        /// </summary>
        private T NotFound(bool throwIfNotFound)
        {
            if (throwIfNotFound)
                throw new InvalidOperationException(NoMatchMessage);
            return default(T);
        }

        private static Func<T, T> Identity()
        {
            return _identity ?? (_identity = item => item);
        }

        /// <summary>
        /// Used by both indexer paths. Valid indexes are 0 to pgxxk - 1.
        /// </summary>
        private void ValidateIndex(int index)
        {
            if (index < 0 || index >= pgxxk)
                throw new ArgumentException("offset");
        }

        /// <summary>
        /// Maps an index of this view to a sub-view and a position inside it. ymzvh is counted
        /// across the whole chain, so position = ymzvh + index. With sub-views of 3 and 4 items,
        /// ymzvh 2 and index 2: position 4 passes the first end (3) and stops at end 7, giving
        /// sub-view 1 and inner index 4 - 3 = 1.
        /// </summary>
        private void FindPosition(int index, out int subViewIndex, out int innerIndex)
        {
            int position = ymzvh + index;
            // index == pgxxk has no item of its own; it maps to the last item of the last sub-view
            // so callers such as Slice can ask for the end position without walking past the
            // array.
            if (index == pgxxk)
            {
                subViewIndex = _subViews.Length - 1;
                innerIndex = _subViews[subViewIndex].pgxxk - 1;
                return;
            }

            int end = 0;
            subViewIndex = -1;
            dzieq<T> subView;
            // Empty sub-views add nothing to end, so the loop passes over them. Callers keep
            // position below the combined count, so the loop stops before it runs past _subViews.
            do
            {
                subViewIndex++;
                subView = _subViews[subViewIndex];
                end += subView.pgxxk;
            } while (position >= end);

            // The start of the sub-view found is end minus its own count.
            innerIndex = position - (end - subView.pgxxk);
        }

        /// <summary>
        /// A chained view reads through the indexer of the sub-view found, which may itself be
        /// chained and search again.
        /// </summary>
        private T GetItem(int index)
        {
            ValidateIndex(index);
            if (eyars)
                return _array[ymzvh + index];

            int subViewIndex, innerIndex;
            FindPosition(index, out subViewIndex, out innerIndex);
            return _subViews[subViewIndex][innerIndex];
        }

        /// <summary>
        /// The value goes into the shared array, so every view over that array sees it.
        /// </summary>
        private void SetItem(int index, T value)
        {
            ValidateIndex(index);
            if (eyars)
            {
                _array[ymzvh + index] = value;
                return;
            }

            int subViewIndex, innerIndex;
            FindPosition(index, out subViewIndex, out innerIndex);
            _subViews[subViewIndex][innerIndex] = value;
        }

        /// <summary>
        /// A plain view reports its own array and offset. A chain succeeds only when every
        /// non-empty visible piece is itself contiguous, is the same array object as the first one,
        /// and starts where the previous piece ended.
        /// </summary>
        private bool TryGetContiguous(out T[] array, out int? offset)
        {
            if (eyars)
            {
                array = uwori;
                offset = ymzvh;
                return true;
            }

            array = null;
            offset = null;

            int firstIndex, firstInner;
            FindPosition(0, out firstIndex, out firstInner);
            int lastIndex, lastInner;
            // The last visible item has index _count - 1. This needs _count > 0, which the
            // chaining constructor guarantees before it calls here.
            FindPosition(_count - 1, out lastIndex, out lastInner);

            // The offset returned is where the first non-empty piece starts in the shared array.
            int? expectedOffset = null;
            T[] current = null;

            for (int i = firstIndex; i <= lastIndex; i++)
            {
                dzieq<T> subView = _subViews[i];
                // The first and last pieces are trimmed to the visible range, so parts of
                // sub-views hidden by ymzvh or pgxxk do not block the merge.
                if (i == firstIndex)
                    subView = subView.dxmwr(firstInner);
                if (i == lastIndex)
                    subView = firstIndex == lastIndex
                        ? subView.vwwze(0, lastInner - firstInner + 1)
                        : subView.vwwze(0, lastInner + 1);

                // Empty pieces are skipped, so they neither break adjacency nor set the offset.
                if (subView.hgfpu)
                    continue;

                T[] subArray;
                int? subOffset;
                bool accepted = false;
                if (subView.TryGetContiguous(out subArray, out subOffset))
                {
                    // With an array a of 10, pieces (a, 2, 3) and (a, 5, 4) pass: the first sets
                    // offset 2 and expects 5, and the second starts at 5. A second piece of (a, 6,
                    // 4), or one over another array, fails.
                    if (current == null || ReferenceEquals(current, subArray))
                    {
                        if (current == null || subOffset == expectedOffset)
                            accepted = true;
                    }
                }

                if (!accepted)
                {
                    array = null;
                    offset = null;
                    return false;
                }

                if (current == null)
                    offset = subOffset;
                current = subArray;
                array = subArray;
                expectedOffset = subOffset + subView.pgxxk;
            }

            return true;
        }

        /// <summary>
        /// A struct enumerator that holds a copy of the view taken at creation. The count therefore
        /// stays fixed, but writes to the shared arrays are seen.
        /// </summary>
        public struct bim : IEnumerator<T>
        {
            private dzieq<T> _view;
            private int _index;

            public bim(dzieq<T> arrayView)
            {
                this = default(bim);
                _view = arrayView;
                // Starts one position before the first item, so the first MoveNext lands on index
                // 0.
                _index = -1;
            }

            public void Dispose()
            {
                // Moves the position back before the first item, so a later MoveNext starts over.
                _index = -1;
            }

            public bool MoveNext()
            {
                // The index keeps growing after the end, so every later call also returns false.
                return ++_index < _view.pgxxk;
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }

            public T Current
            {
                // Reads through the view's indexer. Reading before the first MoveNext or after the
                // end fails ValidateIndex with ArgumentException.
                get { return _view[_index]; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }
        }
    }
}
