/*
 * Manages the control session's shutdown, its upgrade to TLS/SSL, and detection of server
 * capabilities, plus argument checks and path quoting used elsewhere. Disconnect sends QUIT when
 * the session is Ready or Processing, and ltgyk runs whether or not that succeeds.
 * SecureConnection rejects FTP-command proxies, runs SecureInternal (AUTH negotiation, or DoTunnel
 * for the tunnel type) and then PerformSafeCert. ftryl parses the FEAT reply into ruwpy and the
 * lwjzz flags; vglvg and cdnca read ruwpy through FindFeature, and ehpxz and cdnca test lwjzz, so
 * ftryl has to run before them. Both public entry points call cchyx first and pass failures to
 * jbdld before rethrowing.
 */
using System;
using draralor;
using System.ComponentModel;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Rebex.Net;
using Rebex.Utils;
namespace Rebex.Net
{
	public partial class Ftp : NetworkSession, IFtp
	{
		#region Disconnect

		/// <summary>
		/// Disconnects from the FTP server.
		/// </summary>
		/// <returns>Server's response to the QUIT command, if any.</returns>
		[AsyncMethod]
		public string Disconnect()
		{
			cchyx();

			try
			{
				// When already disconnected, no QUIT is sent; lxfrd is called and an empty string
				// is returned.
				if (afdft == FtpState.Disconnected)
				{
					lxfrd();
					return "";
				}

				try
				{
					// you really should always sent QUIT
					if (afdft == FtpState.Ready ||
						afdft == FtpState.Processing)
					{
						// QUIT is sent only in the Ready or Processing states; in any other state
						// control falls through to ltgyk and an empty string is returned.
						ufgfn("QUIT");
						// An InvalidOperationException, FtpException or TlsException from sending
						// QUIT or reading its reply is swallowed, so the teardown below still
						// runs.
						FtpResponse response = kzkxu(2);
						return response.Raw;
					}
				}
				catch (InvalidOperationException)
				{
					// cannot finish the session properly
				}
				catch (FtpException)
				{
					// cannot finish the session properly
				}
				catch (TlsException)
				{
					// cannot finish the session properly
				}
				finally
				{
					// This finally block also runs after the QUIT reply is returned, so ltgyk runs
					// on every path through the inner try.
					ltgyk(draralor.qptlm.xyrcf);
				}

				return "";
			}
			catch (Exception ex)
			{
				// Any other exception, including one thrown by ltgyk, is passed to jbdld and
				// rethrown with its original stack.
				jbdld(ex);
				throw;
			}
		}

		#endregion

		#region Secure

		///<summary>
		///Upgrades an open unprotected connection to a protected one using TLS/SSL.
		///</summary>
		///<param name="parameters">TLS/SSL parameters for the negotiation.</param>
		///<param name="type">Security upgrade type to use.</param>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This overload of the Secure method has been deprecated and will be removed. Please use another variant and specify parameters using Settings object instead.", true)]
		public void Secure(TlsParameters parameters, FtpSecureUpgradeType type)
		{
			// Because the Obsolete attribute is set to error, calls to this overload do not
			// compile; it forwards to SecureConnection with the given type.
			SecureConnection(parameters, type);
		}

		private void SecureConnection(TlsParameters parameters, FtpSecureUpgradeType type)
		{
			cchyx();

			try
			{
				yebvg();

				// The three FTP-command proxy types are rejected before any AUTH command is sent;
				// every other ProxyType value goes on to the upgrade.
				switch (vvxrk.ProxyType)
				{
					case FtpProxyType.FtpSite:
					case FtpProxyType.FtpUser:
					case FtpProxyType.FtpOpen:
						throw new InvalidOperationException("TLS/SSL through FTP proxy is not possible.");
				}

				SecureInternal(parameters, type);
				// PerformSafeCert runs only after SecureInternal returns, because it reads the TLS
				// socket and the noiuv flag that the AUTH path sets.
				PerformSafeCert();
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				// lxfrd runs in finally, so it is called after cchyx on both success and failure.
				lxfrd();
			}
		}

		///<summary>
		///Upgrades an open unprotected connection to a protected one using TLS/SSL.
		///</summary>
		///<param name="parameters">TLS/SSL parameters for the negotiation.</param>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This overload of the Secure method has been deprecated and will be removed. Please use another variant and specify parameters using Settings object instead.", true)]
		public void Secure(TlsParameters parameters)
		{
			SecureConnection(parameters, szaru.SslUpgradeType);
		}

