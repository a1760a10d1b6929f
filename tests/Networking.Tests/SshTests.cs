using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
		readonly SshdKeys keys;

		public SshTests(SshdKeys keys)
		{
			this.keys = keys;
		}

		/// <summary>
		/// Starts sshd with the extra config lines and returns it with its port.
		/// </summary>
		Process StartSshd(out int port, params string[] config)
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
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port))
						return process;
				}
				catch (SocketException)
				{
					Thread.Sleep(50);
				}
			}
			process.Kill();
			throw new InvalidOperationException("sshd did not start.");
		}

		static SshSession Connect(int port)
		{
			var socket = new ProxySocket();
			socket.Connect("127.0.0.1", port);
			var session = new SshSession(socket);
			session.Timeout = 30000;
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
	}
}
