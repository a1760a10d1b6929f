using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rebex;
using Rebex.IO;

namespace draralor
{
	/// <summary>
	/// The batch engine behind Upload, Download, Delete and GetItems of the sessions. It walks the trees of its
	/// item sources (local ones itself, remote ones through the session's listing), keeps the items the sets
	/// match, and transfers, deletes or lists them in order, parents first, through the session's hooks below.
	/// A file that exists at the target, or an item that fails, is a problem: the session may raise an event
	/// (uldto) whose handler picks a reaction among the possible ones.
	/// </summary>
	internal abstract class avflw
	{
		private static readonly char[] LocalSeparators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

		private TransferAction action;
		private LinkProcessingMode linkMode;
		private HashSet<string> targetDirectories;

		/// <summary>The items collected by a listing, last first.</summary>
		protected List<giivp> duoqd;

		/// <summary>The directory separators of the source side.</summary>
		protected char[] ltxsw;

		/// <summary>The directory separators of the remote side.</summary>
		protected char[] oevni;

		/// <summary>The state of the batch, handed to the session's transfer methods and the events.</summary>
		protected iifoc qlmxy;

		// what the session tells about its side

		/// <summary>Whether the operation only lists the items.</summary>
		protected virtual bool emgfg { get { return false; } }

		/// <summary>The remote directory separator.</summary>
		protected abstract char vsymy { get; }

		/// <summary>The other remote directory separator (or the same).</summary>
		protected abstract char xdhhi { get; }

		/// <summary>The characters a remote name cannot hold.</summary>
		protected abstract char[] ebpsl { get; }

		/// <summary>Whether the session uses legacy paths.</summary>
		protected virtual bool ofwje { get { return false; } }

		/// <summary>Whether remote items can be looked up (lrogi), so existing targets are found.</summary>
		protected abstract bool uzlmw { get; }

		/// <summary>Whether a transfer can resume at an offset (sronr, cdmbr).</summary>
		protected virtual bool mhmxk { get { return true; } }

		/// <summary>How precisely file times are compared.</summary>
		protected virtual TimeComparisonGranularity jkmnv { get { return TimeComparisonGranularity.Seconds; } }

		/// <summary>The checksum algorithm both sides can compute; None when there is none.</summary>
		protected virtual ChecksumAlgorithm lnndc { get { return ChecksumAlgorithm.None; } }

		/// <summary>Whether a source file is looked up again right before it is transferred.</summary>
		protected virtual bool jdakr { get { return false; } }

		/// <summary>The user state of the operation.</summary>
		protected abstract object zmmlm { get; }

		/// <summary>Whether traversing, progress and delete events have handlers.</summary>
		protected abstract bool rysvc { get; }

		protected abstract bool uugwe { get; }

		protected abstract bool idzqw { get; }

		/// <summary>Called once the item sources are resolved.</summary>
		protected virtual void npjih()
		{
		}

		/// <summary>Whether the session can still be used (after an error).</summary>
		protected abstract bool lmqpg();

		/// <summary>The absolute form of a remote path.</summary>
		protected abstract string vdogc(string path);

		/// <summary>Throws when the operation was aborted.</summary>
		protected abstract void fyxiq();

		/// <summary>The exception to throw for an error, or null to throw the error itself.</summary>
		protected abstract Exception mynmk(Exception error);

		/// <summary>Whether the checksums of the local and the remote file are the same.</summary>
		protected virtual bool xmqtm(wqgfl localItem, wqgfl remoteItem)
		{
			return false;
		}

		/// <summary>Writes a debug message to the log.</summary>
		protected virtual void yakum(string format, params object[] args)
		{
		}

		/// <summary>The remote item at the path, links followed; it must exist.</summary>
		protected abstract wqgfl thbhg(string path, bool followLinks, wqgfl parent);

		/// <summary>The remote item at the path, or null.</summary>
		protected abstract wqgfl lrogi(string path, wqgfl parent);

		/// <summary>Lists a remote directory, adding its items with swqyc; returns the count listed.</summary>
		protected abstract int cclzt(giivp directory, bool addItems);

		protected abstract Exception mjnce(string message);

		protected abstract Exception lweoq(string message, Exception error, TransferProblemType problemType);

		/// <summary>Creates a remote directory.</summary>
		protected abstract void dyocd(string path);

		/// <summary>Uploads a whole file; returns the bytes sent.</summary>
		protected abstract long voxxi(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool append);

