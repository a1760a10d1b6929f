using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Rebex.Legacy;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	// Sftp against the sftp subsystem of the sshd of SshTests, logged in as the test user, with its
	// remote files in a temp folder that user owns.
	public class SftpTests : SshdFolderTests
	{
		public SftpTests(SshdKeys keys) : base(keys, "sftp")
		{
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

		// files the tests write into the remote folder belong to the test user
		void GiveToUser()
		{
			SshdKeys.Run("chown", "-R " + SshdKeys.User + " " + remote);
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

		[Fact]
		public void GetListAndGetNameListShowTheFolder()
		{
			File.WriteAllText(Path.Combine(remote, "a.txt"), "hello");
			Directory.CreateDirectory(Path.Combine(remote, "sub"));
			using (Sftp sftp = Open())
			{
				SftpItemCollection list = sftp.GetList(remote);
				SftpItem a = list.Cast<SftpItem>().Single(i => i.Name == "a.txt");
				Assert.True(a.IsFile);
				Assert.Equal(5, a.Length);
				Assert.True(list.Cast<SftpItem>().Single(i => i.Name == "sub").IsDirectory);
				Assert.Equal(new[] { "a.txt", "sub" }, sftp.GetNameList(remote).OrderBy(n => n, StringComparer.Ordinal));
			}
		}

		[Fact]
		public void SftpItemComparerSortsAListFromTheServer()
		{
			File.WriteAllText(Path.Combine(remote, "a.txt"), "hello world");
			File.WriteAllText(Path.Combine(remote, "b.txt"), "hi");
			File.SetLastWriteTimeUtc(Path.Combine(remote, "a.txt"), new DateTime(2021, 1, 1, 0, 0, 0, DateTimeKind.Utc));
			File.SetLastWriteTimeUtc(Path.Combine(remote, "b.txt"), new DateTime(2019, 1, 1, 0, 0, 0, DateTimeKind.Utc));
			using (Sftp sftp = Open())
			{
				SftpItem[] items = sftp.GetList(remote).Cast<SftpItem>().ToArray();
				string Sorted(SftpItemComparerType type, Rebex.IO.SortingOrder order)
				{
					Array.Sort(items, new SftpItemComparer(type, order));
					return string.Join(",", items.Select(i => i.Name));
				}

				Assert.Equal("b.txt,a.txt", Sorted(SftpItemComparerType.Name, Rebex.IO.SortingOrder.Descending));
				Assert.Equal("b.txt,a.txt", Sorted(SftpItemComparerType.Size, Rebex.IO.SortingOrder.Ascending));
				Assert.Equal("a.txt,b.txt", Sorted(SftpItemComparerType.DateModified, Rebex.IO.SortingOrder.Descending));
				Assert.Throws<InvalidOperationException>(() => new SftpItemComparer((SftpItemComparerType)99));
			}
		}

		[Fact]
		public void PutFileAndGetFileRoundTripStreamsAndLocalPaths()
		{
			byte[] data = new byte[300000];
			new Random(1).NextBytes(data);
			using (Sftp sftp = Open())
			{
				Assert.Equal(data.Length, sftp.PutFile(new MemoryStream(data), remote + "/a.bin"));
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(remote, "a.bin")));
				var back = new MemoryStream();
				Assert.Equal(data.Length, sftp.GetFile(remote + "/a.bin", back));
				Assert.Equal(data, back.ToArray());

				File.WriteAllBytes(Path.Combine(local, "l.bin"), data);
				Assert.Equal(data.Length, sftp.PutFile(Path.Combine(local, "l.bin"), remote + "/l.bin"));
				Assert.Equal(data.Length, sftp.GetFile(remote + "/l.bin", Path.Combine(local, "back.bin")));
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(local, "back.bin")));
			}
		}

		[Fact]
		public void ASingleGetFileAndPutFileReportStartGrowingBytesAndEnd()
		{
			byte[] data = new byte[300000];
			using (Sftp sftp = Open())
			{
				var events = new System.Collections.Generic.List<Rebex.IO.TransferProgressChangedEventArgs>();
				sftp.TransferProgressChanged += (sender, e) => events.Add(e);
				foreach (Action transfer in new Action[] { () => sftp.PutFile(new MemoryStream(data), remote + "/a.bin"), () => sftp.GetFile(remote + "/a.bin", new MemoryStream()) })
				{
					events.Clear();
					transfer();
					Assert.Equal(Rebex.IO.TransferProgressState.FileTransferring, events.First().TransferState);
					Assert.Equal(Rebex.IO.TransferProgressState.FileTransferred, events.Last().TransferState);
					Assert.Equal(1, events.Last().FilesTransferred);
					Assert.Equal(data.Length, events.Last().BytesTransferred);
					long[] bytes = events.Where(e => e.TransferState == Rebex.IO.TransferProgressState.DataBlockProcessed).Select(e => e.BytesTransferred).ToArray();
					Assert.Equal(bytes.OrderBy(b => b), bytes);
					Assert.Equal(data.Length, bytes.Last());
					Assert.All(events, e => Assert.Equal(data.Length, e.BytesTotal));
				}
			}
		}

		[Fact]
		public void ABatchUploadAndDownloadEndAtTheirFilesBytes()
		{
			string tree = Path.Combine(local, "up");
			Directory.CreateDirectory(tree);
			File.WriteAllBytes(Path.Combine(tree, "a.bin"), new byte[100000]);
			File.WriteAllBytes(Path.Combine(tree, "b.bin"), new byte[50000]);
			string back = Path.Combine(local, "back");
			Directory.CreateDirectory(back);
			using (Sftp sftp = Open())
			{
				var events = new System.Collections.Generic.List<Rebex.IO.TransferProgressChangedEventArgs>();
				sftp.TransferProgressChanged += (sender, e) => events.Add(e);
				foreach (Action batch in new Action[] { () => sftp.Upload(tree, remote), () => sftp.Download(remote + "/up", back) })
				{
					events.Clear();
					batch();
					Assert.Equal(new long[] { 100000, 50000 }, events.Where(e => e.TransferState == Rebex.IO.TransferProgressState.FileTransferred).Select(e => e.BytesTransferred).OrderDescending());
					Rebex.IO.TransferProgressChangedEventArgs end = events.Last();
					Assert.Equal(Rebex.IO.TransferProgressState.TransferCompleted, end.TransferState);
					Assert.Equal(150000, end.BytesTotal);
					Assert.Equal(100, end.ProgressPercentage);
				}
			}
		}

		[Fact]
		public void DirectoryAndFileOperationsChangeTheServersTree()
		{
			using (Sftp sftp = Open())
			{
				sftp.ChangeDirectory(remote);
				Assert.Equal(remote, sftp.GetCurrentDirectory());
				sftp.CreateDirectory("dir");
				Assert.True(Directory.Exists(Path.Combine(remote, "dir")));
				Assert.True(sftp.DirectoryExists("dir"));
				Assert.False(sftp.DirectoryExists("none"));
				sftp.ChangeDirectory("dir");
				Assert.Equal(remote + "/dir", sftp.GetCurrentDirectory());
				sftp.ChangeDirectory("..");
				Assert.Equal(remote, sftp.GetCurrentDirectory());

				sftp.PutFile(new MemoryStream(new byte[] { 1, 2, 3 }), "f.bin");
				Assert.True(sftp.FileExists("f.bin"));
				Assert.False(sftp.FileExists("dir"));
				Assert.Equal(3, sftp.GetFileLength("f.bin"));
				sftp.Rename("f.bin", "dir/g.bin");
				Assert.False(sftp.FileExists("f.bin"));
				Assert.True(File.Exists(Path.Combine(remote, "dir", "g.bin")));
				sftp.DeleteFile("dir/g.bin");
				Assert.False(File.Exists(Path.Combine(remote, "dir", "g.bin")));
				sftp.RemoveDirectory("dir");
				Assert.False(Directory.Exists(Path.Combine(remote, "dir")));
			}
		}

		[Fact]
		public void UploadAndDownloadCopyAFolderTree()
		{
			string tree = Path.Combine(local, "tree");
			Directory.CreateDirectory(Path.Combine(tree, "inner"));
			File.WriteAllText(Path.Combine(tree, "a.txt"), "alpha");
			File.WriteAllText(Path.Combine(tree, "inner", "b.txt"), "beta");
			using (Sftp sftp = Open())
			{
				sftp.Upload(tree, remote);
				Assert.Equal("alpha", File.ReadAllText(Path.Combine(remote, "tree", "a.txt")));
				Assert.Equal("beta", File.ReadAllText(Path.Combine(remote, "tree", "inner", "b.txt")));

				string back = Path.Combine(local, "back");
				Directory.CreateDirectory(back);
				sftp.Download(remote + "/tree", back);
				Assert.Equal("alpha", File.ReadAllText(Path.Combine(back, "tree", "a.txt")));
				Assert.Equal("beta", File.ReadAllText(Path.Combine(back, "tree", "inner", "b.txt")));
			}
		}

		[Fact]
		public void AMissingFileGivesTheServersStatus()
		{
			using (Sftp sftp = Open())
			{
				var error = Assert.Throws<SftpException>(() => sftp.GetFile(remote + "/missing.bin", new MemoryStream()));
				Assert.Equal(SftpExceptionStatus.ProtocolError, error.Status);
				Assert.Equal(SftpErrorCode.NoSuchFile, error.Code);
				Assert.Throws<SftpException>(() => sftp.DeleteFile(remote + "/missing.bin"));
			}
		}

		[Fact]
		public void GetConnectionStateSeesTheServerDropTheConnection()
		{
			using (Sftp sftp = Open())
			{
				Assert.True(sftp.GetConnectionState().Connected);
				sftp.CheckConnectionState();
				// the server and its per-connection processes end: the connection drops for real
				sshd.Kill(true);
				sshd.WaitForExit();
				// the end of the processes reaches the client's socket a moment later
				SftpConnectionState state;
				DateTime deadline = DateTime.UtcNow.AddSeconds(5);
				while ((state = sftp.GetConnectionState()).Connected && DateTime.UtcNow < deadline)
					System.Threading.Thread.Sleep(50);
				Assert.False(state.Connected);
				Assert.Equal((int)System.Net.Sockets.SocketError.ConnectionReset, state.NativeErrorCode);
			}
		}

		[Fact]
		public void AWrongPasswordIsRefused()
		{
			using (var sftp = new Sftp())
			{
				sftp.DoConnect("127.0.0.1", port, null, null);
				Assert.Throws<SftpException>(() => sftp.Login(SshdKeys.User, "wrong"));
				Assert.False(sftp.IsAuthenticated);
			}
		}

		[Fact]
		public async System.Threading.Tasks.Task TaskBasedOperationsRunThroughTheDispatcher()
		{
			File.WriteAllText(Path.Combine(remote, "a.txt"), "hello");
			using (Sftp sftp = Open())
			{
				var back = new MemoryStream();
				Assert.Equal(5, await sftp.GetFileAsync(remote + "/a.txt", back, 0, -1));
				Assert.Equal("hello", System.Text.Encoding.ASCII.GetString(back.ToArray()));
				await Assert.ThrowsAsync<SftpException>(() => sftp.GetListAsync(remote + "/none"));
				await ((IFtp)sftp).DisconnectAsync(null);
				Assert.False(sftp.IsConnected);
			}
		}

		[Fact]
		public void StreamsSetAttributesAndSetFileDateTimeChangeTheRemoteFile()
		{
			string file = Path.Combine(remote, "t.txt");
			File.WriteAllText(file, "x");
			GiveToUser();
			var time = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
			using (Sftp sftp = Open())
			{
				using (Stream upload = sftp.GetUploadStream(remote + "/t.txt"))
					upload.Write(new byte[] { 7, 8 });
				using (Stream download = sftp.GetDownloadStream(remote + "/t.txt"))
					Assert.Equal(new byte[] { 7, 8 }, new BinaryReader(download).ReadBytes(5));
				sftp.SetAttributes(remote + "/t.txt", new SftpAttributes { Permissions = SftpPermissions.OwnerRead | SftpPermissions.OwnerWrite });
				Assert.Equal(UnixFileMode.UserRead | UnixFileMode.UserWrite, File.GetUnixFileMode(file));
				sftp.SetFileDateTime(remote + "/t.txt", time);
				Assert.Equal(time, File.GetLastWriteTimeUtc(file));
				Assert.Equal(time, sftp.GetFileDateTime(remote + "/t.txt").ToUniversalTime());
			}
		}

		[Fact]
		public void CreateSymlinkAndResolveSymlinkPointAtTheTarget()
		{
			File.WriteAllText(Path.Combine(remote, "target.txt"), "x");
			GiveToUser();
			using (Sftp sftp = Open())
			{
				sftp.CreateSymlink(remote + "/link", remote + "/target.txt");
				Assert.Equal(remote + "/target.txt", new FileInfo(Path.Combine(remote, "link")).LinkTarget);
				Assert.Equal(remote + "/target.txt", sftp.ResolveSymlink(remote + "/link"));
				sftp.CreateLink(remote + "/hard", remote + "/target.txt", LinkType.Hard);
				Assert.Equal("x", File.ReadAllText(Path.Combine(remote, "hard")));
				Assert.Null(new FileInfo(Path.Combine(remote, "hard")).LinkTarget);
				// a plain file is no link: the server's failure status comes back
				Assert.Throws<SftpException>(() => sftp.ResolveSymlink(remote + "/target.txt"));
			}
		}

		[Fact]
		public void GetFileSystemInfoDescribesTheRemoteVolume()
		{
			var drive = new DriveInfo(remote);
			using (Sftp sftp = Open())
			{
				SftpFileSystemInfo info = sftp.GetFileSystemInfo(remote);
				Assert.Equal(drive.TotalSize, info.TotalSpace);
				Assert.True(info.FreeSpace > 0);
				Assert.False(info.IsReadOnly);
			}
		}

		[Fact]
		public void DeleteRecursiveRemovesATree()
		{
			Directory.CreateDirectory(Path.Combine(remote, "tree", "inner"));
			File.WriteAllText(Path.Combine(remote, "tree", "a.txt"), "a");
			File.WriteAllText(Path.Combine(remote, "tree", "inner", "b.txt"), "b");
			GiveToUser();
			using (Sftp sftp = Open())
			{
				sftp.Delete(remote + "/tree", Rebex.IO.TraversalMode.Recursive);
				Assert.False(Directory.Exists(Path.Combine(remote, "tree")));
			}
		}

		[Fact]
		public async System.Threading.Tasks.Task RestoredDispatcherCasesRunTheirCores()
		{
			File.WriteAllText(Path.Combine(remote, "a.txt"), "a");
			GiveToUser();
			var time = new DateTime(2021, 1, 2, 3, 4, 5, DateTimeKind.Utc);
			using (Sftp sftp = Open())
			{
				await sftp.SetFileDateTimeAsync(remote + "/a.txt", time);
				Assert.Equal(time, (await sftp.GetFileDateTimeAsync(remote + "/a.txt")).ToUniversalTime());
				await sftp.CreateLinkAsync(remote + "/l", remote + "/a.txt", LinkType.Symbolic);
				Assert.Equal(remote + "/a.txt", await sftp.ResolveSymlinkAsync(remote + "/l"));
				Assert.True(await sftp.FileExistsAsync(remote + "/a.txt"));
				Assert.False(await sftp.DirectoryExistsAsync(remote + "/a.txt"));
				Assert.NotNull((await sftp.GetFileSystemInfoAsync(remote)).TotalSpace);
				var stream = await sftp.GetStreamAsync(remote + "/a.txt", FileMode.Truncate, FileAccess.Write);
				stream.Dispose();
				Assert.Equal(0, new FileInfo(Path.Combine(remote, "a.txt")).Length);
				await sftp.RenameAsync(remote + "/a.txt", remote + "/b.txt");
				await sftp.DeleteAsync(remote + "/b.txt", Rebex.IO.TraversalMode.NonRecursive);
				Assert.False(File.Exists(Path.Combine(remote, "b.txt")));
				await sftp.DisconnectAsync();
				Assert.False(sftp.IsConnected);
			}
		}

		[Fact]
		public async System.Threading.Tasks.Task TaskBasedBatchListAndApmEntriesWork()
		{
			string tree = Path.Combine(local, "tree");
			Directory.CreateDirectory(tree);
			File.WriteAllText(Path.Combine(tree, "a.txt"), "alpha");
			using (Sftp sftp = Open())
			{
				await sftp.UploadAsync(tree, remote, Rebex.IO.TraversalMode.Recursive, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.ThrowException);
				Assert.Equal(new[] { "a.txt" }, await sftp.GetNameListAsync(remote + "/tree"));
				Assert.Contains("a.txt", (await sftp.GetRawListAsync(remote + "/tree")).Single());
				string back = Path.Combine(local, "back");
				await sftp.DownloadAsync(remote + "/tree", back, Rebex.IO.TraversalMode.Recursive, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.ThrowException);
				Assert.Equal("alpha", File.ReadAllText(Path.Combine(back, "tree", "a.txt")));
				var stream = new MemoryStream();
				Assert.Equal(5, sftp.EndGetFile(sftp.BeginGetFile(remote + "/tree/a.txt", stream, null, null)));
				sftp.EndDeleteFile(sftp.BeginDeleteFile(remote + "/tree/a.txt", null, null));
				Assert.False(File.Exists(Path.Combine(remote, "tree", "a.txt")));
				await sftp.ChangeDirectoryAsync(remote);
				Assert.Equal(remote + "/d", await sftp.CreateDirectoryAsync("d"));
				Assert.Equal(3, await sftp.PutFileAsync(new MemoryStream(new byte[] { 1, 2, 3 }), "d/f.bin"));
				Assert.Equal(3, await sftp.GetFileLengthAsync("d/f.bin"));
				await sftp.DeleteFileAsync("d/f.bin");
				await sftp.RemoveDirectoryAsync("d");
				Assert.False(Directory.Exists(Path.Combine(remote, "d")));
			}
		}

		[Fact]
		public void LegacyApmExtensionsRunTheOperations()
		{
			var time = new DateTime(2019, 3, 4, 5, 6, 7, DateTimeKind.Utc);
			using (Sftp sftp = Open())
			{
				string path = remote + "/p.bin";
				Assert.Equal(3, SftpExtensions.EndPutFile(sftp, SftpExtensions.BeginPutFile(sftp, new MemoryStream(new byte[] { 1, 2, 3 }), path, null, null)));
				SftpExtensions.EndSetFileDateTime(sftp, SftpExtensions.BeginSetFileDateTime(sftp, path, time, null, null));
				Assert.Equal(time, SftpExtensions.EndGetFileDateTime(sftp, SftpExtensions.BeginGetFileDateTime(sftp, path, null, null)).ToUniversalTime());
				Assert.Equal(3, SftpExtensions.EndGetInfo(sftp, SftpExtensions.BeginGetInfo(sftp, path, true, null, null)).Length);
				using (Stream stream = SftpExtensions.EndGetStream(sftp, SftpExtensions.BeginGetStream(sftp, path, FileMode.Open, FileAccess.Read, null, null)))
					Assert.Equal(2, new BinaryReader(stream).ReadBytes(3)[1]);
				SftpExtensions.EndKeepAlive(sftp, SftpExtensions.BeginKeepAlive(sftp, null, null));
				SftpExtensions.EndDelete(sftp, SftpExtensions.BeginDelete(sftp, path, Rebex.IO.TraversalMode.NonRecursive, null, null));
				Assert.False(File.Exists(Path.Combine(remote, "p.bin")));
			}
		}
	}
}
