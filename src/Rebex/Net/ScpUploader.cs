/*
 * Turns a local file or folder tree into SCP protocol commands and sends them over an SCP channel.
 * ScpMessage holds one command and turns it into its text line. wxrvo sets up a recursive walk
 * over the local source, which the base transfer logic runs. ScpUploader answers that walk's
 * callbacks. It opens and closes remote directories with "D" and "E" commands and streams each
 * file. A stack of parent directories keeps the remote side's position in step with the walk.
 * Upload must set the remote target before the walk starts, because file uploads and progress
 * reports build remote paths from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Rebex.IO;
using draralor;

namespace Rebex.Net
{
	internal class ScpMessage
	{
		private readonly ScpMessageType commandType;

		private readonly string fileMode;

		private readonly long fileLength;

		private readonly string fileName;

		private readonly long modifiedSeconds;

		private readonly long accessedSeconds;

		private readonly string messageText;

		public string epaem => messageText;

		public DateTime Modified => FromUnixTime(modifiedSeconds);

		public DateTime gzvxl => FromUnixTime(accessedSeconds);

		public ScpMessageType Type => commandType;

		public string tlwcb => fileMode;

		public long Length => fileLength;

		public string Name => fileName;

		public ScpMessage(ScpMessageType command)
		{
			// Zero is the command value that EnterDirectory and SendEndDirectory test replies
			// against as success; End carries no payload and prints as "E".
			if (command == 0 || command == ScpMessageType.End)
			{
				commandType = command;
				return;
			}
			throw new ArgumentException("Expected value is ScpCommand.SetSuccess or ScpCommand.FinishDirectory", "command");
		}

		public ScpMessage(ScpMessageType command, string message)
		{
			if (command != ScpMessageType.Warning && command != ScpMessageType.Error)
			{
				throw new ArgumentException("Expected value is ScpCommand.SetWarning or ScpCommand.SetFatalError", "command");
			}
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}
			commandType = command;
			messageText = message;
		}

		public ScpMessage(ScpMessageType command, string mode, long filelength, string filename)
		{
			if (command != ScpMessageType.File && command != ScpMessageType.Directory)
			{
				throw new ArgumentException("Expected value is ScpCommand.CreateFile or ScpCommand.CreateDirectory", "command");
			}
			if (mode == null)
			{
				throw new ArgumentNullException("mode");
			}
			if (filename == null)
			{
				throw new ArgumentNullException("filename");
			}
			commandType = command;
			fileMode = mode;
			fileLength = filelength;
			fileName = filename;
		}

		public ScpMessage(ScpMessageType command, long mtime, long atime)
		{
			if (command != ScpMessageType.Time)
			{
				throw new ArgumentException("Expected value is ScpCommand.SetTime", "command");
			}
			commandType = command;
			modifiedSeconds = mtime;
			accessedSeconds = atime;
		}

		/// <summary>
		/// Converts seconds counted from 1970-01-01 UTC into a UTC DateTime. For example, 86400
		/// gives 1970-01-02.
		/// </summary>
		private static DateTime FromUnixTime(long seconds)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
		}

		/// <summary>
		/// Each SCP command travels as one text line, so the newline is added before encoding.
		/// </summary>
		public byte[] yrlzd(System.Text.Encoding encoding)
		{
			string value = ToString() + "\n";
			return encoding.GetBytes(value);
		}

		/// <summary>
		/// Printable ASCII codes from 33 to 126 print as their character, so 67 prints as "C".
		/// Codes at or below 32 and from 127 up print as their value in the "({0:X2})" pattern. The
		/// Success check comes first, so it always shows as "OK".
		/// </summary>
		public static string iffka(ScpMessageType command)
		{
			if (command == ScpMessageType.Success)
			{
				return "OK";
			}
			// Only the low byte of the enum value is kept.
			int code = (byte)command;
			if (code <= 32 || code >= 127)
			{
				return licmh.cubxy("({0:X2})", code);
			}
			return ((char)code).ToString();
		}

		/// <summary>
		/// Builds the command line without its newline. For example, a file command with mode
		/// "0644", length 1234 and name "a.txt" gives "C0644 1234 a.txt".
		/// </summary>
		public override string ToString()
		{
			switch (commandType)
			{
			case ScpMessageType.File:
				return "C" + fileMode + " " + fileLength + " " + fileName;
			case ScpMessageType.Directory:
				// Directory commands always send a length of 0, whatever length was given.
				return "D" + fileMode + " 0 " + fileName;
			case ScpMessageType.Time:
				// Both sub-second fields are sent as 0, and the string ends right after the last
				// field, before the newline is added.
				return "T" + modifiedSeconds + " 0 " + accessedSeconds + " 0";
			case ScpMessageType.End:
				return "E";
			// Every other type prints as "X", and the warning or error text is not written.
			default:
				return "X";
			}
		}
	}
	internal class wxrvo : umxrb
	{
		/// <summary>
		/// Sets up a recursive walk of the given path or mask for uploading, with '/' as the
		/// separator.
		/// </summary>
		public wxrvo(string pathOrMask)
			: base(true)
		{
			ipkgo(pathOrMask, TraversalMode.Recursive, TransferAction.Uploading);
		}

		protected override char[] eoabk => new char[1] { '/' };

		protected override string sysog => "/";
	}
	internal class ScpUploader : avflw
	{
		private readonly Scp scpClient;

		private readonly ScpChannel scpChannel;

		/// <summary>
		/// Holds the parent of each remote directory that is still open. Each pushed entry is later
		/// matched by exactly one "E" command in LeaveDirectory.
		/// </summary>
		private readonly Stack<string> directoryStack;

		private OperationState transferContext;

		/// <summary>
		/// Always ends with "/". It starts as "/" and each entered name adds "name/". The trailing
		/// slash stops dyocd from treating "/a/bc" as inside "/a/b/".
		/// </summary>
		private string currentDirectory;

		/// <summary>
		/// Set by Upload. It is joined with traversal paths to build remote paths for uploads and
		/// progress reports.
		/// </summary>
		private string remoteTarget;

		private readonly char[] emptyChars = new char[0];

		public ScpUploader(Scp scp, ScpChannel channel, OperationState context)
		{
			scpClient = scp;
			scpChannel = channel;
			transferContext = context;
			directoryStack = new Stack<string>();
			currentDirectory = "/";
		}

		public void Upload(string localPath, string remotePath)
		{
			remoteTarget = remotePath;
			// For a folder source, the remote folder itself is opened first (scp runs in its
			// parent), and the current directory is pushed so that the loop below closes it again.
			if (yqtvm.qiyur(localPath))
			{
				directoryStack.Push(currentDirectory);
				// The remote name is the part after the last '/'. For example, "/home/u/docs"
				// gives "docs", and a path with no '/' is used whole.
				EnterDirectory(remotePath.Substring(remotePath.LastIndexOf('/') + 1));
			}
			sttrz(TransferAction.Uploading, new pucdl(new wxrvo(localPath)), "/", TransferMethod.Copy, MoveMode.All, LinkProcessingMode.FollowLinks, ActionOnExistingFiles.ThrowException, null);
			// Every directory still open, including the remote folder itself, gets its "E" here so the remote
			// side returns to where it started.
			while (directoryStack.Count > 0)
			{
				LeaveDirectory();
			}
		}

		protected override string vdogc(string path)
		{
			return vcxwq.qbdsy(path, oevni, true, true);
		}

		protected override wqgfl lrogi(string path, wqgfl item)
		{
			return null;
		}

		/// <summary>
		/// The end command is sent before popping, so the remote side leaves the directory first
		/// and the local record follows.
		/// </summary>
		private void LeaveDirectory()
		{
			SendEndDirectory();
			currentDirectory = directoryStack.Pop();
		}

		private void EnterDirectory(string name)
		{
			// Every remote directory is created with mode "0755". Any reply type other than 0 is
			// treated as a protocol error.
			scpChannel.Send(new ScpMessage(ScpMessageType.Directory, "0755", 0L, name));
			ScpMessage reply = scpChannel.ReadResponse();
			if (reply.Type != 0)
			{
				throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);
			}
		}

		private void SendEndDirectory()
		{
			scpChannel.Send(new ScpMessage(ScpMessageType.End));
			ScpMessage reply = scpChannel.ReadResponse();
			if (reply.Type != 0)
			{
				throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);
			}
		}

		/// <summary>
		/// Closes open directories until the new path lies under the current one, then enters the
		/// new one. For example, with current "/a/b/" and path "/a/c": "/a/b/" is closed, the
		/// current directory becomes "/a/", then "/a/" is pushed, the current directory becomes
		/// "/a/c/", and "D0755 0 c" is sent.
		/// </summary>
		protected override void dyocd(string path)
		{
			string fileName = System.IO.Path.GetFileName(path);
			while (!path.StartsWith(currentDirectory, StringComparison.Ordinal))
			{
				LeaveDirectory();
			}
			directoryStack.Push(currentDirectory);
			currentDirectory = currentDirectory + fileName + "/";
			EnterDirectory(fileName);
		}

		protected override long voxxi(wqgfl source, wqgfl target, string localPath, string remotePath, bool flag)
		{
			// The stream is disposed once the upload returns. Its length is passed as the size to
			// announce.
			string name = System.IO.Path.GetFileName(remotePath);
			using (System.IO.Stream stream = yqtvm.uyspg(localPath))
			{
				return scpChannel.UploadFile(localPath, okstj(remoteTarget, remotePath, false), name, stream, stream.Length);
			}
		}

		protected override bool mhmxk => false;

		protected override bool uzlmw => false;

		protected override char vsymy => '/';

		protected override char xdhhi => '/';

		protected override char[] ebpsl => emptyChars;

		protected override bool lmqpg()
		{
			return true;
		}

		protected override object zmmlm => null;

		protected override bool rysvc => false;

		protected override bool uugwe => false;

		protected override bool idzqw => false;

		protected override void pnsps(object state)
		{
			throw new NotSupportedException();
		}

		protected override void ptusi(object state)
		{
			throw new NotSupportedException();
		}

		protected override void uudur(object state)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The base handling always runs. Progress goes to the client only when a batch handler is
		/// registered, and only for the five listed operations. A missing last-write time is
		/// reported as DateTime.MinValue. The count passed after ItemsProcessed is ItemsProcessed
		/// minus ItemsSkipped.
		/// </summary>
		protected override void alcat(jabzs operation)
		{
			base.alcat(operation);
			if (!scpClient.InternalIsBatchTransferProgressRegistered)
			{
				return;
			}
			ScpBatchTransferOperation batchOperation = (ScpBatchTransferOperation)operation;
			switch (batchOperation)
			{
			case ScpBatchTransferOperation.FileProcessingStarted:
			case ScpBatchTransferOperation.FileTransferStarting:
			case ScpBatchTransferOperation.FileTransferred:
			case ScpBatchTransferOperation.DirectoryProcessingStarted:
			case ScpBatchTransferOperation.DirectoryCreated:
				break;
			default:
				return;
			}
			scpClient.ReportBatchProgress(ScpTransferState.Uploading, batchOperation, okstj(remoteTarget, qlmxy.ltboq, false), qlmxy.jjmob, qlmxy.Item.Length, qlmxy.Item.LastWriteTime.HasValue ? qlmxy.Item.LastWriteTime.Value : DateTime.MinValue, qlmxy.ItemsProcessed, qlmxy.ItemsProcessed - qlmxy.ItemsSkipped, qlmxy.dsixz, transferContext);
		}

		protected override void uldto(ykhma state, wqgfl source, wqgfl target)
		{
		}

		protected override void fyxiq()
		{
		}

		protected override Exception mynmk(Exception error)
		{
			// Keeps the original exception as the inner exception. lweoq below keeps only the
			// message and drops the error and problem type.
			return new ScpException(error.Message, error, ScpExceptionStatus.OperationFailure);
		}

		protected override Exception mjnce(string message)
		{
			return new ScpException(message, ScpExceptionStatus.OperationFailure);
		}

		protected override Exception lweoq(string message, Exception error, TransferProblemType problemType)
		{
			return new ScpException(message, ScpExceptionStatus.OperationFailure);
		}

		/// <summary>
		/// Offset or resume transfers and the other unsupported operations throw
		/// NotSupportedException.
		/// </summary>
		protected override long sronr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long offset, long length)
		{
			throw new NotSupportedException();
		}

		protected override long hrlbu(wqgfl source, wqgfl target, string sourcePath, string targetPath, bool flag)
		{
			throw new NotSupportedException();
		}

		protected override long cdmbr(wqgfl source, wqgfl target, string sourcePath, string targetPath, long offset, long length)
		{
			throw new NotSupportedException();
		}

		protected override void qepec(wqgfl item, string path)
		{
			throw new NotSupportedException();
		}

		protected override wqgfl thbhg(string path, bool flag, wqgfl item)
		{
			throw new NotSupportedException();
		}

		protected override int cclzt(giivp item, bool flag)
		{
			throw new NotSupportedException();
		}
	}
}