		///<summary>
		///Upgrades an open unprotected connection to a protected one using TLS/SSL.
		///</summary>
		[AsyncMethod]
		public void Secure()
		{
			// Null parameters are passed through CreateTlsParameters to szaru.dqvuv; the upgrade
			// type also comes from szaru.
			SecureConnection(null, szaru.SslUpgradeType);
		}

		private TlsParameters CreateTlsParameters(TlsParameters parameters)
		{
			// The delegate wrapping nnjhq is created once and cached in ojboi, so later upgrades
			// reuse the same instance.
			if (ojboi == null)
				ojboi = new Func<string, Exception>(nnjhq);

			return szaru.dqvuv(parameters, this, ServerName, ojboi);
		}

		private void SecureInternal(TlsParameters parameters, FtpSecureUpgradeType type)
		{
			parameters = CreateTlsParameters(parameters);

			// The tunnel type is tested before masking with Any, so it takes its own path and
			// sends no AUTH command.
			if (type == FtpSecureUpgradeType.TumbleweedTunnel)
			{
				DoTunnel(parameters);
				return;
			}

			iqzxq.dpulc(vaqph, stykg);

			// Masking with Any clears bits outside the AUTH variants; the loop then sends AUTH SSL
			// only for SSL and AUTH TLS for every other value.
			type &= FtpSecureUpgradeType.Any;

			while (true)
			{
				if (type == FtpSecureUpgradeType.SSL)
				{
					ufgfn("AUTH SSL");
				}
				else
				{
					ufgfn("AUTH TLS");
				}

				// A 2xx reply ends the loop; a 3xx reply does too, after the state is set to
				// Ready. Any other reply throws unless type is Any, which retries once with AUTH
				// SSL. Example: Any sends AUTH TLS, gets 500, switches to SSL, sends AUTH SSL,
				// gets 234 and breaks.
				FtpResponse resp = kzkxu(0);

				if (resp.Group == 2)
				{
					break;
				}

				if (resp.Group == 3)
				{
					suxxb(FtpState.Ready);
					break;
				}

				if (type != FtpSecureUpgradeType.Any)
				{
					throw new FtpException(resp);
				}

				type = FtpSecureUpgradeType.SSL;
			}

			// ezkzf records whether the SSL variant was the one accepted, so it is also true after
			// the Any-to-SSL fallback.
			if (type == FtpSecureUpgradeType.SSL)
				this.ezkzf = true;
			else
				this.ezkzf = false;

			this.iqzxq.ogayh(parameters);

			// The negotiated cipher's version overwrites parameters.Version before the parameters
			// are kept in ubldd.
			parameters.Version = iqzxq.aebpw.Cipher.gxwna();
			ubldd = parameters;
			uzkea = draralor.gfant.lodwp;
			// noiuv is set only here, and PerformSafeCert returns early unless it is true.
			noiuv = true;
		}

