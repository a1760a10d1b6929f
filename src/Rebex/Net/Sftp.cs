/*
 * Holds the SFTP client's connection and session fields and its event plumbing. Each public event
 * is backed by a private delegate field whose add and remove accessors install the new invocation
 * list with a compare-and-exchange retry loop, so concurrent subscriptions are not lost. Several
 * events come in two forms, the class's own SFTP-specific one and an explicit IFtp one with
 * library-wide argument types. Internal flag properties report whether either form has any
 * subscriber. Two generic helpers either send a handler call through an operation's dispatcher or
 * run it on the current thread, and the On methods invoke their event directly on the calling
 * thread.
 */
using Rebex.IO;
using System;
using System.ComponentModel;
using System.Threading;

namespace Rebex.Net
{
	public partial class Sftp : NetworkSession, IFtp, IDisposable
	{
		/// <summary>
		/// Internal string constant whose value is the class's own name.
		/// </summary>
		internal const string eqazo = "Sftp";

		/// <summary>
		/// 22 is the port registered for SSH.
		/// </summary>
		public const int DefaultPort = 22;

		/// <summary>
		/// Session settings. xxvow and gdfqz read its RaiseEventsFromCurrentThread flag, but only
		/// after finding a dispatcher on the context, so calls without a dispatcher never
		/// dereference this field.
		/// </summary>
		private SftpSettings ytitm;

		private SftpTransferType iynjo;

		private ISocketFactory uljfg;

		private int port;

		private SftpServerType wlcwk;

		private SftpState aghqa;

		private bool nkdno;

		private bool isAuthenticated;

		private bool isDisposed;

		private SshSession bkhlv;

		private ISocket pgzwy;

		private bool iimug;

		private SshChannel rcsps;

		private draralor.pxunt wpbox;

		private ISocket adtxh;

		private draralor.oqkzr hmrxj;

		private string serverName;

		private string pzwuk;

		private draralor.aursy exjhx;

		private int? wwjtc;

		/// <summary>
		/// Backing field for BannerReceived, read by OnBannerReceived. Like each private delegate
		/// field here, it is null while no handler is attached, and the null checks and ?? 0
		/// fallbacks below rely on that.
		/// </summary>
		private EventHandler<SshMessageEventArgs> bannerReceived;

		private EventHandler<SshFingerprintEventArgs> fingerprintCheck;

		private EventHandler<SshAuthenticationRequestEventArgs> vrokq;

		/// <summary>
		/// Backing fields for the SFTP-typed events. The progress, problem, traversing and delete
		/// ones are also read by the subscriber flag properties further down.
		/// </summary>
		private EventHandler<SftpResponseReadEventArgs> sfyet;

		private EventHandler<SftpCommandSentEventArgs> cbaxs;

		private EventHandler<SftpStateChangedEventArgs> dumak;

		private EventHandler<SftpTransferProgressEventArgs> ldxvy;

		private EventHandler<SftpBatchTransferProgressEventArgs> ggjzy;

		private EventHandler<SftpBatchTransferProblemDetectedEventArgs> lrzjv;

		private EventHandler<SftpListItemReceivedEventArgs> nizrf;

		private EventHandler<SftpProblemDetectedEventArgs> qyezz;

		private EventHandler<SftpTraversingEventArgs> jivus;

		private EventHandler<SftpTransferProgressChangedEventArgs> rabef;

		private EventHandler<SftpDeleteProgressChangedEventArgs> sttlj;

		/// <summary>
		/// Backing fields for the five explicit IFtp events, which use the library-wide argument
		/// types. They are filled separately from the SFTP-typed fields above, so a handler
		/// attached through one form is not in the other form's list.
		/// </summary>
		private EventHandler<ListItemReceivedEventArgs> lwygh;

		private EventHandler<Rebex.IO.ProblemDetectedEventArgs> lcqbf;

		private EventHandler<Rebex.IO.TraversingEventArgs> uvvut;

		private EventHandler<Rebex.IO.TransferProgressChangedEventArgs> nyywo;

