/*
 * Decides whether a remote path exists and whether it is a file or a directory. It uses MLST when
 * jfran is set, and otherwise chains MDTM, SIZE, known reply texts, CWD round trips and an
 * RNFR/RNTO rename of the path onto itself. How MDTM and SIZE treat directories is probed once and
 * kept in iydpm and vyyab, and later checks read those fields to interpret each reply.
 * Server-to-server copying aligns both sessions' type, mode and data protection, makes one side
 * passive and points the other at it, then sends STOR and RETR and polls both control connections
 * until both finish or an abort times out. ijqaf opens a local file for putFile and can then set
 * the remote last-write time.
 */
using System;
using draralor;
using System.IO;
using System.Net;
using System.Threading;
using Rebex.IO;

namespace Rebex.Net
{
    public partial class Ftp : NetworkSession, IFtp
    {
        /// <summary>
        /// Returns an FtpItem for path, or null when the path is missing and throwOnNotExists is
        /// false. Without MLST, two tri-state flags, exists and isFile, start at lodwp and each
        /// probe narrows them. If either is still unsettled at the end, the method throws
        /// OperationFailure instead of guessing.
        /// </summary>
        internal FtpItem cibzs(string path, bool throwOnNotExists)
        {
            FtpResponse resp = null;

            // useMlst can be cleared after the MLST reply, so that a 500 or the exact 550 text
            // below falls through to the other probes within the same call; jfran itself is left
            // unchanged.
            bool useMlst = jfran;
            if (useMlst)
            {
                // send command
                ufgfn("MLST " + nvrbn(path));

                // get response
                resp = kzkxu(0);
                if (resp.Code == 500)
                    useMlst = false; // command not available
                else if ((resp.Code == 550) &&
                    (resp.Description == "Can't check for file existence"))
                    useMlst = false;
            }

            if (useMlst)
            {
                // 550 and 501 mean "not found" only when the caller asked not to throw; otherwise
                // they reach the throw below, like every code other than 250.
                if ((resp.Code == 550 || resp.Code == 501) && !throwOnNotExists)
                    return null;

                if (resp.Code != 250)
                    throw new FtpException(resp);

                // parse
                string data = draralor.oqkor.yyrfs(resp.Raw);
                FtpItem item = FtpItem.osjee(data, FtpListingType.MachineProcessingList, szaru);
                if (item != null)
                {
                    // For a link whose SymlinkPath is null or empty, popnq is given the item's own
                    // name.
                    if ((item.IsLink) && (string.IsNullOrEmpty(item.SymlinkPath)))
                    {
                        item.popnq(item.Name);
                    }
                    // uxmxw gets the requested path and rrghc(), just as the probe-built item does
                    // at the end, so both branches finish their items the same way.
                    item.uxmxw(path, rrghc());
                }
                // May be null when osjee yields no item, and it is returned as null even if
                // throwOnNotExists is true.
                return item;
            }

            // check transfer type
            if (xzwxj != (int)FtpTransferType.Binary)
                gquvu(FtpTransferType.Binary);

            // check extension commands availability
            _checkMDTM();
            // Each check probes only while its cached state is dxqds, so on later calls on this
            // Ftp instance it usually costs no round trip.
            _checkSIZE();

            // The flags are narrowed to fetvu or cmnvg by the steps below. A step that learns
            // nothing leaves them as they are.
            draralor.gfant isFile = draralor.gfant.lodwp;
            draralor.gfant exists = draralor.gfant.lodwp;
            long size = 0;
            // lastWrite stays null unless MDTM succeeds and leuht parses its reply.
            DateTime? lastWrite = null;

            // get last write time
            if (iydpm != draralor.pcioi.itygr)
            {
                // Here the path is sent as given, unlike the nvrbn-wrapped path that MLST uses.
                ufgfn("MDTM " + path);

                resp = kzkxu(0);

                // if mdtm works, use it
                if (resp.Group == 2)
                {
                    // A successful MDTM proves the path exists. It proves a file only when MDTM
                    // was classified bhoqv; phviy means MDTM also answers for directories.
                    if (iydpm == draralor.pcioi.bhoqv)
                    {
                        isFile = draralor.gfant.fetvu;
                    }
                    exists = draralor.gfant.fetvu;

                    draralor.oqkor.leuht(resp.Raw, out lastWrite);
                }
                else
                {
                    // If MDTM fails with bhoqv, the path is only known not to be a file and could
                    // still be a directory. With phviy, the failure means the path does not exist
                    // at all.
                    if (iydpm == draralor.pcioi.bhoqv)
                    {
                        isFile = draralor.gfant.cmnvg;
                    }
                    else if (iydpm == draralor.pcioi.phviy)
                    {
                        exists = draralor.gfant.cmnvg;
                    }
                }
            }

            // get size
            if (exists != draralor.gfant.cmnvg && vyyab != draralor.pcioi.itygr)
            {
                // SIZE is skipped when MDTM already showed the path is missing, or when SIZE was
                // classified itygr.
                ufgfn("SIZE " + path);

                resp = kzkxu(0);

                // if size works, use it
                if (resp.Group == 2)
                {
                    // Same reading as for MDTM: only a file-only SIZE (bhoqv) proves a file.
                    if (vyyab == draralor.pcioi.bhoqv)
                    {
                        isFile = draralor.gfant.fetvu;
                    }
                    exists = draralor.gfant.fetvu;

                    size = draralor.oqkor.icgho(resp.Raw);
                }
                else
                {
                    if (vyyab == draralor.pcioi.bhoqv)
                    {
                        // If the file-only SIZE fails after a file-only MDTM succeeded, the two
                        // probes disagree, so isFile goes back to lodwp. Example: MDTM bhoqv gives
                        // 213 and sets exists and isFile to fetvu, then SIZE bhoqv gives 550;
                        // isFile returns to lodwp and the CWD check below decides.
                        if (iydpm == draralor.pcioi.phviy || exists != draralor.gfant.fetvu)
                        {
                            isFile = draralor.gfant.cmnvg;
                        }
                        else
                        {
                            isFile = draralor.gfant.lodwp;
                        }
                    }
                    else if (vyyab == draralor.pcioi.phviy)
                    {
                        // SIZE also answers for directories, so its failure means the path is
                        // missing.
                        exists = draralor.gfant.cmnvg;
                    }
                }
            }

            // if still unknown, check known server replies
            if (exists == draralor.gfant.lodwp && resp != null && resp.Code == 550)
            {
                // resp is the last reply read, from SIZE if it ran and otherwise from MDTM. The
                // two texts are matched exactly: the first is treated as not existing, the second
                // as existing.
                if (resp.Description == "Can't check for file existence")
                {
                    exists = draralor.gfant.cmnvg;
                }
                else if (resp.Description == "I can only retrieve regular files")
                {
                    exists = draralor.gfant.fetvu;
                }
            }

            // if still unknown, use other commands (CWD and rename)
            if ((exists == draralor.gfant.lodwp) || (isFile == draralor.gfant.lodwp))
            {
                // if the path exists as directory, we can skip other tests
                if (IsDirectoryExistsInCache(path))
                {
                    // IsDirectoryExistsInCache sends PWD and may send two CWD commands. Success
                    // settles both flags at once.
                    exists = draralor.gfant.fetvu;
                    isFile = draralor.gfant.cmnvg;
                }
                else if (isFile == draralor.gfant.cmnvg)
                {
                    // Known not to be a file, and not a directory by the CWD test, so the path is
                    // missing.
                    exists = draralor.gfant.cmnvg;
                }
                else if (exists == draralor.gfant.fetvu)
                {
                    // Exists but is not a directory, so it is taken as a file.
                    isFile = draralor.gfant.fetvu;
                }
                else if (exists == draralor.gfant.lodwp && dcpld == draralor.bdavj.blveb)
                {
                    // The rename test runs only while dcpld is blveb and the setting allows it. A
                    // cmnvg result leaves the RNFR reply in resp, which the not-found exception
                    // below carries.
                    if (szaru.EnableDummyRenameForFileExists) // this server is marked as compatible
                    {
                        exists = _renameVsDeleteTest(path, out resp);
                        if (exists == draralor.gfant.fetvu)
                        {
                            isFile = draralor.gfant.fetvu;
                        }
                    }
                }
            }

            // file does not exist
            if (exists == draralor.gfant.cmnvg && resp != null)
            {
                // The exception carries whichever reply was read last, from MLST, MDTM, SIZE or
                // RNFR.
                if (throwOnNotExists)
                    throw new FtpException(resp);
                return null;
            }

            // Reached when no probe settled the flags. Example: MDTM and SIZE are both itygr, CWD
            // into the path fails and the rename test is off.
            if (exists != draralor.gfant.fetvu || isFile == draralor.gfant.lodwp)
                throw new FtpException("It is not easily possible to determine whether a file or directory exists at this server. Multi-file operations will not work.", FtpExceptionStatus.OperationFailure);

            // Directories report size 0 even if a SIZE reply gave a number.
            if (isFile == draralor.gfant.cmnvg) size = 0;
            // Both name and path are the requested path. The type is File unless isFile is cmnvg.
            FtpItem fileItem = new FtpItem(draralor.ucosz.ynvsh, path, path, size, (isFile != draralor.gfant.cmnvg) ? FtpItemType.File : FtpItemType.Directory, false, lastWrite, null, null, null, null, null);
            fileItem.uxmxw(path, rrghc());
            return fileItem;
        }