		private void DoTunnel(TlsParameters parameters)
		{
			// The loop body runs once: every path either throws or reaches break.
			while (true)
			{
				ufgfn("SITE VERS");
				FtpResponse resp = kzkxu(0);

				// The server must answer SITE VERS with exactly 200, or the upgrade fails.
				if (resp.Code != 200)
				{
					throw new FtpException("No Tumbleweed server detected.", FtpExceptionStatus.OperationFailure, resp);
				}

				// When the version text starts with "4.7", the suites covered by this mask are
				// cleared from AllowedSuites before any handshake.
				if (resp.Description.StartsWith("4.7", StringComparison.Ordinal))
				{
					parameters.AllowedSuites &= ~(TlsCipherSuite)0xC0C600;
				}

				// unencrypted authentication
				ufgfn("USER sslftp");
				// USER and PASS are sent in clear text with fixed values; the PASS reply must be
				// 230 with a description starting "Tunnel required".
				kzkxu(3);

				ufgfn("PASS sslftp");
				resp = kzkxu(0);

				if (resp.Code != 230 ||
					!resp.Description.StartsWith("Tunnel required", StringComparison.Ordinal))
				{
					throw new FtpException("No Tumbleweed server detected.", FtpExceptionStatus.OperationFailure, resp);
				}

				// create specialized data connection
				ISocket securedControlSocket = kgspt(null);

				// secure it
				var channel = Rebex.Net.TlsSocket.ehspf(securedControlSocket);
				// SilentUnprotect is added to the options before they are assigned to the channel,
				// which shares the session's log writer.
				parameters.Options |= TlsOptions.SilentUnprotect;
				channel.Parameters = parameters;
				channel.LogWriter = ihjhn;

				IPEndPoint link = zyaht();

				// secure using own data
				ufgfn("STOR *SSL*");

				// IPAddress.None from zyaht means no usable address, so the connect falls back to
				// ServerName with the same port.
				if (link.Address != IPAddress.None)
				{
					channel.Connect(link);
				}
				else
				{
					channel.Connect(ServerName, link.Port);
				}

				// The STOR reply is read only after the socket is connected; the handshake
				// follows.
				kzkxu(1);

				// handshake
				channel.Negotiate();

				parameters.Version = channel.Cipher.gxwna();

				byte[] b = new byte[1];
				// One byte is received before the read and write cipher transforms are taken from
				// the channel into hiohu and uasyr; the channel is then unprotected and closed.
				channel.Receive(b);

				hiohu = channel.GetObject("ReadStateCipher") as ICryptoTransform;
				uasyr = channel.GetObject("WriteStateCipher") as ICryptoTransform;

				channel.Unprotect();
				channel.Close();

				resp = kzkxu(2);

				// A final reply reading exactly "Transfer complet" is logged as an error and
				// thrown as FtpException, so ubldd is set only when the reply differs.
				if (resp.Description == "Transfer complet")
				{
					betvz(LogLevel.Error, "Info", "A bug in Tumbleweed tunnel protocol was detected. Please contact Rebex for a solution.");
					throw new FtpException("Tumbleweed bug detected, cannot continue.", FtpExceptionStatus.OperationFailure, resp);
				}

				this.ubldd = parameters;

				break;
			}

			// uzkea gets a different value here than on the AUTH path in SecureInternal.
			uzkea = draralor.gfant.fetvu;
		}

		internal ISocket kgspt(PortRange portRange)
		{
			// When lwtpv is set, the socket comes from a factory built from it and portRange is
			// ignored; otherwise vvxrk creates it with the given range, which DoTunnel passes as
			// null.
			if (lwtpv != null)
			{
				ISocketFactory factory = draralor.exyfo.ssekw(lwtpv, ihjhn);
				return factory.CreateSocket();
			}
			else
			{
				return this.vvxrk.CreateSocket(portRange, ihjhn);
			}
		}

		private void PerformSafeCert()
		{
			// SITE AUTH is sent only when dcpld is tspqt, the AUTH path set noiuv, iqzxq holds a
			// TLS socket and that socket has a client certificate.
			if (dcpld != draralor.bdavj.tspqt)
				return;

			if (!noiuv)
				return;

			TlsSocket s = iqzxq.aebpw;

			if (s == null)
				return;

			if (s.ClientCertificate == null)
				return;

			ufgfn("SITE AUTH");

			FtpResponse resp = kzkxu(0);

			// A 2xx reply sets scyym; any other reply is ignored without an exception.
			if (resp.Group == 2)
			{
				scyym = true;
			}
		}

		#endregion

		#region Parameter verification

		private static void txoqj(string path, string argumentName, char[] invalidChars)
		{
			// Checks run in order null, empty, then any character from invalidChars, each reported
			// under argumentName; remote paths use unkpk and local paths doebv.
			if (path == null)
				throw new ArgumentNullException(argumentName, "Path cannot be null.");

			if (path.Length == 0)
				throw new ArgumentException("Path cannot be empty.", argumentName);

			if (path.IndexOfAny(invalidChars) >= 0)
				throw new ArgumentException("Illegal characters in path.", argumentName);
		}

		private static void latux(string path)
		{
			txoqj(path, "remoteDirectoryPath", unkpk);
		}

		private static void zxlan(string path)
		{
			txoqj(path, "localDirectoryPath", doebv);
		}

		private static void fxdya(string path)
		{
			txoqj(path, "remotePath", unkpk);
		}

		private static void gkswp(string path, long remoteOffset)
		{
			fxdya(path);

			// Offset zero is allowed; only negative values are rejected.
			if (remoteOffset < 0)
				throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
		}

		private static void wccep(Stream sourceStream, long length)
		{
			if (sourceStream == null)
				throw new ArgumentNullException("sourceStream", "Stream cannot be null.");

			// Zero, positive values and -1 pass; anything below -1, such as -2, throws.
			if (length < -1)
				throw draralor.zjdis.cpbwk("length", length, "Argument is out of range of valid values.");
		}