		private EventHandler<Rebex.IO.DeleteProgressChangedEventArgs> xlohg;

		/// <summary>
		/// Static, so one instance of each is shared by every Sftp object rather than held per
		/// session.
		/// </summary>
		private static cdb<long, SftpItem> itemCache;

		private static cdb<Rebex.IO.Checksum, Rebex.IO.Checksum?> checksumMap;

		/// <summary>
		/// Deprecated event, hidden from designers and editor completion by the two attributes; its
		/// field ldxvy still counts toward glgwt.
		/// </summary>
		[Obsolete("TransferProgress event has been deprecated. Please use TransferProgressChanged event instead.", false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<SftpTransferProgressEventArgs> TransferProgress
		{
			// Lock-free subscribe: take a snapshot, build the combined list, and store it only if
			// the field still equals the snapshot. CompareExchange returns the value it found. If
			// another thread swapped in handler B between the read and the exchange, that return
			// is B's list rather than the snapshot. The loop then retries by combining onto B's
			// list, so no handler is dropped.
			add
			{
				EventHandler<SftpTransferProgressEventArgs> eventHandler = this.ldxvy;
				while (true)
				{
					EventHandler<SftpTransferProgressEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTransferProgressEventArgs> value2 = (EventHandler<SftpTransferProgressEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTransferProgressEventArgs>>(ref this.ldxvy, value2, eventHandler2);
					// The cast to object forces a reference comparison. The delegate == operator
					// compares invocation lists by content, so two distinct but equal lists would
					// end the loop even though the exchange had not happened.
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			// Same retry loop with Delegate.Remove, which drops the last occurrence of value. If
			// value was never added, the list comes back unchanged. Removing the only handler
			// leaves the field null.
			remove
			{
				EventHandler<SftpTransferProgressEventArgs> eventHandler = this.ldxvy;
				while (true)
				{
					EventHandler<SftpTransferProgressEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTransferProgressEventArgs> value2 = (EventHandler<SftpTransferProgressEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTransferProgressEventArgs>>(ref this.ldxvy, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Deprecated batch progress event; whether it has subscribers is exposed separately
		/// through qxrhk.
		/// </summary>
		[Obsolete("BatchTransferProgress event has been deprecated. Please use TransferProgressChanged event instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public event EventHandler<SftpBatchTransferProgressEventArgs> BatchTransferProgress
		{
			add
			{
				EventHandler<SftpBatchTransferProgressEventArgs> eventHandler = this.ggjzy;
				while (true)
				{
					EventHandler<SftpBatchTransferProgressEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpBatchTransferProgressEventArgs> value2 = (EventHandler<SftpBatchTransferProgressEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpBatchTransferProgressEventArgs>>(ref this.ggjzy, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpBatchTransferProgressEventArgs> eventHandler = this.ggjzy;
				while (true)
				{
					EventHandler<SftpBatchTransferProgressEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpBatchTransferProgressEventArgs> value2 = (EventHandler<SftpBatchTransferProgressEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpBatchTransferProgressEventArgs>>(ref this.ggjzy, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// True when BatchTransferProgress has at least one handler; a non-null delegate field
		/// always holds at least one.
		/// </summary>
		internal bool qxrhk => this.ggjzy != null;

		/// <summary>
		/// Deprecated batch problem event; pvrsc counts it together with both ProblemDetected
		/// forms.
		/// </summary>
		[Obsolete("BatchTransferProblemDetected event has been deprecated. Please use TransferProgressChanged event instead.", false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<SftpBatchTransferProblemDetectedEventArgs> BatchTransferProblemDetected
		{
			add
			{
				EventHandler<SftpBatchTransferProblemDetectedEventArgs> eventHandler = this.lrzjv;
				while (true)
				{
					EventHandler<SftpBatchTransferProblemDetectedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpBatchTransferProblemDetectedEventArgs> value2 = (EventHandler<SftpBatchTransferProblemDetectedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpBatchTransferProblemDetectedEventArgs>>(ref this.lrzjv, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpBatchTransferProblemDetectedEventArgs> eventHandler = this.lrzjv;
				while (true)
				{
					EventHandler<SftpBatchTransferProblemDetectedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpBatchTransferProblemDetectedEventArgs> value2 = (EventHandler<SftpBatchTransferProblemDetectedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpBatchTransferProblemDetectedEventArgs>>(ref this.lrzjv, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// True if any of the three problem events has a handler: the deprecated batch one, the
		/// SFTP ProblemDetected or the IFtp ProblemDetected. A null field maps to length 0 through
		/// ?? 0. A non-null multicast delegate always lists at least one target, so each term
		/// amounts to a null test.
		/// </summary>
		internal bool pvrsc => (this.lrzjv?.GetInvocationList().Length ?? 0) != 0 || (this.qyezz?.GetInvocationList().Length ?? 0) != 0 || (this.lcqbf?.GetInvocationList().Length ?? 0) != 0;

		/// <summary>
		/// Subscription to the SSH banner message; handlers run on whichever thread calls
		/// OnBannerReceived.
		/// </summary>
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

		/// <summary>
		/// Host key fingerprint check; OnFingerprintCheck decides what happens when nobody
		/// subscribes.
		/// </summary>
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

		/// <summary>
		/// Raised by OnAuthenticationRequest only when at least one handler is attached.
		/// </summary>
		public event EventHandler<SshAuthenticationRequestEventArgs> AuthenticationRequest
		{
			add
			{
				EventHandler<SshAuthenticationRequestEventArgs> eventHandler = this.vrokq;
				while (true)
				{
					EventHandler<SshAuthenticationRequestEventArgs> eventHandler2 = eventHandler;
					EventHandler<SshAuthenticationRequestEventArgs> value2 = (EventHandler<SshAuthenticationRequestEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SshAuthenticationRequestEventArgs>>(ref this.vrokq, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SshAuthenticationRequestEventArgs> eventHandler = this.vrokq;
				while (true)
				{
					EventHandler<SshAuthenticationRequestEventArgs> eventHandler2 = eventHandler;
					EventHandler<SshAuthenticationRequestEventArgs> value2 = (EventHandler<SshAuthenticationRequestEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SshAuthenticationRequestEventArgs>>(ref this.vrokq, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Raised through the protected virtual OnResponseRead, so a subclass override controls
		/// whether subscribers are reached.
		/// </summary>
		public event EventHandler<SftpResponseReadEventArgs> ResponseRead
		{
			add
			{
				EventHandler<SftpResponseReadEventArgs> eventHandler = this.sfyet;
				while (true)
				{
					EventHandler<SftpResponseReadEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpResponseReadEventArgs> value2 = (EventHandler<SftpResponseReadEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpResponseReadEventArgs>>(ref this.sfyet, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpResponseReadEventArgs> eventHandler = this.sfyet;
				while (true)
				{
					EventHandler<SftpResponseReadEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpResponseReadEventArgs> value2 = (EventHandler<SftpResponseReadEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpResponseReadEventArgs>>(ref this.sfyet, value2, eventHandler2);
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
				EventHandler<SftpCommandSentEventArgs> eventHandler = this.cbaxs;
				while (true)
				{
					EventHandler<SftpCommandSentEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpCommandSentEventArgs> value2 = (EventHandler<SftpCommandSentEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpCommandSentEventArgs>>(ref this.cbaxs, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpCommandSentEventArgs> eventHandler = this.cbaxs;
				while (true)
				{
					EventHandler<SftpCommandSentEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpCommandSentEventArgs> value2 = (EventHandler<SftpCommandSentEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpCommandSentEventArgs>>(ref this.cbaxs, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Hidden from designers and completion but otherwise subscribed the same way; raised by
		/// OnStateChanged.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler<SftpStateChangedEventArgs> StateChanged
		{
			add
			{
				EventHandler<SftpStateChangedEventArgs> eventHandler = this.dumak;
				while (true)
				{
					EventHandler<SftpStateChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpStateChangedEventArgs> value2 = (EventHandler<SftpStateChangedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpStateChangedEventArgs>>(ref this.dumak, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpStateChangedEventArgs> eventHandler = this.dumak;
				while (true)
				{
					EventHandler<SftpStateChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpStateChangedEventArgs> value2 = (EventHandler<SftpStateChangedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpStateChangedEventArgs>>(ref this.dumak, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// SFTP-typed list item event; lonvv also considers the separate IFtp form stored in lwygh.
		/// </summary>
		public event EventHandler<SftpListItemReceivedEventArgs> ListItemReceived
		{
			add
			{
				EventHandler<SftpListItemReceivedEventArgs> eventHandler = this.nizrf;
				while (true)
				{
					EventHandler<SftpListItemReceivedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpListItemReceivedEventArgs> value2 = (EventHandler<SftpListItemReceivedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpListItemReceivedEventArgs>>(ref this.nizrf, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpListItemReceivedEventArgs> eventHandler = this.nizrf;
				while (true)
				{
					EventHandler<SftpListItemReceivedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpListItemReceivedEventArgs> value2 = (EventHandler<SftpListItemReceivedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpListItemReceivedEventArgs>>(ref this.nizrf, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// SFTP-typed problem event; its field qyezz is the middle term of pvrsc.
		/// </summary>
		public event EventHandler<SftpProblemDetectedEventArgs> ProblemDetected
		{
			add
			{
				EventHandler<SftpProblemDetectedEventArgs> eventHandler = this.qyezz;
				while (true)
				{
					EventHandler<SftpProblemDetectedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpProblemDetectedEventArgs> value2 = (EventHandler<SftpProblemDetectedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpProblemDetectedEventArgs>>(ref this.qyezz, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpProblemDetectedEventArgs> eventHandler = this.qyezz;
				while (true)
				{
					EventHandler<SftpProblemDetectedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpProblemDetectedEventArgs> value2 = (EventHandler<SftpProblemDetectedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpProblemDetectedEventArgs>>(ref this.qyezz, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// SFTP-typed traversing event; zjiux reports it together with IFtp.Traversing.
		/// </summary>
		public event EventHandler<SftpTraversingEventArgs> Traversing
		{
			add
			{
				EventHandler<SftpTraversingEventArgs> eventHandler = this.jivus;
				while (true)
				{
					EventHandler<SftpTraversingEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTraversingEventArgs> value2 = (EventHandler<SftpTraversingEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTraversingEventArgs>>(ref this.jivus, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpTraversingEventArgs> eventHandler = this.jivus;
				while (true)
				{
					EventHandler<SftpTraversingEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTraversingEventArgs> value2 = (EventHandler<SftpTraversingEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTraversingEventArgs>>(ref this.jivus, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// True when Traversing has handlers through either the SFTP-typed event or the IFtp event;
		/// with neither attached it is false.
		/// </summary>
		internal bool zjiux => (this.jivus?.GetInvocationList().Length ?? 0) != 0 || (this.uvvut?.GetInvocationList().Length ?? 0) != 0;

		/// <summary>
		/// Current progress event; gmmoz, and through it glgwt, test its field rabef.
		/// </summary>
		public event EventHandler<SftpTransferProgressChangedEventArgs> TransferProgressChanged
		{
			add
			{
				EventHandler<SftpTransferProgressChangedEventArgs> eventHandler = this.rabef;
				while (true)
				{
					EventHandler<SftpTransferProgressChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTransferProgressChangedEventArgs> value2 = (EventHandler<SftpTransferProgressChangedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTransferProgressChangedEventArgs>>(ref this.rabef, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpTransferProgressChangedEventArgs> eventHandler = this.rabef;
				while (true)
				{
					EventHandler<SftpTransferProgressChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpTransferProgressChangedEventArgs> value2 = (EventHandler<SftpTransferProgressChangedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpTransferProgressChangedEventArgs>>(ref this.rabef, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// True when transfer progress handlers exist in either form; glgwt builds on this result.
		/// </summary>
		internal bool gmmoz => (this.rabef?.GetInvocationList().Length ?? 0) != 0 || (this.nyywo?.GetInvocationList().Length ?? 0) != 0;

		public event EventHandler<SftpDeleteProgressChangedEventArgs> DeleteProgressChanged
		{
			add
			{
				EventHandler<SftpDeleteProgressChangedEventArgs> eventHandler = this.sttlj;
				while (true)
				{
					EventHandler<SftpDeleteProgressChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpDeleteProgressChangedEventArgs> value2 = (EventHandler<SftpDeleteProgressChangedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpDeleteProgressChangedEventArgs>>(ref this.sttlj, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler<SftpDeleteProgressChangedEventArgs> eventHandler = this.sttlj;
				while (true)
				{
					EventHandler<SftpDeleteProgressChangedEventArgs> eventHandler2 = eventHandler;
					EventHandler<SftpDeleteProgressChangedEventArgs> value2 = (EventHandler<SftpDeleteProgressChangedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<SftpDeleteProgressChangedEventArgs>>(ref this.sttlj, value2, eventHandler2);
					if ((object)eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same test for delete progress, over sttlj and the IFtp field xlohg.
		/// </summary>
		internal bool glubl => (this.sttlj?.GetInvocationList().Length ?? 0) != 0 || (this.xlohg?.GetInvocationList().Length ?? 0) != 0;

		/// <summary>
		/// Widest progress test: true if the deprecated TransferProgress has handlers or gmmoz is
		/// true. For example, with only an IFtp TransferProgressChanged handler attached, the ldxvy
		/// term gives 0, but gmmoz is true through nyywo, so the result is true.
		/// </summary>
		private bool glgwt => (this.ldxvy?.GetInvocationList().Length ?? 0) != 0 || this.gmmoz;

		/// <summary>
		/// Explicit IFtp implementation: a handler attached through an IFtp reference is stored in
		/// lwygh, not in nizrf. Unlike the class's own events, these accessors write the combined
		/// delegate straight back, with no compare-and-exchange loop.
		/// </summary>
		event EventHandler<ListItemReceivedEventArgs> IFtp.ListItemReceived
		{
			add
			{
				this.lwygh = (EventHandler<ListItemReceivedEventArgs>)Delegate.Combine(this.lwygh, value);
			}
			remove
			{
				this.lwygh = (EventHandler<ListItemReceivedEventArgs>)Delegate.Remove(this.lwygh, value);
			}
		}

		/// <summary>
		/// True if the SFTP-typed list event or the IFtp one has a handler; lwygh != null is the
		/// same test as a nonzero invocation count.
		/// </summary>
		internal bool lonvv => (this.nizrf?.GetInvocationList().Length ?? 0) != 0 || this.lwygh != null;

		/// <summary>
		/// IFtp problem event; its field lcqbf is the third term of pvrsc.
		/// </summary>
		event EventHandler<Rebex.IO.ProblemDetectedEventArgs> IFtp.ProblemDetected
		{
			add
			{
				this.lcqbf = (EventHandler<Rebex.IO.ProblemDetectedEventArgs>)Delegate.Combine(this.lcqbf, value);
			}
			remove
			{
				this.lcqbf = (EventHandler<Rebex.IO.ProblemDetectedEventArgs>)Delegate.Remove(this.lcqbf, value);
			}
		}

		/// <summary>
		/// IFtp traversing event; its field uvvut is counted by zjiux.
		/// </summary>
		event EventHandler<Rebex.IO.TraversingEventArgs> IFtp.Traversing
		{
			add
			{
				this.uvvut = (EventHandler<Rebex.IO.TraversingEventArgs>)Delegate.Combine(this.uvvut, value);
			}
			remove
			{
				this.uvvut = (EventHandler<Rebex.IO.TraversingEventArgs>)Delegate.Remove(this.uvvut, value);
			}
		}

		/// <summary>
		/// IFtp progress event; nyywo is counted by gmmoz and therefore by glgwt.
		/// </summary>
		event EventHandler<Rebex.IO.TransferProgressChangedEventArgs> IFtp.TransferProgressChanged
		{
			add
			{
				this.nyywo = (EventHandler<Rebex.IO.TransferProgressChangedEventArgs>)Delegate.Combine(this.nyywo, value);
			}
			remove
			{
				this.nyywo = (EventHandler<Rebex.IO.TransferProgressChangedEventArgs>)Delegate.Remove(this.nyywo, value);
			}
		}

		/// <summary>
		/// IFtp delete progress event; xlohg is counted by glubl.
		/// </summary>
		event EventHandler<Rebex.IO.DeleteProgressChangedEventArgs> IFtp.DeleteProgressChanged
		{
			add
			{
				this.xlohg = (EventHandler<Rebex.IO.DeleteProgressChangedEventArgs>)Delegate.Combine(this.xlohg, value);
			}
			remove
			{
				this.xlohg = (EventHandler<Rebex.IO.DeleteProgressChangedEventArgs>)Delegate.Remove(this.xlohg, value);
			}
		}

		/// <summary>
		/// Calls handler with args and chooses the thread. If the operation context exists, has a
		/// dispatcher, and the settings leave RaiseEventsFromCurrentThread off, the pair goes to
		/// the dispatcher's dtjeu. Otherwise the handler runs synchronously here, so a null context
		/// always takes the direct path.
		/// </summary>
		private void xxvow<T>(Action<T> handler, T args, OperationState context)
		{
			// The && order matters: ytitm is read only after context and its Dispatcher are known
			// to be non-null.
			if (context != null && context.Dispatcher != null && !this.ytitm.RaiseEventsFromCurrentThread)
			{
				context.Dispatcher.dtjeu<T>(handler, args);
			}
			else
			{
				handler(args);
			}
		}

		/// <summary>
		/// Makes the same decision as xxvow. The only difference is that the dispatcher path goes
		/// through ufsrq instead of dtjeu, so callers pick between the two by choosing the helper.
		/// </summary>
		private void gdfqz<T>(Action<T> handler, T args, OperationState context)
		{
			if (context != null && context.Dispatcher != null && !this.ytitm.RaiseEventsFromCurrentThread)
			{
				context.Dispatcher.ufsrq<T>(handler, args);
			}
			else
			{
				handler(args);
			}
		}

		/// <summary>
		/// Raises BannerReceived synchronously on the calling thread with this as sender. Unlike
		/// xxvow and gdfqz, no dispatcher is involved. With no handler, nothing happens.
		/// </summary>
		private void OnBannerReceived(SshMessageEventArgs e)
		{
			if (this.bannerReceived != null)
			{
				this.bannerReceived(this, e);
			}
		}

		/// <summary>
		/// Protected virtual: a subclass override runs in place of this body, so the event fires
		/// only if the override calls the base method.
		/// </summary>
		protected virtual void OnResponseRead(SftpResponseReadEventArgs e)
		{
			if (this.sfyet != null)
			{
				this.sfyet(this, e);
			}
		}

		protected virtual void OnCommandSent(SftpCommandSentEventArgs e)
		{
			if (this.cbaxs != null)
			{
				this.cbaxs(this, e);
			}
		}

		protected virtual void OnStateChanged(SftpStateChangedEventArgs e)
		{
			if (this.dumak != null)
			{
				this.dumak(this, e);
			}
		}

		/// <summary>
		/// With a subscriber, the outcome is whatever Accept value the handlers leave on e. With
		/// none, Accept is set to true, so the fingerprint is accepted by default.
		/// </summary>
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

		/// <summary>
		/// With no subscriber nothing is invoked, and e keeps the values it was created with, so
		/// the caller sees it unchanged.
		/// </summary>
		private void OnAuthenticationRequest(SshAuthenticationRequestEventArgs e)
		{
			if (this.vrokq != null)
			{
				this.vrokq(this, e);
			}
		}
	}
}
