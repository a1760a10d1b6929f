namespace Rebex.IO.FileSystem
{
	using System;
	using Rebex;

	/// <summary>
	/// Holder for the time info about the node instance.
	/// </summary>
	public class NodeTimeInfo : IEquatable<NodeTimeInfo>
	{
		/// <summary>
		/// Multiplier used to mix the three times in GetHashCode.
		/// </summary>
		private const int prime = 397;

		/// <summary>
		/// The empty time info
		/// </summary>
		public static NodeTimeInfo Empty { get; private set; }

		/// <summary>
		/// MinValue has Unspecified kind, so ToUTC relabels it as UTC. Because DateTime.Equals
		/// compares ticks only, IsNullOrEmpty still matches it.
		/// </summary>
		static NodeTimeInfo()
		{
			Empty = new NodeTimeInfo(DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeTimeInfo" /> class.
		/// </summary>
		/// <param name="createTime">The create time.</param>
		/// <param name="lastAccessTime">The last access time.</param>
		/// <param name="lastWriteTime">The last write time.</param>
		public NodeTimeInfo(DateTime? createTime = null, DateTime? lastAccessTime = null, DateTime? lastWriteTime = null)
		{
			// A missing value becomes the current UTC time, so new NodeTimeInfo() is not equal to
			// Empty. Each default reads the clock separately, so the three values can differ
			// slightly.
			var createTimeUTC = createTime ?? DateTime.UtcNow;
			CreationTime = ToUTC(createTimeUTC);

			var lastAccessTimeUTC = lastAccessTime ?? DateTime.UtcNow;
			LastAccessTime = ToUTC(lastAccessTimeUTC);

			var lastWriteTimeUTC = lastWriteTime ?? DateTime.UtcNow;
			LastWriteTime = ToUTC(lastWriteTimeUTC);
		}

        // convert local or unspecified Kind DateTime to UTC Kind DateTime
        DateTime ToUTC(DateTime date)
		{
			// Unspecified is relabeled as UTC without shifting the clock value. Local is converted
			// by offset, and UTC is returned unchanged.
			if (date.Kind == DateTimeKind.Unspecified)
				return DateTime.SpecifyKind(date, DateTimeKind.Utc);
			else if (date.Kind == DateTimeKind.Local)
				return date.ToUniversalTime();
			else
				return date;
        }
		/// <summary>
		/// Gets the create time.
		/// </summary>
		/// <value>
		/// The create time.
		/// </value>
		public DateTime CreationTime { get; private set; }

		/// <summary>
		/// Gets the last access time.
		/// </summary>
		/// <value>
		/// The last access time.
		/// </value>
		public DateTime LastAccessTime { get; private set; }

		/// <summary>
		/// Gets the last write time.
		/// </summary>
		/// <value>
		/// The last write time.
		/// </value>
		public DateTime LastWriteTime { get; private set; }

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>
		///   <c>true</c> if the current object is equal to the <paramref name="other" /> parameter; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(NodeTimeInfo other)
		{
            //check for null
            if (ReferenceEquals(null, other))
                return false;
            //if reference equals
            if (ReferenceEquals(this, other))
                return true;

            // DateTime.Equals compares ticks and ignores Kind. After ToUTC every stored value has
            // Utc kind anyway.
            return CreationTime.Equals(other.CreationTime) &&
                   LastAccessTime.Equals(other.LastAccessTime) &&
                   LastWriteTime.Equals(other.LastWriteTime);
		}

		/// <summary>
		/// Returns new NodeTimeInfo with modified CreationTime
		/// </summary>
		/// <param name="createTime">The create time.</param>
		public NodeTimeInfo WithCreateTime(DateTime createTime)
        {
			// The stored times are already UTC, so ToUTC returns them unchanged. Only the new
			// value gets converted.
			return new NodeTimeInfo(createTime, LastAccessTime, LastWriteTime);
        }

		/// <summary>
		/// Returns new NodeTimeInfo with modified LastAccessTime
		/// </summary>
		/// <param name="lastAccessTime">The last access time.</param>
		public NodeTimeInfo WithLastAccessTime(DateTime lastAccessTime)
		{
			return new NodeTimeInfo(CreationTime, lastAccessTime, LastWriteTime);
		}

		/// <summary>
		/// Returns new NodeTimeInfo with modified LastWriteTime
		/// </summary>
		/// <param name="lastWriteTime">The last write time.</param>
		public NodeTimeInfo WithLastWriteTime(DateTime lastWriteTime)
		{
			return new NodeTimeInfo(CreationTime, LastAccessTime, lastWriteTime);
		}

		/// <summary>
		/// Determines whether specified <see cref="NodeTimeInfo" /> is null or empty.
		/// </summary>
		/// <param name="timeInfo">The time info.</param>
		/// <returns>
		///   <c>true</c> if time info is null or empty; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsNullOrEmpty(NodeTimeInfo timeInfo)
        {
			// This is value equality, not a reference check. Any instance whose three times equal
			// MinValue counts as empty.
			return timeInfo == null || object.Equals(timeInfo, Empty);
        }

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="right">The right.</param>
		/// <returns>
		/// The result of the operator.
		/// </returns>
		public static bool operator ==(NodeTimeInfo left, NodeTimeInfo right)
        {
			// This resolves to object.Equals, which handles null on either side before calling the
			// virtual Equals.
			return Equals(left, right);
        }

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="right">The right.</param>
		/// <returns>
		/// The result of the operator.
		/// </returns>
		public static bool operator !=(NodeTimeInfo left, NodeTimeInfo right)
        {
			return !Equals(left, right);
        }

		/// <summary>
		/// Determines whether the specified <see cref="object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			//check for null
			if (ReferenceEquals(null, obj))
				return false;
			//if reference equals
			if (ReferenceEquals(this, obj))
				return true;
			//check types
			if (obj.GetType() != GetType())
				return false;
			//call strongly-typed equals
			return Equals((NodeTimeInfo) obj);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
            // unchecked lets the multiplications wrap on overflow instead of throwing.
            unchecked
            {
                var hashCode = CreationTime.GetHashCode();
                // Each step multiplies by 397 and XORs in the next time, so the same times in a
                // different order hash differently.
                hashCode = (hashCode*prime) ^ LastAccessTime.GetHashCode();
                hashCode = (hashCode*prime) ^ LastWriteTime.GetHashCode();
                return hashCode;
			}
		}

		/// <summary>
		/// Returns a <see cref="string" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="string" /> that represents this instance. 
		/// </returns>
		public override string ToString()
		{
			// The format fills the three placeholders with CreationTime, LastAccessTime and
			// LastWriteTime, in that order.
			return draralor.licmh.cubxy("CreateTime: {0}, LastAccessTime: {1}, LastWriteTime: {2}", new object[] { CreationTime, LastAccessTime, LastWriteTime });
		}
	}
}