		/// <summary>Uploads the rest of a file from the offset (source and target).</summary>
		protected abstract long sronr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long sourceOffset, long targetOffset);

		/// <summary>Downloads a whole file; returns the bytes received.</summary>
		protected abstract long hrlbu(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool append);

		/// <summary>Downloads the rest of a file from the offset (source and target).</summary>
		protected abstract long cdmbr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long sourceOffset, long targetOffset);

		/// <summary>Deletes a remote file or (empty) directory.</summary>
		protected abstract void qepec(wqgfl item, string path);

		/// <summary>Lets the session report a problem; the handler may change problem.btckf (and pjwyh).</summary>
		protected abstract void uldto(ykhma problem, wqgfl source, wqgfl target);

		/// <summary>Raise the traversing, progress and delete events.</summary>
		protected abstract void pnsps(object data);

		protected abstract void ptusi(object data);

		protected abstract void uudur(object data);

		/// <summary>
		/// A step of the operation: logged, and reported by the event that fits it.
		/// </summary>
		protected virtual void alcat(jabzs operation)
		{
			yakum("Batch step {0} ('{1}').", operation, qlmxy.Item != null ? qlmxy.Item.Path : null);
			switch (operation)
			{
				case jabzs.gwanv:
				case jabzs.wqpbz:
				case jabzs.jnxwv:
				case jabzs.rmvva:
					if (rysvc)
						pnsps(vphmh.cdubl(IOHelper.ToTraversingState(operation), qlmxy));
					break;
				default:
					if (action == TransferAction.Deleting)
					{
						if (idzqw)
							uudur(vphmh.rardt(IOHelper.ToDeleteProgressState(operation), qlmxy));
					}
					else if (uugwe)
					{
						ptusi(vphmh.qxmjm(IOHelper.ToTransferProgressState(operation), qlmxy, qlmxy.wvsqc, 0));
					}
					break;
			}
		}

		// helpers for the sessions

		/// <summary>The name an item is reported under.</summary>
		protected string chaob(wqgfl parent, string name)
		{
			return name;
		}

		/// <summary>The path and name of an item listed in a remote directory.</summary>
		protected void obmra(string directory, string name, out string path, out string itemName)
		{
			itemName = name;
			path = directory == "." ? name : directory.TrimEnd(oevni) + vsymy + name;
		}

		/// <summary>Whether the item is kept only when its set matches it (files, and links when asked).</summary>
		protected bool ehizh(FileSystemItem item, bool linksAsFiles)
		{
			return item.IsFile || (linksAsFiles && item.IsLink);
		}

		/// <summary>Adds an item listed in a directory.</summary>
		protected void swqyc(giivp directory, wqgfl item)
		{
			directory.Children.Add(new giivp(item, directory.iofix, directory));
		}

		/// <summary>The remote path relative to the base path (the path itself when asked or when outside it).</summary>
		protected string okstj(string basePath, string path, bool absolute)
		{
			string root = basePath.TrimEnd(oevni);
			if (absolute || !path.StartsWith(root, StringComparison.Ordinal) || (path.Length > root.Length && Array.IndexOf(oevni, path[root.Length]) < 0))
				return path;
			return path.Substring(root.Length).TrimStart(oevni);
		}

		/// <summary>
		/// Runs the operation over the items of the sources. targetPath is the remote directory for an upload,
		/// the local one for a download, and unused for a delete or a listing.
		/// </summary>
		protected void sttrz(TransferAction action, pucdl sources, string targetPath, TransferMethod method, MoveMode moveMode, LinkProcessingMode linkMode, ActionOnExistingFiles existingFiles, object reserved)
		{
			this.action = action;
			this.linkMode = linkMode;
			oevni = vsymy == xdhhi ? new[] { vsymy } : new[] { vsymy, xdhhi };
			ltxsw = action == TransferAction.Uploading ? LocalSeparators : oevni;
			qlmxy = new iifoc(action, false, false);
			duoqd = new List<giivp>();

			alcat(jabzs.gwanv);
			List<giivp> items = new List<giivp>();
			foreach (umxrb source in sources)
				Walk(Resolve(source), items);
			npjih();
			alcat(jabzs.wqpbz);

			if (emgfg)
			{
				for (int i = items.Count - 1; i >= 0; i--)
					duoqd.Add(items[i]);
				return;
			}

			foreach (giivp node in items)
			{
				if (!IsDirectory(node.Item))
				{
					qlmxy.xeidv++;
					qlmxy.hkyty += Math.Max(0, node.Item.Item.Length);
				}
			}

			if (action == TransferAction.Deleting)
			{
				// children before their directories
				for (int i = items.Count - 1; i >= 0; i--)
					Run(items[i], null, delegate { Delete(items[i]); });
			}
			else
			{
				bool upload = action == TransferAction.Uploading;
				string targetRoot = upload ? vdogc(targetPath) : Path.GetFullPath(targetPath);
				targetDirectories = new HashSet<string>();
				if (!upload)
					Directory.CreateDirectory(targetRoot);
				else if (uzlmw && lrogi(targetRoot, null) == null)
					dyocd(targetRoot);
				targetDirectories.Add(targetRoot);

				foreach (giivp node in items)
				{
					string target = TargetPath(node, targetRoot, upload ? vsymy : Path.DirectorySeparatorChar);
					Run(node, target, delegate { Transfer(node, target, upload, method, existingFiles); });
				}

				if (method == TransferMethod.Move)
				{
					// the source directories, deepest first; one that still holds items the set left out stays
					for (int i = items.Count - 1; i >= 0; i--)
					{
						if (!IsDirectory(items[i].Item))
							continue;
						try
						{
							DeleteSource(items[i], upload);
						}
						catch (vvbqe)
						{
						}
					}
				}
			}
			alcat(jabzs.rephl);
		}

		private giivp Resolve(umxrb source)
		{
			string basePath = source.phhyf.BasePath;
			wqgfl root;
			if (action == TransferAction.Uploading)
			{
				string path = Path.GetFullPath(basePath.Length == 0 ? "." : basePath);
				if (!Directory.Exists(path))
					throw mjnce(licmh.cubxy("Local directory not found ('{0}').", path));
				root = new wqgfl(new LocalItem(path), Path.GetFileName(path), path);
			}
			else
			{
				root = thbhg(vdogc(basePath), true, null);
				if (root == null)
					throw mjnce(licmh.cubxy("Remote directory not found ('{0}').", basePath));
			}
			source.ResolvedBasePath = root.Path;
			return new giivp(root, source, null);
		}

		private static bool IsDirectory(wqgfl item)
		{
			return item.IsDirectory || (item.yjusc != null && item.yjusc.IsDirectory);
		}

		// Lists the directory and keeps, in order, the items its set matches; enters the directories the
		// set may hold items in.
		private void Walk(giivp directory, List<giivp> items)
		{
			fyxiq();
			qlmxy.SetItem(directory.Item.Item, directory.wdkaq, directory.wdkaq);
			alcat(jabzs.jnxwv);
			if (action == TransferAction.Uploading)
			{
				foreach (string entry in Directory.EnumerateFileSystemEntries(directory.wdkaq).OrderBy(e => e, StringComparer.Ordinal))
				{
					LocalItem item = new LocalItem(entry);
					if (!ehizh(item, true) || directory.iofix.xmfmk(entry, ltxsw, FileSetMatchMode.MatchFile))
						swqyc(directory, new wqgfl(item, item.Name, entry));
				}
			}
			else
			{
				cclzt(directory, true);
			}
			alcat(jabzs.rmvva);

			foreach (giivp child in directory.Children)
			{
				if (child.Item.IsLink)
				{
					if (linkMode == LinkProcessingMode.SkipLinks)
						continue;
					if (linkMode == LinkProcessingMode.ThrowExceptionOnLinks)
						throw mjnce(licmh.cubxy("Symbolic link found ('{0}').", child.wdkaq));
					if (action != TransferAction.Uploading)
					{
						wqgfl target = thbhg(child.wdkaq, true, directory.Item);
						child.Item.yjusc = target != null ? target.Item : null;
					}
				}
				umxrb source = child.iofix;
				if (source.xmfmk(child.wdkaq, ltxsw, FileSetMatchMode.MatchFile))
					items.Add(child);
				if (IsDirectory(child.Item) && source.xmfmk(child.wdkaq, ltxsw, FileSetMatchMode.TraverseDirectory))
					Walk(child, items);
			}
		}

		// the target path: the target root with the names from the source root down to the node
		private static string TargetPath(giivp node, string targetRoot, char separator)
		{
			List<string> names = new List<string>();
			for (giivp n = node; n.Parent != null; n = n.Parent)
				names.Insert(0, n.Item.Name);
			return targetRoot.TrimEnd(separator) + separator + string.Join(separator.ToString(), names);
		}

		// Runs a step of one item; a problem with it (vvbqe) is reported and may be skipped or retried.
		private void Run(giivp node, string target, Action step)
		{
			while (true)
			{
				Exception failure;
				try
				{
					step();
					return;
				}
				catch (vvbqe error)
				{
					if (!lmqpg())
						throw;
					failure = error;
				}
				catch (Exception error)
				{
					Exception mapped = mynmk(error);
					if (mapped != null)
						throw mapped;
					throw;
				}

				ykhma problem = Problem(TransferProblemType.OperationFailure, failure, node, target, dwyhi.Skip | dwyhi.Retry | dwyhi.Fail, dwyhi.Fail);
				uldto(problem, node.Item, null);
				if (problem.btckf == dwyhi.Skip)
				{
					qlmxy.ItemsProcessed++;
					qlmxy.ItemsSkipped++;
					return;
				}
				if (problem.btckf != dwyhi.Retry)
					throw lweoq(failure.Message, failure.InnerException ?? failure, TransferProblemType.OperationFailure);
			}
		}

		private ykhma Problem(TransferProblemType type, Exception error, giivp node, string target, dwyhi possible, dwyhi reaction)
		{
			bool upload = action == TransferAction.Uploading;
			ykhma problem = new ykhma();
			problem.axkpt = action;
			problem.ProblemType = type;
			problem.bupra = error;
			problem.ulnnr = upload ? target : node.wdkaq;
			problem.swevr = upload ? node.wdkaq : target;
			problem.kzbmh = upload ? node.Item.Item : null;
			problem.lcjar = upload ? null : node.Item.Item;
			problem.uvixe = possible;
			problem.btckf = reaction;
			return problem;
		}

		private void Transfer(giivp node, string target, bool upload, TransferMethod method, ActionOnExistingFiles existingFiles)
		{
			fyxiq();
			wqgfl source = node.Item;
			qlmxy.SetItem(source.Item, upload ? target : source.Path, upload ? source.Path : target);
			char separator = upload ? vsymy : Path.DirectorySeparatorChar;
			string parent = target.Substring(0, Math.Max(target.LastIndexOf(separator), 1));
			if (node.Parent != null && node.Parent.Parent != null)
				EnsureDirectory(node.Parent, parent, upload);
			if (IsDirectory(source))
			{
				alcat(jabzs.tmnwz);
				EnsureDirectory(node, target, upload);
				return;
			}

			if (upload && source.Name.IndexOfAny(ebpsl) >= 0)
				throw new vvbqe(licmh.cubxy("Invalid remote file name ('{0}').", source.Name), null);
			if (jdakr && (upload ? !File.Exists(source.Path) : lrogi(source.Path, null) == null))
				throw new vvbqe(licmh.cubxy("File not found ('{0}').", source.Path), null);

			wqgfl existing = TargetItem(target, upload);
			long offset = 0;
			if (existing != null)
			{
				ykhma problem = Problem(TransferProblemType.FileExists, null, node, target, PossibleReactions(), DefaultReaction(existingFiles));
				uldto(problem, source, existing);
				bool transfer;
				switch (problem.btckf)
				{
					case dwyhi.Skip:
						transfer = false;
						break;
					case dwyhi.Overwrite:
						transfer = true;
						break;
					case dwyhi.OverwriteIfOlder:
						transfer = Seconds(existing.Item.LastWriteTime) < Seconds(source.Item.LastWriteTime);
						break;
					case dwyhi.OverwriteIfDifferentSize:
						transfer = existing.Item.Length != source.Item.Length;
						break;
					case dwyhi.OverwriteIfDifferentChecksum:
						transfer = !(upload ? xmqtm(source, existing) : xmqtm(existing, source));
						break;
					case dwyhi.Resume:
						// a shorter target is completed; an equal one is done; a longer one is replaced
						transfer = existing.Item.Length != source.Item.Length;
						if (existing.Item.Length < source.Item.Length)
							offset = existing.Item.Length;
						break;
					case dwyhi.Rename:
						problem.wngro(problem.pjwyh);
						target = target.Substring(0, target.Length - source.Name.Length) + problem.pjwyh;
						existing = TargetItem(target, upload);
						transfer = true;
						break;
					default:
						throw lweoq(licmh.cubxy("File already exists ('{0}').", target), null, TransferProblemType.FileExists);
				}
				if (!transfer)
				{
					qlmxy.ItemsProcessed++;
					qlmxy.ItemsSkipped++;
					return;
				}
			}

			qlmxy.SetItem(source.Item, upload ? target : source.Path, upload ? source.Path : target);
			qlmxy.dozuj = source.Item.Length;
			qlmxy.wvsqc = 0;
			alcat(jabzs.cxwwv);
			// a core that reports the file's blocks counts them into dsixz as they go: the file is counted once
			long counted = qlmxy.dsixz;
			long bytes;
			if (upload)
				bytes = offset > 0 ? sronr(source, existing, source.Path, target, offset, offset) : voxxi(source, existing, source.Path, target, false);
			else
				bytes = offset > 0 ? cdmbr(source, existing, source.Path, target, offset, offset) : hrlbu(source, existing, source.Path, target, false);
			qlmxy.wvsqc = bytes;
			qlmxy.dsixz = counted + bytes;
			qlmxy.ItemsProcessed++;
			alcat(jabzs.aqpie);

			if (method == TransferMethod.Move)
				DeleteSource(node, upload);
		}

		// Makes the target directory of a source directory (and those above it) unless it exists; the files of
		// a set that matches files only (MatchFiles*) land in directories no item stands for.
		private void EnsureDirectory(giivp node, string target, bool upload)
		{
			if (targetDirectories.Contains(target))
				return;
			char separator = upload ? vsymy : Path.DirectorySeparatorChar;
			if (node.Parent != null && node.Parent.Parent != null)
				EnsureDirectory(node.Parent, target.Substring(0, target.LastIndexOf(separator)), upload);
			if (!upload)
				Directory.CreateDirectory(target);
			else if (!uzlmw || lrogi(target, null) == null)
				dyocd(target);
			targetDirectories.Add(target);
		}

		private wqgfl TargetItem(string target, bool upload)
		{
			if (upload)
				return uzlmw ? lrogi(target, null) : null;
			return File.Exists(target) || Directory.Exists(target) ? new wqgfl(new LocalItem(target), Path.GetFileName(target), target) : null;
		}

		private dwyhi PossibleReactions()
		{
			dwyhi possible = dwyhi.Skip | dwyhi.Overwrite | dwyhi.OverwriteIfOlder | dwyhi.OverwriteIfDifferentSize | dwyhi.Rename | dwyhi.Fail;
			if (lnndc != ChecksumAlgorithm.None)
				possible |= dwyhi.OverwriteIfDifferentChecksum;
			if (mhmxk)
				possible |= dwyhi.Resume;
			return possible;
		}

		private dwyhi DefaultReaction(ActionOnExistingFiles existingFiles)
		{
			switch (existingFiles)
			{
				case ActionOnExistingFiles.SkipAll: return dwyhi.Skip;
				case ActionOnExistingFiles.OverwriteAll: return dwyhi.Overwrite;
				case ActionOnExistingFiles.OverwriteOlder: return dwyhi.OverwriteIfOlder;
				case ActionOnExistingFiles.OverwriteDifferentSize: return dwyhi.OverwriteIfDifferentSize;
				case ActionOnExistingFiles.ResumeIfPossible: return mhmxk ? dwyhi.Resume : dwyhi.Overwrite;
				default: return dwyhi.Fail;
			}
		}

		// a file time cut to the granularity compared (whole seconds); no time counts as the oldest
		private long Seconds(DateTime? time)
		{
			return time == null ? long.MinValue : time.Value.ToUniversalTime().Ticks / TimeSpan.TicksPerSecond;
		}

		private void DeleteSource(giivp node, bool upload)
		{
			if (!upload)
			{
				qepec(node.Item, node.wdkaq);
			}
			else if (IsDirectory(node.Item))
			{
				if (!Directory.EnumerateFileSystemEntries(node.wdkaq).Any())
					Directory.Delete(node.wdkaq);
			}
			else
			{
				File.Delete(node.wdkaq);
			}
		}

		private void Delete(giivp node)
		{
			fyxiq();
			bool directory = IsDirectory(node.Item) && !node.Item.IsLink;
			qlmxy.SetItem(node.Item.Item, node.wdkaq, null);
			alcat(directory ? jabzs.tmnwz : jabzs.cxwwv);
			qepec(node.Item, node.wdkaq);
			qlmxy.ItemsProcessed++;
			alcat(directory ? jabzs.ldasc : jabzs.nzvgl);
		}
	}
}
