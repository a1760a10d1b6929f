using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using draralor;
using Rebex.IO;
using Rebex.IO.FileSystem;
using Xunit;

namespace Networking.Tests
{
	public class VfsTests
	{
		[Fact]
		public void NodePathParsesAndNormalizes()
		{
			var path = new NodePath("/docs/./old/../a\\report.tar.gz/");
			Assert.Equal("/docs/a/report.tar.gz", path.StringPath);
			Assert.Equal(new[] { "docs", "a", "report.tar.gz" }, path.PathParts);
			Assert.Equal(3, path.PathPartsCount);
			Assert.Equal("a", path[1]);
			Assert.Equal("report.tar.gz", path.FileName);
			Assert.Equal("report.tar", path.FileNameWithoutExtension);
			Assert.Equal(".gz", path.Extension);
			Assert.Equal("/docs/a", path.ParentPath.StringPath);

			NodePath root = "/";
			Assert.True(root.IsRootPath);
			Assert.Equal("", root.FileName);
			Assert.Equal(0, root.PathPartsCount);
			Assert.True(new NodePath("/a").ParentPath.IsRootPath);
			Assert.True(NodePath.Empty.IsEmpty);
			Assert.Equal("", NodePath.Empty.StringPath);
			Assert.True(NodePath.IsNullOrEmpty(null));
			Assert.False(new NodePath("/.bashrc").HasExtension);
		}

		[Fact]
		public void NodePathCombinesAndChangesParts()
		{
			Assert.Equal("/a/b/c", NodePath.Combine("/a/", "b", "\\c").StringPath);
			var path = new NodePath("/a/b.log");
			Assert.Equal("/a/b.log/x", path.AddPathPart("x").StringPath);
			Assert.Equal("/a", path.AddPathPart("..").StringPath);
			Assert.Equal("/a/b.log", path.StringPath);
			Assert.Equal("/a/b.txt", path.ChangeExtension("txt").StringPath);
			Assert.Equal("/a/b.log.gz", path.AddExtension(".gz").StringPath);
			Assert.Equal("/a/b", path.ChangeExtension(null).StringPath);
			NodePath root = "/";
			Assert.Same(root, root.RemoveExtension());
			Assert.Equal("/a", new NodePath("/a/b/c").GetSubPath(0).StringPath);
			Assert.Equal("/a/b/c", new NodePath("/a/b/c").GetSubPath(2).StringPath);
			Assert.Throws<ArgumentOutOfRangeException>(() => new NodePath("/a/b/c").GetSubPath(3));
		}

		[Fact]
		public void NodePathComparisonIgnoresCase()
		{
			NodePath upper = "/Docs/A.TXT", lower = "/docs/a.txt";
			Assert.True(upper == lower);
			Assert.Equal(upper.GetHashCode(), lower.GetHashCode());
			Assert.False(upper == new NodePath("/docs/b.txt"));
			Assert.False(upper == null);
			Assert.True((NodePath)null == null);
			var set = new HashSet<NodePath>(NodePath.Comparer) { lower };
			Assert.Contains(upper, set);

			Assert.True(upper.StartsWith("/DOCS"));
			Assert.False(upper.StartsWith("/other"));
			Assert.True(NodePath.Empty.StartsWith(NodePath.Empty));
			Assert.False(NodePath.Empty.StartsWith("/"));
			Assert.False(upper.StartsWith(NodePath.Empty));
		}

		[Theory]
		[InlineData("docs/a.txt")]
		[InlineData("/docs/a:b")]
		[InlineData("/docs/a*")]
		[InlineData("/docs/../..")]
		public void NodePathRejectsBadPaths(string bad)
		{
			var error = Assert.Throws<NodePathException>(() => new NodePath(bad));
			Assert.Contains(bad, error.Message);
			Assert.IsAssignableFrom<FileSystemException>(error);
		}

		[Fact]
		public void NodePathRejectsBadParts()
		{
			Assert.Throws<ArgumentNullException>(() => new NodePath((string)null));
			Assert.Throws<NodePathException>(() => new NodePath("/a").AddPathPart("b|c"));
			Assert.Throws<NodePathException>(() => new NodePath("/").AddPathPart(".."));
			Assert.Throws<NodePathException>(() => new NodePath("/a").AddExtension("t?t"));
		}

		static string TempRoot()
		{
			return Directory.CreateTempSubdirectory("vfs").FullName;
		}

