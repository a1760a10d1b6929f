using System;
using draralor;
using Xunit;

namespace Networking.Tests
{
	public class IoTests
	{
		[Fact]
		public void ActivationCheckRefuses()
		{
			// what TlsSocket runs before negotiating (vsbqj: mteui.lfgif(fpohx.ngkhp())); no key exists
			var refused = Assert.Throws<gwxiq>(() => mteui.lfgif(fpohx.ngkhp()));
			Assert.Contains("is not activated: no licence key is installed.", refused.Message);
		}
	}
}