		private static void wwojb(string path)
		{
			txoqj(path, "localPath", doebv);
		}


		private static void uktdo(string path, long localOffset, long length)
		{
			wwojb(path);

			if (localOffset < 0)
				throw draralor.zjdis.cpbwk("localOffset", localOffset, "Argument is out of range of valid values.");

			// Same length rule as for streams: -1 is accepted, values below it throw.
			if (length < -1)
				throw draralor.zjdis.cpbwk("length", length, "Argument is out of range of valid values.");
		}

		private static void VerifySeekOrigin(SeekOrigin seekOrigin, long offset)
		{
			// Only Begin and Current reject negative offsets; End accepts any value, and other
			// enum values are not checked.
			switch (seekOrigin)
			{
				case SeekOrigin.Begin:
				case SeekOrigin.Current:
					if (offset < 0)
						throw draralor.zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
					break;
			}
		}

		#endregion

		#region Path formatting

		/// <summary>
		/// Put directory path in quotes if necessary so the FTP server does not interpret spaces as
		/// parameter delimiters as defined in RFC 959.
		/// </summary>
		private string FixDirectoryPath(string path)
		{
			if (path == null)
				return null;

			// some servers require path to be in quotes
			if ((dcpld != draralor.bdavj.wzlmu) &&
				(dcpld != draralor.bdavj.ccexd || adorf != 132))
				return path;

			// Quoting applies only when dcpld is wzlmu, or ccexd with adorf equal to 132; every
			// other server gets the path unchanged.
			int spaceIndex = path.IndexOf(' ');
			int quotaIndex = path.IndexOf('"');

			// A space or a quote triggers wrapping, with each embedded quote doubled: a b"c
			// becomes "a b""c".
			if ((spaceIndex >= 0) || (quotaIndex >= 0))
			{
				// if the string require formatting, put it in the quotes and double existing quotes
				return "\"" + path.Replace("\"", "\"\"") + "\"";
			}

			return path;
		}

		internal string robuk(string path)
		{
			// The path is sent as given, without FixDirectoryPath, and the raw reply is processed
			// by oqkor.jriec.
			string cmd = "MKD " + path;

			ufgfn(cmd);

			string r = kzkxu(2).Raw;

			return draralor.oqkor.jriec(r);
		}

		private bool SupportsMachineProcessingList
		{
			get
			{
				// there is bug in older versions of this server with hanging file transfers
				if (dcpld == draralor.bdavj.nqqyx && adorf < 302)
					return false;

				return ((this.lwjzz & this.fsfie & FtpExtensions.MachineProcessingList) != 0);
			}
		}

		#endregion

		private string FindFeature(string name)
		{
			// Returns null when ruwpy is null or no line matches. A matching line yields its
			// parameter text, or an empty string for a bare name; for the line "MLST size*;type*;"
			// the result for MLST is "size*;type*;". Matching ignores case.
			if (ruwpy == null)
				return null;

			string pattern = draralor.licmh.cubxy("^{0}(?:\\x20(.*))?$", new object[] { name });
			Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline);
			Match match = regex.Match(ruwpy);

			if (!match.Success)
				return null;

			return match.Result("$1");
		}