		static List<iazol> List(qgevu fs, string path, string pattern)
		{
			var items = new List<iazol>();
			rujpp listing = fs.rmfxd(path, pattern);
			for (iazol item = listing.wlnco(); item != null; item = listing.wlnco())
				items.Add(item);
			listing.dksav(true);
			return items;
		}

		static void Write(qgevu fs, string path, string text)
		{
			feove file = fs.gjrtu(path, zknrx.qrvqb, gqgip.fwctn);
			byte[] data = Encoding.UTF8.GetBytes(text);
			file.bbmcl(data, 0, data.Length);
			file.dksav(true);
		}

		static string Read(qgevu fs, string path)
		{
			feove file = fs.gjrtu(path, (zknrx)FileMode.Open, gqgip.lmejo);
			var buffer = new byte[100];
			int n = file.ikhjj(buffer, 0, buffer.Length);
			file.dksav(true);
			return Encoding.UTF8.GetString(buffer, 0, n);
		}

		[Fact]
		public void MountedFileSystemCreatesListsReadsWritesAndDeletes()
		{
			string root = TempRoot();
			qgevu fs = new vhcnf(root, new nazlv());

			fs.xayyk("/docs");
			Write(fs, "/docs/a.txt", "hello");
			Write(fs, "\\docs\\b.log", "log");
			Assert.Equal("hello", File.ReadAllText(Path.Combine(root, "docs", "a.txt")));
			Assert.Equal("hello", Read(fs, "/docs/a.txt"));

			List<iazol> all = List(fs, "/docs", null);
			Assert.Equal(new[] { ".", "..", "a.txt", "b.log" }, all.Select(i => i.fzpow).OrderBy(n => n, StringComparer.Ordinal));
			iazol a = all.Single(i => i.fzpow == "a.txt");
			Assert.Equal(ItemType.File, a.FileNodeType);
			Assert.Equal(5, a.vgxqj);
			Assert.Equal((mphbb)0, all.Single(i => i.fzpow == ".").dcxbk & mphbb.polxq);
			Assert.Equal(new[] { ".", "..", "a.txt" }, List(fs, "/docs", "*.txt").Select(i => i.fzpow));

			iazol rootItem = fs.bjimg("/");
			Assert.Equal(".", rootItem.fzpow);
			Assert.Equal(ItemType.Directory, rootItem.FileNodeType);
			Assert.Null(fs.bjimg("/missing"));

			fs.lqbeu("/docs/a.txt", "/copy.txt");
			fs.rafya("/docs/b.log", "/docs/c.log");
			Assert.Equal("hello", Read(fs, "/copy.txt"));
			Assert.Null(fs.bjimg("/docs/b.log"));

			var when = new DateTime(2020, 1, 2, 3, 4, 5);
			fs.vamsv("/copy.txt", new iazol(null, null, null, 2, null, when, null));
			iazol copy = fs.bjimg("/copy.txt");
			Assert.Equal(2, copy.vgxqj);
			Assert.Equal(when, copy.vagzm);

			fs.qhlle("/docs/a.txt");
			fs.qhlle("/docs/c.log");
			fs.umxum("/docs");
			fs.qhlle("/copy.txt");
			Assert.Empty(Directory.GetFileSystemEntries(root));
		}

		[Fact]
		public void MountedFileSystemStaysInsideItsRoot()
		{
			string outer = TempRoot();
			string root = Path.Combine(outer, "mount");
			Directory.CreateDirectory(root);
			qgevu fs = new vhcnf(root, new nazlv());

			Write(fs, "/../../escape.txt", "x");
			Assert.True(File.Exists(Path.Combine(root, "escape.txt")));
			Assert.False(File.Exists(Path.Combine(outer, "escape.txt")));
			Assert.Equal(hjvfm.pofls, Assert.Throws<pvqtw>(() => fs.rmfxd("docs", null)).Status);
			Assert.Null(fs.bjimg("relative.txt"));
			Assert.Equal(hjvfm.recou, Assert.Throws<pvqtw>(() => fs.bjimg("/a|b")).Status);
			Assert.Equal(hjvfm.ywgaq, Assert.Throws<pvqtw>(() => fs.rafya("/", "/x")).Status);
			Assert.Equal(hjvfm.ywgaq, Assert.Throws<pvqtw>(() => fs.lqbeu("/", "/x")).Status);
		}