        /// <summary>
        /// Renames the path onto itself: a 350 reply to RNFR means the source was accepted, so the
        /// item exists, and RNTO to the same name completes the pair; its reply is read and
        /// ignored. 550 gives cmnvg and any other code gives lodwp. resp always holds the RNFR
        /// reply.
        /// </summary>
        draralor.gfant _renameVsDeleteTest(string path, out FtpResponse resp)
        {
            string renameCommand = "RNFR " + path;
            ufgfn(renameCommand);

            resp = kzkxu(0);
            if (resp.Code == 350)
            {
                ufgfn("RNTO " + path);

                kzkxu(0);
                return draralor.gfant.fetvu;
            }
            if (resp.Code == 550)
                return draralor.gfant.cmnvg;

            return draralor.gfant.lodwp;
        }

        /// <summary>
        /// Determines whether an FTPD supports a given command.
        /// </summary>
        /// <param name="command">SIZE or MDTM.</param>
        /// <returns>The detected support state.</returns>
        draralor.pcioi _determineCommandSupport(string command)
        {
            // The probe argument is ".", a directory, so the reply shows whether the command
            // answers for directories. 2xx gives phviy, 500 gives itygr, and 550, 451 or 553
            // "cannot read" give bhoqv. Any other reply gives dxqds, so the next _checkSIZE or
            // _checkMDTM probes again.
            string probe = command + " .";
            ufgfn(probe);

            FtpResponse resp = kzkxu(0);
            if (resp.Group == 2)
            {
                return draralor.pcioi.phviy;
            }
            // This exact reply text is treated like success.
            if (
                (resp.Description.Equals("Mailbox Not Found.", StringComparison.Ordinal))
            )
            {
                return draralor.pcioi.phviy;
            }
            if (resp.Code == 550 || resp.Code == 451)
            {
                // "No such file or directory" may mean that "." itself was not resolved, not that
                // directories are refused. So the command is retried with the absolute path taken
                // from PWD.
                if (resp.Description.IndexOf("no such file or directory", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // could be a non-existing target
                    ufgfn("PWD");
                    resp = kzkxu(0);
                    // A 230 reply is excluded here, as in _currentDirectory, where 230 to PWD
                    // gives null.
                    if ((resp.Group == 2) && (resp.Code != 230))
                    {
                        string s = draralor.oqkor.jriec(resp.Raw);
                        // Only a path starting with '/' is retried. Anything else falls through to
                        // bhoqv.
                        if ((s != null) && (s.Length > 0) && (s[0] == '/'))
                        {
                            // we are at rooted directory
                            ufgfn(command + " " + s);
                            resp = kzkxu(0);
                            if (resp.Group == 2)
                                return draralor.pcioi.phviy;
                            // Failing on the absolute directory path means the command exists
                            // but refuses directories.
                            return draralor.pcioi.bhoqv;
                        }
                    }
                }

                return draralor.pcioi.bhoqv;
            }
            if (
                (resp.Code == 553)
                && (resp.Description.IndexOf("cannot read", StringComparison.OrdinalIgnoreCase) >= 0)
            )
            {
                return draralor.pcioi.bhoqv;
            }
            // 500 is the generic "command not recognised" code, so the command is treated as
            // unavailable.
            if (resp.Code == 500)
                return draralor.pcioi.itygr;

            // assume as unknown...
            return draralor.pcioi.dxqds;
        }

        // if unknown, determines support for SIZE command
        void _checkSIZE()
        {
            // dxqds can also be the probe's own result, so a server whose reply is not matched
            // above is probed on every call.
            if (vyyab == draralor.pcioi.dxqds)
            {
                vyyab = _determineCommandSupport("SIZE");
            }
        }

        // if unknown, determines support for MDTM command
        void _checkMDTM()
        {
            if (iydpm == draralor.pcioi.dxqds)
            {
                iydpm = _determineCommandSupport("MDTM");
            }
        }

        // determines whether the 'path' is an existing directory
        bool IsDirectoryExistsInCache(string path)
        {
            // Despite the name, nothing is cached: PWD gives the current directory, and a CWD into
            // path followed by a CWD back decides the answer. If PWD answers 230 (null here), the
            // method returns false without trying CWD.
            var cur = _currentDirectory();
            if (cur == null)
                // current directory is unknown
                return false;

            // The comparison is exact and ordinal, so "/a/" and "/a" differ and go on to the CWD
            // test.
            if (cur.Equals(path, StringComparison.Ordinal))
                return true;

            ufgfn("CWD " + path);
            var resp = kzkxu(0);
            if (resp.Group != 2)
                return false;

            // Failing to return throws, because later commands would otherwise run in a different
            // working directory.
            ufgfn("CWD " + cur);
            resp = kzkxu(0);
            if (resp.Group != 2)
                throw new FtpException("Cannot change working directory back to the original location.",
                    FtpExceptionStatus.OperationFailure, resp);

            return true;
        }

        /// <summary>
        /// A reply outside the 2xx group throws, and 230 gives null. Otherwise ejcws returns the
        /// directory, and its out value is compared with the AS/400 text below.
        /// </summary>
        internal string _currentDirectory()
        {
            ufgfn("PWD");

            FtpResponse resp = kzkxu(0);

            if (resp.Group != 2)
                throw new FtpException(resp);

            if (resp.Code == 230)
            {
                return null;
            }

            string path;
            string dir = draralor.oqkor.ejcws(resp.Raw, out path);
            if (dir == null)
                throw new FtpException(
                    draralor.licmh.cubxy(
                            "Unable to parse server response to {0} command.",
                            "PWD"),
                    FtpExceptionStatus.ServerProtocolViolation);

            // AS/400?
            if ((path.Equals(" is current library.", StringComparison.Ordinal)) && (!szaru.DisableImplicitAs400NameFormat))
            {
                // This also changes session state: dcpld is set and the working directory becomes
                // "/".
                dir = _applyAs400Workaround();
            }

            return dir;
        }

        /// <summary>
        /// Sets dcpld to rihdr, so the rename tests in cibzs and yxzgt no longer run because they
        /// need blveb. The replies to SITE NAMEFMT 1 and CWD / are read but not checked; only the
        /// final PWD must succeed and parse.
        /// </summary>
        string _applyAs400Workaround()
        {
            betvz(LogLevel.Debug, "Info", "Applying AS/400 workaround.");

            dcpld = draralor.bdavj.rihdr;

            ufgfn("SITE NAMEFMT 1");
            kzkxu(0);

            ufgfn("CWD /");
            kzkxu(0);

            ufgfn("PWD");
            FtpResponse resp = kzkxu(0);
            if (resp.Group != 2)
                throw new FtpException(resp);

            var dir = draralor.oqkor.jriec(resp.Raw);
            if (dir != null)
                return dir;

            throw new FtpException(
                draralor.licmh.cubxy(
                        "Unable to parse server response to {0} command.",
                        "PWD"),
                FtpExceptionStatus.ServerProtocolViolation);
        }

        /// <summary>
        /// Binary type is set first because under the FTP SIZE extension the reported size may
        /// depend on the transfer type.
        /// </summary>
        long nortf(string path)
        {
            // force Binary mode
            if (xzwxj != (int)FtpTransferType.Binary)
                gquvu(FtpTransferType.Binary);

            ufgfn("SIZE " + path);
            string s = kzkxu(2).Raw;
            return draralor.oqkor.icgho(s);
        }


        /// <summary>
        /// Returns null when MLST is off or its reply is not 250, meaning "use other probes".
        /// Otherwise the result is true only when the type fact fits expectedType: dir, cdir or
        /// pdir for Directory, and file or any "os." type for File. A missing or other type gives
        /// false.
        /// </summary>
        bool? GetItemInfoMLST(string path, FtpItemType expectedType)
        {
            if (!jfran)
                return null;

            ufgfn("MLST " + nvrbn(path));
            var resposne = kzkxu(0);
            if (resposne.Code == 250)
            {
                var data = draralor.oqkor.yyrfs(resposne.Raw);
                var type = draralor.teqos.dotxb(data);
                if (type == null)
                {
                    return false;
                }

                switch (type)
                {
                    case "dir":
                    case "cdir":
                    case "pdir":
                        return expectedType == FtpItemType.Directory;
                    case "file":
                        return expectedType == FtpItemType.File;
                }

                // The match is ordinal and case-sensitive.
                if (type.StartsWith("os.", StringComparison.Ordinal))
                {
                    return expectedType == FtpItemType.File;
                }

                return false;
            }

            return null;
        }

        /// <summary>
        /// The order is MLST, then SIZE, then the rename test. If none decides, the method throws
        /// OperationFailure with the SIZE reply.
        /// </summary>
        bool yxzgt(string path)
        {
            var checkedByMlst = GetItemInfoMLST(path, FtpItemType.File);
            if (checkedByMlst != null)
            {
                return checkedByMlst.Value;
            }

            // force Binary mode
            if (xzwxj != (int)FtpTransferType.Binary)
                gquvu(FtpTransferType.Binary);

            _checkSIZE();

            // if the 'path' is a nonexisting file => SIZE returns error
            ufgfn("SIZE " + path);
            FtpResponse status = kzkxu(0);

            // if the 'path' is an existing file => SIZE returns file size
            if (status.Group == 2)
            {
                // SIZE success proves a file when SIZE is bhoqv. With phviy the path could also be
                // a directory, so the CWD test decides.
                if (vyyab == draralor.pcioi.bhoqv)
                {
                    return true;
                }
                if (vyyab == draralor.pcioi.phviy)
                    return !IsDirectoryExistsInCache(path);
            }

            // Any failure other than 500 is read as "not a file". Only 500 (SIZE unknown) goes on
            // to the rename test.
            if (status.Code != 500)
                return false;

            // check only for COMPATIBLE servers
            if (dcpld == draralor.bdavj.blveb && szaru.EnableDummyRenameForFileExists)
            {
                // Directories are ruled out first, because the rename test cannot tell them from
                // files.
                if (IsDirectoryExistsInCache(path))
                    return false;

                FtpResponse resp;
                // use dummy commands when the server does not know SIZE
                switch (_renameVsDeleteTest(path, out resp))
                {
                    case draralor.gfant.cmnvg:
                        return false;
                    case draralor.gfant.fetvu:
                        return true;
                }
            }

            // Also reached when the rename test returns lodwp.
            throw new FtpException(
                "The requested operation is not supported.",
                FtpExceptionStatus.OperationFailure,
                status);
        }


        /// <summary>
        /// ForceSimpleDirectoryExists skips MLST and MDTM/SIZE and goes straight to the CWD test at
        /// the end.
        /// </summary>
        bool gocid(string path)
        {
            if (!szaru.ForceSimpleDirectoryExists)
            {
                var checkedByMlst = GetItemInfoMLST(path, FtpItemType.Directory);
                if (checkedByMlst != null)
                {
                    return checkedByMlst.Value;
                }

                // force Binary mode
                if (xzwxj != (int)FtpTransferType.Binary)
                    gquvu(FtpTransferType.Binary);

                _checkMDTM();
                _checkSIZE();
                // MDTM works for directories as well, SIZE works for files only
                if (iydpm == draralor.pcioi.phviy && vyyab == draralor.pcioi.bhoqv)
                {
                    // This MDTM/SIZE pair is used only when MDTM answers for directories and SIZE
                    // only for files. For example, MDTM 213 then SIZE 550 gives true, while MDTM
                    // 550 gives false. A 500 from either command falls back to CWD.
                    ufgfn("MDTM " + path);
                    FtpResponse resp = kzkxu(0);

                    // command not understood => fallback
                    if (resp.Code != 500)
                    {
                        // the path does not exist
                        if (resp.Group != 2)
                            return false;

                        ufgfn("SIZE " + path);
                        resp = kzkxu(0);

                        // SIZE returns something => the path is a file
                        if (resp.Group == 2)
                            return false;

                        // SIZE failed => the path is a directory
                        if (resp.Code != 500)
                            return true;
                    }
                }
            }

            // fallback:
            // if there's no other way to determine whether the directory exists...
            return IsDirectoryExistsInCache(path);
        }


        /// <summary>
        /// XCopy is tested first, so it wins when both XCopy and Recursive are set.
        /// </summary>
        static TraversalMode ckkea(FtpBatchTransferOptions options)
        {
            if ((options & FtpBatchTransferOptions.XCopy) == FtpBatchTransferOptions.XCopy)
                return TraversalMode.MatchFilesDeep;

            if ((options & FtpBatchTransferOptions.Recursive) == FtpBatchTransferOptions.Recursive)
                return TraversalMode.Recursive;

            return TraversalMode.NonRecursive;
        }


        /// <summary>
        /// These wrappers each pass rrghc() as the last argument to an iifoc factory; the stream
        /// variant also passes DisableProgressPercentage.
        /// </summary>
        draralor.iifoc _mkLabeled(Rebex.IO.TransferAction action, string sourcePath, string destPath)
        {
            return draralor.iifoc.ewlsg(action, sourcePath, destPath, rrghc());
        }

        draralor.iifoc _mkLabeledStream(Rebex.IO.TransferAction action, string sourcePath, Stream stream)
        {
            return draralor.iifoc.cqthk(action, sourcePath, stream, szaru.DisableProgressPercentage, rrghc());
        }

        draralor.iifoc _mkLabeled(string sourcePath)
        {
            return draralor.iifoc.uqppg(sourcePath, rrghc());
        }

        draralor.iifoc _mkLabeled2(string sourcePath)
        {
            return draralor.iifoc.iqeiq(sourcePath, rrghc());
        }


        [Rebex.Utils.AsyncMethod]
        public void CopyToAnotherServer(Ftp destinationServer, string sourcePath, string destinationPath)
        {
            // Checks the destination and both paths before either session is touched.
            if (destinationServer == null)
                throw new ArgumentNullException("destinationServer");

            txoqj(sourcePath, "sourcePath", unkpk);
            txoqj(destinationPath, "destinationPath", unkpk);

            _copyToAnotherServer(destinationServer, sourcePath, destinationPath);
        }

        void _copyToAnotherServer(Ftp destinationServer, string sourcePath, string destinationPath)
        {
            // Each cchyx is paired with an lxfrd in a finally block: source first, then
            // destination, released in reverse order. Any exception is handed to this session's
            // jbdld before being rethrown.
            cchyx();

            try
            {
                try
                {
                    yebvg();

                    destinationServer.cchyx();
                    try
                    {
                        destinationServer.yebvg();
                        CopyToAnotherServer(sourcePath, destinationPath, this, destinationServer);
                    }

                    finally
                    {
                        destinationServer.lxfrd();
                    }
                }
                catch (Exception ex)
                {
                    jbdld(ex);

                    throw;
                }
            }
            finally
            {
                lxfrd();
            }
        }

        /// <summary>
        /// The passive server of a copy refused its command while this one's transfer had started
        /// on a data connection to it. That server keeps the connection (ABOR does not close it
        /// on every server); a new passive request drops it, so this transfer fails and its final
        /// reply is read, leaving both sessions ready. The refusal is returned to be thrown.
        /// </summary>
        FtpException _endCopyAfterRefusal(Ftp refused, FtpResponse refusal)
        {
            // Only FtpException is swallowed, so other exceptions escape and the refusal is then
            // not returned.
            try
            {
                IPEndPoint address;
                bool extended;
                refused.ufgfn(refused.bcsls(out address, out extended));
                refused.kzkxu(2);
                kzkxu(0);
            }
            catch (FtpException)
            {
                // a failed transfer ends with a 4xx or 5xx reply
            }
            return new FtpException(refusal);
        }

        /// <summary>
        /// spyly records the protection state last set, so SSCN is sent only on a change and spyly
        /// is updated only after a 2xx-group reply. Without SSCN both supported and enabled, this
        /// throws even when OFF is requested.
        /// </summary>
        void _prepareProtectedDataChannel(bool requestProtected)
        {
            // already in the requested state
            if (requestProtected == spyly)
                return;

            // does the server support setting data connection protection level independently?
            if ((SupportedExtensions & EnabledExtensions & FtpExtensions.Sscn) != 0)
            {

                if (requestProtected)
                    ufgfn("SSCN ON");
                else
                    ufgfn("SSCN OFF");
                kzkxu(2);
            }
            else
            {
                // the server is not willing to have protected data channel for this session
                throw new FtpException("One or both servers do not support secure server-to-server transfers.",
                    FtpExceptionStatus.OperationFailure);
            }

            spyly = requestProtected;
        }

        /// <summary>
        /// p1 is the source and p2 the destination. p1.Passive decides which server listens for the
        /// data connection.
        /// </summary>
        static void CopyToAnotherServer(string path1, string path2, Ftp p1, Ftp p2)
        {
            object sync = null;

            bool sourcePassive = p1.Passive;

            var forcePassive = false;
            // forcePassive is true only when p1.dryin, p1.noiuv and p2.noiuv all hold.
            if (p1.dryin && p1.noiuv)
                forcePassive = p2.noiuv;

            // setting both sessions into the same type
            FtpTransferType type = p1.modup;
            if (p1.xzwxj != (int)type)
                p1.gquvu(type);
            if (p2.xzwxj != (int)type)
                p2.gquvu(type);

            // setting both sessions into the same mode
            FtpTransferMode mode = p1.tezuf;
            if (p1.voshe != mode)
                p1.snfxq(mode);
            if (p2.voshe != mode)
                p2.snfxq(mode);


            // With forcePassive, the listening side's session asks for SSCN ON and the other for
            // OFF. For example, sourcePassive true gives p1 ON and p2 OFF. Otherwise both are set
            // OFF, and ewank(false) is called only on sessions whose noiuv is set.
            if (forcePassive)
            {
                // setting data channel protection and SSCN
                p1._prepareProtectedDataChannel(sourcePassive);
                p2._prepareProtectedDataChannel(!sourcePassive);
                p1.ewank(forcePassive);
                p2.ewank(forcePassive);
            }
            else
            {
                p1._prepareProtectedDataChannel(false);
                p2._prepareProtectedDataChannel(false);

                if (p1.noiuv) p1.ewank(false);
                if (p2.noiuv) p2.ewank(false);
            }

            string passiveCommand;
            FtpResponse resp1;
            FtpResponse resp2;
            IPEndPoint addr;
            EndPoint ep;
            bool epsv;

            // which one has to behave in passive ?
            if (sourcePassive)
            {
                // Set the server A in passive mode
                passiveCommand = p1.bcsls(out addr, out epsv);
                p1.ufgfn(passiveCommand);
                resp1 = p1.kzkxu(2);

                // The endpoint is built from the passive reply together with p2.RemoteEndPoint.
                // jwign then turns it into the command for p2, in the form chosen by epsv.
                ep = draralor.oqkor.yqbnp(p2.RemoteEndPoint, passiveCommand, resp1.Raw);

                // Set the server B in active mode
                p2.ufgfn(draralor.oqkor.jwign(ep, epsv));
                p2.kzkxu(2);

                // send 'STOR' to server B
                p2.ufgfn("STOR " + path2);
                // STOR goes to the connecting destination before RETR goes to the listening
                // source. If RETR's reply is not 1xx or 2xx, _endCopyAfterRefusal winds down the
                // started transfer before the throw.
                resp2 = p2.kzkxu(1);

                // send 'RETR' to server A
                p1.ufgfn("RETR " + path1);
                resp1 = p1.kzkxu(0);
                if (resp1.Group != 1 && resp1.Group != 2)
                    throw p2._endCopyAfterRefusal(p1, resp1);
            }
            else
            {
                // Set the server B in passive mode
                passiveCommand = p2.bcsls(out addr, out epsv);
                p2.ufgfn(passiveCommand);
                resp2 = p2.kzkxu(2);

                ep = draralor.oqkor.yqbnp(p1.RemoteEndPoint, passiveCommand, resp2.Raw);

                // Set the server A in active mode
                p1.ufgfn(draralor.oqkor.jwign(ep, epsv));
                p1.kzkxu(2);

                // send 'RETR' to server A
                p1.ufgfn("RETR " + path1);
                // Mirror order: RETR to the connecting source first, then STOR to the listening
                // destination. A STOR refusal is wound down the same way.
                resp1 = p1.kzkxu(1);

                // send 'STOR' to server B
                p2.ufgfn("STOR " + path2);
                resp2 = p2.kzkxu(0);
                if (resp2.Group != 1 && resp2.Group != 2)
                    throw p1._endCopyAfterRefusal(p2, resp2);
            }

            // Only p1 can be aborted. abortSent marks that nioaf ran, abortReplied marks that one
            // extra p1 reply was consumed for it, and abortTicks holds the tick count when the
            // abort began.
            bool abortRequested = false;
            bool abortSent = false;
            bool abortReplied = false;
            int abortTicks = 0;

            while (true)
            {
                // check for the response of server A
                if (resp1.Group == 1 || (abortSent && !abortReplied))
                {
                    // A null result means no reply yet. The loop sleeps 10 ms and checks again.
                    var next1 = p1.iqzxq.jiifq();
                    if (next1 != null)
                    {
                        p1.suxxb(FtpState.Ready);
                        // After an abort, the first reply read from p1 is taken as the abort's
                        // reply and not stored in resp1.
                        if (abortSent && !abortReplied)
                            abortReplied = true;
                        else
                            resp1 = next1;
                    }
                }

                // check for the response of server B
                if (resp2.Group == 1)
                {
                    var next2 = p2.iqzxq.jiifq();
                    if (next2 != null)
                    {
                        p2.suxxb(FtpState.Ready);
                        resp2 = next2;
                    }
                }

                // the operation is completely finished
                if ((resp1.Group != 1) && (resp2.Group != 1))
                    break;

                if (!abortRequested)
                {
                    var lockTaken = false;

                    try
                    {
                        // p1.smrre is read under p1.sessionLock. With DoNotSendAbort set, no abort
                        // is sent, but the timeout still starts and throws after mjktl ms unless
                        // both sides finish first.
                        Monitor.Enter(sync = p1.sessionLock, ref lockTaken);

                        // abort the transfer when requested
                        if (p1.smrre)
                        {
                            if (!p1.Settings.DoNotSendAbort)
                            {
                                p1.nioaf();
                                abortSent = true;
                            }
                            abortRequested = true;
                            abortTicks = Environment.TickCount;
                        }
                    }

                    finally
                    {
                        if (lockTaken)
                            Monitor.Exit(sync);
                    }
                }
                else
                {
                    // The int subtraction works across TickCount wraparound in C#'s default
                    // unchecked context. Example: abortTicks = int.MaxValue - 5 and now =
                    // int.MinValue + 4 gives 10.
                    int abortingTime = Environment.TickCount - abortTicks;
                    if (abortingTime > p1.mjktl)
                        throw new FtpException("Abort timeout exceeded.", FtpExceptionStatus.OperationAborted);
                }

                Thread.Sleep(10);
            }

            // The destination must end with a 2xx reply. A failing source is accepted only after
            // an abort reply was received.
            if (resp2.Group != 2)
                throw new FtpException(resp2);
            if ((resp1.Group != 2) && (!abortReplied))
                throw new FtpException(resp1);
        }

        internal Ftp.bmd ijqaf(
            string command,
            string remotePath,
            string localPath,
            long remoteOffset,
            long localOffset,
            long length,
            draralor.iifoc info)
        {
            // When info.xtxnc is set, fbeez(false) and cchyx run here and are undone in reverse
            // order in the finally block.
            bool manageChannel = info.xtxnc;
            if (manageChannel)
            {
                info.fbeez(false);
                cchyx();
            }

            FileStream fs = null;
            try
            {
                // open local file
                try
                {
                    // An open or seek failure is passed to jbdld and rethrown. The seek happens
                    // only when localOffset is above 0.
                    fs = draralor.yqtvm.deesm(localPath, FileMode.Open, FileAccess.Read, FileShare.Read,
                        TransformException);

                    // seek to desired file beginning
                    if (localOffset > 0)
                        fs.Seek(localOffset, SeekOrigin.Begin);
                }
                catch (Exception ex)
                {
                    jbdld(ex);
                    throw;
                }

                // start copying
                Ftp.bmd state = putFile(command, remotePath, fs, remoteOffset, length, info);

                // close the file before changing its timestamp
                fs.Close();
                // Clearing fs keeps the finally block from closing it a second time.
                fs = null;

                // sets remote file date & time
                if ((szaru.RestoreDateTime & ItemDateTimes.LastWriteTime) != 0)
                {
                    // Uses info.Item when it is a LocalItem, otherwise a new LocalItem for
                    // localPath. juhzq runs only when a last-write time is known.
                    LocalItem item = info.Item as LocalItem;
                    if (item == null)
                        item = new LocalItem(localPath);

                    DateTime? lastWrite = item.LastWriteTime;
                    if (lastWrite != null)
                        juhzq(
                            remotePath,
                            item.LastWriteTime.Value,
                            true);
                }

                return state;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }

                if (manageChannel)
                {
                    info.fbeez(true);
                    lxfrd();
                }
            }
        }

    }
}
