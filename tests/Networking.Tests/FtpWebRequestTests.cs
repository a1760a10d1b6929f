using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using draralor;
using Rebex.Legacy;
using Rebex.Net;
using Xunit;
using FtpWebRequest = Rebex.Net.FtpWebRequest;
using FtpWebResponse = Rebex.Net.FtpWebResponse;

namespace Networking.Tests
{
	public class FtpWebRequestTests : IClassFixture<VsftpdServer>
	{
		readonly VsftpdServer server;

		public FtpWebRequestTests(VsftpdServer server)
		{
			this.server = server;
		}

		// FtpWebRequest connects through Ftp.DoConnect, whose licence check refuses; these tests
		// begin behind it, where ApplyRequestOptions goes on: the connect code, Login, binary mode.
		Ftp Open()
		{
			var ftp = new Ftp();
			ftp.DoConnectImpl("127.0.0.1", server.Port, new TlsParameters(), SslMode.None, FtpSecureUpgradeType.Any);
			ftp.Login(VsftpdServer.User, VsftpdServer.Password);
			ftp.TransferType = FtpTransferType.Binary;
			return ftp;
		}

		// A fresh directory of the server's root, and the ftp:// URI of a file in it.
		Uri Folder(string name, string file, out string dir)
		{
			dir = Path.Combine(server.Root, name);
			Directory.CreateDirectory(dir);
			Process.Start("chown", "-R " + VsftpdServer.User + " " + dir).WaitForExit();
			return new Uri("ftp://127.0.0.1:" + server.Port + dir + "/" + file);
		}

		[Fact]
		public void DownloadReadsTheFileThroughTheResponseStream()
		{
			Uri uri = Folder("webget", "a.txt", out string dir);
			File.WriteAllText(Path.Combine(dir, "a.txt"), "hello web");
			var ftp = Open();

			// GetResponse's remainder: the download stream wrapped as the response's stream.
			WebResponse response = new FtpWebResponse(new wghot(ftp.GetDownloadStream(uri.PathAndQuery), ftp), uri);
			using (var reader = new StreamReader(response.GetResponseStream()))
				Assert.Equal("hello web", reader.ReadToEnd());
			response.Close();
			Assert.False(ftp.IsConnected);
		}

		[Fact]
		public void UploadWritesTheFileThroughTheRequestStream()
		{
			Uri uri = Folder("webput", "b.txt", out string dir);
			var ftp = Open();

			// GetRequestStream's remainder: the upload stream handed out as wghot.
			using (Stream request = new wghot(ftp.GetUploadStream(uri.PathAndQuery), ftp))
				request.Write(Encoding.ASCII.GetBytes("uploaded"), 0, 8);
			Assert.False(ftp.IsConnected);
			Assert.Equal("uploaded", File.ReadAllText(Path.Combine(dir, "b.txt")));
		}

		[Fact]
		public void MissingFileGivesProtocolErrorWebException()
		{
			Uri uri = Folder("webmissing", "none.txt", out string dir);
			var ftp = Open();

			// GetResponse turns the FtpException into a WebException with elgnr.
			var error = Assert.Throws<FtpException>(() => ftp.GetDownloadStream(uri.PathAndQuery));
			Assert.Equal(550, error.Response.Code);
			WebException web = error.elgnr();
			Assert.Equal(WebExceptionStatus.ProtocolError, web.Status);
			Assert.Same(error, web.InnerException);
			ftp.Disconnect();
		}

		// The public entries stay behind the licence check: the registered creator's request
		// refuses with a WebException, synchronously and through Begin/End (ammef), and the
		// refused request can be tried again.
		[Fact]
		public void LicenceCheckRefusesRequests()
		{
			Uri uri = Folder("weblicence", "c.txt", out string dir);
			File.WriteAllText(Path.Combine(dir, "c.txt"), "c");
			WebRequest.RegisterPrefix("ftp://127.0.0.1:" + server.Port + "/", FtpWebRequest.Creator);
			var request = (FtpWebRequest)WebRequest.Create(uri);
			request.Credentials = new NetworkCredential(VsftpdServer.User, VsftpdServer.Password);

			var error = Assert.Throws<WebException>(() => request.GetResponse());
			Assert.IsType<FtpException>(error.InnerException);
			Assert.Throws<WebException>(() => request.GetResponse());

			IAsyncResult result = request.BeginGetResponse(null, null);
			Assert.True(result.AsyncWaitHandle.WaitOne(10000));
			error = Assert.Throws<WebException>(() => request.EndGetResponse(result));
			Assert.Equal(WebExceptionStatus.RequestCanceled, error.Status);
			Assert.IsType<FtpException>(error.InnerException.InnerException);

			request.Method = "STOR";
			result = request.BeginGetRequestStream(null, null);
			error = Assert.Throws<WebException>(() => request.EndGetRequestStream(result));
			Assert.IsType<FtpException>(error.InnerException.InnerException);
		}

		// The legacy APM extension methods forward to Ftp's Begin/End methods.
		[Fact]
		public void LegacyBeginEndMethodsTransferFiles()
		{
			Uri uri = Folder("weblegacy", "d.txt", out string dir);
			var ftp = Open();

			IAsyncResult put = FtpExtensionMethods.BeginPutFile(ftp, new MemoryStream(Encoding.ASCII.GetBytes("legacy")), uri.AbsolutePath, null, null);
			Assert.Equal(6, FtpExtensionMethods.EndPutFile(ftp, put));
			Assert.Equal("legacy", File.ReadAllText(Path.Combine(dir, "d.txt")));

			IAsyncResult get = FtpExtensionMethods.BeginGetDownloadStream(ftp, uri.AbsolutePath, SeekOrigin.Begin, 2, null, null);
			using (var reader = new StreamReader(FtpExtensionMethods.EndGetDownloadStream(ftp, get)))
				Assert.Equal("gacy", reader.ReadToEnd());
			ftp.Disconnect();
		}
	}
}
