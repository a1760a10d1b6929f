using System;
using System.Collections;
using System.Collections.Generic;

namespace miraBex.Packages
{
    internal struct ArrayView<T> : IEquatable<ArrayView<T>>, IEnumerable<T>, IArrayView<T>
    {
        private const string ChainedToSegmentMessage = "Cannot cast chained (non-contiguous) ArrayView to ArraySegment. Consider using Coalesce method before casting.";
        private const string NoContiguousBufferMessage = "Contiguous buffer is not available. Consider using Coalesce method.";
        private const string NoMatchMessage = "No matching item found in the collection.";
        private const string NoPredicateMatchMessage = "No items matched the predicate";
        private const string MoreThanOneMatchMessage = "Sequence contains more than one matching element.";
        private const string NoLastItemMessage = "No last item, sequence was empty.";

        /// <summary>
        /// default(ArrayView&lt;T&gt;) has no array, no sub-views and a count of 0; every empty
        /// result is this value.
        /// </summary>
        private static readonly ArrayView<T> _empty = default(ArrayView<T>);
        private static Func<T, T> _identity;

        private ArrayView<T>[] _subViews;
        private T[] _array;
        private int _offset;
        private int _count;

        public static ArrayView<T> Empty
        {
            get { return _empty; }
        }

        public ArrayView(T[] array)
            : this(array, 0, array.Length)
        {
        }

        public ArrayView(T[] array, int offset)
            : this(array, offset, array.Length - offset)
        {
        }

