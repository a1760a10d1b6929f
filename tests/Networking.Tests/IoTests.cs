using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using draralor;
using Rebex.IO;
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

		static string MakeTree()
		{
			string root = Directory.CreateTempSubdirectory("fileset").FullName;
			foreach (string file in new[] { "a.txt", "b.log", "docs/c.txt", "docs/d.bin", "docs/old/e.txt", "src/f.txt", "src/obj/g.txt" })
			{
				string path = Path.Combine(root, file);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, file);
			}
			return root;
		}

		[Theory]
		[InlineData("docs", TraversalMode.Recursive, "docs docs/c.txt docs/d.bin docs/old docs/old/e.txt")]
		[InlineData("docs", TraversalMode.NonRecursive, "docs")]
		[InlineData("*.txt", TraversalMode.MatchFilesShallow, "a.txt")]
		[InlineData("*.txt", TraversalMode.MatchFilesDeep, "a.txt docs/c.txt docs/old/e.txt src/f.txt src/obj/g.txt")]
		[InlineData("docs/*.TXT", TraversalMode.MatchFilesDeep, "docs/c.txt docs/old/e.txt")]
		public void FileSetTraversalModesSelectItemsOfTree(string pattern, TraversalMode mode, string expected)
		{
			var set = new FileSet(MakeTree(), pattern, mode);
			Assert.Equal(expected, string.Join(" ", new FolderSession().List(set)));
		}

		[Fact]
		public void FileSetExcludesWinOverIncludesAndCaseCanBeExact()
		{
			var set = new FileSet(MakeTree());
			set.Include("*.txt", TraversalMode.MatchFilesDeep);
			set.Include("b.log", TraversalMode.NonRecursive);
			set.Exclude("src/obj");
			set.Exclude("docs/o*");
			Assert.Equal("a.txt b.log docs/c.txt src/f.txt", string.Join(" ", new FolderSession().List(set)));

			set.IsCaseSensitive = true;
			Assert.False(set.IsMatch("A.TXT", FileSetMatchMode.MatchFile));
			Assert.True(set.IsMatch("a.txt", FileSetMatchMode.MatchFile));
		}

		[Fact]
		public void ItemSourceBuiltFromMaskMatchesFullPathsUnderItsDirectory()
		{
			// the older API's path or mask: its directory is the base, its last part the pattern
			var source = new ygftc(new[] { '/' }, "/data/in/*.csv", TraversalMode.MatchFilesDeep, TransferAction.Downloading, true);
			Assert.Equal("/data/in", source.phhyf.BasePath);
			Assert.True(source.xmfmk("/data/in/x/Y.CSV", new[] { '/' }, FileSetMatchMode.MatchFile));
			Assert.False(source.xmfmk("/data/in/x/y.txt", new[] { '/' }, FileSetMatchMode.MatchFile));
			Assert.False(source.xmfmk("/data/inbox/y.csv", new[] { '/' }, FileSetMatchMode.MatchFile));
			Assert.False(source.xmfmk("/other/y.csv", new[] { '/' }, FileSetMatchMode.MatchFile));
		}

		// The session side of the batch engine for a "remote" folder on this machine (what Ftp and Sftp
		// implement over their protocols); it records the events and lets a test answer problems.
		class FolderSession : avflw
		{
			public readonly List<string> Events = new List<string>();
			public Action<ProblemDetectedEventArgs> OnProblem;

			public void Run(TransferAction action, umxrb source, string target, TransferMethod method, ActionOnExistingFiles existing)
			{
				sttrz(action, new pucdl(source), target, method, MoveMode.All, LinkProcessingMode.FollowLinks, existing, null);
			}

			// the items of the set in the order the engine takes them, relative to its base path
			public IEnumerable<string> List(FileSet set)
			{
				listOnly = true;
				sttrz(TransferAction.Listing, new pucdl(new ygftc(set)), null, TransferMethod.Copy, MoveMode.All, LinkProcessingMode.FollowLinks, ActionOnExistingFiles.ThrowException, null);
				return Enumerable.Reverse(duoqd).Select(n => Path.GetRelativePath(set.BasePath, n.wdkaq));
			}

			bool listOnly;
			protected override bool emgfg => listOnly;
			static wqgfl Item(string path) => File.Exists(path) || Directory.Exists(path) ? new wqgfl(new LocalItem(path), Path.GetFileName(path), path) : null;
			protected override char vsymy => '/';
			protected override char xdhhi => '/';
			protected override char[] ebpsl => new[] { '/', '\0' };
			protected override bool uzlmw => true;
			protected override object zmmlm => null;
			protected override bool rysvc => true;
			protected override bool uugwe => true;
			protected override bool idzqw => true;
			protected override bool lmqpg() => true;
			protected override string vdogc(string path) => Path.GetFullPath(path);
			protected override void fyxiq() { }
			protected override Exception mynmk(Exception error) => null;
			protected override wqgfl thbhg(string path, bool followLinks, wqgfl parent) => Item(path);
			protected override wqgfl lrogi(string path, wqgfl parent) => Item(path);
			protected override int cclzt(giivp directory, bool addItems)
			{
				string[] entries = Directory.GetFileSystemEntries(directory.wdkaq).OrderBy(e => e, StringComparer.Ordinal).ToArray();
				foreach (string entry in entries)
				{
					obmra(directory.wdkaq, Path.GetFileName(entry), out string path, out string name);
					var item = new LocalItem(path);
					if (!ehizh(item, true) || directory.iofix.xmfmk(path, ltxsw, FileSetMatchMode.MatchFile))
						swqyc(directory, new wqgfl(item, name, path));
				}
				return entries.Length;
			}
			protected override Exception mjnce(string message) => new IOException(message);
			protected override Exception lweoq(string message, Exception error, TransferProblemType problemType) => new IOException(problemType + ": " + message, error);
			protected override void dyocd(string path) => Directory.CreateDirectory(path);
			static long Copy(string source, string target, long offset)
			{
				using (var input = File.OpenRead(source))
				using (var output = new FileStream(target, offset > 0 ? FileMode.Open : FileMode.Create))
				{
					input.Position = output.Position = offset;
					input.CopyTo(output);
					return input.Length - offset;
				}
			}
			protected override long voxxi(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool append) => Copy(sourcePath, targetPath, 0);
			protected override long sronr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long sourceOffset, long targetOffset) => Copy(sourcePath, targetPath, sourceOffset);
			protected override long hrlbu(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool append) => Copy(sourcePath, targetPath, 0);
			protected override long cdmbr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long sourceOffset, long targetOffset) => Copy(sourcePath, targetPath, sourceOffset);
			protected override void qepec(wqgfl item, string path)
			{
				if (item.IsFile) File.Delete(path); else Directory.Delete(path);
			}
			protected override void uldto(ykhma problem, wqgfl source, wqgfl target)
			{
				var args = new ProblemDetectedEventArgs(vphmh.kdbtp(problem));
				OnProblem?.Invoke(args);
				problem.btckf = vphmh.jdbuq(args.Reaction, args.OverwriteCondition);
				problem.pjwyh = args.NewName;
			}
			protected override void pnsps(object data) => Events.Add(new TraversingEventArgs(data).State.ToString());
			protected override void ptusi(object data)
			{
				var e = new TransferProgressChangedEventArgs(data);
				Events.Add(e.TransferState + (e.TransferState == TransferProgressState.FileTransferred ? " " + e.FilesTransferred + "/" + e.FilesTotal : ""));
			}
			protected override void uudur(object data) => Events.Add(new DeleteProgressChangedEventArgs(data).State.ToString());
		}

		static string Files(string root) => string.Join(" ", Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories)
			.Select(p => Path.GetRelativePath(root, p).Replace('\\', '/') + (Directory.Exists(p) ? "/" : "=" + File.ReadAllText(p))).OrderBy(p => p, StringComparer.Ordinal));

		[Fact]
		public void BatchUploadCopiesTheSetIntoTheTargetTree()
		{
			string source = MakeTree(), target = Directory.CreateTempSubdirectory("remote").FullName;
			var set = new FileSet(source);
			set.Include("*.txt", TraversalMode.MatchFilesDeep);
			set.Include("docs", TraversalMode.NonRecursive);
			set.Exclude("src/obj");
			var session = new FolderSession();
			session.Run(TransferAction.Uploading, new ygftc(set), target, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);

			Assert.Equal("a.txt=a.txt docs/ docs/c.txt=docs/c.txt docs/old/ docs/old/e.txt=docs/old/e.txt src/ src/f.txt=src/f.txt", Files(target));
			Assert.Equal("HierarchyRetrieving", session.Events.First());
			Assert.Contains("FileTransferred 4/4", session.Events);
			Assert.Equal("TransferCompleted", session.Events.Last());
		}

		[Fact]
		public void BatchDownloadMovesAndDeleteRemovesChildrenFirst()
		{
			string remote = MakeTree(), local = Directory.CreateTempSubdirectory("local").FullName;
			var session = new FolderSession();
			session.Run(TransferAction.Downloading, new ygftc(new[] { '/' }, remote + "/docs", TraversalMode.Recursive, TransferAction.Downloading, false), local, TransferMethod.Move, ActionOnExistingFiles.ThrowException);
			Assert.Equal("docs/ docs/c.txt=docs/c.txt docs/d.bin=docs/d.bin docs/old/ docs/old/e.txt=docs/old/e.txt", Files(local));
			Assert.Equal("a.txt=a.txt b.log=b.log src/ src/f.txt=src/f.txt src/obj/ src/obj/g.txt=src/obj/g.txt", Files(remote));

			session.Events.Clear();
			session.Run(TransferAction.Deleting, new ygftc(new[] { '/' }, remote + "/src", TraversalMode.Recursive, TransferAction.Deleting, false), null, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);
			Assert.Equal("a.txt=a.txt b.log=b.log", Files(remote));
			Assert.Equal(new[] { "FileDeleting", "FileDeleted", "DirectoryProcessing", "DirectoryDeleted", "FileDeleting", "FileDeleted", "DirectoryProcessing", "DirectoryDeleted", "DeleteCompleted" },
				session.Events.Where(e => !e.Contains("Retriev")));
		}

		[Theory]
		[InlineData(ActionOnExistingFiles.SkipAll, null, "old-and-longer")]
		[InlineData(ActionOnExistingFiles.OverwriteAll, null, "a.txt")]
		[InlineData(ActionOnExistingFiles.OverwriteDifferentSize, null, "a.txt")]
		[InlineData(ActionOnExistingFiles.ThrowException, "FileExists: File already exists", "old-and-longer")]
		[InlineData(ActionOnExistingFiles.ResumeIfPossible, null, "a.txt")]
		public void BatchUploadTreatsExistingFilesAsAsked(ActionOnExistingFiles action, string error, string content)
		{
			string source = MakeTree(), target = Directory.CreateTempSubdirectory("remote").FullName;
			File.WriteAllText(Path.Combine(target, "a.txt"), action == ActionOnExistingFiles.ResumeIfPossible ? "a." : "old-and-longer");
			var session = new FolderSession();
			void Upload() => session.Run(TransferAction.Uploading, new ygftc(new FileSet(source, "a.txt", TraversalMode.NonRecursive)), target, TransferMethod.Copy, action);
			if (error == null)
				Upload();
			else
				Assert.StartsWith(error, Assert.Throws<IOException>(Upload).Message);
			Assert.Equal(content, File.ReadAllText(Path.Combine(target, "a.txt")));
		}

		[Fact]
		public void BatchProblemHandlerCanRenameTheTarget()
		{
			string source = MakeTree(), target = Directory.CreateTempSubdirectory("remote").FullName;
			File.WriteAllText(Path.Combine(target, "a.txt"), "old");
			var session = new FolderSession();
			session.OnProblem = e =>
			{
				Assert.Equal(TransferProblemType.FileExists, e.ProblemType);
				Assert.Throws<ArgumentException>(() => e.Reaction = ProblemReaction.Retry);
				e.Reaction = ProblemReaction.Rename;
				e.NewName = "a-new.txt";
			};
			session.Run(TransferAction.Uploading, new ygftc(new FileSet(source, "a.txt", TraversalMode.NonRecursive)), target, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);
			Assert.Equal("a-new.txt=a.txt a.txt=old", Files(target));
		}

		[Fact]
		public void LocalChecksumsMatchKnownValues()
		{
			string file = Path.Combine(Directory.CreateTempSubdirectory("checksum").FullName, "f");
			File.WriteAllText(file, "123456789");
			Assert.Equal("cbf43926", (string)LocalItem.GetChecksum(file, ChecksumAlgorithm.CRC32));
			Assert.Equal("25f9e794323b453885f5181f1b624d0b", (string)LocalItem.GetChecksum(file, ChecksumAlgorithm.MD5));
			using (var stream = File.OpenRead(file))
				Assert.Equal("f7c3bc1d808e04732adf679965ccc34ca7ae3441", (string)LocalItem.CalculateChecksum(stream, ChecksumAlgorithm.SHA1, -1));
		}
	}
}