		[Fact]
		public void FileSystemErrorsTellTheirKind()
		{
			qgevu fs = new vhcnf(TempRoot(), new nazlv());
			fs.xayyk("/d");
			Write(fs, "/d/f", "data");

			Assert.Equal(hjvfm.rcike, Assert.Throws<pvqtw>(() => fs.gjrtu("/d/none", (zknrx)FileMode.Open, gqgip.lmejo)).Status);
			Assert.Equal(hjvfm.rcike, Assert.Throws<pvqtw>(() => fs.qhlle("/d/none")).Status);
			Assert.Equal(hjvfm.pofls, Assert.Throws<pvqtw>(() => fs.rmfxd("/none", "*")).Status);
			Assert.Equal(hjvfm.pofls, Assert.Throws<pvqtw>(() => fs.xayyk("/none/sub")).Status);
			Assert.Equal(hjvfm.pofls, Assert.Throws<pvqtw>(() => fs.vamsv("/none", new iazol(null, null, null, 0, null, null, null))).Status);
			Assert.Equal(hjvfm.ttygi, Assert.Throws<pvqtw>(() => fs.xayyk("/d")).Status);
			var exists = Assert.Throws<pvqtw>(() => fs.gjrtu("/d/f", zknrx.ofhok, gqgip.fwctn));
			Assert.Equal(hjvfm.utlpv, exists.Status);
			Assert.IsAssignableFrom<IOException>(exists.InnerException);
			var copyDir = Assert.Throws<pvqtw>(() => fs.lqbeu("/d", "/e"));
			Assert.IsType<NotSupportedException>(copyDir.InnerException);
			Assert.Equal(hjvfm.utlpv, Assert.Throws<pvqtw>(() => fs.umxum("/d")).Status);
		}

		[Fact]
		public void FileHandlesKeepTheirAccess()
		{
			qgevu fs = new vhcnf(TempRoot(), new nazlv());
			Write(fs, "/f", "data");
			var buffer = new byte[4];

			feove writer = fs.gjrtu("/f", (zknrx)FileMode.Open, gqgip.fwctn);
			Assert.Equal(hjvfm.kltxq, Assert.Throws<pvqtw>(() => writer.ikhjj(buffer, 0, 4)).Status);
			writer.dksav(true);
			Assert.Throws<ObjectDisposedException>(() => writer.bbmcl(buffer, 0, 4));

			// Create cannot open a file read-only: it opens it read-write, and the handle still refuses writes
			feove created = fs.gjrtu("/f", zknrx.qrvqb, gqgip.lmejo);
			Assert.Equal(hjvfm.jawji, Assert.Throws<pvqtw>(() => created.bbmcl(buffer, 0, 4)).Status);
			Assert.Equal(0, created.ikhjj(buffer, 0, 4));
			created.dksav(true);

			feove both = fs.gjrtu("/f", (zknrx)FileMode.Open, gqgip.opdfu);
			both.bbmcl(Encoding.ASCII.GetBytes("abcdef"), 0, 6);
			Assert.Equal(2, both.kwicx(tpgms.djdjq, 2));
			Assert.Equal(2, both.ikhjj(buffer, 0, 2));
			Assert.Equal("cd", Encoding.ASCII.GetString(buffer, 0, 2));
			Assert.Equal(4, both.kwicx(tpgms.rhflr, -2));
			both.qbnlg(new iazol(null, null, null, 3, null, null, null));
			both.dksav(true);
			Assert.Equal("abc", Read(fs, "/f"));
		}

		[Fact]
		public void PathFeaturesCombinePaths()
		{
			var windows = new yuevp('\\', '/', ':', false, true, new[] { '|' });
			Assert.Equal("C:\\b\\d", windows.lyxgp("C:\\a", "..\\b/c/..\\.\\d"));
			Assert.Equal("D:\\x", windows.lyxgp("C:\\a", "D:\\x"));
			Assert.Equal("C:\\x", windows.lyxgp("C:\\", "..\\..\\x"));
			Assert.Equal("\\C:", windows.lyxgp("C:\\a", ".."));
			Assert.Equal("b", windows.lyxgp("a", "..\\b"));
			Assert.Equal("a\\b", windows.vqkgh("a/b"));
			Assert.True(windows.IsPathRooted("x:y"));
			Assert.Equal(hjvfm.recou, Assert.Throws<pvqtw>(() => windows.lyxgp("C:\\a", "b|c")).Status);
			Assert.Equal(hjvfm.recou, Assert.Throws<pvqtw>(() => windows.lyxgp("C:\\a", "D:")).Status);
		}
	}
}
