using Rebex.IO;
using System;
using System.ComponentModel;
using System.Threading;

namespace Rebex.Net
{
	public partial class Sftp : NetworkSession, IFtp, IDisposable
	{
		internal const string TypeName = "Sftp";

		public const int DefaultPort = 22;

		private SftpSettings settings;

		private SftpTransferType transferType;

		private ISocketFactory socketFactory;

		private int port;

		private int timeout;

		private SftpServerType serverType;

		private SftpState state;

		private bool isConnected;

		private bool isAuthenticated;

		private bool isDisposed;

		private SshSession sshSession;

		private ISocket socket;

		private bool ownsSession;

		private SshChannel channel;

		private draralor.pxunt subsystem;

		private ISocket channelSocket;

		private draralor.oqkzr protocol;

		private string serverName;

		private string currentDirectory;

		private draralor.aursy cache;

		private int? protocolVersion;

		private EventHandler<SshMessageEventArgs> bannerReceived;

		private EventHandler<SshFingerprintEventArgs> fingerprintCheck;

		private EventHandler<SshAuthenticationRequestEventArgs> authenticationRequest;

		private EventHandler<SftpResponseReadEventArgs> responseRead;

		private EventHandler<SftpCommandSentEventArgs> commandSent;

		private EventHandler<SftpStateChangedEventArgs> stateChanged;

		private EventHandler<SftpTransferProgressEventArgs> transferProgress;

		private EventHandler<SftpBatchTransferProgressEventArgs> batchTransferProgress;

		private EventHandler<SftpBatchTransferProblemDetectedEventArgs> batchTransferProblemDetected;

		private EventHandler<SftpListItemReceivedEventArgs> listItemReceived;

		private EventHandler<SftpProblemDetectedEventArgs> problemDetected;

		private EventHandler<SftpTraversingEventArgs> traversing;

		private EventHandler<SftpTransferProgressChangedEventArgs> transferProgressChanged;

		private EventHandler<SftpDeleteProgressChangedEventArgs> deleteProgressChanged;

		private EventHandler<ListItemReceivedEventArgs> ftpListItemReceived;

		private EventHandler<Rebex.IO.ProblemDetectedEventArgs> ftpProblemDetected;

		private EventHandler<Rebex.IO.TraversingEventArgs> ftpTraversing;

		private EventHandler<Rebex.IO.TransferProgressChangedEventArgs> ftpTransferProgressChanged;

		private EventHandler<Rebex.IO.DeleteProgressChangedEventArgs> ftpDeleteProgressChanged;

		private static cdb<long, SftpItem> itemCache;

		private static cdb<Rebex.IO.Checksum, Rebex.IO.Checksum?> checksumMap;

