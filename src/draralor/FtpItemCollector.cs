/*
 * Turns listing lines into FtpItem objects and adds them to an FtpItemCollection, passing each one
 * through the base class's RaiseItemReceived hook first. For LIST output, an item whose fsoyr is
 * default and whose line has a ';' after its first character is held back. A following line that
 * starts with a space is joined to the held line and reparsed with jnkxq, and the joined item is
 * used only when its fsoyr is ucosz.dwong. A path already in the collection is never added again.
 */
using System;
using System.Collections;

namespace draralor
{
    /// <summary>
    ///   Item collector.
    /// </summary>
    /// <remarks>
    ///   This class is used as a target Stream of LIST command operation.
    /// </remarks>
    internal class FtpItemCollector : FtpListCollector
    {
        private readonly Rebex.Net.Ftp ftp;
        private readonly iifoc info;
        private readonly Rebex.Net.FtpItemCollection items;
        private readonly Rebex.Net.FtpListingType listingType;
        /// <summary>
        /// The held-back line and its item; ProcessLine clears both once the held item is added or
        /// joined.
        /// </summary>
        private string pendingLine;
        private Rebex.Net.FtpItem pendingItem;

        public FtpItemCollector(Rebex.Net.FtpItemCollection list, Rebex.Net.FtpListingType type)
          : base((Rebex.Net.Ftp)null, Rebex.Net.FtpListingType.List, (ArrayList)null)
        {
            this.items = list;
            this.listingType = type;
        }

        public FtpItemCollector(
          Rebex.Net.FtpItemCollection list,
          Rebex.Net.FtpListingType type,
          Rebex.Net.Ftp ftp,
          iifoc info)
          : base(ftp, type, (ArrayList)null)
        {
            this.items = list;
            this.listingType = type;
            this.ftp = ftp;
            this.info = info;
        }

        /// <summary>
        /// Returns early once the transfer is cancelled, and an item nulled by an Ignore handler is
        /// not added. A duplicate path is logged and throws when an Ftp is present with
        /// SkipDuplicateItems off; without an Ftp it is dropped silently. When info.rwnvj is set,
        /// each new non-directory item adds 1 to info.xeidv and adds its Length to info.hkyty when
        /// that Length is positive.
        /// </summary>
        private void AddItem(string line, Rebex.Net.FtpItem item)
        {
            if (!this.RaiseItemReceived(ref line, ref item))
                return;
            if (item != null)
            {
                if (this.items.Contains(item.Path))
                {
                    if (this.ftp != null)
                        this.ftp.labne(Rebex.LogLevel.Info, "Info", "Duplicate item encountered: '{0}'.", (object)item.Path);
                    if (this.ftp != null && !this.ftp.Settings.SkipDuplicateItems)
                        throw new Rebex.Net.FtpException(licmh.cubxy("Duplicate item '{0}' encountered.", (object)item.Name), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
                }
                else
                {
                    this.items.Add(item);
                    if (this.info != null && this.info.rwnvj && !item.IsDirectory)
                    {
                        this.info.xeidv += 1;
                        if (item.Length > 0L)
                            this.info.hkyty += item.Length;
                    }
                }
            }
            this.pendingLine = (string)null;
            this.pendingItem = (Rebex.Net.FtpItem)null;
        }

        /// <summary>
        ///   Process the LIST item.
        /// </summary>
        /// <param name="itemLine">The raw item line received from an FTP server.</param>
        public override void ProcessLine(string itemLine)
        {
            if (itemLine.Length == 0)
                return;
            Rebex.Net.FtpItem item;
            if (this.pendingLine != null)
            {
                // 32 is a space. Only such a continuation line is tried as part of the held item;
                // otherwise the held item is added alone and the new line is parsed by itself.
                if (itemLine.Length > 0 && (int)itemLine[0] == 32)
                {
                    string str = this.pendingLine + itemLine;
                    item = Rebex.Net.FtpItem.jnkxq(str, this.ftp != null ? this.ftp.Settings : null);
                    if (item != null && item.fsoyr == ucosz.dwong)
                    {
                        this.AddItem(str, item);
                        this.pendingItem = (Rebex.Net.FtpItem)null;
                        this.pendingLine = (string)null;
                        return;
                    }
                }
                this.AddItem(this.pendingLine, this.pendingItem);
                this.pendingItem = (Rebex.Net.FtpItem)null;
                this.pendingLine = (string)null;
            }
            item = Rebex.Net.FtpItem.osjee(itemLine, this.listingType, this.ftp != null ? this.ftp.Settings : null);
            if (item == null)
                return;
            if (this.listingType == Rebex.Net.FtpListingType.List && item.fsoyr == default(ucosz) && itemLine.IndexOf(';') > 0)
            {
                this.pendingLine = itemLine;
                this.pendingItem = item;
                return;
            }
            this.AddItem(itemLine, item);
            this.pendingLine = (string)null;
            this.pendingItem = (Rebex.Net.FtpItem)null;
        }
    }
}
