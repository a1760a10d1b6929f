/*
 * Adapts a Rebex Sftp session to the batch engine inherited from avflw. The engine runs a transfer
 * or a listing through sttrz and calls back into the overrides here to look up remote items,
 * enumerate directories, create and delete remote items, upload and download files, compare
 * checksums and forward problem and progress events. Every override works against the Sftp
 * instance and the OperationState context given to the constructor, and the context travels with
 * most Sftp calls. SftpException values with ProtocolError status are mostly rewrapped as vvbqe
 * with a path-specific message, while other statuses propagate unchanged. The small classes at the
 * end hold a byte-array handle and the state of individual read requests into an output stream.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Rebex.Net;

namespace draralor
{
	internal class hezfg : avflw
	{
		private Rebex.Net.Sftp sftp;

		private OperationState context;

		/// <summary>
		/// Fixed in the constructor from the server type and returned by xdhhi, so paths sent to a
		/// Windows server use a backslash while vsymy stays '/'.
		/// </summary>
		private char remoteSeparator;

		/// <summary>
		/// Set by lgxuq before its walk and reported through emgfg.
		/// </summary>
		private bool isListing;

		/// <summary>
		/// Cache filled on first read of ebpsl.
		/// </summary>
		private char[] invalidChars;

		/// <summary>
		/// Set once the server returns no checksum for either attempt in xmqtm; from then on lnndc
		/// reports None.
		/// </summary>
		private bool checksumUnsupported;

		public hezfg(Rebex.Net.Sftp sftp, OperationState context)
		{
			this.sftp = sftp;
			this.context = context;
			remoteSeparator = ((this.sftp.ServerType == Rebex.Net.SftpServerType.Windows) ? '\\' : '/');
		}

		public void kdfhi(Rebex.IO.TransferAction action, umxrb source, string targetPath, Rebex.IO.TransferMethod method, Rebex.IO.MoveMode moveMode, Rebex.IO.LinkProcessingMode linkMode, Rebex.IO.ActionOnExistingFiles existingFiles)
		{
			// Runs the walk for an ordinary action without setting isListing, and with null as the
			// final argument, as lgxuq also passes.
			sttrz(action, new pucdl(source), targetPath, method, moveMode, linkMode, existingFiles, null);
		}

		public Rebex.Net.SftpItemCollection lgxuq(umxrb source, Rebex.IO.LinkProcessingMode linkMode)
		{
			isListing = true;
			sttrz(Rebex.IO.TransferAction.Listing, new pucdl(source), null, Rebex.IO.TransferMethod.Copy, Rebex.IO.MoveMode.All, linkMode, Rebex.IO.ActionOnExistingFiles.ThrowException, null);
			Rebex.Net.SftpItemCollection sftpItemCollection = new Rebex.Net.SftpItemCollection();
			sftpItemCollection.UsePath = true;
			// Walks duoqd from its last entry to its first, so the returned collection holds the
			// items in reverse order. For a link the yjusc object is taken instead of Item; the
			// "as" cast adds null when that object is not an SftpItem.
			for (int num = duoqd.Count - 1; num >= 0; num--)
			{
				wqgfl item = duoqd[num].Item;
				Rebex.Net.SftpItem item2 = (item.IsLink ? (object)item.yjusc : item.Item) as Rebex.Net.SftpItem;
				sftpItemCollection.Add(item2);
			}
			return sftpItemCollection;
		}

		protected override bool emgfg
		{
			get
			{
				return isListing;
			}
		}

		protected override char vsymy
		{
			get
			{
				return '/';
			}
		}

		protected override char xdhhi
		{
			get
			{
				return remoteSeparator;
			}
		}

		protected override char[] ebpsl
		{
			get
			{
				if (invalidChars == null)
				{
					int num = Rebex.Net.Sftp.uzlkm.Length;
					// The array holds uzlkm plus '*', '?', ':' and '/', plus the remote separator
					// when it differs. With a 3-char uzlkm and a Windows server that gives 3 + 5 =
					// 8 slots, and 7 otherwise.
					invalidChars = new char[num + ((vsymy != xdhhi) ? 5 : 4)];
					Array.Copy(Rebex.Net.Sftp.uzlkm, 0, invalidChars, 0, num);
					invalidChars[num] = '*';
					invalidChars[num + 1] = '?';
					invalidChars[num + 2] = ':';
					invalidChars[num + 3] = vsymy;
					if (vsymy != xdhhi)
					{
						invalidChars[num + 4] = xdhhi;
					}
				}
				return invalidChars;
			}
		}

		protected override bool uzlmw
		{
			get
			{
				return true;
			}
		}

		protected override Rebex.TimeComparisonGranularity jkmnv
		{
			get
			{
				Rebex.Net.SftpSettings settings = sftp.Settings;
				return settings.TimeComparisonGranularity;
			}
		}

		protected override bool jdakr
		{
			get
			{
				Rebex.Net.SftpSettings settings = sftp.Settings;
				return settings.RecheckItemExistence;
			}
		}

		protected override bool lmqpg()
		{
			return sftp.State == Rebex.Net.SftpState.Ready;
		}

		protected override string vdogc(string path)
		{
			return sftp.ilzgu(path, true);
		}

		protected override void fyxiq()
		{
			if (context.sclaa)
			{
				throw new Rebex.Net.SftpException("The operation was aborted.", null, Rebex.Net.SftpExceptionStatus.OperationAborted);
			}
		}

		protected override Exception mynmk(Exception error)
		{
			if (error == null)
			{
				return null;
			}
			// Returns a fresh SftpException only when the inner exception is an abort; any other
			// error, including an abort that is not the inner exception, yields null.
			Rebex.Net.SftpException innerException = error.InnerException as Rebex.Net.SftpException;
			if (innerException != null && innerException.Status == Rebex.Net.SftpExceptionStatus.OperationAborted)
			{
				return new Rebex.Net.SftpException(innerException);
			}
			return null;
		}

		protected override bool xmqtm(wqgfl localItem, wqgfl remoteItem)
		{
			// Tracks which side was being checked so the error message can say "local" or
			// "remote".
			bool checkingLocal = false;
			Exception ex = null;
			try
			{
				Rebex.IO.ChecksumAlgorithm checksumAlgorithm = lnndc;
				Rebex.IO.Checksum? checksum = null;
				// First asks the server for the preferred algorithm. If none is configured or the
				// server returns no value, it retries with the list from armpb.txlnh().
				if (checksumAlgorithm != Rebex.IO.ChecksumAlgorithm.None)
				{
					checksum = sftp.yhyeu(new tuqaz(remoteItem.Path), new string[1]
					{
						armpb.xgiuv(checksumAlgorithm)
					}, 0L, 0L, 0, false, context);
				}
				if ((checksum.HasValue ? (string)checksum.GetValueOrDefault() : null) == null)
				{
					checksum = sftp.yhyeu(new tuqaz(remoteItem.Path), armpb.txlnh(), 0L, 0L, 0, false, context);
				}
				if ((checksum.HasValue ? (string)checksum.GetValueOrDefault() : null) == null)
				{
					// Reports a mismatch and disables further checksum attempts for this instance.
					checksumUnsupported = true;
					return checkingLocal;
				}
				checkingLocal = true;
				// Computes the local checksum with whatever algorithm the server actually used and
				// compares the two string forms. Exceptions other than the two caught below
				// propagate unchanged.
				return (string)Rebex.IO.LocalItem.GetChecksum(localItem.Path, checksum.Value.Algorithm) == (string)checksum.Value;
			}
			catch (FileNotFoundException ex2)
			{
				ex = ex2;
			}
			catch (Rebex.Net.SftpException ex3)
			{
				ex = ex3;
			}
			string text = "Cannot calculate checksum of {0} file ('{1}').";
			object[] args = new object[2]
			{
				checkingLocal ? "local" : "remote",
				checkingLocal ? localItem.Path : remoteItem.Path
			};
			throw new vvbqe(licmh.cubxy(text, args), ex);
		}

		protected override Rebex.IO.ChecksumAlgorithm lnndc
		{
			get
			{
				if (!checksumUnsupported)
				{
					Rebex.Net.SftpSettings settings = sftp.Settings;
					return settings.PreferredChecksumAlgorithm;
				}
				return Rebex.IO.ChecksumAlgorithm.None;
			}
		}

		protected override void yakum(string format, params object[] args)
		{
			sftp.labne(Rebex.LogLevel.Debug, "Batch", format, args);
		}

		protected override wqgfl thbhg(string path, bool followLinks, wqgfl parent)
		{
			return GetRemoteItem(path, parent, followLinks, true);
		}

		protected override wqgfl lrogi(string path, wqgfl parent)
		{
			return GetRemoteItem(path, parent, false, false);
		}

		private wqgfl GetRemoteItem(string path, wqgfl parent, bool followLinks, bool needAttributes)
		{
			try
			{
				// Strips trailing separators before the lookup. A path made only of separators,
				// such as "/", trims to "", so the original is kept.
				string text = path.TrimEnd(oevni);
				if (text.Length == 0)
				{
					text = path;
				}
				Rebex.Net.SftpItem item = sftp.balva(text, followLinks, needAttributes, true, false, context);
				if (item == null)
				{
					return null;
				}
				// The item is re-keyed under the parent's path before being wrapped, so later
				// lookups use the same key that chaob produces.
				string text2 = chaob(parent, item.Name);
				item.dceps(path, text2);
				return new wqgfl(item, text2, path);
			}
			catch (Rebex.Net.SftpException ex)
			{
				if (ex.Status == Rebex.Net.SftpExceptionStatus.ProtocolError)
				{
					throw new vvbqe(ex);
				}
				throw;
			}
		}

		protected override int cclzt(giivp directory, bool addItems)
		{
			string fileMask;
			Regex matchMask;
			Rebex.Net.SftpItemCollection sftpItemCollection;
			try
			{
				// A "." directory becomes a null mask before grttl turns it into the mask and
				// regex used for the listing.
				fileMask = ((!(directory.wdkaq == ".")) ? directory.wdkaq : null);
				fileMask = sftp.grttl(fileMask, out matchMask);
				sftpItemCollection = sftp.dxcxi(fileMask, matchMask, context, qlmxy);
			}
			catch (Rebex.Net.SftpException ex)
			{
				if (ex.Status == Rebex.Net.SftpExceptionStatus.ProtocolError)
				{
					string text = licmh.cubxy("Error when retrieving items from a remote directory ('{0}'). {1}", new object[2]
					{
						directory.wdkaq,
						ex.Message
					});
					throw new vvbqe(text, ex);
				}
				throw;
			}
			if (addItems)
			{
				for (int i = 0; i < sftpItemCollection.Count; i++)
				{
					Rebex.Net.SftpItem sftpItem = sftpItemCollection[i];
					obmra(directory.wdkaq, sftpItem.Name, out var fixedPath, out var attributeKey);
					// An item is added when ehizh rejects it or when the directory's file set
					// matches its fixed path as a file.
					if (!ehizh(sftpItem, true) || directory.iofix.xmfmk(fixedPath, ltxsw, Rebex.IO.FileSetMatchMode.MatchFile))
					{
						sftpItem.dceps(fixedPath, attributeKey);
						swqyc(directory, new wqgfl(sftpItem, attributeKey, fixedPath));
					}
				}
			}
			// Counts every listed item, whether or not addItems was set or the filter kept it.
			return sftpItemCollection.Count;
		}

		protected override Exception mjnce(string message)
		{
			return new Rebex.Net.SftpException(message, Rebex.Net.SftpExceptionStatus.OperationFailure);
		}

		protected override Exception lweoq(string message, Exception error, Rebex.IO.TransferProblemType problemType)
		{
			Rebex.Net.SftpException sftpError = error as Rebex.Net.SftpException;
			// A cancellation always maps to OperationAborted. Otherwise an existing SftpException
			// keeps its status and any other error becomes OperationFailure.
			Rebex.Net.SftpException result = ((sftpError == null) ? new Rebex.Net.SftpException(message, error, (problemType == Rebex.IO.TransferProblemType.OperationCanceled) ? Rebex.Net.SftpExceptionStatus.OperationAborted : Rebex.Net.SftpExceptionStatus.OperationFailure) : new Rebex.Net.SftpException(sftpError, message, (problemType == Rebex.IO.TransferProblemType.OperationCanceled) ? Rebex.Net.SftpExceptionStatus.OperationAborted : sftpError.Status));
			// Stamps the problem type and two values taken from qlmxy onto the new exception.
			result.zvdyv(problemType, qlmxy.ltboq, qlmxy.jjmob);
			return result;
		}

		protected override void dyocd(string path)
		{
			try
			{
				sftp.CreateDirectory(path);
			}
			catch (Rebex.Net.SftpException ex)
			{
				if (ex.Status == Rebex.Net.SftpExceptionStatus.ProtocolError)
				{
					string text = licmh.cubxy("Cannot create remote directory ('{0}'). {1}", new object[2]
					{
						path,
						ex.Message
					});
					throw new vvbqe(text, ex);
				}
				throw;
			}
		}

		protected override long voxxi(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool flag)
		{
			// Whole-file upload with mode aarpy and zero offsets; sronr uses fdfbo with the
			// caller's offsets instead. The flag argument is not used.
			return UploadFile(stgmo.aarpy, sourcePath, targetPath, 0L, 0L);
		}

		protected override long sronr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long sourceOffset, long targetOffset)
		{
			return UploadFile(stgmo.fdfbo, sourcePath, targetPath, sourceOffset, targetOffset);
		}

		private long UploadFile(stgmo mode, string localPath, string remotePath, long sourceOffset, long targetOffset)
		{
			try
			{
				// vaeii takes the remote path before the local one and the target offset before
				// the source offset.
				return sftp.vaeii(mode, context, remotePath, localPath, targetOffset, sourceOffset, -1L, qlmxy);
			}
			catch (IOException ex)
			{
				string text = licmh.cubxy("Cannot read file ('{0}'). {1}", new object[2]
				{
					localPath,
					ex.Message
				});
				throw new vvbqe(text, ex);
			}
			catch (Rebex.Net.SftpException ex2)
			{
				// Only ProtocolError and OperationFailure are rewrapped; an abort or any other
				// status propagates unchanged.
				if (ex2.Status != Rebex.Net.SftpExceptionStatus.ProtocolError && ex2.Status != Rebex.Net.SftpExceptionStatus.OperationFailure)
				{
					throw;
				}
				string text2 = licmh.cubxy("Cannot upload file ('{0}'). {1}", new object[2]
				{
					localPath,
					ex2.Message
				});
				throw new vvbqe(text2, ex2);
			}
		}

		protected override long hrlbu(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool flag)
		{
			// FileMode.Create truncates any existing local file, while cdmbr's OpenOrCreate keeps
			// existing content so data can be written at an offset.
			return DownloadFile(FileMode.Create, sourcePath, targetPath, 0L, 0L);
		}

		protected override long cdmbr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long sourceOffset, long targetOffset)
		{
			return DownloadFile(FileMode.OpenOrCreate, sourcePath, targetPath, sourceOffset, targetOffset);
		}

		private long DownloadFile(FileMode mode, string remotePath, string localPath, long sourceOffset, long targetOffset)
		{
			try
			{
				return sftp.djewh(mode, context, remotePath, localPath, sourceOffset, targetOffset, -1L, qlmxy);
			}
			catch (IOException ex)
			{
				string text = licmh.cubxy("Cannot write file ('{0}'). {1}", new object[2]
				{
					localPath,
					ex.Message
				});
				throw new vvbqe(text, ex);
			}
			catch (Rebex.Net.SftpException ex2)
			{
				if (ex2.Status != Rebex.Net.SftpExceptionStatus.ProtocolError && ex2.Status != Rebex.Net.SftpExceptionStatus.OperationFailure)
				{
					throw;
				}
				string text2 = licmh.cubxy("Cannot download file ('{0}'). {1}", new object[2]
				{
					remotePath,
					ex2.Message
				});
				throw new vvbqe(text2, ex2);
			}
		}

		protected override void qepec(wqgfl item, string path)
		{
			try
			{
				// Files and links are removed through audcr and everything else through dikal.
				if (item.IsFile || item.IsLink)
				{
					sftp.audcr(context, path, qlmxy);
				}
				else
				{
					sftp.dikal(context, path, qlmxy);
				}
			}
			catch (Rebex.Net.SftpException ex)
			{
				if (ex.Status == Rebex.Net.SftpExceptionStatus.ProtocolError)
				{
					string text = licmh.cubxy("Cannot delete remote {2} ('{0}'). {1}", new object[3]
					{
						path,
						ex.Message,
						item.IsFile ? "file" : "directory"
					});
					throw new vvbqe(text, ex);
				}
				throw;
			}
		}

		protected override void uldto(ykhma problem, wqgfl source, wqgfl target)
		{
			// Runs only when sftp.pvrsc is true. Otherwise the problem is left as the engine set
			// it.
			if (sftp.pvrsc)
			{
				Rebex.Net.SftpProblemDetectedEventArgs sftpProblemDetectedEventArgs = new Rebex.Net.SftpProblemDetectedEventArgs(vphmh.kdbtp(problem));
				sftp.iorej(sftpProblemDetectedEventArgs, context);
				// The handler's reaction, overwrite condition and new name are copied back into
				// the problem before cxgwd is called.
				problem.btckf = vphmh.jdbuq(sftpProblemDetectedEventArgs.Reaction, sftpProblemDetectedEventArgs.OverwriteCondition);
				problem.pjwyh = sftpProblemDetectedEventArgs.NewName;
				sftp.cxgwd(problem, context);
			}
		}

		protected override void alcat(jabzs operation)
		{
			// The base handling runs first. The Sftp object is then notified for every operation
			// except rephl, with the jabzs value cast directly to SftpBatchTransferOperation.
			base.alcat(operation);
			if (sftp.qxrhk && operation != jabzs.rephl)
			{
				sftp.qfllh((Rebex.Net.SftpBatchTransferOperation)operation, qlmxy, context);
			}
		}

		protected override object zmmlm
		{
			get
			{
				// Uses the context's transfer id, so all callbacks from one run share an
				// identifier.
				return context.TransferId;
			}
		}

		protected override bool rysvc
		{
			get
			{
				return sftp.zjiux;
			}
		}

		protected override bool uugwe
		{
			get
			{
				return sftp.gmmoz;
			}
		}

		protected override bool idzqw
		{
			get
			{
				return sftp.glubl;
			}
		}

		/// <summary>
		/// These three state hooks forward to the Sftp object together with this run's context.
		/// </summary>
		protected override void pnsps(object state)
		{
			sftp.enugp(state, context);
		}

		protected override void ptusi(object state)
		{
			sftp.etyrd(state, context);
		}

		protected override void uudur(object state)
		{
			sftp.fgmjm(state, context);
		}
	}
}

namespace draralor
{
	internal class rbkfw
	{
		/// <summary>
		/// Stores the caller's array itself, so changes the caller makes to it show through ojadf.
		/// </summary>
		private byte[] handle;

		public byte[] ojadf
		{
			get
			{
				return handle;
			}
		}

		public rbkfw(byte[] handle)
		{
			this.handle = handle;
		}
	}
}

namespace draralor
{
	internal class umvbq
	{
		public readonly Stream abcma;

		public readonly bool bbtre;

		/// <summary>
		/// Starts at -1 in the constructor.
		/// </summary>
		public int zddxa;

		public bool pllox;

		public umvbq(Stream output, bool addCr)
		{
			abcma = output;
			bbtre = addCr;
			zddxa = -1;
		}
	}
}

namespace draralor
{
	internal class yprqf
	{
		public readonly umvbq khhok;

		public readonly long yegnw;

		/// <summary>
		/// Byte count of this request, beginning at yegnw in the remote file.
		/// </summary>
		public readonly int tqffh;

		/// <summary>
		/// blojt and haitd are mutable, unlike the three readonly fields set by the constructor.
		/// </summary>
		public uint blojt;

		public Exception haitd;

		public yprqf(umvbq info, long remoteOffset, int count)
		{
			khhok = info;
			yegnw = remoteOffset;
			tqffh = count;
		}
	}
}

namespace draralor
{
	internal class myunx
	{
		public readonly ojmox kgccp;

		/// <summary>
		/// The only field the constructor leaves unset; kgccp and stobc are fixed at construction.
		/// </summary>
		public ojmox nazpa;

		public readonly yprqf stobc;

		public myunx(ojmox request, yprqf info)
		{
			kgccp = request;
			stobc = info;
		}
	}
}
