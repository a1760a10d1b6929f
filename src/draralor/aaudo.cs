using System;

namespace draralor
{
	/// <summary>
	/// SFTP attribute flags (draft-ietf-secsh-filexfer 5 and 7.1): which fields an attribute block
	/// holds, or which a stat request asks for.
	/// </summary>
	[Flags]
	internal enum aaudo : uint
	{
		Size = 0x1,
		UidGid = 0x2,
		Permissions = 0x4,
		AccessTime = 0x8,
		CreateTime = 0x10,
		ModifyTime = 0x20,
		Acl = 0x40,
		OwnerGroup = 0x80,
		SubsecondTimes = 0x100,
		Extended = 0x80000000,

		/// <summary>The length alone.</summary>
		rqkkc = Size,

		/// <summary>What a listing shows: length, owner, permissions and times.</summary>
		dmshf = Size | Permissions | AccessTime | CreateTime | ModifyTime | OwnerGroup,
	}
}
