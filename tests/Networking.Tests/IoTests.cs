using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

		// Walks a local tree the way a batch upload does: enters only the directories the set may hold
		// items in, and collects the items the set matches (relative paths with '/').
		static List<string> Walk(FileSet set, string directory, string relative = "")
		{
			var found = new List<string>();
			foreach (string entry in Directory.GetFileSystemEntries(directory).OrderBy(e => e, StringComparer.Ordinal))
			{
				string path = relative + "/" + Path.GetFileName(entry);
				if (set.IsMatch(path, FileSetMatchMode.MatchFile))
					found.Add(path.Substring(1));
				if (Directory.Exists(entry) && set.IsMatch(path, FileSetMatchMode.TraverseDirectory))
					found.AddRange(Walk(set, entry, path));
			}
			return found;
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
			Assert.Equal(expected, string.Join(" ", Walk(set, set.BasePath)));
		}

		[Fact]
		public void FileSetExcludesWinOverIncludesAndCaseCanBeExact()
		{
			var set = new FileSet(MakeTree());
			set.Include("*.txt", TraversalMode.MatchFilesDeep);
			set.Include("b.log", TraversalMode.NonRecursive);
			set.Exclude("src/obj");
			set.Exclude("docs/o*");
			Assert.Equal("a.txt b.log docs/c.txt src/f.txt", string.Join(" ", Walk(set, set.BasePath)));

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
