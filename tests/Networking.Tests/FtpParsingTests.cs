using System;
using System.Globalization;
using System.Linq;
using System.Net;
using draralor;
using Rebex.IO;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	public class FtpParsingTests
	{
		// A reply as the control connection builds it: code and text from the first line, and
		// for a multi-line reply the raw text with the description taken from the last line.
		static FtpResponse Reply(string raw, bdavj server = bdavj.dlumr)
		{
			var response = new FtpResponse();
			response.edkbd(raw, raw.IndexOf('\r'));
			if (raw[3] == '-')
				response.ehcfg(raw, raw.LastIndexOf('\n', raw.Length - 2) + 1, server);
			return response.dbdbx();
		}

		[Fact]
		public void UnixListingLinesParseWithAndWithoutYearAndWithSymlinks()
		{
			FtpItem dir = FtpItem.Parse("drwxr-x---    2 ftp      staff        4096 Jan 10  2020 pub");
			Assert.Equal(FtpItemType.Directory, dir.Type);
			Assert.Equal("pub", dir.Name);
			Assert.Equal(4096, dir.Length);
			Assert.Equal(new DateTime(2020, 1, 10), dir.LastWriteTime);
			Assert.Equal("ftp", dir.Owner);
			Assert.Equal("staff", dir.Group);
			Assert.Equal((FtpItemPermissions)Convert.ToInt32("750", 8), dir.Permissions);

			// Recent files carry a time instead of the year, which is guessed.
			DateTime recent = DateTime.Now.AddDays(-10);
			string month = CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(recent.Month);
			FtpItem file = FtpItem.Parse(string.Format("-rw-r--r--    1 ftp      ftp          1234 {0} {1,2} 14:22 read me.txt", month, recent.Day));
			Assert.Equal(FtpItemType.File, file.Type);
			Assert.Equal("read me.txt", file.Name);
			Assert.Equal(1234, file.Length);
			Assert.Equal(new DateTime(recent.Year, recent.Month, recent.Day, 14, 22, 0), file.LastWriteTime);

			FtpItem link = FtpItem.Parse("lrwxrwxrwx    1 ftp      ftp             6 Jan 10  2020 latest -> pub/v2");
			Assert.Equal(FtpItemType.Symlink, link.Type);
			Assert.True(link.IsLink);
			Assert.Equal("latest", link.Name);
			Assert.Equal("pub/v2", link.SymlinkPath);

			// Without an owner column, and with device numbers instead of a size.
			FtpItem noOwner = FtpItem.Parse("-rw-r--r--   1 ftp           77 Jan 10  2020 a.txt");
			Assert.Equal(77, noOwner.Length);
			Assert.Equal("ftp", noOwner.Owner);
			FtpItem device = FtpItem.Parse("crw-rw-rw-    1 root     root       1,   3 Jan 10  2020 null");
			Assert.Equal("null", device.Name);
			Assert.Equal(0, device.Length);
			Assert.Equal("root", device.Group);
		}

		[Fact]
		public void WindowsListingLinesParse()
		{
			FtpItem dir = FtpItem.Parse("03-05-24  02:22PM       <DIR>          My Folder");
			Assert.Equal(FtpItemType.Directory, dir.Type);
			Assert.Equal("My Folder", dir.Name);
			Assert.Equal(new DateTime(2024, 3, 5, 14, 22, 0), dir.LastWriteTime);

			FtpItem file = FtpItem.Parse("11-30-98  12:05AM                 1234 data.bin");
			Assert.Equal(FtpItemType.File, file.Type);
			Assert.Equal(1234, file.Length);
			Assert.Equal(new DateTime(1998, 11, 30, 0, 5, 0), file.LastWriteTime);
		}

		[Fact]
		public void MlsdFactsParse()
		{
			FtpItem file = FtpItem.Parse("type=file;size=1234;modify=20240305142200.5;UNIX.mode=0640;UNIX.owner=ann; notes; v2.txt", FtpListingType.MachineProcessingList);
			Assert.Equal(FtpItemType.File, file.Type);
			Assert.Equal("notes; v2.txt", file.Name);
			Assert.Equal(1234, file.Length);
			Assert.Equal(new DateTime(2024, 3, 5, 14, 22, 0, 500, DateTimeKind.Utc).ToLocalTime(), file.LastWriteTime);
			Assert.Equal((FtpItemPermissions)Convert.ToInt32("640", 8), file.Permissions);
			Assert.Equal("ann", file.Owner);

			Assert.Equal(FtpItemType.Directory, FtpItem.Parse("type=dir;modify=20240305142200; sub", FtpListingType.MachineProcessingList).Type);
			FtpItem link = FtpItem.Parse("type=OS.unix=slink:/srv/target;size=9; link", FtpListingType.MachineProcessingList);
			Assert.Equal(FtpItemType.Symlink, link.Type);
			// The listed directory itself and its parent are dropped.
			Assert.Null(FtpItem.Parse("type=cdir;modify=20240305142200; .", FtpListingType.MachineProcessingList));
			Assert.Null(FtpItem.Parse("type=pdir;modify=20240305142200; up", FtpListingType.MachineProcessingList));
		}

		[Fact]
		public void EplfAndOs2ListingLinesParse()
		{
			// Sizes above the int range and two-digit years.
			Assert.Equal(3000000000, FtpItem.Parse("+r,s3000000000,\tbig.iso").Length);
			FtpItem os2 = FtpItem.Parse("     345           A   12-23-93   15:31  README.TXT");
			Assert.Equal("README.TXT", os2.Name);
			Assert.Equal(new DateTime(1993, 12, 23, 15, 31, 0), os2.LastWriteTime);
		}

		[Fact]
		public void MlstReplyKeepsTheCaseOfItsFactLine()
		{
			Assert.Equal("type=file;UNIX.owner=Ann; Read.Me", oqkor.yyrfs("250-Listing\r\n type=file;UNIX.owner=Ann; Read.Me\r\n250 End\r\n"));
		}

		[Fact]
		public void LinesNoParserKnowsGiveNoItem()
		{
			Assert.Null(FtpItem.Parse("Total 42 files in 3 directories"));
			Assert.Null(FtpItem.Parse("----------"));
			// A bare name is a name list entry.
			FtpItem name = FtpItem.Parse("readme.txt");
			Assert.Equal("readme.txt", name.Name);
			Assert.Equal(FtpItemType.File, name.Type);
		}

		[Fact]
		public void RepliesParseIntoCodeAndText()
		{
			FtpResponse single = Reply("550 No such file.\r\n");
			Assert.Equal(550, single.Code);
			Assert.Equal(5, single.Group);
			Assert.Equal("No such file.", single.Description);

			FtpResponse feat = Reply("211-Features:\r\n MDTM\r\n UTF8\r\n211 End\r\n");
			Assert.Equal(211, feat.Code);
			Assert.Equal("End", feat.Description);
			Assert.Equal("Features:\nMDTM\nUTF8\nEnd\n", oqkor.catno(feat));

			// For this server only the first line of a 226 reply is its text.
			const string measured = "226-Transfer complete.\r\n226 1.2 kbytes/sec (measured here)\r\n";
			Assert.Equal("Transfer complete.", Reply(measured, bdavj.Ipv4).Description);
			Assert.Equal("1.2 kbytes/sec (measured here)", Reply(measured).Description);

			FtpException error = new FtpException(single);
			Assert.Equal(FtpExceptionStatus.ProtocolError, error.Status);
			Assert.Equal(NetworkSessionExceptionStatus.ProtocolError, ((NetworkSessionException)error).Status);
			Assert.Equal("550", error.ProtocolCode);
			Assert.Same(single, error.Response);
		}

		[Theory]
		[InlineData("5x0 Broken\r\n")]
		[InlineData("700 Out of range\r\n")]
		public void MalformedRepliesAreProtocolViolations(string raw)
		{
			var response = new FtpResponse();
			FtpException e = Assert.Throws<FtpException>(() => response.edkbd(raw, raw.IndexOf('\r')));
			Assert.Equal(FtpExceptionStatus.ServerProtocolViolation, e.Status);
		}

		[Fact]
		public void PassiveRepliesGiveDataEndpoints()
		{
			var control = new IPEndPoint(IPAddress.Parse("10.0.0.5"), 21);
			Assert.Equal(new IPEndPoint(IPAddress.Parse("192.168.1.2"), 5001),
				oqkor.yqbnp(control, "PASV", "227 Entering Passive Mode (192,168,1,2,19,137).\r\n"));
			Assert.Equal(new IPEndPoint(IPAddress.Parse("10.0.0.5"), 6446),
				oqkor.yqbnp(control, "EPSV", "229 Entering Extended Passive Mode (|||6446|)\r\n"));

			FtpException e = Assert.Throws<FtpException>(() => oqkor.yqbnp(control, "PASV", "227 Entering Passive Mode (1,2,3).\r\n"));
			Assert.Equal(FtpExceptionStatus.ServerProtocolViolation, e.Status);
			Assert.Throws<FtpException>(() => oqkor.yqbnp(control, "EPSV", "229 Entering Extended Passive Mode (|||99999|)\r\n"));
		}

		[Fact]
		public void StouRepliesGiveTheFileName()
		{
			Assert.Equal("upload_1.txt", oqkor.zslbn(Reply("150 FILE: upload_1.txt\r\n")));
			Assert.Equal("stou_42.dat", oqkor.zslbn(Reply("150 Opening BINARY mode data connection for stou_42.dat.\r\n")));
			Assert.Equal("a.txt", oqkor.zslbn(Reply("150-FILE: a.txt\r\n150 Opening data connection\r\n")));
			Assert.Null(oqkor.zslbn(Reply("125 Transfer starting.\r\n")));
		}

		[Fact]
		public void RawListParsesIntoAnFtpItemCollectionThatSortsWithFtpItemComparer()
		{
			FtpItem[] items = new FtpItemCollection(new[]
			{
				"-rw-r--r-- 1 ftp ftp 300 Jan 10  2020 b.txt",
				"drwxr-xr-x 2 ftp ftp 4096 Mar 01  2019 zdir",
				"-rw-r--r-- 1 ftp ftp 100 Feb 01  2021 a.txt",
				"lrwxrwxrwx 1 ftp ftp 5 Jan 01  2018 c -> b.txt",
			}).Cast<FtpItem>().ToArray();
			Assert.Equal(4, items.Length);
			string Sorted(FtpItemComparerType type, SortingOrder order)
			{
				FtpItem[] copy = (FtpItem[])items.Clone();
				Array.Sort(copy, new FtpItemComparer(type, order));
				return string.Join(",", copy.Select(i => i.Name));
			}

			Assert.Equal("a.txt,b.txt,c,zdir", Sorted(FtpItemComparerType.Name, SortingOrder.Ascending));
			Assert.Equal("zdir,c,b.txt,a.txt", Sorted(FtpItemComparerType.Name, SortingOrder.Descending));
			Assert.Equal("c,a.txt,b.txt,zdir", Sorted(FtpItemComparerType.Size, SortingOrder.Ascending));
			Assert.Equal("c,zdir,b.txt,a.txt", Sorted(FtpItemComparerType.Date, SortingOrder.Ascending));
			Assert.Equal("zdir,a.txt,b.txt,c", Sorted(FtpItemComparerType.FileType, SortingOrder.Ascending));
		}
	}
}
