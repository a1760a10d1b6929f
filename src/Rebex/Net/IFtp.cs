using System;
using System.IO;
using System.Threading.Tasks;
using Rebex.IO;

namespace Rebex.Net
{
	/// <summary>
	/// The file transfer operations Ftp and Sftp share, so code can work with either session.
	/// </summary>
	public interface IFtp
	{
		TransferType TransferType { get; set; }
		IFtpSettings Settings { get; }

		event EventHandler<ListItemReceivedEventArgs> ListItemReceived;
		event EventHandler<ProblemDetectedEventArgs> ProblemDetected;
		event EventHandler<TraversingEventArgs> Traversing;
		event EventHandler<TransferProgressChangedEventArgs> TransferProgressChanged;
		event EventHandler<DeleteProgressChangedEventArgs> DeleteProgressChanged;

		void Login(string userName, string password);
		Task LoginAsync(string userName, string password, object state);
		void Disconnect();
		Task DisconnectAsync(object state);
		void Abort();
		Task KeepAliveAsync(object state);
		Task<string> GetCurrentDirectoryAsync(object state);

		FileSystemItem GetInfo(string path, bool failIfNotFound);
		Task<FileSystemItem> GetInfoAsync(string path, bool failIfNotFound, object state);
		FileSystemItemCollection GetList();
		FileSystemItemCollection GetList(string path);
		Task<FileSystemItemCollection> GetListAsync(object state);
		Task<FileSystemItemCollection> GetListAsync(string path, object state);
		FileSystemItemCollection GetItems(string path);
		FileSystemItemCollection GetItems(string path, TraversalMode traversalMode);
		FileSystemItemCollection GetItems(FileSet set);
		Task<FileSystemItemCollection> GetItemsAsync(string path, TraversalMode traversalMode, object state);
		Task<FileSystemItemCollection> GetItemsAsync(FileSet set, object state);

		long GetFile(string remotePath, Stream outputStream, long remoteOffset);
		long GetFile(string remotePath, string localPath, long remoteOffset, long localOffset);
		Task<long> GetFileAsync(string remotePath, Stream outputStream, long remoteOffset, object state);
		Task<long> GetFileAsync(string remotePath, string localPath, long remoteOffset, long localOffset, object state);
		Stream GetDownloadStream(string path, SeekOrigin origin, long offset);
		Stream GetUploadStream(string path, SeekOrigin origin, long offset);
		Task<Stream> GetDownloadStreamAsync(string path, SeekOrigin origin, long offset, object state);
		Task<Stream> GetUploadStreamAsync(string path, SeekOrigin origin, long offset, object state);
	}
}
