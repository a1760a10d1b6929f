using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Rebex.IO;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	// A vsftpd from Debian's packages on 127.0.0.1, with its config and files in a temp folder;
	// .ci/run makes the local user ftptest.
	public sealed class VsftpdServer : IDisposable
	{
		public const string User = "ftptest";
		public const string Password = "ftptest-pw1";
		public readonly int Port;
		public readonly string Root;
		readonly Process process;

		public VsftpdServer()
		{
			string dir = Directory.CreateTempSubdirectory("vsftpd").FullName;
			Root = Path.Combine(dir, "root");
			Directory.CreateDirectory(Root);
			Directory.CreateDirectory(Path.Combine(dir, "empty"));
			Process.Start("chmod", "755 " + dir).WaitForExit();
			Process.Start("chown", User + " " + Root).WaitForExit();
			Port = ProxyTests.FreePort();
			int pasv = 40000 + Port % 20000;
			string config = Path.Combine(dir, "vsftpd.conf");
			File.WriteAllText(config, string.Join("\n",
				"listen=YES", "listen_ipv6=NO", "listen_address=127.0.0.1", "listen_port=" + Port,
				"anonymous_enable=NO", "local_enable=YES", "write_enable=YES", "local_umask=022",
				"pasv_enable=YES", "pasv_address=127.0.0.1", "pasv_min_port=" + pasv, "pasv_max_port=" + (pasv + 50),
				"port_enable=YES", "connect_from_port_20=NO", "seccomp_sandbox=NO", "background=NO",
				"secure_chroot_dir=" + Path.Combine(dir, "empty"), "pam_service_name=vsftpd", "local_root=" + Root, ""));
			process = Process.Start(new ProcessStartInfo("/usr/sbin/vsftpd", config) { RedirectStandardError = true, RedirectStandardOutput = true });
			WaitForPort(Port, "vsftpd");
		}

		internal static void WaitForPort(int port, string name)
		{
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port))
						return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			throw new InvalidOperationException(name + " did not start.");
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	// A second FTP server, pyftpdlib from Debian's python3-pyftpdlib, for what vsftpd lacks:
	// MLSD, MLST and MFMT. Its root is a temp folder, seen by the client as "/".
	public sealed class PyftpdlibServer : IDisposable
	{
		public readonly int Port;
		public readonly string Root = Directory.CreateTempSubdirectory("pyftpdlib").FullName;
		readonly Process process;

		public PyftpdlibServer()
		{
			Port = ProxyTests.FreePort();
			int pasv = 40000 + Port % 20000;
			process = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + Port + " -w -d " + Root
				+ " -u " + VsftpdServer.User + " -P " + VsftpdServer.Password + " -r " + pasv + "-" + (pasv + 50)) { RedirectStandardError = true, RedirectStandardOutput = true });
			process.ErrorDataReceived += (s, e) => { };
			process.BeginErrorReadLine();
			VsftpdServer.WaitForPort(Port, "pyftpdlib");
		}

		public Ftp Open()
		{
			var ftp = new Ftp();
			ftp.DoConnectImpl("127.0.0.1", Port, null, SslMode.None, FtpSecureUpgradeType.Any);
			ftp.Login(VsftpdServer.User, VsftpdServer.Password);
			return ftp;
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	public class FtpExtensionTests : IClassFixture<PyftpdlibServer>
	{
		readonly PyftpdlibServer server;

		public FtpExtensionTests(PyftpdlibServer server)
		{
			this.server = server;
		}

		Ftp Open(string folder, StringBuilder commands)
		{
			Ftp ftp = server.Open();
			Directory.CreateDirectory(Path.Combine(server.Root, folder));
			ftp.ChangeDirectory("/" + folder);
			ftp.CommandSent += (s, e) => commands.AppendLine(e.Command);
			return ftp;
		}

		[Fact]
		public void MlsdListsWithAMask()
		{
			var commands = new StringBuilder();
			var ftp = Open("mlsd", commands);
			File.WriteAllText(Path.Combine(server.Root, "mlsd/a.txt"), "a");
			File.WriteAllText(Path.Combine(server.Root, "mlsd/b.bin"), "b");

			FtpItemCollection list = ftp.GetList("*.txt");
			Assert.Equal("a.txt", Assert.Single(list).Name);
			Assert.Single(ftp.GetRawList("/mlsd/*.txt", FtpListingType.MachineProcessingList), line => line.EndsWith(" a.txt"));
			Assert.Contains("MLSD\n", commands.ToString());
			Assert.Contains("MLSD /mlsd\n", commands.ToString());
			ftp.Disconnect();
		}

		[Fact]
		public void DatesGoThroughMfmtAndMlst()
		{
			var commands = new StringBuilder();
			var ftp = Open("dates", commands);
			File.WriteAllText(Path.Combine(server.Root, "dates/f.txt"), "f");

			var time = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
			ftp.SetFileDateTime("f.txt", time);
			Assert.Equal(time, File.GetLastWriteTimeUtc(Path.Combine(server.Root, "dates/f.txt")));
			Assert.Equal(time, ftp.GetFileDateTime("f.txt").ToUniversalTime());
			Assert.True(ftp.FileExists("f.txt"));
			Assert.False(ftp.FileExists("missing.txt"));
			Assert.Contains("MFMT 20210304050607 f.txt", commands.ToString());
			Assert.Contains("MLST f.txt", commands.ToString());
			Assert.DoesNotContain("MDTM", commands.ToString());
			ftp.Disconnect();
		}

		// Begin/EndReinitialize are obsolete with the error flag, so they are reached by name.
		[Fact]
		public void BeginReinitializeEndsTheLogin()
		{
			var ftp = Open("rein", new StringBuilder());
			var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			var ar = (IAsyncResult)typeof(Ftp).GetMethod("BeginReinitialize", flags).Invoke(ftp, new object[] { null, null });
			typeof(Ftp).GetMethod("EndReinitialize", flags).Invoke(ftp, new object[] { ar });
			Assert.Equal(530, Assert.Throws<FtpException>(() => ftp.GetCurrentDirectory()).Response.Code);
			ftp.Disconnect();
		}
	}

	public class FtpClientTests : IClassFixture<VsftpdServer>
	{
		readonly VsftpdServer server;

		public FtpClientTests(VsftpdServer server)
		{
			this.server = server;
		}

		// Connect's public overloads refuse at the licence check; the session starts at the
		// connect code behind it.
		Ftp Open(bool login = true)
		{
			var ftp = new Ftp();
			ftp.DoConnectImpl("127.0.0.1", server.Port, null, SslMode.None, FtpSecureUpgradeType.Any);
			if (login)
				ftp.Login(VsftpdServer.User, VsftpdServer.Password);
			return ftp;
		}

		// A fresh directory of the server's root for one test, as the session's current directory.
		string Folder(Ftp ftp, string name)
		{
			string path = Path.Combine(server.Root, name);
			Directory.CreateDirectory(path);
			Process.Start("chown", "-R " + VsftpdServer.User + " " + path).WaitForExit();
			ftp.ChangeDirectory(path);
			return path;
		}

		[Fact]
		public void ConnectReadsWelcomeAndLoginChecksPassword()
		{
			var ftp = new Ftp();
			string welcome = ftp.DoConnectImpl("127.0.0.1", server.Port, null, SslMode.None, FtpSecureUpgradeType.Any);
			Assert.Contains("vsFTPd", welcome);
			Assert.True(ftp.IsConnected);
			var error = Assert.Throws<FtpException>(() => ftp.Login(VsftpdServer.User, "wrong"));
			Assert.Equal(530, error.Response.Code);
			ftp.Disconnect();

			ftp = Open();
			Assert.True(ftp.IsAuthenticated);
			Assert.Equal(server.Root, ftp.GetCurrentDirectory());
			ftp.Disconnect();
			Assert.False(ftp.IsConnected);
		}

		[Fact]
		public void ListingsShowTheDirectory()
		{
			var ftp = Open();
			string dir = Folder(ftp, "list");
			File.WriteAllText(Path.Combine(dir, "a.txt"), "hello");
			Directory.CreateDirectory(Path.Combine(dir, "sub"));

			FtpItemCollection list = ftp.GetList();
			Assert.Equal(2, list.Count);
			Assert.True(Named(list, "a.txt").IsFile, Named(list, "a.txt").Path);
			Assert.Equal(5, Named(list, "a.txt").Length);
			Assert.True(Named(list, "sub").IsDirectory);
			Assert.Contains(ftp.GetRawList(), line => line.EndsWith(" a.txt"));
			Assert.Equal(new[] { "a.txt", "sub" }, Sorted(ftp.GetNameList()));
			ftp.Disconnect();
		}

		// GetItems and Delete of a tree run through the batch engine.
		[Fact]
		public void TreesAreListedAndDeleted()
		{
			var ftp = Open();
			string dir = Folder(ftp, "tree");
			Directory.CreateDirectory(Path.Combine(dir, "t/u"));
			File.WriteAllText(Path.Combine(dir, "t/u/f.txt"), "x");
			Process.Start("chown", "-R " + VsftpdServer.User + " " + dir).WaitForExit();

			Assert.Equal(3, ftp.GetItems(dir + "/t", TraversalMode.Recursive).Count);
			ftp.Delete(dir + "/t", TraversalMode.Recursive);
			Assert.False(Directory.Exists(Path.Combine(dir, "t")));
			ftp.Disconnect();
		}

		[Fact]
		public void BatchUploadAndDownloadCopyAFolderTree()
		{
			var ftp = Open();
			string dir = Folder(ftp, "batch");
			string local = Directory.CreateTempSubdirectory("batch").FullName;
			Directory.CreateDirectory(Path.Combine(local, "src/sub"));
			File.WriteAllText(Path.Combine(local, "src/a.txt"), "a");
			File.WriteAllText(Path.Combine(local, "src/sub/b.txt"), "bb");

			ftp.Upload(Path.Combine(local, "src"), dir, TraversalMode.Recursive);
			Assert.Equal("bb", File.ReadAllText(Path.Combine(dir, "src/sub/b.txt")));

			string back = Path.Combine(local, "back");
			Directory.CreateDirectory(back);
			ftp.Download(dir + "/src", back, TraversalMode.Recursive);
			Assert.Equal("a", File.ReadAllText(Path.Combine(back, "src/a.txt")));
			Assert.Equal("bb", File.ReadAllText(Path.Combine(back, "src/sub/b.txt")));
			ftp.Disconnect();
		}

		[Fact]
		public void FilesAndDirectoriesAreManaged()
		{
			var ftp = Open();
			string dir = Folder(ftp, "manage");
			File.WriteAllText(Path.Combine(dir, "old.txt"), "12345");
			Process.Start("chown", VsftpdServer.User + " " + Path.Combine(dir, "old.txt")).WaitForExit();

			ftp.Rename("old.txt", "new.txt");
			Assert.True(File.Exists(Path.Combine(dir, "new.txt")));
			Assert.True(ftp.FileExists("new.txt"));
			Assert.False(ftp.FileExists("old.txt"));
			Assert.Equal(5, ftp.GetFileLength("new.txt"));

			var time = new DateTime(2020, 5, 17, 10, 30, 0, DateTimeKind.Utc);
			ftp.SetFileDateTime("new.txt", time);
			Assert.Equal(time, File.GetLastWriteTimeUtc(Path.Combine(dir, "new.txt")));
			Assert.Equal(time, ftp.GetFileDateTime("new.txt").ToUniversalTime());

			ftp.DeleteFile("new.txt");
			Assert.False(File.Exists(Path.Combine(dir, "new.txt")));

			ftp.CreateDirectory("made");
			Assert.True(Directory.Exists(Path.Combine(dir, "made")));
			Assert.True(ftp.DirectoryExists("made"));
			ftp.ChangeDirectory("made");
			Assert.Equal(dir + "/made", ftp.GetCurrentDirectory());
			ftp.ChangeDirectory("..");
			ftp.RemoveDirectory("made");
			Assert.False(ftp.DirectoryExists("made"));
			ftp.Disconnect();
		}

		[Fact]
		public void ServerRepliesAreReported()
		{
			var ftp = Open();
			Folder(ftp, "errors");
			var error = Assert.Throws<FtpException>(() => ftp.GetFile("missing.txt", new MemoryStream()));
			Assert.Equal(550, error.Response.Code);
			error = Assert.Throws<FtpException>(() => ftp.ChangeDirectory("no/such/dir"));
			Assert.Equal(550, error.Response.Code);
			error = Assert.Throws<FtpException>(() => ftp.DeleteFile("missing.txt"));
			Assert.Equal(550, error.Response.Code);
			ftp.Disconnect();
		}

		// The task-based methods run through the same queue as Begin/End; a refused command faults
		// the task with the FtpException.
		[Fact]
		public async System.Threading.Tasks.Task TaskBasedMethodsTransferAndFault()
		{
			var ftp = new Ftp();
			ftp.DoConnectImpl("127.0.0.1", server.Port, null, SslMode.None, FtpSecureUpgradeType.Any);
			await ftp.LoginAsync(VsftpdServer.User, VsftpdServer.Password);
			string dir = Folder(ftp, "tasks");
			Assert.Equal(3, await ftp.PutFileAsync(new MemoryStream(new byte[] { 1, 2, 3 }), "t.bin"));
			Assert.Equal("t.bin", Assert.Single(await ftp.GetListAsync()).Name);
			var back = new MemoryStream();
			Assert.Equal(3, await ftp.GetFileAsync("t.bin", back));
			Assert.Equal(new byte[] { 1, 2, 3 }, back.ToArray());
			var error = await Assert.ThrowsAsync<FtpException>(() => ftp.GetFileLengthAsync("missing.bin"));
			Assert.Equal(550, error.Response.Code);
			await ftp.DeleteFileAsync("t.bin");
			Assert.False(File.Exists(Path.Combine(dir, "t.bin")));
			await ftp.DisconnectAsync();
			Assert.False(ftp.IsConnected);
		}

		[Fact]
		public void CommandsAndSessionState()
		{
			var ftp = Open();
			Assert.StartsWith("UNIX", ftp.GetSystemName());
			// a setter holds the session lock only while it runs
			ftp.Timeout = 30000;
			Assert.True(System.Threading.Tasks.Task.Run(() => ftp.KeepAlive()).Wait(10000));
			Assert.Contains("CHMOD", ftp.Site("HELP"));
			ftp.SendCommand("NOOP");
			Assert.Equal(200, ftp.ReadResponse().Code);
			// two replies in one read: Flush finds the second in the control connection's buffer
			ftp.SendCommand("NOOP\r\nSYST");
			Thread.Sleep(300);
			Assert.Equal(200, ftp.ReadResponse().Code);
			Assert.Equal(215, ftp.Flush(1).Code);
			Assert.True(ftp.GetConnectionState().Connected);
			ftp.Disconnect();
			Assert.False(ftp.GetConnectionState().Connected);
		}

		[Fact]
		public void CopyToAnotherServerAfterAFailedSource()
		{
			var source = Open();
			var destination = Open();
			string dir = Folder(source, "fxp");
			File.WriteAllText(Path.Combine(dir, "a.txt"), "fxp");
			Process.Start("chown", VsftpdServer.User + " " + Path.Combine(dir, "a.txt")).WaitForExit();
			destination.ChangeDirectory(dir);
			var error = Assert.Throws<FtpException>(() => source.CopyToAnotherServer(destination, "missing.txt", "b.txt"));
			Assert.Equal(550, error.Response.Code);
			source.CopyToAnotherServer(destination, "a.txt", "b.txt");
			Assert.Equal("fxp", File.ReadAllText(Path.Combine(dir, "b.txt")));
			source.Disconnect();
			destination.Disconnect();
		}

		[Fact]
		public void KeepAliveDuringAThrottledTransfer()
		{
			var ftp = Open();
			string dir = Folder(ftp, "keepalive");
			File.WriteAllBytes(Path.Combine(dir, "slow.bin"), new byte[120000]);
			// the control connection is checked every 5 s of a transfer: this one takes 6 s
			ftp.Settings.KeepAliveDuringTransfer = true;
			ftp.Settings.gbbss = 300;
			ftp.MaxDownloadSpeed = 20000;
			ftp.orldr = 4096;
			var commands = new StringBuilder();
			ftp.CommandSent += (s, e) => commands.AppendLine(e.Command);
			var output = new MemoryStream();
			Assert.Equal(120000, ftp.GetFile("slow.bin", output));
			Assert.Contains("NOOP", commands.ToString());
			Assert.StartsWith("UNIX", ftp.GetSystemName());
			ftp.Disconnect();
		}

		[Fact]
		public void DisposeClosesTheConnection()
		{
			var ftp = Open();
			var control = ftp.iqzxq;
			ftp.Dispose();
			Assert.False(control.IsConnected());
			Assert.Throws<ObjectDisposedException>(() => ftp.GetSystemName());
		}

		[Fact]
		public void ActiveModeTransfers()
		{
			var ftp = Open();
			string dir = Folder(ftp, "active");
			ftp.Passive = false;
			ftp.PutFile(new MemoryStream(Encoding.ASCII.GetBytes("active")), "a.txt");
			var output = new MemoryStream();
			ftp.GetFile("a.txt", output);
			Assert.Equal("active", Encoding.ASCII.GetString(output.ToArray()));
			Assert.Single(ftp.GetList());
			ftp.Disconnect();
		}

		[Fact]
		public void EventsReportCommandsRepliesAndProgress()
		{
			var ftp = Open();
			Folder(ftp, "events");
			var commands = new StringBuilder();
			var replies = new StringBuilder();
			long transferred = 0;
			ftp.CommandSent += (s, e) => commands.AppendLine(e.Command);
			ftp.ResponseRead += (s, e) => replies.AppendLine(e.Response);
			ftp.TransferProgressChanged += (s, e) => transferred = Math.Max(transferred, e.BytesTransferred);
			ftp.PutFile(new MemoryStream(new byte[100000]), "big.bin");
			Assert.Contains("STOR big.bin", commands.ToString());
			Assert.Contains("226 ", replies.ToString());
			Assert.Equal(100000, transferred);
			ftp.Disconnect();
		}

		// A single PutFile/GetFile counts its bytes once and FileTransferred carries them; each
		// direction keeps to its speed limit though one read or write holds more than a second's worth.
		[Fact]
		public void ASingleTransferReportsItsBytesAndKeepsToTheSpeedLimit()
		{
			var ftp = Open();
			Folder(ftp, "single");
			long transferred = -1;
			int percentage = -1, files = -1;
			ftp.TransferProgressChanged += (s, e) =>
			{
				percentage = e.ProgressPercentage;
				if (e.TransferState == TransferProgressState.FileTransferred)
				{
					transferred = e.BytesTransferred;
					files = e.FilesTotal;
				}
			};
			ftp.MaxUploadSpeed = 30000;
			var watch = Stopwatch.StartNew();
			ftp.PutFile(new MemoryStream(new byte[60000]), "s.bin");
			Assert.True(watch.ElapsedMilliseconds >= 1800, watch.ElapsedMilliseconds + " ms");
			Assert.Equal(60000, transferred);
			Assert.Equal(100, percentage);
			Assert.Equal(1, files);

			transferred = percentage = -1;
			ftp.MaxDownloadSpeed = 20000;
			watch.Restart();
			ftp.GetFile("s.bin", new MemoryStream());
			Assert.True(watch.ElapsedMilliseconds >= 2800, watch.ElapsedMilliseconds + " ms");
			Assert.Equal(60000, transferred);
			Assert.Equal(100, percentage);
			ftp.Disconnect();
		}

		[Fact]
		public void AbortStopsARunningTransfer()
		{
			var ftp = Open();
			string dir = Folder(ftp, "abort");
			File.WriteAllBytes(Path.Combine(dir, "big.bin"), new byte[50000000]);
			ftp.TransferProgressChanged += (s, e) => { if (e.BytesTransferred > 0) ftp.Abort(); };
			// progress is sampled every 100 ms: a slow target keeps the transfer running that long
			var error = Assert.Throws<FtpException>(() => ftp.GetFile("big.bin", new SlowStream()));
			Assert.Equal(FtpExceptionStatus.OperationAborted, error.Status);
			Assert.Equal("UNIX", ftp.GetSystemName().Substring(0, 4));
			ftp.Disconnect();
		}

		class SlowStream : MemoryStream
		{
			public override void Write(byte[] buffer, int offset, int count)
			{
				Thread.Sleep(1);
				base.Write(buffer, offset, count);
			}
		}

		static FtpItem Named(FtpItemCollection list, string name)
		{
			foreach (FtpItem item in list)
				if (item.Name == name)
					return item;
			return null;
		}

		static string[] Sorted(string[] names)
		{
			Array.Sort(names, StringComparer.Ordinal);
			return names;
		}

		[Fact]
		public void FilesGoUpAndDown()
		{
			var ftp = Open();
			string dir = Folder(ftp, "files");
			string local = Path.Combine(Directory.CreateTempSubdirectory("local").FullName, "up.txt");
			File.WriteAllText(local, "0123456789");

			Assert.Equal(10, ftp.PutFile(local, "up.txt"));
			Assert.Equal("0123456789", File.ReadAllText(Path.Combine(dir, "up.txt")));
			Assert.Equal(3, ftp.PutFile(new MemoryStream(Encoding.ASCII.GetBytes("abc")), "stream.txt"));
			Assert.Equal(3, ftp.AppendFile(new MemoryStream(Encoding.ASCII.GetBytes("def")), "stream.txt"));
			Assert.Equal("abcdef", File.ReadAllText(Path.Combine(dir, "stream.txt")));
			string unique = ftp.PutUniqueFile(new MemoryStream(Encoding.ASCII.GetBytes("u")));
			Assert.True(File.Exists(Path.Combine(dir, unique)));

			var output = new MemoryStream();
			Assert.Equal(10, ftp.GetFile("up.txt", output));
			Assert.Equal("0123456789", Encoding.ASCII.GetString(output.ToArray()));
			output = new MemoryStream();
			Assert.Equal(4, ftp.GetFile("up.txt", output, 6));
			Assert.Equal("6789", Encoding.ASCII.GetString(output.ToArray()));
			string down = local + ".down";
			Assert.Equal(10, ftp.GetFile("up.txt", down));
			Assert.Equal("0123456789", File.ReadAllText(down));

			using (Stream upload = ftp.GetUploadStream("viastream.txt"))
				upload.Write(Encoding.ASCII.GetBytes("xyz"), 0, 3);
			using (var reader = new StreamReader(ftp.GetDownloadStream("viastream.txt")))
				Assert.Equal("xyz", reader.ReadToEnd());
			Assert.Equal(3, ftp.GetFileLength("viastream.txt"));
			ftp.Disconnect();
		}

		[Fact]
		public void LicenceCheckRefusesConnect()
		{
			Assert.Throws<FtpException>(() => new Ftp().Connect("127.0.0.1", server.Port));
		}
	}
}
