/*
 * Socket timeout settings built on jjpoe that can be changed after construction. Until a Set
 * method runs, every overridden getter returns the base value. After that, the getters read from
 * an override object that each Set call rebuilds through milwu. The Socket properties turn the
 * stored millisecond values into socket timeouts, where -1 stands for any value that is not
 * positive.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace draralor
{
	internal class SocketTimeoutSettings : jjpoe
	{
		public SocketTimeoutSettings(TimeSpan receiveTimeout, TimeSpan sendTimeout, TimeSpan cleanUpTimeout) : base(receiveTimeout, sendTimeout, cleanUpTimeout)
		{
		}

		public SocketTimeoutSettings(TimeSpan receiveTimeout, TimeSpan sendTimeout) : base(receiveTimeout, sendTimeout)
		{
		}

		public SocketTimeoutSettings(int receiveTimeoutInMs, int sendTimeoutInMs, int cleanUpTimeoutInMs) : base(receiveTimeoutInMs, sendTimeoutInMs, cleanUpTimeoutInMs)
		{
		}

		public SocketTimeoutSettings(int receiveTimeoutInMs, int sendTimeoutInMs) : base(receiveTimeoutInMs, sendTimeoutInMs)
		{
		}

		public SocketTimeoutSettings(TimeSpan timeout) : base(timeout)
		{
		}

		public SocketTimeoutSettings(int timeoutInMs) : base(timeoutInMs)
		{
		}

		public override TimeSpan vmgua
		{
			get
			{
				// All overridden getters follow this pattern, so one Set call moves every value to
				// the override object, including values that call did not touch.
				return (this.overrideSettings != null) ? this.overrideSettings.vmgua : base.vmgua;
			}
		}

		public override TimeSpan sgsti
		{
			get
			{
				return (this.overrideSettings != null) ? this.overrideSettings.sgsti : base.sgsti;
			}
		}

		public override TimeSpan asdgw
		{
			get
			{
				return (this.overrideSettings != null) ? this.overrideSettings.asdgw : base.asdgw;
			}
		}

		public override int fffec
		{
			get
			{
				return (this.overrideSettings != null) ? this.overrideSettings.fffec : base.fffec;
			}
		}

		public int SocketReceiveTimeout
		{
			get
			{
				return (this.overrideSettings != null) ? SocketTimeoutSettings.ToSocketTimeout(this.overrideSettings.fffec) : SocketTimeoutSettings.ToSocketTimeout(base.fffec);
			}
		}

		public override int gsfaa
		{
			get
			{
				return (this.overrideSettings != null) ? this.overrideSettings.gsfaa : base.gsfaa;
			}
		}

		public int SocketSendTimeout
		{
			get
			{
				return (this.overrideSettings != null) ? SocketTimeoutSettings.ToSocketTimeout(this.overrideSettings.gsfaa) : SocketTimeoutSettings.ToSocketTimeout(base.gsfaa);
			}
		}

		public override int egyjq
		{
			get
			{
				return (this.overrideSettings != null) ? this.overrideSettings.egyjq : base.egyjq;
			}
		}

		public void SetTimeout(int value)
		{
			int num = SocketTimeoutSettings.NormalizeTimeout(value);
			// milwu is called on the current override when one exists, so each change is built on
			// top of the previous one rather than on the base values.
			this.overrideSettings = ((this.overrideSettings != null) ? this.overrideSettings.milwu(new int?(num), new int?(num), default(int?)) : this.milwu(new int?(num), new int?(num), default(int?)));
		}

		public void SetReceiveTimeout(int value)
		{
			int num = SocketTimeoutSettings.NormalizeTimeout(value);
			this.overrideSettings = ((this.overrideSettings != null) ? this.overrideSettings.milwu(new int?(num), default(int?), default(int?)) : this.milwu(new int?(num), default(int?), default(int?)));
		}

		public void SetSendTimeout(int value)
		{
			int num = SocketTimeoutSettings.NormalizeTimeout(value);
			this.overrideSettings = ((this.overrideSettings != null) ? this.overrideSettings.milwu(default(int?), new int?(num), default(int?)) : this.milwu(default(int?), new int?(num), default(int?)));
		}

		/// <summary>
		/// Example: -1 and 0 both give -1, 500 is raised to 1000, 2500 stays 2500, and -5 throws
		/// because it is below -1.
		/// </summary>
		private static int NormalizeTimeout(int value)
		{
			int num = -1;
			if (value < num)
			{
				throw zjdis.cpbwk("value", value, "Timeout is out of range of valid values.");
			}

			int result;
			if (value <= 0)
			{
				result = -1;
			}
			else
			{
				result = ((value >= 1000) ? value : 1000);
			}

			return result;
		}

		/// <summary>
		/// Any value that is not positive maps to -1. For example, 0 gives -1 and 3000 stays 3000.
		/// </summary>
		public static int ToSocketTimeout(int timeout)
		{
			int result;
			if (timeout > 0)
			{
				result = timeout;
			}
			else
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// Null until the first Set call; from then on it replaces the base values in every
		/// overridden getter.
		/// </summary>
		private jjpoe overrideSettings;
	}
}
