/*
 * Holds SFTP file attributes: size, a numeric or named owner and group, mode bits and three
 * timestamps kept as Unix seconds, plus a flag set that records which fields are to be sent. The
 * reading constructor decodes a received attribute block for a protocol version, filling fields
 * and flags. Write encodes the flagged fields back and rewrites the flags between the version 3
 * and version 4 layouts. Setters store a value and add its flag, so Write emits only what came off
 * the wire or was set afterwards.
 */
using System;
using draralor;
namespace Rebex.Net
{
    [Serializable]
    public class SftpAttributes
    {
        /// <summary>
        /// Selects the fields Write emits; the 27 constructor leaves it empty, so its values are
        /// not sent until a setter adds their flags.
        /// </summary>
        private aaudo attributeFlags;
		private long size;

		private uint userId;
		private uint groupId;
		private string user;
		private string group;

		private uint mode;

        private uint accessTime;
        private uint modifyTime;
        private uint createTime;

        private bool hasAccessTime;
        private bool hasModifyTime;
        private bool hasCreateTime;

        /// <summary>
        /// Fills the fields and their has-flags only, leaving attributeFlags empty; a null date
        /// leaves that time at 0 and its has-flag false.
        /// </summary>
        internal SftpAttributes(long size, uint permissions, DateTime? accessed, DateTime? modified, DateTime? created)
        {
            this.size = size;
            this.mode = permissions;
            if (accessed != null)
            {
                this.accessTime = ToUnixTime(accessed.Value);
                this.hasAccessTime = true;
            }

            if (modified != null)
            {
                this.modifyTime = ToUnixTime(modified.Value);
                this.hasModifyTime = true;
            }

            if (created != null)
            {
                this.createTime = ToUnixTime(created.Value);
                this.hasCreateTime = true;
            }
        }

        internal aaudo ddccd
        {
            get { return this.attributeFlags; }
        }

        internal long gsvwf
        {
            get { return this.size; }
            set
            {
                this.size = value;
                this.attributeFlags |= aaudo.Size;
            }
        }

        public int UserId
        {
            // The stored uint is cast unchecked, so an id above int.MaxValue comes out negative.
            get { return (int)this.userId; }
        }

        public int GroupId
        {
            get { return (int)this.groupId; }
        }
        
        public string Group
        {
            get { return this.group; }
        }

        public string User
        {
            get { return this.user; }
        }

        public void SetUserAndGroup(int userId, int groupId)
        {
            // Rejecting negatives keeps the uint casts below lossless.
            if (userId < 0)
                throw draralor.zjdis.cpbwk("userId", userId, "Argument is out of range of valid values.");
            if (groupId < 0)
                throw draralor.zjdis.cpbwk("groupId", groupId, "Argument is out of range of valid values.");
            this.userId = (uint)userId;
            this.groupId = (uint)groupId;
            this.attributeFlags |= aaudo.UidGid;
        }

        /// <summary>
        /// Names take precedence over numeric ids when Write targets version 4 or later.
        /// </summary>
        public void SetUserAndGroup(string user, string group)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (group == null)
                throw new ArgumentNullException("group");

            this.user = user;
            this.group = group;
            this.attributeFlags |= aaudo.OwnerGroup;
        }

        public SftpPermissions Permissions
        {
            // Masking with 0x0FFF drops the bits covered by 61440, the type field Write reads,
            // leaving only permission bits.
            get { return (SftpPermissions)(this.mode & 0x0FFF); }
            set
            {
				// Replaces the whole mode, so type bits held before are lost unless the value
				// carries them; gxxjm can restore a regular-file type.
				this.mode = (uint)value;
				attributeFlags |= aaudo.Permissions;
            }
        }

        /// <summary>
        /// Raw mode access that adds no flag, unlike Permissions.
        /// </summary>
        internal uint bidny
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        internal DateTime bcnxx
        {
            get { return FromUnixTime(this.accessTime); }
        }

        public DateTime Modified
        {
            get { return FromUnixTime(this.modifyTime); }
            set
            {
                // The range check runs on the UTC value, so a local time just past a year boundary
                // is judged by its UTC year.
                value = value.ToUniversalTime();
                if (value.Year < 1970 || value.Year > 2099)
                    throw draralor.zjdis.cpbwk("value", value, "Index is out of the bounds of an array.");
                this.modifyTime = ToUnixTime(value);
                this.hasModifyTime = true;
                // Access time is set to the same value because version 3 sends both times under
                // the one AccessTime flag.
                this.accessTime = ToUnixTime(value);
                this.hasAccessTime = true;
                this.attributeFlags |= aaudo.AccessTime;
            }
        }

        public DateTime Created
        {
            get { return FromUnixTime(this.createTime); }
            set
            {
                value = value.ToUniversalTime();
                if (value.Year < 1970 || value.Year > 2099)
                    throw draralor.zjdis.cpbwk("value", value, "Index is out of the bounds of an array.");
                this.createTime = ToUnixTime(value);
                this.hasCreateTime = true;
                this.attributeFlags |= aaudo.CreateTime;
            }
        }

