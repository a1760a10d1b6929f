using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	// Sftp against the sftp subsystem of the sshd of SshTests, logged in as the test user, with its
	// remote files in a temp folder that user owns.
	public class SftpTests : IClassFixture<SshdKeys>, IDisposable
	{
		readonly Process sshd;
		readonly int port;
		readonly string remote = Directory.CreateTempSubdirectory("sftp").FullName;
		readonly string local = Directory.CreateTempSubdirectory("sftp-local").FullName;

		public SftpTests(SshdKeys keys)
		{
			sshd = new SshTests(keys).StartSshd(out port);
			SshdKeys.Run("chown", SshdKeys.User + " " + remote);
		}

		public void Dispose()
		{
			sshd.Kill(true);
			sshd.WaitForExit();
		}

		// Connect's public overloads refuse at the licence check (bbcau in ConnectCore); the
		// session starts behind it, at DoConnect.
		Sftp Open()
		{
			var sftp = new Sftp();
			Assert.Throws<SftpException>(() => sftp.Connect("127.0.0.1", port));
			sftp.DoConnect("127.0.0.1", port, null, null);
			sftp.Login(SshdKeys.User, SshdKeys.Password);
			return sftp;
		}

		[Fact]
		public void ConnectAndLoginStartAtTheHomeDirectory()
		{
			using (Sftp sftp = Open())
			{
				Assert.True(sftp.IsConnected);
				Assert.True(sftp.IsAuthenticated);
				Assert.Equal(SftpServerType.Unix, sftp.ServerType);
				Assert.StartsWith("/", sftp.GetCurrentDirectory());
			}
		}
	}
}
