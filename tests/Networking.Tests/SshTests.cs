using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Xunit;

namespace Networking.Tests
{
	// Host keys for the OpenSSH servers the tests start (sshd from Debian's openssh-server, on
	// 127.0.0.1 with its files in a temp folder); they log in as the user .ci/run makes for FTP.
	public sealed class SshdKeys
	{
		public const string User = VsftpdServer.User;
		public const string Password = VsftpdServer.Password;
		public readonly string Folder = Directory.CreateTempSubdirectory("sshd").FullName;

		public SshdKeys()
		{
			foreach (string type in new[] { "ed25519", "ecdsa", "rsa" })
				Run("ssh-keygen", "-q -t " + type + " -N \"\" -f " + Path.Combine(Folder, "host_" + type));
			Directory.CreateDirectory("/run/sshd");
		}

		public static string Run(string file, string arguments)
		{
			var start = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, RedirectStandardError = true };
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				Assert.True(process.ExitCode == 0, file + " " + arguments + ": " + error);
				return output;
			}
		}
	}

	public class SshTests : IClassFixture<SshdKeys>
	{
		internal class LinesLog : LogWriterBase
		{
			public readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();

			protected override void WriteMessage(string message)
			{
				Lines.Add(message);
			}
		}

		readonly SshdKeys keys;

		public SshTests(SshdKeys keys)
		{
			this.keys = keys;
		}

		/// <summary>
		/// Starts sshd with the extra config lines and returns it with its port (another port when
		/// something else took the first one).
		/// </summary>
		internal Process StartSshd(out int port, params string[] config)
		{
			for (int attempt = 0; attempt < 3; attempt++)
			{
				port = ProxyTests.FreePort();
				string path = Path.Combine(keys.Folder, "sshd_config_" + port);
				File.WriteAllText(path, string.Join("\n", config) + "\n" + string.Join("\n",
					"ListenAddress 127.0.0.1", "Port " + port, "PidFile none", "UsePAM no", "PasswordAuthentication yes",
					"KbdInteractiveAuthentication no", "Subsystem sftp internal-sftp",
					"HostKey " + Path.Combine(keys.Folder, "host_ed25519"), "HostKey " + Path.Combine(keys.Folder, "host_ecdsa"),
					"HostKey " + Path.Combine(keys.Folder, "host_rsa"), ""));
				Process process = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", "-D -e -f " + path) { RedirectStandardError = true });
				process.ErrorDataReceived += delegate { };
				process.BeginErrorReadLine();
				for (int i = 0; i < 100 && !process.HasExited; i++)
				{
					try
					{
						using (new TcpClient("127.0.0.1", port))
							if (!process.HasExited)
								return process;
					}
					catch (SocketException)
					{
						Thread.Sleep(50);
					}
				}
				if (!process.HasExited)
					process.Kill();
			}
			throw new InvalidOperationException("sshd did not start.");
		}

		static SshSession Connect(int port, int timeout = 30000)
		{
			var socket = new ProxySocket();
			socket.Connect("127.0.0.1", port);
			var session = new SshSession(socket);
			session.Timeout = timeout;
			session.Negotiate();
			return session;
		}

		static string Exec(SshSession session, string command)
		{
			SshChannel channel = session.OpenSession();
			channel.RequestExec(command);
			var output = new MemoryStream();
			byte[] buffer = new byte[65536];
			int n;
			while ((n = channel.Receive(buffer, 0, buffer.Length)) > 0)
				output.Write(buffer, 0, n);
			channel.Shutdown();
			return Encoding.UTF8.GetString(output.ToArray());
		}

		static void Stop(Process sshd)
		{
			sshd.Kill(true);
			sshd.WaitForExit();
		}

		/// <summary>
		/// Each key exchange, host key, cipher and MAC the session offers works against OpenSSH
		/// when the server allows only that one: keys are agreed, and a login and a command run
		/// over the protected packets.
		/// </summary>
		[Theory]
		[InlineData("KexAlgorithms curve25519-sha256")]
		[InlineData("KexAlgorithms curve25519-sha256@libssh.org")]
		[InlineData("KexAlgorithms ecdh-sha2-nistp256")]
		[InlineData("KexAlgorithms ecdh-sha2-nistp384")]
		[InlineData("KexAlgorithms ecdh-sha2-nistp521")]
		[InlineData("KexAlgorithms diffie-hellman-group-exchange-sha256")]
		[InlineData("KexAlgorithms diffie-hellman-group16-sha512")]
		[InlineData("KexAlgorithms diffie-hellman-group18-sha512")]
		[InlineData("KexAlgorithms diffie-hellman-group14-sha256")]
		[InlineData("KexAlgorithms diffie-hellman-group14-sha1")]
		[InlineData("HostKeyAlgorithms ssh-ed25519")]
		[InlineData("HostKeyAlgorithms ecdsa-sha2-nistp256")]
		[InlineData("HostKeyAlgorithms rsa-sha2-512")]
		[InlineData("HostKeyAlgorithms rsa-sha2-256")]
		[InlineData("Ciphers aes256-gcm@openssh.com")]
		[InlineData("Ciphers aes128-gcm@openssh.com")]
		[InlineData("Ciphers chacha20-poly1305@openssh.com")]
		[InlineData("Ciphers aes256-ctr")]
		[InlineData("Ciphers aes192-ctr")]
		[InlineData("Ciphers aes128-ctr")]
		[InlineData("Ciphers aes128-ctr\nMACs hmac-sha2-256-etm@openssh.com")]
		[InlineData("Ciphers aes128-ctr\nMACs hmac-sha2-512-etm@openssh.com")]
		[InlineData("Ciphers aes128-ctr\nMACs hmac-sha1-etm@openssh.com")]
		[InlineData("Ciphers aes128-ctr\nMACs hmac-sha2-256")]
		[InlineData("Ciphers aes128-ctr\nMACs hmac-sha2-512")]
		[InlineData("Ciphers aes128-ctr\nMACs hmac-sha1")]
		public void Negotiate_EachAlgorithm_AgreesWithOpenSsh(string config)
		{
			int port;
			Process sshd = StartSshd(out port, config);
			try
			{
				using (SshSession session = Connect(port))
				{
					foreach (string line in config.Split('\n'))
						Assert.Contains(line.Split(' ')[1], session.Cipher.ToString());
					session.Authenticate(SshdKeys.User, SshdKeys.Password);
					Assert.Equal("ok\n", Exec(session, "echo ok"));
				}
			}
			finally
			{
				Stop(sshd);
			}
		}

		/// <summary>
		/// A wrong password is refused with an SshException that leaves the session usable (code
		/// 13, not from the server); the right one is then accepted.
		/// </summary>
		[Fact]
		public void Authenticate_WrongThenRightPassword()
		{
			int port;
			Process sshd = StartSshd(out port);
			try
			{
				using (SshSession session = Connect(port))
				{
					var ex = Assert.Throws<SshException>(() => session.Authenticate(SshdKeys.User, "wrong-pw"));
					Assert.Equal(SshExceptionStatus.OperationFailure, ex.Status);
					Assert.Equal("13", ex.ProtocolCode);
					Assert.False((bool)ex.Data["SshRemote"]);
					Assert.False(session.IsAuthenticated);
					session.Authenticate(SshdKeys.User, SshdKeys.Password);
					Assert.True(session.IsAuthenticated);
					Assert.Equal(SshdKeys.User, session.UserName);
				}
			}
			finally
			{
				Stop(sshd);
			}
		}

		/// <summary>
		/// A server that takes passwords only through keyboard-interactive (PAM) gets the password
		/// as the answer to its prompt; a handler of AuthenticationRequest answers it instead.
		/// </summary>
		[Fact]
		public void Authenticate_KeyboardInteractive()
		{
			int port;
			Process sshd = StartSshd(out port, "UsePAM yes", "KbdInteractiveAuthentication yes", "PasswordAuthentication no");
			try
			{
				using (SshSession session = Connect(port))
				{
					session.Authenticate(SshdKeys.User, SshdKeys.Password);
					Assert.Equal("ok\n", Exec(session, "echo ok"));
				}
				using (SshSession session = Connect(port))
				{
					string prompt = null;
					session.AuthenticationRequest += (sender, e) =>
					{
						if (e.Items.Count > 0)
						{
							prompt = e.Items[0].Prompt;
							e.Items[0].Response = SshdKeys.Password;
						}
					};
					session.Authenticate(SshdKeys.User, "not-this-one");
					Assert.Contains("assword", prompt);
					Assert.True(session.IsAuthenticated);
				}
			}
			finally
			{
				Stop(sshd);
			}
		}

		/// <summary>
		/// A private key listed in the server's authorized keys logs in (ssh-rsa keys sign with
		/// rsa-sha2-256); a key that is not listed is refused, and the password given with it is
		/// tried next (or first, with TryPasswordFirst, and then the key, asked about first with
		/// EnsureKeyAcceptable).
		/// </summary>
		[Theory]
		[InlineData("-t ed25519")]
		[InlineData("-t ecdsa -b 384")]
		[InlineData("-t rsa -b 2048")]
		public void Authenticate_PrivateKey(string type)
		{
			string folder = Directory.CreateTempSubdirectory("sshkey").FullName;
			SshdKeys.Run("ssh-keygen", "-q " + type + " -N \"\" -f " + Path.Combine(folder, "id"));
			SshdKeys.Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + Path.Combine(folder, "other"));
			File.Copy(Path.Combine(folder, "id.pub"), Path.Combine(folder, "authorized_keys"));
			SshdKeys.Run("chmod", "755 " + folder);
			int port;
			Process sshd = StartSshd(out port, "StrictModes no", "AuthorizedKeysFile " + Path.Combine(folder, "authorized_keys"));
			try
			{
				using (SshSession session = Connect(port))
				{
					session.Authenticate(SshdKeys.User, new SshPrivateKey(Path.Combine(folder, "id"), null));
					Assert.Equal("ok\n", Exec(session, "echo ok"));
				}
				using (SshSession session = Connect(port))
				{
					var other = new SshPrivateKey(Path.Combine(folder, "other"), null);
					var ex = Assert.Throws<SshException>(() => session.Authenticate(SshdKeys.User, other));
					Assert.Equal(SshExceptionStatus.OperationFailure, ex.Status);
					session.Authenticate(SshdKeys.User, SshdKeys.Password, other);
					Assert.True(session.IsAuthenticated);
				}
				var socket = new ProxySocket();
				socket.Connect("127.0.0.1", port);
				using (var session = new SshSession(socket))
				{
					session.Options = SshOptions.TryPasswordFirst | SshOptions.WaitForServerWelcomeMessage | SshOptions.EnsureKeyAcceptable;
					session.Negotiate();
					session.Authenticate(SshdKeys.User, "wrong-pw", new SshPrivateKey(Path.Combine(folder, "id"), null));
					Assert.True(session.IsAuthenticated);
				}
			}
			finally
			{
				Stop(sshd);
			}
		}

		/// <summary>
		/// A command's output arrives whole, also when it is many times the channel window (the
		/// window is adjusted as it is read) and the server rekeys on the way, and a command's
		/// standard error is not mixed in.
		/// </summary>
		[Fact]
		public void Exec_ReadsWholeOutput()
		{
			int port;
			Process sshd = StartSshd(out port, "RekeyLimit 1M");
			try
			{
				using (SshSession session = Connect(port))
				{
					var log = new LinesLog { Level = LogLevel.Info };
					session.LogWriter = log;
					session.Authenticate(SshdKeys.User, SshdKeys.Password);
					Assert.Equal("hello " + SshdKeys.User + "\n", Exec(session, "echo hello $(whoami); echo oops >&2"));
					string big = Exec(session, "head -c 7000000 /dev/zero | tr '\\0' a");
					Assert.Equal(7000000, big.Length);
					Assert.Equal(7000000, big.Split('a').Length - 1);
					Assert.True(log.Lines.FindAll(line => line.Contains("Cipher info")).Count >= 2, "no rekeying");
					session.KeepAlive();
					Assert.Equal("ok\n", Exec(session, "echo ok"));
					session.Disconnect();
					Assert.Equal(SshExceptionStatus.ConnectionClosed, Assert.Throws<SshException>(() => session.OpenSession()).Status);
				}
			}
			finally
			{
				Stop(sshd);
			}
		}

		/// <summary>
		/// A subsystem request starts the server's SFTP subsystem, which answers SSH_FXP_INIT with
		/// SSH_FXP_VERSION; data sent on the channel reaches it. An unknown subsystem is refused.
		/// </summary>
		[Fact]
		public void RequestSubsystem_SftpAnswersInit()
		{
			int port;
			Process sshd = StartSshd(out port);
			try
			{
				using (SshSession session = Connect(port))
				{
					session.Authenticate(SshdKeys.User, SshdKeys.Password);
					SshChannel channel = session.OpenSession();
					channel.RequestSubsystem("sftp");
					channel.Send(new byte[] { 0, 0, 0, 5, 1, 0, 0, 0, 3 }, 0, 9);
					byte[] reply = new byte[5];
					int read = 0;
					while (read < 5)
						read += channel.Receive(reply, read, 5 - read);
					Assert.Equal(2, reply[4]);
					channel.Shutdown();
					Assert.Equal(SshChannelState.Closed, channel.State);

					SshChannel other = session.OpenSession();
					var ex = Assert.Throws<SshException>(() => other.RequestSubsystem("no-such-subsystem"));
					Assert.Equal(SshExceptionStatus.OperationFailure, ex.Status);
					Assert.Equal("ok\n", Exec(session, "echo ok"));
				}
			}
			finally
			{
				Stop(sshd);
			}
		}

		/// <summary>
		/// The server's host key is reported before it is used, with the fingerprint ssh-keygen
		/// gives for the key file; a key the handler does not accept ends the session.
		/// </summary>
		[Fact]
		public void FingerprintCheck_ReportsHostKey()
		{
			int port;
			Process sshd = StartSshd(out port, "HostKeyAlgorithms ssh-ed25519");
			try
			{
				string expected = SshdKeys.Run("ssh-keygen", "-l -E sha256 -f " + Path.Combine(keys.Folder, "host_ed25519.pub")).Split(' ')[1];
				var socket = new ProxySocket();
				socket.Connect("127.0.0.1", port);
				using (var session = new SshSession(socket))
				{
					string reported = null;
					session.FingerprintCheck += (sender, e) => { reported = e.Fingerprint.ToString(SignatureHashAlgorithm.SHA256, true); e.Accept = true; };
					session.Negotiate();
					Assert.Equal(expected, "SHA256:" + reported.TrimEnd('='));
					Assert.Equal(SshHostKeyAlgorithm.ED25519, session.ServerKey.KeyAlgorithm);
				}

				socket = new ProxySocket();
				socket.Connect("127.0.0.1", port);
				using (var session = new SshSession(socket))
				{
					session.FingerprintCheck += (sender, e) => e.Accept = false;
					var ex = Assert.Throws<SshException>(() => session.Negotiate());
					Assert.Equal("9", ex.ProtocolCode);
					Assert.Equal(SshState.Closed, session.State);
				}
			}
			finally
			{
				Stop(sshd);
			}
		}

		/// <summary>
		/// A server that offers no cipher the session knows is refused during key exchange.
		/// </summary>
		[Fact]
		public void Negotiate_NoCommonCipher_Fails()
		{
			int port;
			Process sshd = StartSshd(out port, "Ciphers 3des-cbc,aes128-cbc");
			try
			{
				var ex = Assert.Throws<SshException>(() => Connect(port));
				Assert.Equal("3", ex.ProtocolCode);
				Assert.Contains("encryption", ex.Message);
			}
			finally
			{
				Stop(sshd);
			}
		}

		/// <summary>
		/// A peer that speaks an old SSH version, that closes the connection before its
		/// identification, or that says nothing within the timeout, ends the negotiation with an
		/// SshException.
		/// </summary>
		[Theory]
		[InlineData("SSH-1.5-old\r\n", "8", SshExceptionStatus.ProtocolError)]
		[InlineData("", null, SshExceptionStatus.ConnectionClosed)]
		[InlineData(null, null, SshExceptionStatus.Timeout)]
		public void Negotiate_NotAnSsh2Server_Fails(string greeting, string code, SshExceptionStatus status)
		{
			var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			var server = new Thread(() =>
			{
				using (Socket client = listener.AcceptSocket())
				{
					if (greeting == null)
						Thread.Sleep(1500);
					else
						client.Send(Encoding.ASCII.GetBytes(greeting));
					client.Shutdown(SocketShutdown.Send);
				}
			});
			server.Start();
			try
			{
				var ex = Assert.Throws<SshException>(() => Connect(((System.Net.IPEndPoint)listener.LocalEndpoint).Port, 500));
				Assert.Equal(status, ex.Status);
				Assert.Equal(code, ex.ProtocolCode);
			}
			finally
			{
				server.Join();
				listener.Stop();
			}
		}
	}

	// A test class with its own sshd (the one of SshTests) and two temp folders: the remote one, owned by the test
	// user the client logs in as, and a local one.
	public abstract class SshdFolderTests : IClassFixture<SshdKeys>, IDisposable
	{
		protected readonly Process sshd;
		protected readonly int port;
		protected readonly string remote;
		protected readonly string local;

		protected SshdFolderTests(SshdKeys keys, string name)
		{
			remote = Directory.CreateTempSubdirectory(name).FullName;
			local = Directory.CreateTempSubdirectory(name + "-local").FullName;
			sshd = new SshTests(keys).StartSshd(out port);
			SshdKeys.Run("chown", SshdKeys.User + " " + remote);
		}

		public void Dispose()
		{
			sshd.Kill(true);
			sshd.WaitForExit();
			Directory.Delete(remote, true);
			Directory.Delete(local, true);
		}
	}
}