		private void ftryl()
		{
			// With DoNotDetectFeatures set, ruwpy and lwjzz keep their current values; for akzgi,
			// ruwpy is emptied without FEAT and lwjzz is not rebuilt.
			if (szaru.DoNotDetectFeatures)
				return;

			if (dcpld == draralor.bdavj.akzgi)
			{
				ruwpy = "";
				return;
			}

			ufgfn("FEAT");
			FtpResponse resp = kzkxu(0);

			// On 2xx the first (status) line is dropped and the rest kept; a reply with no
			// newline, or one at index 0, leaves ruwpy empty. Non-2xx also gives an empty list, so
			// every lookup then returns null.
			if (resp.Group == 2)
			{
				string text = draralor.oqkor.catno(resp);
				ruwpy = "";

				if (text != null)
				{
					int index = text.IndexOf('\n');
					if (index > 0)
						ruwpy = text.Substring(index + 1);
				}
			}
			else
			{
				ruwpy = "";
			}

			FtpExtensions found = 0;

			if (FindFeature("MFMT") != null)
				found |= FtpExtensions.ModifyFileModificationTime;

			if (FindFeature("SSCN") != null)
				found |= FtpExtensions.SetSecuredClientNegotiation;

			if (FindFeature("PRET") != null)
				found |= FtpExtensions.PreTransferCommand;

			if (FindFeature("XCRC") != null)
				found |= FtpExtensions.CrcChecksum;

			if (FindFeature("XMD5") != null)
				found |= FtpExtensions.MD5Hash;

			if (FindFeature("XSHA1") != null)
				found |= FtpExtensions.SHA1Hash;

			if (FindFeature("HOST") != null)
				found |= FtpExtensions.Host;

			if (FindFeature("UTF8") != null)
				found |= FtpExtensions.UTF8;

			if (FindFeature("MLST") != null)
				found |= FtpExtensions.MachineProcessingList;

			if (FindFeature("EPSV") != null)
				found |= FtpExtensions.ExtendedPassiveMode;

			string mode = FindFeature("MODE");
			// MODE counts as zlib support only for a parameter that is exactly Z or starts with "Z
			// ": "Z" and "Z L" match, "ZX" does not.
			if (mode != null && (mode == "Z" || mode.StartsWith("Z ", StringComparison.Ordinal)))
				found |= FtpExtensions.ModeZlib;

			// lwjzz is replaced, not merged; jfran and nycel cache the MLST and PRET flags only
			// where fsfie also allows them.
			lwjzz = found;
			jfran = (found & fsfie & FtpExtensions.MachineProcessingList) != 0;
			nycel = (found & fsfie & FtpExtensions.PreTransferCommand) != 0;
		}

		private void vglvg()
		{
			if (szaru.DoNotDetectFeatures)
				return;

			// Wrapping in semicolons makes ";ABOUT;" match only a whole command name; with no SITE
			// feature the string is ";;".
			string siteCommands = (";" + FindFeature("SITE") + ";").ToUpperInvariant();
			string csid = FindFeature("CSID");
			FtpResponse resp;

			if (csid != null)
			{
				string version = draralor.vcxwq.qemqu(GetType()).ToString();
				// A reply carrying one specific name and version pair selects vjuhx and removes
				// the MLST flag from lwjzz.
				ufgfn("CSID Name=RebexFTP; Version=" + version + ";");
				resp = kzkxu(0);

				if (resp.Group == 2 &&
					resp.Raw.IndexOf("Name=wu-ftpd", StringComparison.Ordinal) >= 0 &&
					resp.Raw.IndexOf("Version=2.8.0-CC", StringComparison.Ordinal) >= 0)
				{
					dcpld = draralor.bdavj.vjuhx;
					lwjzz &= ~FtpExtensions.MachineProcessingList;
					return;
				}
			}

			if (siteCommands.IndexOf(";ABOUT;", StringComparison.Ordinal) >= 0)
			{
				ufgfn("SITE ABOUT");
				resp = kzkxu(0);

				if (resp.Group == 2 && resp.Raw.IndexOf("Nofeel FTP", StringComparison.Ordinal) >= 0)
				{
					dcpld = draralor.bdavj.hihjd;
					return;
				}
			}

			string clnt = FindFeature("CLNT");

			// SYST is probed when CLNT is listed without parameters, unless dcpld is already
			// nqqyx.
			if (clnt == "" && dcpld != draralor.bdavj.nqqyx)
			{
				ufgfn("SYST");
				resp = kzkxu(0);

				if (resp.Group == 2 && resp.Raw.IndexOf("FileZilla", StringComparison.Ordinal) >= 0)
				{
					dcpld = draralor.bdavj.nxoka;
					return;
				}
			}

			string auth = FindFeature("AUTH");

			if (auth != null)
			{
				if (auth == "TLS;TLS-C;SSL;TLS-P;")
				{
					dcpld = draralor.bdavj.utpil;
					return;
				}

				// A bare AUTH with no SITE parameters and bare SYST and QUIT lines triggers a SITE
				// FEAT probe.
				if (auth == "" && siteCommands == ";;" && FindFeature("SYST") == "" && FindFeature("QUIT") == "")
				{
					ufgfn("SITE FEAT");
					resp = kzkxu(0);

					if (resp.Group == 2 && resp.Raw.IndexOf("FEATURES", StringComparison.Ordinal) >= 0)
					{
						dcpld = draralor.bdavj.tspqt;
						return;
					}
				}
			}

			// From here on only an unset dcpld, equal to its default, is refined further.
			if (dcpld != default(draralor.bdavj))
				return;

			if (FindFeature("COMB") == "target;source_list" &&
				FindFeature("REST") == "STREAM" &&
				FindFeature("XCRC") == "filename;start;end")
			{
				dcpld = draralor.bdavj.rmtvv;
				return;
			}

			if (clnt == "client_type")
			{
				dcpld = draralor.bdavj.dxhcj;
				return;
			}

			// The last SYST probe is sent only when ruwpy is exactly empty.
			if (ruwpy != "")
				return;

			ufgfn("SYST");
			resp = kzkxu(0);

			if (resp.Group == 2 && resp.Raw.IndexOf("Windows_CE", StringComparison.Ordinal) >= 0)
			{
				dcpld = draralor.bdavj.blveb;
			}
		}

