using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	// A test Kerberos realm: an MIT KDC (krb5-kdc) on 127.0.0.1 at a free port, with its database,
	// krb5.conf, the keytab of host/localhost (for sshd) and the credentials cache in a temp folder.
	// The test user's principal gets its tickets with kinit and a password.
	public sealed class KerberosRealm : IDisposable
	{
		public const string Realm = "NETWORKING.TEST";
		public readonly string Folder = Directory.CreateTempSubdirectory("krb5").FullName;
		public readonly string Cache;
		readonly Process kdc;

		[DllImport("libc")]
		static extern int setenv(string name, string value, int overwrite);

		public KerberosRealm()
		{
			int port = ProxyTests.FreePort();
			string kdcConf = Path.Combine(Folder, "kdc.conf");
			File.WriteAllText(Path.Combine(Folder, "krb5.conf"), "[libdefaults]\n default_realm = " + Realm +
				"\n dns_lookup_kdc = false\n rdns = false\n udp_preference_limit = 1\n[realms]\n " + Realm + " = {\n  kdc = 127.0.0.1:" + port + "\n }\n");
			File.WriteAllText(kdcConf, "[realms]\n " + Realm + " = {\n  database_name = " + Path.Combine(Folder, "principal") +
				"\n  key_stash_file = " + Path.Combine(Folder, "stash") + "\n  kdc_listen = 127.0.0.1:" + port +
				"\n  kdc_tcp_listen = 127.0.0.1:" + port + "\n }\n");
			Cache = "FILE:" + Path.Combine(Folder, "ccache");
			// sshd and the Kerberos tools get these from the process's environment, the GSSAPI
			// library under .NET from the native one
			SetEnvironment("KRB5_CONFIG", Path.Combine(Folder, "krb5.conf"));
			SetEnvironment("KRB5_KDC_PROFILE", kdcConf);
			SetEnvironment("KRB5_KTNAME", "FILE:" + Path.Combine(Folder, "keytab"));
			SetEnvironment("KRB5CCNAME", Cache);
			SshdKeys.Run("kdb5_util", "create -s -r " + Realm + " -P master-pw");
			SshdKeys.Run("kadmin.local", "-r " + Realm + " -q \"addprinc -pw " + SshdKeys.Password + " " + SshdKeys.User + "\"");
			SshdKeys.Run("kadmin.local", "-r " + Realm + " -q \"addprinc -randkey host/localhost\"");
			SshdKeys.Run("kadmin.local", "-r " + Realm + " -q \"ktadd host/localhost\"");
			kdc = Process.Start(new ProcessStartInfo("krb5kdc", "-n -r " + Realm) { RedirectStandardError = true });
			for (int i = 0; ; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", port).Dispose();
					break;
				}
				catch (SocketException)
				{
					Assert.True(i < 100 && !kdc.HasExited, "krb5kdc did not start.");
					Thread.Sleep(50);
				}
			}
			var kinit = Process.Start(new ProcessStartInfo("kinit", SshdKeys.User) { RedirectStandardInput = true });
			kinit.StandardInput.WriteLine(SshdKeys.Password);
			kinit.StandardInput.Close();
			kinit.WaitForExit();
			Assert.Equal(0, kinit.ExitCode);
		}

		public static void SetEnvironment(string name, string value)
		{
			Environment.SetEnvironmentVariable(name, value);
			setenv(name, value, 1);
		}

		public void Dispose()
		{
			kdc.Kill();
			kdc.WaitForExit();
			Directory.Delete(Folder, true);
		}
	}

	// Sftp and Scp log in with gssapi-with-mic (RFC 4462) to an sshd that takes Kerberos logins
	// with the keytab of the realm, as the test user, by the user's tickets.
	public class KerberosTests : IClassFixture<SshdKeys>, IClassFixture<KerberosRealm>, IDisposable
	{
		readonly KerberosRealm realm;
		readonly Process sshd;
		readonly int port;
		readonly string marker = "krb5-" + Guid.NewGuid().ToString("N");
		readonly SshGssApiCredentials credentials = new SshGssApiCredentials { TargetName = "localhost", UserName = SshdKeys.User };

		public KerberosTests(SshdKeys keys, KerberosRealm realm)
		{
			this.realm = realm;
			sshd = new SshTests(keys).StartSshd(out port, "GSSAPIAuthentication yes", "GSSAPIStrictAcceptorCheck no");
			File.WriteAllText(Path.Combine("/home", SshdKeys.User, marker), "kerberos");
		}

		public void Dispose()
		{
			sshd.Kill(true);
			sshd.WaitForExit();
			File.Delete(Path.Combine("/home", SshdKeys.User, marker));
		}

		// Connect refuses at the licence check; the session starts behind it, at DoConnect.
		Sftp Connect()
		{
			var sftp = new Sftp();
			Assert.Throws<SftpException>(() => sftp.Connect("127.0.0.1", port));
			sftp.DoConnect("127.0.0.1", port, null, null);
			return sftp;
		}

		[Fact]
		public void SftpLoginWithTicketsListsTheHomeFolder()
		{
			using (Sftp sftp = Connect())
			{
				sftp.Login(credentials);
				Assert.True(sftp.IsAuthenticated);
				Assert.Equal(SshdKeys.User, sftp.UserName);
				Assert.Contains(marker, sftp.GetNameList());
			}
		}

		[Fact]
		public void SftpLoginWithAnEmptyCacheIsRefused()
		{
			KerberosRealm.SetEnvironment("KRB5CCNAME", "FILE:" + Path.Combine(realm.Folder, "empty"));
			try
			{
				using (Sftp sftp = Connect())
				{
					Assert.Throws<SftpException>(() => sftp.Login(credentials));
					Assert.False(sftp.IsAuthenticated);
				}
			}
			finally
			{
				KerberosRealm.SetEnvironment("KRB5CCNAME", realm.Cache);
			}
		}

		[Fact]
		public void ScpLoginWithTicketsCopiesAFile()
		{
			using (Scp scp = ScpTests.Create())
			{
				scp.Connect("127.0.0.1", port);
				scp.Login(credentials);
				var copy = new MemoryStream();
				scp.GetFile(marker, copy);
				Assert.Equal("kerberos", System.Text.Encoding.ASCII.GetString(copy.ToArray()));
			}
		}
	}
}