		internal bool ywiwp { get { return this.hasAccessTime; } }
		internal bool ecvjq { get { return this.hasModifyTime; } }
		internal bool ohsrk { get { return this.hasCreateTime; } }

        private static DateTime FromUnixTime(uint seconds)
        {
            // Splits into whole days and leftover seconds, e.g. 90061 gives 1 day and 3661 s, or
            // 1970-01-02 01:01:01; the epoch has unspecified kind, which ToLocalTime treats as
            // UTC.
            uint days = seconds / 86400;
            int extra = (int)(seconds % 86400);
            System.DateTime epoch = new System.DateTime(1970, 01, 01);
            System.DateTime date = epoch.AddDays(days).AddSeconds(extra);
            return date.ToLocalTime();
        }

        private static uint ToUnixTime(DateTime date)
        {
            // This check uses the date's own year before conversion to UTC.
            if (date.Year < 1970)
                return 0;
            // Clamps to the uint range, so dates past that limit saturate; the cast truncates
            // fractional seconds.
            return (uint)Math.Max(0, Math.Min((date.ToUniversalTime() - new DateTime(1970, 01, 01)).TotalSeconds, 4294967295));
        }

		internal void gxxjm()
		{
			// A mode with no type bits is given 0x8000, the value the reader assigns to a regular
			// file, so Write does not report it as Special.
			if((this.mode & 61440) == 0)
				this.mode |= 0x8000;
		}

		internal void vpale()
		{
			// shifts timestamps by the difference between the current UTC offset and the one in effect at that time
			DateTime modified = this.Modified;
			DateTime now = DateTime.Now;
			// Offset is current local offset minus the offset at that timestamp, e.g. now UTC+2
			// and then UTC+1 gives +3600 s added.
			TimeSpan offset = (now - now.ToUniversalTime()) - (modified - modified.ToUniversalTime());
			this.modifyTime = (uint)((long)this.modifyTime + (long)offset.TotalSeconds);

			// Access time gets its own offset because it may fall in a different daylight period
			// than the modify time.
			DateTime accessed = this.bcnxx;
			now = DateTime.Now;
			offset = (now - now.ToUniversalTime()) - (accessed - accessed.ToUniversalTime());
			this.accessTime = (uint)((long)this.accessTime + (long)offset.TotalSeconds);
		}

		internal void Write(idvtn writer, clzoe options)
		{
			int version = options.fsith;
			aaudo flags = this.ddccd;

			// Flags are rewritten on a local copy, so attributeFlags itself stays unchanged by
			// encoding.
			if(version >= 4)
			{
				// Version 3 carries access and modify time together under the AccessTime flag.
				// Version 4 has a separate ModifyTime flag, so that flag is added here.
				if((flags & aaudo.AccessTime) != 0)
				{
					flags &= ~aaudo.AccessTime;
					flags |= aaudo.ModifyTime;
					flags |= aaudo.AccessTime;
				}

				// Version 4 has no numeric ids; they are sent as owner and group strings instead.
				if((flags & aaudo.UidGid) != 0)
				{
					flags &= ~aaudo.UidGid;
					flags |= aaudo.OwnerGroup;
				}
			}
			else
			{
				// Version 3 has no creation time, so its flag is removed.
				flags &= ~aaudo.CreateTime;
			}

            // Only bits within 0xBF are written, so any flag outside that mask is never announced
            // or followed by data.
            ojmox.surhb(writer, (uint)flags & 0xBF);

            if(version >= 4)
            {
                // The 61440 bits of mode choose the type byte; any other value, including none, is
                // sent as Special.
                var type = (Rebex.Net.SftpItemType)(this.mode & (System.UInt32)61440);

                switch(type)
                {
                    case SftpItemType.RegularFile:
                        ojmox.eeufy(writer, (byte)SftpFileType.Regular);
                        break;
                    case SftpItemType.Directory:
                        ojmox.eeufy(writer, (byte)SftpFileType.Directory);
                        break;
                    case SftpItemType.Symlink:
                        ojmox.eeufy(writer, (byte)SftpFileType.Symlink);
                        break;
                    default:
                        ojmox.eeufy(writer, (byte)SftpFileType.Special);
                        break;
                }
            }
            
            // Fields are written in the fixed order the reading constructor expects: size, owner,
            // mode, times.
            if((flags & aaudo.Size) != 0)
				SftpPacket.WriteInt64(writer, this.size);

			if(version >= 4)
			{
				if((flags & aaudo.OwnerGroup) != 0)
				{
					if(this.user != null)
						ojmox.eqhyn(writer, this.user);
					else
						ojmox.eqhyn(writer, this.userId.ToString());

					if(this.group != null)
						ojmox.eqhyn(writer, this.group);
					else
						ojmox.eqhyn(writer, this.groupId.ToString());
				}
			}
			else if((flags & aaudo.UidGid) != 0)
			{
				ojmox.surhb(writer, this.userId);
				ojmox.surhb(writer, this.groupId);
			}

            if((flags & aaudo.Permissions) != 0)
                ojmox.surhb(writer, this.mode);

			if(version >= 4)
			{
				// Version 4 sends each time as 64 bits in the order access, create, modify,
				// matching the reader.
				if((flags & aaudo.AccessTime) != 0)
					SftpPacket.WriteInt64(writer, this.accessTime);

				if((flags & aaudo.CreateTime) != 0)
					SftpPacket.WriteInt64(writer, this.createTime);

				if((flags & aaudo.ModifyTime) != 0)
					SftpPacket.WriteInt64(writer, this.modifyTime);
			}
			else if((flags & aaudo.AccessTime) != 0)
			{
				// Version 3 writes the pair access then modify, both 32-bit, under the single
				// AccessTime flag.
				ojmox.surhb(writer, this.accessTime);
				ojmox.surhb(writer, this.modifyTime);
			}
        }