		private void ehpxz()
		{
			// vbfcy stays false unless both lwjzz and fsfie carry UTF8, and for wzlmu nothing is
			// sent.
			if ((lwjzz & fsfie & FtpExtensions.UTF8) == 0)
			{
				vbfcy = false;
				return;
			}

			switch (dcpld)
			{
				case draralor.bdavj.wzlmu:
					vbfcy = false;
					return;

				case draralor.bdavj.nqqyx:
				case draralor.bdavj.dxhcj:
					// For nqqyx and dxhcj, CLNT is sent first; its reply is read but not checked.
					ufgfn("CLNT RebexFTP");
					kzkxu(0);
					break;
			}

			// utf-8
			ufgfn("OPTS UTF8 ON");

			FtpResponse resp = kzkxu(0);

			// UTF-8 is enabled only if the server answers OPTS UTF8 ON with 2xx.
			if (resp.Group == 2)
			{
				this.vbfcy = true;
			}
			else
			{
				this.vbfcy = false;
			}
		}

		private void cdnca()
		{
			// The loop exists only so break can exit early; it never repeats.
			while (true)
			{
				if (szaru.EnableFactsNegotiation == false)
				{
					break;
				}

				if ((this.lwjzz & this.fsfie & FtpExtensions.MachineProcessingList) == 0)
				{
					// not advertised in features
					break;
				}

				string parms = FindFeature("MLST");
				if (parms == null)
				{
					break;
				}

				// For rmtvv with adorf from 60 to 70 inclusive, the whole fact list is lowercased
				// before parsing.
				if (dcpld == draralor.bdavj.rmtvv && adorf >= 60 && adorf <= 70)
				{
					parms = parms.ToLower(CultureInfo.InvariantCulture);
				}
				StringBuilder sb = new StringBuilder();
				bool update = false;
				foreach (string fact in parms.Split(';'))
				{
					string ft = fact.Trim();

					bool recursive = false;
					// A trailing asterisk is stripped and noted in recursive; a lone "*" is too
					// short and is kept.
					if (ft.Length > 1 && ft[ft.Length - 1] == '*')
					{
						recursive = true;
						ft = ft.Substring(0, ft.Length - 1);
					}

					switch (ft.ToLower(CultureInfo.InvariantCulture))
					{
						case "size":
						case "type":
						case "modify":
						case "create":
						case "perm":
						case "unix.owner":
						case "unix.group":
						case "unix.mode":
						case "win32.ea":
							// Known facts are collected; update becomes true for a known fact
							// without an asterisk or an unknown fact with one. Example:
							// "size*;type*;" sends nothing, while "size*;type*;modify;" sends
							// size;type;modify;.
							sb.Append(ft);
							sb.Append(';');
							// supported
							if (!recursive)
								update = true;
							continue;
					}

					if (recursive)
						update = true;
				}

				if (!update)
					break;

				// With no known facts the command is skipped even when update is true.
				if (sb.Length <= 0)
					break;

				// OPTS MLST size;type;modify;create;perm;unix.owner;unix.group;unix.mode;win32.ea;
				ufgfn("OPTS MLST " + sb);

				// The reply to OPTS MLST is read but not checked.
				kzkxu(0);

				break;
			}
		}

		[AsyncMethod]
		internal FtpItem GetItemInternal(string remotePath, bool option)
		{
			// remotePath must be non-null, non-empty and free of unkpk characters before cibzs
			// looks it up.
			fxdya(remotePath);
			return cibzs(remotePath, option);
		}
	}
}