        public ArrayView(T[] array, int offset, int count)
        {
            // A struct constructor must assign every field before returning; clearing this first
            // meets that rule before the argument checks.
            this = default(ArrayView<T>);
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

        public ArrayView(params ArrayView<T>[] subViews)
            : this(0, null, subViews)
        {
        }

        /// <summary>
        /// Builds a chain in which offset and count select a window across all sub-views joined end
        /// to end. The result is empty when nothing is left, and it collapses to a plain view when
        /// the window lies in one array.
        /// </summary>
        private ArrayView(int offset, int? count, params ArrayView<T>[] subViews)
        {
            this = default(ArrayView<T>);
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");

            if (subViews == null || subViews.Length == 0)
            {
                this = Empty;
                return;
            }

            // count is null when called from the public constructor, and a null never equals a
            // Count, so a single sub-view passed that way does not take this path. It is still
            // collapsed by TryGetContiguous below.
            if (subViews.Length == 1 && offset == 0 && count == subViews[0].Count)
            {
                this = subViews[0];
                return;
            }

            if (count == 0)
            {
                this = Empty;
                return;
            }

            // Starts at -offset so total is the number of items left after skipping offset. For
            // example, sub-views of 3 and 4 with offset 2 give total 5.
            int total = -offset;
            for (int i = 0; i < subViews.Length; i++)
                total += subViews[i].Count;

            if (total == 0)
            {
                this = Empty;
                return;
            }

            // A null count means take everything after offset. A count larger than what remains
            // throws.
            _count = count ?? total;
            if (_count < 0 || _count > total)
                throw new ArgumentException("count");

            _offset = offset;
            _subViews = subViews;

            T[] array;
            int? arrayOffset;
            // A chain whose pieces turn out to be adjacent in one array is replaced by a plain
            // view, so IsChained stays false wherever a single buffer would do.
            if (TryGetContiguous(out array, out arrayOffset))
                this = new ArrayView<T>(array, arrayOffset.Value, _count);
        }

        public T[] UnderlyingArray
        {
            get
            {
                if (IsChained)
                    throw new InvalidOperationException(NoContiguousBufferMessage);
                return _array;
            }
        }

        public int Offset
        {
            get { return _offset; }
        }

        public int Count
        {
            get { return _count; }
        }

        public int Length
        {
            get { return _count; }
        }

        public bool IsChained
        {
            get { return _subViews != null; }
        }

        public bool IsContiguous
        {
            get { return !IsChained; }
        }

        /// <summary>
        /// Yields the pieces actually visible through this view, trimmed by Offset and Count. Each
        /// piece is a view of the same storage, not a copy.
        /// </summary>
        public IEnumerable<ArrayView<T>> SubViews
        {
            get
            {
                if (IsEmpty || IsContiguous)
                    yield break;

                int firstIndex, firstInner;
                FindPosition(0, out firstIndex, out firstInner);
                int remaining = Count;

                for (int i = firstIndex; i < _subViews.Length && remaining > 0; i++)
                {
                    ArrayView<T> subView = _subViews[i];
                    if (i == firstIndex)
                        subView = subView.Slice(firstInner, Math.Min(subView.Count - firstInner, remaining));
                    else if (subView.Count > remaining)
                        subView = subView.Slice(0, remaining);

                    yield return subView;
                    remaining -= subView.Count;
                }
            }
        }

        /// <summary>
        /// Chained views are copied into a new array, so the result no longer shares storage with
        /// the original pieces.
        /// </summary>
        public ArrayView<T> Coalesce()
        {
            if (!IsChained)
                return this;
            return (ArrayView<T>)ToArray();
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        public T this[int index]
        {
            get { return GetItem(index); }
            set { SetItem(index, value); }
        }

        /// <summary>
        /// When either side is empty the other is returned unchanged, so no one-piece chain is
        /// built.
        /// </summary>
        public ArrayView<T> Prepend(ArrayView<T> other)
        {
            if (other.IsEmpty)
                return this;
            if (IsEmpty)
                return other;
            return new ArrayView<T>(other, this);
        }

        public ArrayView<T> Append(ArrayView<T> other)
        {
            if (other.IsEmpty)
                return this;
            if (IsEmpty)
                return other;
            return new ArrayView<T>(this, other);
        }

        public ArrayView<T> Slice(int offset)
        {
            if (offset < 0 || offset > Count)
                throw new ArgumentException("offset");
            return Slice(offset, Count - offset);
        }

        /// <summary>
        /// offset and count are relative to this view, and both may reach Count to give an empty
        /// slice.
        /// </summary>
        public ArrayView<T> Slice(int offset, int count)
        {
            if (offset < 0 || offset > Count)
                throw new ArgumentException("offset");
            if (count < 0 || offset + count > Count)
                throw new ArgumentException("count");

            if (offset == 0 && count == _count)
                return this;

            // A plain view slices by adding its own Offset, so the new view indexes the same array
            // directly.
            if (!IsChained)
                return new ArrayView<T>(UnderlyingArray, offset + Offset, count);

            if (offset == _count)
                return Empty;

            int subViewIndex, innerIndex;
            FindPosition(offset, out subViewIndex, out innerIndex);
            ArrayView<T> subView = _subViews[subViewIndex];
            // If the range fits inside the sub-view holding its start, that sub-view is sliced and
            // returned, so the result is not chained. Otherwise a new chain shares the same
            // sub-view array with a shifted window.
            if (subView.Count - innerIndex < count)
                return new ArrayView<T>(offset + Offset, count, _subViews);
            return subView.Slice(innerIndex, count);
        }

        public static implicit operator ArrayView<T>(ArraySegment<T> arraySegment)
        {
            return new ArrayView<T>(arraySegment.Array, arraySegment.Offset, arraySegment.Count);
        }

        /// <summary>
        /// The default (empty) view has no array, so an empty array stands in to give a valid
        /// segment with count 0.
        /// </summary>
        public static implicit operator ArraySegment<T>(ArrayView<T> arrayView)
        {
            if (arrayView.IsChained)
                throw new InvalidOperationException(ChainedToSegmentMessage);
            T[] array = arrayView.UnderlyingArray ?? new T[0];
            return new ArraySegment<T>(array, arrayView.Offset, arrayView.Count);
        }

        public static implicit operator ArrayView<T>(T[] sourceArray)
        {
            if (sourceArray == null)
                throw new ArgumentNullException("sourceArray");
            return new ArrayView<T>(sourceArray);
        }

        public static explicit operator T[](ArrayView<T> arrayView)
        {
            return arrayView.ToArray();
        }

        /// <summary>
        /// Always returns a new array, even for a plain view covering a whole array.
        /// </summary>
        public T[] ToArray()
        {
            if (IsEmpty)
                return new T[0];

            var result = new T[Count];
            if (IsChained)
            {
                ArrayView<T> target = ArrayViewExtensions.ToArrayView<T>(result);
                foreach (ArrayView<T> subView in SubViews)
                {
                    // target advances by each piece's length, so the pieces land in result back to
                    // back in chain order.
                    subView.CopyTo(target);
                    target = target.Slice(subView.Count);
                }
            }
            else
            {
                Array.Copy(_array, _offset, result, 0, _count);
            }
            return result;
        }

        /// <summary>
        /// Returns the underlying array itself when the view covers it exactly, so writes to the
        /// result are seen through this view. In every other case the result is a copy.
        /// </summary>
        public T[] GetArrayOrCopy()
        {
            if (IsEmpty)
                return new T[0];
            if (IsChained || Count != UnderlyingArray.Length)
                return ToArray();
            return UnderlyingArray;
        }

        /// <summary>
        /// other must hold at least Count items. Only the first Count positions of other are
        /// written.
        /// </summary>
        public void CopyTo(ArrayView<T> other)
        {
            if (other.Count < Count)
                throw new ArgumentException("other");
            if (IsEmpty)
                return;

            // Two plain views copy in one block. Any chained side falls back to copying one item
            // at a time through the indexers.
            if (!IsChained && !other.IsChained)
            {
                Array.Copy(_array, _offset, other._array, other.Offset, _count);
                return;
            }

            for (int i = 0; i < Count; i++)
                other[i] = this[i];
        }

        /// <summary>
        /// Compares identity, not contents. The arrays and sub-view arrays must be the same
        /// references, and two views over equal data in different arrays are not equal.
        /// </summary>
        public bool Equals(ArrayView<T> other)
        {
            return Equals(_array, other._array)
                && Equals(_subViews, other._subViews)
                && _offset == other._offset
                && _count == other._count;
        }

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new Enumerator(this);
        }

        public override int GetHashCode()
        {
            int hashCode = _subViews != null ? _subViews.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ (_array != null ? _array.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ _offset;
            hashCode = (hashCode * 397) ^ _count;
            return hashCode;
        }

        public override string ToString()
        {
            if (IsChained)
            {
                return StringExtensions.FormatInvariant(
                    "ArrayView({0}[], {1}, {2}, 'Chained')",
                    new object[] { typeof(T).Name, Offset, Count });
            }

            return StringExtensions.FormatInvariant(
                "ArrayView({0}[{1}], {2}, {3}, 'Contiguous')",
                new object[] { typeof(T).Name, UnderlyingArray != null ? UnderlyingArray.Length : 0, Offset, Count });
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            return obj is ArrayView<T> && Equals((ArrayView<T>)obj);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static bool operator ==(ArrayView<T> left, ArrayView<T> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ArrayView<T> left, ArrayView<T> right)
        {
            return !left.Equals(right);
        }

        public bool Any()
        {
            return !IsEmpty;
        }

        public bool Any(Func<T, bool> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (IsEmpty)
                return false;

            using (Enumerator enumerator = GetEnumerator())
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
            if (IsEmpty)
                return default(T);
            return this[0];
        }

        public T First()
        {
            if (IsEmpty)
                throw new InvalidOperationException(NoMatchMessage);
            return this[0];
        }

        public T First(Func<T, bool> predicate)
        {
            return Find(predicate, true);
        }

        public T FirstOrDefault(Func<T, bool> predicate)
        {
            return Find(predicate, false);
        }

        public T Single()
        {
            if (IsEmpty)
                throw new InvalidOperationException(NoPredicateMatchMessage);
            if (Count > 1)
                throw new InvalidOperationException(MoreThanOneMatchMessage);
            return this[0];
        }

        public T Single(Func<T, bool> predicate)
        {
            return FindSingle(predicate, true);
        }

        public T SingleOrDefault()
        {
            if (IsEmpty)
                return default(T);
            if (Count > 1)
                throw new InvalidOperationException(MoreThanOneMatchMessage);
            return this[0];
        }

        public T SingleOrDefault(Func<T, bool> predicate)
        {
            return FindSingle(predicate, false);
        }

        public T Last()
        {
            if (IsEmpty)
                throw new InvalidOperationException(NoLastItemMessage);
            return this[Count - 1];
        }

        public T LastOrDefault()
        {
            if (IsEmpty)
                return default(T);
            return this[Count - 1];
        }

        public T Last(Func<T, bool> predicate)
        {
            return FindLast(predicate, true);
        }

        public T LastOrDefault(Func<T, bool> predicate)
        {
            return FindLast(predicate, false);
        }

        public bool Contains(T item)
        {
            return Contains(item, EqualityComparer<T>.Default);
        }

        public bool Contains(T item, EqualityComparer<T> comparer)
        {
            if (IsEmpty)
                return false;

            comparer = comparer ?? EqualityComparer<T>.Default;

            using (Enumerator enumerator = GetEnumerator())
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
            if (IsEmpty)
                return true;

            using (Enumerator enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (!predicate(enumerator.Current))
                        return false;
                }
            }
            return true;
        }

        public TReturn Aggregate<TReturn>(TReturn seed, Func<TReturn, T, TReturn> aggregator)
        {
            if (aggregator == null)
                throw new ArgumentNullException("aggregator");
            if (IsEmpty)
                return seed;

            TReturn result = seed;
            using (Enumerator enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                    result = aggregator(result, enumerator.Current);
            }
            return result;
        }

        public TReturn Aggregate<TAccumulate, TReturn>(TAccumulate seed, Func<TAccumulate, T, TAccumulate> aggregator, Func<TAccumulate, TReturn> resultSelector)
        {
            if (resultSelector == null)
                throw new ArgumentNullException("resultSelector");
            return resultSelector(Aggregate<TAccumulate>(seed, aggregator));
        }

        /// <summary>
        /// Walks backwards from the last item, so the match closest to the end is returned.
        /// </summary>
        private T FindLast(Func<T, bool> predicate, bool throwIfNotFound)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (IsEmpty)
                return NotFound(throwIfNotFound);

            for (int i = Count - 1; i >= 0; i--)
            {
                T item = this[i];
                if (predicate(item))
                    return item;
            }
            return NotFound(throwIfNotFound);
        }

        public Dictionary<TKey, T> ToDictionary<TKey>(Func<T, TKey> keySelector)
        {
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

        /// <summary>
        /// A duplicate key makes Dictionary.Add throw ArgumentException. An empty view returns an
        /// empty dictionary using the given comparer.
        /// </summary>
        public Dictionary<TKey, TElement> ToDictionary<TKey, TElement>(Func<T, TKey> keySelector, Func<T, TElement> elementSelector, IEqualityComparer<TKey> comparer)
        {
            if (keySelector == null)
                throw new ArgumentNullException("keySelector");
            if (elementSelector == null)
                throw new ArgumentNullException("elementSelector");

            comparer = comparer ?? EqualityComparer<TKey>.Default;

            // When there are items, the dictionary is given the item count up front so it does not
            // resize while filling.
            Dictionary<TKey, TElement> result = IsEmpty
                ? new Dictionary<TKey, TElement>(comparer)
                : new Dictionary<TKey, TElement>(Count, comparer);

            if (IsEmpty)
                return result;

            using (Enumerator enumerator = GetEnumerator())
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
        /// Each call allocates a one-item array and builds a chain around it.
        /// </summary>
        public ArrayView<T> Append(T item)
        {
            return new ArrayView<T>(this, new ArrayView<T>(new[] { item }));
        }

        public ArrayView<T> Prepend(T item)
        {
            return new ArrayView<T>(new ArrayView<T>(new[] { item }), this);
        }

        public ArrayView<T> Concat(ArrayView<T> other)
        {
            return Append(other);
        }

        public void ForEach(Action<T> action)
        {
            if (IsEmpty)
                return;

            using (Enumerator enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                    action(enumerator.Current);
            }
        }

        /// <summary>
        /// checked makes an overflowing total throw OverflowException instead of wrapping.
        /// </summary>
        public int Sum(Func<T, int> selector)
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
            for (int i = 0; i < _count; i++)
                sum = checked(sum + selector(this[i]));
            return sum;
        }

        private T Find(Func<T, bool> predicate, bool throwIfNotFound)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (IsEmpty)
                return NotFound(throwIfNotFound);

            using (Enumerator enumerator = GetEnumerator())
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
        /// Scans the whole view even after a first match, so that a second match throws. With no
        /// match it either throws or returns default(T).
        /// </summary>
        private T FindSingle(Func<T, bool> predicate, bool throwIfNotFound)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");
            if (IsEmpty)
                return NotFound(throwIfNotFound);

            T result = default(T);
            bool found = false;
            using (Enumerator enumerator = GetEnumerator())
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

        private T NotFound(bool throwIfNotFound)
        {
            if (throwIfNotFound)
                throw new InvalidOperationException(NoMatchMessage);
            return default(T);
        }

        /// <summary>
        /// The identity delegate is created once for each T and reused by the ToDictionary
        /// overloads that keep whole items.
        /// </summary>
        private static Func<T, T> Identity()
        {
            return _identity ?? (_identity = item => item);
        }

        /// <summary>
        /// Used by both indexer paths. Valid indexes are 0 to Count - 1.
        /// </summary>
        private void ValidateIndex(int index)
        {
            if (index < 0 || index >= Count)
                throw new ArgumentException("offset");
        }

        /// <summary>
        /// Maps an index of this view to a sub-view and a position inside it. Offset is counted
        /// across the whole chain, so position = Offset + index. With sub-views of 3 and 4 items,
        /// Offset 2 and index 2: position 4 passes the first end (3) and stops at end 7, giving
        /// sub-view 1 and inner index 4 - 3 = 1.
        /// </summary>
        private void FindPosition(int index, out int subViewIndex, out int innerIndex)
        {
            int position = Offset + index;
            // index == Count has no item of its own; it maps to the last item of the last sub-view
            // so callers such as Slice can ask for the end position without walking past the
            // array.
            if (index == Count)
            {
                subViewIndex = _subViews.Length - 1;
                innerIndex = _subViews[subViewIndex].Count - 1;
                return;
            }

            int end = 0;
            subViewIndex = -1;
            ArrayView<T> subView;
            // The loop always runs at least once and relies on position being below the total
            // count, which ValidateIndex or the slice checks guarantee before this is reached.
            do
            {
                subViewIndex++;
                subView = _subViews[subViewIndex];
                end += subView.Count;
            } while (position >= end);

            innerIndex = position - (end - subView.Count);
        }

        /// <summary>
        /// A chained view resolves the index through FindPosition each time, walking the sub-views
        /// from the start.
        /// </summary>
        private T GetItem(int index)
        {
            ValidateIndex(index);
            if (IsContiguous)
                return _array[Offset + index];

            int subViewIndex, innerIndex;
            FindPosition(index, out subViewIndex, out innerIndex);
            return _subViews[subViewIndex][innerIndex];
        }

        private void SetItem(int index, T value)
        {
            ValidateIndex(index);
            if (IsContiguous)
            {
                _array[Offset + index] = value;
                return;
            }

            int subViewIndex, innerIndex;
            FindPosition(index, out subViewIndex, out innerIndex);
            _subViews[subViewIndex][innerIndex] = value;
        }

        /// <summary>
        /// Succeeds only when every non-empty piece of the visible range sits in the same array and
        /// each piece starts where the previous one ended, so the chain can be replaced by one
        /// plain view.
        /// </summary>
        private bool TryGetContiguous(out T[] array, out int? offset)
        {
            if (IsContiguous)
            {
                array = UnderlyingArray;
                offset = Offset;
                return true;
            }

            array = null;
            offset = null;

            int firstIndex, firstInner;
            FindPosition(0, out firstIndex, out firstInner);
            int lastIndex, lastInner;
            FindPosition(_count - 1, out lastIndex, out lastInner);

            // The offset returned is the inner start within the first piece. That piece is itself
            // contiguous, so this is taken as its start in the shared array.
            offset = firstInner;
            int? expectedOffset = firstInner;
            T[] current = null;

            for (int i = firstIndex; i <= lastIndex; i++)
            {
                ArrayView<T> subView = _subViews[i];
                // The first and last pieces are trimmed to the visible range, so parts of
                // sub-views hidden by Offset or Count do not block the merge.
                if (i == firstIndex)
                    subView = subView.Slice(firstInner);
                if (i == lastIndex)
                    subView = firstIndex == lastIndex
                        ? subView.Slice(0, lastInner - firstInner + 1)
                        : subView.Slice(0, lastInner + 1);

                if (subView.IsEmpty)
                    continue;

                T[] subArray;
                int? subOffset;
                bool accepted = false;
                if (subView.TryGetContiguous(out subArray, out subOffset))
                {
                    // A piece is accepted only if it uses the same array as the ones before it and
                    // starts at the expected position. The first piece sets both.
                    if (current == null || ReferenceEquals(current, subArray))
                    {
                        if (i == firstIndex || subView.Offset == expectedOffset)
                            accepted = true;
                    }
                }

                if (!accepted)
                {
                    array = null;
                    offset = null;
                    return false;
                }

                current = subArray;
                array = subArray;
                expectedOffset = expectedOffset + subView.Count;
            }

            return true;
        }

        /// <summary>
        /// Each step reads through the view's indexer, so a chained view is walked from its first
        /// sub-view for every item.
        /// </summary>
        public struct Enumerator : IEnumerator<T>
        {
            private ArrayView<T> _view;
            private int _index;

            public Enumerator(ArrayView<T> arrayView)
            {
                this = default(Enumerator);
                _view = arrayView;
                _index = -1;
            }

            /// <summary>
            /// Dispose only rewinds the index. Reset is not supported, so callers take a new
            /// enumerator to start again.
            /// </summary>
            public void Dispose()
            {
                _index = -1;
            }

            public bool MoveNext()
            {
                return ++_index < _view.Count;
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }

            public T Current
            {
                get { return _view[_index]; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }
        }
    }
}
