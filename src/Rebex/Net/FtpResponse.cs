using System;
using System.ComponentModel;

namespace Rebex.Net
{
	/// <summary>
	/// Represents FTP response sent by the server to client.
	/// </summary>
	[Serializable]
	public class FtpResponse
	{
		private int code;
		private string description;
		private string raw;

		/// <summary>
		/// Gets raw response string.
		/// </summary>
		/// <value>Raw response string.</value>
		public string Raw
		{
			get
			{
				if (raw == null)
				{
					// Built once and cached. For code 226 and "Done" it is "226 Done\r\n".
					raw = code + " " + description + "\r\n";
				}
				return raw;
			}
		}

		/// <summary>
		/// Gets response description.
		/// </summary>
		/// <value>Response description.</value>
		/// <remarks>
		/// Excludes the response code.
		/// </remarks>
		public string Description
		{
			get { return description; }
		}

		/// <summary>
		/// Gets response code.
		/// </summary>
		/// <value>Response code.</value>
		public int Code
		{
			get { return code; }
		}

		/// <summary>
		/// Gets response group.
		/// </summary>
		/// <remarks>
		/// Group makes it easier to process response without the need for examination of the exact response code.
		/// </remarks>
		public int Group
		{
			// Integer division, so 226 gives group 2 and 550 gives group 5.
			get { return code / 100; }
		}

		/// <exclude/>
		/// <summary>
		/// Makes the response from string.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="separatorIndex"></param>
		internal void edkbd(string value, int separatorIndex)
		{
			try
			{
				// The first three characters are the code and the text runs from index 4 to
				// separatorIndex. A short, null or non-numeric value lands in the catch and
				// becomes an FtpException.
				code = int.Parse(value.Substring(0, 3));
				description = (value.Substring(4, separatorIndex - 4)).Trim();
				// Clearing raw makes Raw rebuild itself from the new code and description.
				raw = null;
			}
			catch
			{
				throw new FtpException("Invalid FTP code.", FtpExceptionStatus.ServerProtocolViolation);
			}

			// Numbers that parse but fall outside 100 to 599 are still protocol violations.
			if (code < 100 || code >= 600)
			{
				throw new FtpException(String.Format("Invalid FTP response ({0}).", "D"), FtpExceptionStatus.ServerProtocolViolation);
			}
		}

		/// <exclude/>
		/// <summary>
		/// Sets the code. Method for internal Rebex use.
		/// </summary>
		/// <param name="code">The code.</param>
		internal void dkujl(int code)
		{
			this.code = code;
		}

		/// <exclude/>
		internal void ehcfg(string raw, int descriptionStart, draralor.bdavj activeMode)
		{
			this.raw = raw;
			// This skips the three-digit code and its separator and drops the trailing CRLF. For
			// "200 OK\r\n" with descriptionStart 0, it takes Substring(4, 2), which is "OK".
			description = raw.Substring(descriptionStart + 4, raw.Length - descriptionStart - 6);
			if (activeMode == draralor.bdavj.Ipv4)
			{
				if ((((code == 226 || code == 451) && description.Contains("(measured here)")) ||
					(code == 150 && description.Contains("kbytes to download"))) && raw.Length > 4)
				{
					// Only the text up to the first CR or LF after the code is kept for these
					// replies.
					int pos = raw.IndexOfAny(crlf, 4);
					// With no line break after index 4, IndexOfAny returns -1, and the full
					// description from above stays.
					if (pos <= 4)
						return;
					description = raw.Substring(4, pos - 4);
				}
			}
		}

		/// <exclude/>
		/// <summary>
		/// Clears this instance. Method for internal Rebex use.
		/// </summary>
		internal void hiihl()
		{
			code = 0;
			description = null;
			raw = null;
		}

		/// <exclude/>
		/// <summary>
		/// Clones this instance. Methods for internal Rebex use.
		/// </summary>
		/// <returns></returns>
		internal FtpResponse dbdbx()
		{
			// The constructor rejects codes outside 100 to 599. So 200 only passes validation, and
			// the initializer then copies the real code, including 0 after Clear.
			var result = new FtpResponse(200, description, raw) { code = code };
			return result;
		}

		/// <exclude/>
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpResponse"/> class.
		/// </summary>
		internal FtpResponse()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpResponse"/> class by specifying code, description and raw string.
		/// </summary>
		/// <param name="code">The response code.</param>
		/// <param name="description">The description.</param>
		/// <param name="raw">The raw string.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="code"/> is not in valid FTP response range.</exception>
		public FtpResponse(int code, string description, string raw)
		{
			if (code < 100 || code >= 600)
				throw Debug.Exception<ArgumentOutOfRangeException>("code", code, "Argument is out of range of valid values.");

			this.code = code;
			this.description = description;
			this.raw = raw;
		}

		private static readonly char[] crlf = { '\r', '\n' };
	}
}
