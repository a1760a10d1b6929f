using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
	internal class khlec : IEquatable<khlec>
	{
		public khlec(tdwbk alertLevel, jlldc alertDescription) : this(alertLevel, alertDescription, oumzd.csinz)
		{
		}

		public khlec(tdwbk alertLevel, jlldc alertDescription, oumzd alertSource)
		{
			lokxk.wooha(alertLevel);
			lokxk.aehhp(alertDescription);
			// Zero is not accepted as a source. The two-argument constructor defaults the source
			// to the local value.
			if (alertSource == 0)
			{
				throw new ArgumentException("alertSource");
			}
			this.gjtxx = alertLevel;
			this.xlloi = alertDescription;
			this.Source = alertSource;
		}

		public tdwbk gjtxx
		{
			get
			{
				return this.level;
			}
			private set
			{
				this.level = value;
			}
		}

		public jlldc xlloi
		{
			get
			{
				return this.description;
			}
			private set
			{
				this.description = value;
			}
		}

		public oumzd Source
		{
			get
			{
				return this.source;
			}
			private set
			{
				this.source = value;
			}
		}

		public bool lrnbh()
		{
			return this.Source == oumzd.pomin;
		}

		public bool IsLocal()
		{
			return this.Source == oumzd.csinz;
		}

		/// <summary>
		/// Two alerts are equal only when level, description and source all match. The same alert
		/// received from the peer and raised locally are therefore not equal.
		/// </summary>
		public bool Equals(khlec other)
		{
			if (object.ReferenceEquals(null, other))
			{
				return false;
			}
			if (object.ReferenceEquals(this, other))
			{
				return true;
			}
			if (this.gjtxx != other.gjtxx || this.xlloi != other.xlloi)
			{
				return false;
			}
			return this.Source == other.Source;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != this.GetType())
			{
				return false;
			}
			return this.Equals((khlec)obj);
		}

		public override int GetHashCode()
		{
			// Level and description are cast to bytes before mixing. Level is multiplied by 397 so
			// that swapping level and description changes the hash. For example, level 2 with
			// description 40 gives 794 ^ 40 ^ source.
			return (byte)this.gjtxx * 397 ^ (byte)this.xlloi ^ (int)this.Source;
		}

		public string gjktr()
		{
			return lokxk.obhrc(this.xlloi);
		}

		public override string ToString()
		{
			return licmh.cubxy("Alert:{0}, Level:{1}, Source:{2}", lokxk.obhrc(this.xlloi), lokxk.qycvn(this.gjtxx), lokxk.vzyhp(this.Source));
		}

		public string elybn()
		{
			return licmh.cubxy(khlec.DetailedFormat, lokxk.obhrc(this.xlloi), lokxk.qycvn(this.gjtxx), lokxk.vzyhp(this.Source));
		}

		public const int AlertSize = 2;

		private const string DetailedFormat = "Alert:{0} (Level:{1}, Source:{2}).";

		private tdwbk level;

		private jlldc description;

		private oumzd source;
	}
}
