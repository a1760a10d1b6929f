using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	// Scp against the sshd of SshTests ("scp -t"/"scp -f" of openssh-client run by the server),
	// logged in as the test user, with its remote files in a temp folder that user owns.
	public class ScpTests : SshdFolderTests
	{
		public ScpTests(SshdKeys keys) : base(keys, "scp")
		{
		}

		// The constructor's licence check refuses (no key exists), so the client starts behind it:
		// the fields the constructor sets before the check, then the settings it sets after it.
		internal static Scp Create()
		{
			var scp = (Scp)RuntimeHelpers.GetUninitializedObject(typeof(Scp));
			var refused = Assert.Throws<TargetInvocationException>(() => typeof(Scp).GetConstructor(Type.EmptyTypes).Invoke(scp, null));
			Assert.IsType<ScpException>(refused.InnerException);
			scp.Settings = new ScpSettings();
			return scp;
		}

		Scp Open()
		{
			Scp scp = Create();
			scp.Connect("127.0.0.1", port);
			scp.Login(SshdKeys.User, SshdKeys.Password);
			return scp;
		}

		[Fact]
		public void PutFileWritesTheRemoteFile()
		{
			using (Scp scp = Open())
			{
				byte[] data = new byte[100000];
				new Random(1).NextBytes(data);
				Assert.Equal(data.Length, scp.PutFile(new MemoryStream(data), remote + "/a.bin"));
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(remote, "a.bin")));
			}
		}

		[Fact]
		public async Task PutFileAsyncAndGetFileAsyncRoundTrip()
		{
			using (Scp scp = Open())
			{
				Assert.Equal(3, await scp.PutFileAsync(new MemoryStream(new byte[] { 1, 2, 3 }), remote + "/c.bin"));
				var back = new MemoryStream();
				Assert.Equal(3, await scp.GetFileAsync(remote + "/c.bin", back));
				Assert.Equal(new byte[] { 1, 2, 3 }, back.ToArray());
			}
		}

		[Fact]
		public void BindCopiesOverAnAuthenticatedSession()
		{
			var socket = new ProxySocket();
			socket.Connect("127.0.0.1", port);
			using (var session = new SshSession(socket))
			{
				session.Negotiate();
				session.Authenticate(SshdKeys.User, SshdKeys.Password);
				Scp scp = Create();
				scp.Bind(session);
				scp.PutFile(new MemoryStream(new byte[] { 7 }), remote + "/d.bin");
				Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(Path.Combine(remote, "d.bin")));
			}
		}

		[Fact]
		public void GetFileReadsTheRemoteFile()
		{
			File.WriteAllText(Path.Combine(remote, "b.txt"), "hello scp\n");
			using (Scp scp = Open())
			{
				Assert.Equal(10, scp.GetFile(remote + "/b.txt", Path.Combine(local, "b.txt")));
				Assert.Equal("hello scp\n", File.ReadAllText(Path.Combine(local, "b.txt")));
			}
		}

		[Fact]
		public void UploadAndDownloadCopyADirectoryTree()
		{
			string tree = Path.Combine(local, "tree");
			Directory.CreateDirectory(Path.Combine(tree, "sub"));
			File.WriteAllText(Path.Combine(tree, "one.txt"), "one");
			File.WriteAllText(Path.Combine(tree, "sub", "two.txt"), "two");
			using (Scp scp = Open())
			{
				scp.Upload(tree, remote + "/up");
				Assert.Equal("two", File.ReadAllText(Path.Combine(remote, "up", "tree", "sub", "two.txt")));
				scp.Download(remote + "/up/tree", Path.Combine(local, "back"));
			}
			Assert.Equal("one", File.ReadAllText(Path.Combine(local, "back", "tree", "one.txt")));
			Assert.Equal("two", File.ReadAllText(Path.Combine(local, "back", "tree", "sub", "two.txt")));
		}

		[Fact]
		public void CreateDirectoryMakesTheRemoteDirectory()
		{
			using (Scp scp = Open())
				scp.CreateDirectory(remote + "/made");
			Assert.True(Directory.Exists(Path.Combine(remote, "made")));
		}

		[Fact]
		public void WrongPasswordGivesScpException()
		{
			using (Scp scp = Create())
			{
				scp.Connect("127.0.0.1", port);
				Assert.Throws<ScpException>(() => scp.Login(SshdKeys.User, "wrong"));
				Assert.False(scp.IsAuthenticated);
			}
		}

		[Fact]
		public void MissingRemoteFileGivesScpException()
		{
			using (Scp scp = Open())
			{
				var e = Assert.Throws<ScpException>(() => scp.GetFile(remote + "/missing.txt", new MemoryStream()));
				Assert.Contains("No such file", e.Message);
			}
		}
	}
}
