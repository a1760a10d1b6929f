using System;
using System.Text;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// SSH_FXP_VERSION: the server's protocol version and its extensions (name, data pairs).
	/// </summary>
	internal class clzoe : SftpPacket
	{
		private readonly int version;
		private readonly string[] names;
		private readonly byte[][] values;

		public clzoe(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh r = new mhwqh(buffer, offset, count, encoding);
			if (r.nrumc() != SSH_FXP_VERSION)
				throw new InvalidOperationException("Invalid message.");
			version = r.udumx();
			var n = new System.Collections.Generic.List<string>();
			var v = new System.Collections.Generic.List<byte[]>();
			while (r.vvvpx > 0)
			{
				n.Add(Encoding.ASCII.GetString(r.qgiif()));
				v.Add(r.qgiif());
			}
			names = n.ToArray();
			values = v.ToArray();
		}

		/// <summary>
		/// The negotiated version: the server's, never above the one the client asked for.
		/// </summary>
		public int fsith
		{
			get { return version; }
		}

		public aursy zlyck { get; set; }

		/// <summary>
		/// The data of the named extension, decoded with the given encoding; null if not advertised.
		/// </summary>
		public string uikit(string name, Encoding encoding)
		{
			int i = Array.IndexOf(names, name);
			return i < 0 ? null : encoding.GetString(values[i]);
		}

		public override string ToString()
		{
			return licmh.cubxy("SSH_FXP_VERSION ({0})", version);
		}
	}
}