        public SftpAttributes()
        {
        }

        internal SftpAttributes(mhwqh parser, int version)
        {
			uint flags = parser.zoxhg();
			// Bits outside 0x800001FF are dropped, so later checks ignore unrecognized flags.
			this.attributeFlags = (aaudo)(flags & 0x800001FF);

            if (version >= 4)
            {
                // Regular, Directory and Symlink set the type bits; any other type leaves mode at
                // 0 before 0x180 is ORed in.
                var type = (SftpFileType)parser.nrumc();
                switch (type)
                {
                    case SftpFileType.Regular:
                        this.mode = 0x8000;
                        break;
                    case SftpFileType.Directory:
                        this.mode = 0x4040;
                        break;
                    case SftpFileType.Symlink:
                        this.mode = 0xA000;
                        break;
                }
                this.mode |= 0x180;
            }

			if((this.attributeFlags & aaudo.Size) != 0)
			this.size = parser.ReadInt64();

            if (version >= 4)
            {
                if ((this.attributeFlags & aaudo.OwnerGroup) != 0)
                {
                    this.user = parser.hgkim();
                    this.group = parser.hgkim();
                }
            }
            else
            {
                if ((this.attributeFlags & aaudo.UidGid) != 0)
                {
                    this.userId = parser.zoxhg();
                    this.groupId = parser.zoxhg();
                }
            }

            if ((this.attributeFlags & aaudo.Permissions) != 0)
            {
                // A value without type bits is merged into the type from the type byte, e.g.
                // Directory gives 0x41C0 and 0x1ED yields 0x41ED; a value with type bits replaces
                // mode.
                uint mask = parser.zoxhg();
                if((mask & 61440) == 0)
    				this.mode |= mask;
                else
				    this.mode = mask;
            }

            // timestamps
            if (version >= 4)
            {
                if ((this.attributeFlags & aaudo.AccessTime) != 0)
                {
                    long value = parser.ReadInt64();
                    // A 64-bit time is clamped to the uint range, so a negative value becomes 0.
                    this.accessTime = (uint)Math.Max(0, Math.Min(4294967295, value));
				    this.hasAccessTime = true;
					if((this.attributeFlags & aaudo.SubsecondTimes) != 0) // discard subseconds
						parser.zoxhg();
                }
                if ((this.attributeFlags & aaudo.CreateTime) != 0)
                {
                    long value = parser.ReadInt64();
                    this.createTime = (uint)Math.Max(0, Math.Min(4294967295, value));
					this.hasCreateTime = true;
					if((this.attributeFlags & aaudo.SubsecondTimes) != 0) // discard subseconds
						parser.zoxhg();
                }
                if ((this.attributeFlags & aaudo.ModifyTime) != 0)
                {
                    long value = parser.ReadInt64();
                    this.modifyTime = (uint)Math.Max(0, Math.Min(4294967295, value));
					this.hasModifyTime = true;
					if((this.attributeFlags & aaudo.SubsecondTimes) != 0) // discard subseconds
						parser.zoxhg();
                }
            }
            else
            {
                if ((this.attributeFlags & aaudo.AccessTime) != 0)
                {
                    // Version 3 carries access and modify as a pair, so one flag sets both
                    // has-flags.
                    this.accessTime = parser.zoxhg();
				    this.hasAccessTime = true;
                    this.modifyTime = parser.zoxhg();
				    this.hasModifyTime = true;
                }
            }
            // skip ACL
            if ((this.attributeFlags & aaudo.Acl) != 0)
                parser.qgiif();

            // skip extended attributes
            if ((this.attributeFlags & aaudo.Extended) != 0)
            {
                // Each extended entry is two strings, so both reads per iteration are needed to
                // stay aligned with the packet.
                uint count = parser.zoxhg();
                for (int i = 0; i < count; i++)
                {
                    parser.qgiif();
                    parser.qgiif();
                }
            }
        }
    }
}