		[Obsolete("TransferProgress event has been deprecated. Please use TransferProgressChanged event instead.", false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<SftpTransferProgressEventArgs> TransferProgress
		{
			add
			{
				EventHandler<SftpTransferProgressEventArgs> eventHandler = this.transferProgress;
				while (true)
				{
					EventHandler<SftpTransferProgressEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTransferProgressEventArgs> value2 = (EventHandler<SftpTransferProgressEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTransferProgressEventArgs>>(ref this.transferProgress, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpTransferProgressEventArgs> eventHandler = this.transferProgress;
				while (true)
				{
					EventHandler<SftpTransferProgressEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTransferProgressEventArgs> value2 = (EventHandler<SftpTransferProgressEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTransferProgressEventArgs>>(ref this.transferProgress, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		[Obsolete("BatchTransferProgress event has been deprecated. Please use TransferProgressChanged event instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public event EventHandler<SftpBatchTransferProgressEventArgs> BatchTransferProgress
		{
			add
			{
				EventHandler<SftpBatchTransferProgressEventArgs> eventHandler = this.batchTransferProgress;
				while (true)
				{
					EventHandler<SftpBatchTransferProgressEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpBatchTransferProgressEventArgs> value2 = (EventHandler<SftpBatchTransferProgressEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpBatchTransferProgressEventArgs>>(ref this.batchTransferProgress, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpBatchTransferProgressEventArgs> eventHandler = this.batchTransferProgress;
				while (true)
				{
					EventHandler<SftpBatchTransferProgressEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpBatchTransferProgressEventArgs> value2 = (EventHandler<SftpBatchTransferProgressEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpBatchTransferProgressEventArgs>>(ref this.batchTransferProgress, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		internal bool HasBatchTransferProgressHandlers => this.batchTransferProgress != null;

		[Obsolete("BatchTransferProblemDetected event has been deprecated. Please use TransferProgressChanged event instead.", false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<SftpBatchTransferProblemDetectedEventArgs> BatchTransferProblemDetected
		{
			add
			{
				EventHandler<SftpBatchTransferProblemDetectedEventArgs> eventHandler = this.batchTransferProblemDetected;
				while (true)
				{
					EventHandler<SftpBatchTransferProblemDetectedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpBatchTransferProblemDetectedEventArgs> value2 = (EventHandler<SftpBatchTransferProblemDetectedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpBatchTransferProblemDetectedEventArgs>>(ref this.batchTransferProblemDetected, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpBatchTransferProblemDetectedEventArgs> eventHandler = this.batchTransferProblemDetected;
				while (true)
				{
					EventHandler<SftpBatchTransferProblemDetectedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpBatchTransferProblemDetectedEventArgs> value2 = (EventHandler<SftpBatchTransferProblemDetectedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpBatchTransferProblemDetectedEventArgs>>(ref this.batchTransferProblemDetected, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		internal bool HasProblemDetectedHandlers => (this.batchTransferProblemDetected?.GetInvocationList().Length ?? 0) != 0 || (this.problemDetected?.GetInvocationList().Length ?? 0) != 0 || (this.ftpProblemDetected?.GetInvocationList().Length ?? 0) != 0;

		public event EventHandler<SshMessageEventArgs> BannerReceived
		{
			add
			{
				EventHandler<SshMessageEventArgs> eventHandler = this.bannerReceived;
				while (true)
				{
					EventHandler<SshMessageEventArgs> eventHandler2 = eventHandler;
					EventHandler<SshMessageEventArgs> value2 = (EventHandler<SshMessageEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SshMessageEventArgs>>(ref this.bannerReceived, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SshMessageEventArgs> eventHandler = this.bannerReceived;
				while (true)
				{
					EventHandler<SshMessageEventArgs> eventHandler2 = eventHandler;
					EventHandler<SshMessageEventArgs> value2 = (EventHandler<SshMessageEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SshMessageEventArgs>>(ref this.bannerReceived, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		public event EventHandler<SshFingerprintEventArgs> FingerprintCheck
		{
			add
			{
				EventHandler<SshFingerprintEventArgs> eventHandler = this.fingerprintCheck;
				while (true)
				{
					EventHandler<SshFingerprintEventArgs> eventHandler2 = eventHandler;
					EventHandler<SshFingerprintEventArgs> value2 = (EventHandler<SshFingerprintEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SshFingerprintEventArgs>>(ref this.fingerprintCheck, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SshFingerprintEventArgs> eventHandler = this.fingerprintCheck;
				while (true)
				{
					EventHandler<SshFingerprintEventArgs> eventHandler2 = eventHandler;
					EventHandler<SshFingerprintEventArgs> value2 = (EventHandler<SshFingerprintEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SshFingerprintEventArgs>>(ref this.fingerprintCheck, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		public event EventHandler<SshAuthenticationRequestEventArgs> AuthenticationRequest
		{
			add
			{
				EventHandler<SshAuthenticationRequestEventArgs> eventHandler = this.authenticationRequest;
				while (true)
				{
					EventHandler<SshAuthenticationRequestEventArgs> eventHandler2 = eventHandler;
					EventHandler<SshAuthenticationRequestEventArgs> value2 = (EventHandler<SshAuthenticationRequestEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SshAuthenticationRequestEventArgs>>(ref this.authenticationRequest, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SshAuthenticationRequestEventArgs> eventHandler = this.authenticationRequest;
				while (true)
				{
					EventHandler<SshAuthenticationRequestEventArgs> eventHandler2 = eventHandler;
					EventHandler<SshAuthenticationRequestEventArgs> value2 = (EventHandler<SshAuthenticationRequestEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SshAuthenticationRequestEventArgs>>(ref this.authenticationRequest, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		public event EventHandler<SftpResponseReadEventArgs> ResponseRead
		{
			add
			{
				EventHandler<SftpResponseReadEventArgs> eventHandler = this.responseRead;
				while (true)
				{
					EventHandler<SftpResponseReadEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpResponseReadEventArgs> value2 = (EventHandler<SftpResponseReadEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpResponseReadEventArgs>>(ref this.responseRead, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpResponseReadEventArgs> eventHandler = this.responseRead;
				while (true)
				{
					EventHandler<SftpResponseReadEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpResponseReadEventArgs> value2 = (EventHandler<SftpResponseReadEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpResponseReadEventArgs>>(ref this.responseRead, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		public event EventHandler<SftpCommandSentEventArgs> CommandSent
		{
			add
			{
				EventHandler<SftpCommandSentEventArgs> eventHandler = this.commandSent;
				while (true)
				{
					EventHandler<SftpCommandSentEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpCommandSentEventArgs> value2 = (EventHandler<SftpCommandSentEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpCommandSentEventArgs>>(ref this.commandSent, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpCommandSentEventArgs> eventHandler = this.commandSent;
				while (true)
				{
					EventHandler<SftpCommandSentEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpCommandSentEventArgs> value2 = (EventHandler<SftpCommandSentEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpCommandSentEventArgs>>(ref this.commandSent, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<SftpStateChangedEventArgs> StateChanged
		{
			add
			{
				EventHandler<SftpStateChangedEventArgs> eventHandler = this.stateChanged;
				while (true)
				{
					EventHandler<SftpStateChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpStateChangedEventArgs> value2 = (EventHandler<SftpStateChangedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpStateChangedEventArgs>>(ref this.stateChanged, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpStateChangedEventArgs> eventHandler = this.stateChanged;
				while (true)
				{
					EventHandler<SftpStateChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpStateChangedEventArgs> value2 = (EventHandler<SftpStateChangedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpStateChangedEventArgs>>(ref this.stateChanged, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		public event EventHandler<SftpListItemReceivedEventArgs> ListItemReceived
		{
			add
			{
				EventHandler<SftpListItemReceivedEventArgs> eventHandler = this.listItemReceived;
				while (true)
				{
					EventHandler<SftpListItemReceivedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpListItemReceivedEventArgs> value2 = (EventHandler<SftpListItemReceivedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpListItemReceivedEventArgs>>(ref this.listItemReceived, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpListItemReceivedEventArgs> eventHandler = this.listItemReceived;
				while (true)
				{
					EventHandler<SftpListItemReceivedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpListItemReceivedEventArgs> value2 = (EventHandler<SftpListItemReceivedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpListItemReceivedEventArgs>>(ref this.listItemReceived, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		public event EventHandler<SftpProblemDetectedEventArgs> ProblemDetected
		{
			add
			{
				EventHandler<SftpProblemDetectedEventArgs> eventHandler = this.problemDetected;
				while (true)
				{
					EventHandler<SftpProblemDetectedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpProblemDetectedEventArgs> value2 = (EventHandler<SftpProblemDetectedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpProblemDetectedEventArgs>>(ref this.problemDetected, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpProblemDetectedEventArgs> eventHandler = this.problemDetected;
				while (true)
				{
					EventHandler<SftpProblemDetectedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpProblemDetectedEventArgs> value2 = (EventHandler<SftpProblemDetectedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpProblemDetectedEventArgs>>(ref this.problemDetected, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		public event EventHandler<SftpTraversingEventArgs> Traversing
		{
			add
			{
				EventHandler<SftpTraversingEventArgs> eventHandler = this.traversing;
				while (true)
				{
					EventHandler<SftpTraversingEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTraversingEventArgs> value2 = (EventHandler<SftpTraversingEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTraversingEventArgs>>(ref this.traversing, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpTraversingEventArgs> eventHandler = this.traversing;
				while (true)
				{
					EventHandler<SftpTraversingEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTraversingEventArgs> value2 = (EventHandler<SftpTraversingEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTraversingEventArgs>>(ref this.traversing, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		internal bool HasTraversingHandlers => (this.traversing?.GetInvocationList().Length ?? 0) != 0 || (this.ftpTraversing?.GetInvocationList().Length ?? 0) != 0;

		public event EventHandler<SftpTransferProgressChangedEventArgs> TransferProgressChanged
		{
			add
			{
				EventHandler<SftpTransferProgressChangedEventArgs> eventHandler = this.transferProgressChanged;
				while (true)
				{
					EventHandler<SftpTransferProgressChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTransferProgressChangedEventArgs> value2 = (EventHandler<SftpTransferProgressChangedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTransferProgressChangedEventArgs>>(ref this.transferProgressChanged, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpTransferProgressChangedEventArgs> eventHandler = this.transferProgressChanged;
				while (true)
				{
					EventHandler<SftpTransferProgressChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTransferProgressChangedEventArgs> value2 = (EventHandler<SftpTransferProgressChangedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTransferProgressChangedEventArgs>>(ref this.transferProgressChanged, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		internal bool HasTransferProgressChangedHandlers => (this.transferProgressChanged?.GetInvocationList().Length ?? 0) != 0 || (this.ftpTransferProgressChanged?.GetInvocationList().Length ?? 0) != 0;

		public event EventHandler<SftpDeleteProgressChangedEventArgs> DeleteProgressChanged
		{
			add
			{
				EventHandler<SftpDeleteProgressChangedEventArgs> eventHandler = this.deleteProgressChanged;
				while (true)
				{
					EventHandler<SftpDeleteProgressChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpDeleteProgressChangedEventArgs> value2 = (EventHandler<SftpDeleteProgressChangedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpDeleteProgressChangedEventArgs>>(ref this.deleteProgressChanged, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpDeleteProgressChangedEventArgs> eventHandler = this.deleteProgressChanged;
				while (true)
				{
					EventHandler<SftpDeleteProgressChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpDeleteProgressChangedEventArgs> value2 = (EventHandler<SftpDeleteProgressChangedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpDeleteProgressChangedEventArgs>>(ref this.deleteProgressChanged, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		internal bool HasDeleteProgressChangedHandlers => (this.deleteProgressChanged?.GetInvocationList().Length ?? 0) != 0 || (this.ftpDeleteProgressChanged?.GetInvocationList().Length ?? 0) != 0;

		private bool HasAnyTransferProgressHandlers => (this.transferProgress?.GetInvocationList().Length ?? 0) != 0 || this.HasTransferProgressChangedHandlers;

		event EventHandler<ListItemReceivedEventArgs> IFtp.ListItemReceived
		{
			add
			{
				this.ftpListItemReceived = (EventHandler<ListItemReceivedEventArgs>)Delegate.Combine(this.ftpListItemReceived, value);
			}
			remove
			{
				this.ftpListItemReceived = (EventHandler<ListItemReceivedEventArgs>)Delegate.Remove(this.ftpListItemReceived, value);
			}
		}

		internal bool HasListItemReceivedHandlers => (this.listItemReceived?.GetInvocationList().Length ?? 0) != 0 || this.ftpListItemReceived != null;

		event EventHandler<Rebex.IO.ProblemDetectedEventArgs> IFtp.ProblemDetected
		{
			add
			{
				this.ftpProblemDetected = (EventHandler<Rebex.IO.ProblemDetectedEventArgs>)Delegate.Combine(this.ftpProblemDetected, value);
			}
			remove
			{
				this.ftpProblemDetected = (EventHandler<Rebex.IO.ProblemDetectedEventArgs>)Delegate.Remove(this.ftpProblemDetected, value);
			}
		}

		event EventHandler<Rebex.IO.TraversingEventArgs> IFtp.Traversing
		{
			add
			{
				this.ftpTraversing = (EventHandler<Rebex.IO.TraversingEventArgs>)Delegate.Combine(this.ftpTraversing, value);
			}
			remove
			{
				this.ftpTraversing = (EventHandler<Rebex.IO.TraversingEventArgs>)Delegate.Remove(this.ftpTraversing, value);
			}
		}

		event EventHandler<Rebex.IO.TransferProgressChangedEventArgs> IFtp.TransferProgressChanged
		{
			add
			{
				this.ftpTransferProgressChanged = (EventHandler<Rebex.IO.TransferProgressChangedEventArgs>)Delegate.Combine(this.ftpTransferProgressChanged, value);
			}
			remove
			{
				this.ftpTransferProgressChanged = (EventHandler<Rebex.IO.TransferProgressChangedEventArgs>)Delegate.Remove(this.ftpTransferProgressChanged, value);
			}
		}

		event EventHandler<Rebex.IO.DeleteProgressChangedEventArgs> IFtp.DeleteProgressChanged
		{
			add
			{
				this.ftpDeleteProgressChanged = (EventHandler<Rebex.IO.DeleteProgressChangedEventArgs>)Delegate.Combine(this.ftpDeleteProgressChanged, value);
			}
			remove
			{
				this.ftpDeleteProgressChanged = (EventHandler<Rebex.IO.DeleteProgressChangedEventArgs>)Delegate.Remove(this.ftpDeleteProgressChanged, value);
			}
		}

		private void RaiseEvent<T>(Action<T> handler, T args, draralor.julqx context)
		{
			if (context != null && context.smbmo != null && !this.settings.RaiseEventsFromCurrentThread)
			{
				context.smbmo.dtjeu<T>(handler, args);
			}
			else
			{
				handler(args);
			}
		}

		private void PostEvent<T>(Action<T> handler, T args, draralor.julqx context)
		{
			if (context != null && context.smbmo != null && !this.settings.RaiseEventsFromCurrentThread)
			{
				context.smbmo.ufsrq<T>(handler, args);
			}
			else
			{
				handler(args);
			}
		}

		private void OnBannerReceived(SshMessageEventArgs e)
		{
			if (this.bannerReceived != null)
			{
				this.bannerReceived(this, e);
			}
		}

		protected virtual void OnResponseRead(SftpResponseReadEventArgs e)
		{
			if (this.responseRead != null)
			{
				this.responseRead(this, e);
			}
		}

		protected virtual void OnCommandSent(SftpCommandSentEventArgs e)
		{
			if (this.commandSent != null)
			{
				this.commandSent(this, e);
			}
		}

		protected virtual void OnStateChanged(SftpStateChangedEventArgs e)
		{
			if (this.stateChanged != null)
			{
				this.stateChanged(this, e);
			}
		}

		private void OnFingerprintCheck(SshFingerprintEventArgs e)
		{
			if (this.fingerprintCheck != null)
			{
				this.fingerprintCheck(this, e);
			}
			else
			{
				e.Accept = true;
			}
		}

		private void OnAuthenticationRequest(SshAuthenticationRequestEventArgs e)
		{
			if (this.authenticationRequest != null)
			{
				this.authenticationRequest(this, e);
			}
		}
	}
}
