using System;

namespace draralor
{
	/// <summary>
	/// SSH_FXP_OPEN pflags (draft-ietf-secsh-filexfer-02 6.3).
	/// </summary>
	[Flags]
	internal enum stgmo : uint
	{
		fdfbo = 0,
		/// <summary>SSH_FXF_READ</summary>
		dtbpi = 0x1,
		/// <summary>SSH_FXF_WRITE</summary>
		tsoeh = 0x2,
		/// <summary>SSH_FXF_APPEND</summary>
		lpxas = 0x4,
		/// <summary>SSH_FXF_CREAT</summary>
		nkfhg = 0x8,
		/// <summary>SSH_FXF_TRUNC</summary>
		aarpy = 0x10,
		/// <summary>SSH_FXF_EXCL</summary>
		fmdzk = 0x20,
	}
}
