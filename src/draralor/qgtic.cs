/*
 * Holds the state of one TLS handshake connection and the base behaviour of each handshake step. A
 * state built from a previous one takes over that state's message queue, state stack, item
 * dictionary, shared data, certificate chains, context and summary by reference, so every state of
 * a connection works on the same collections; a state built without a predecessor creates them
 * fresh. Each public message entry point checks for disposal and null, then runs a protected
 * virtual handler that derived states override; the base handlers return results built by hcgfj.
 * Incoming handshake messages pass through yoxkl, which feeds the running hash until two counted
 * messages are seen and queues the message while collection is on. epokn later builds the summary,
 * then frees the messages and stacked states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Security.Certificates;


// ReSharper disable once CheckNamespace
namespace draralor
{
	/// <summary>
	/// Base class for the states of the TLS handshake connection.
	/// </summary>
	internal abstract class qgtic: nntla, IDisposable, IEquatable<qgtic>
	{
		/// <summary>
		/// Format for the iaqyg error when an expected extension key appears more than once; {0}
		/// receives the text lokxk.bkkqu gives for that key.
		/// </summary>
		private const string ExtensionCountMessageFormat = "Unexpected number of extensions {0}. Expected 1 instance.";
		public const int opabm = 1;
		/// <summary>
		/// Number of messages whose oaakm equals wiesh.ndpty after which yoxkl stops hashing and
		/// okmqc stops replaying.
		/// </summary>
		private const int CountedMessageLimit = 2;
		private readonly exokn role;
		private readonly cnmoq stateFactory;
		private readonly lyixp serializer;
		private readonly bgtxa ownStateId;
		private bool disposed;
		/// <summary>
		/// Counted messages hashed so far; compared with CountedMessageLimit and carried to the
		/// next state by CopyFrom.
		/// </summary>
		private int countedMessages;
		private deqwe<fgycu> hashing;
		/// <summary>
		/// States pushed by mabrc; shared by reference with every state built from this one, so
		/// ClearStates empties it for all of them.
		/// </summary>
		private Stack<nntla> stateStack;
		private deqwe<tterw> currentItem;
		private vujbm logger;
		private Queue<sbnsj> messages;
		private deqwe<nntla> predecessor;
		private long connectionId;
		private IDictionary<iooty, tterw> itemsByType;
		private hbeuc<qkbqa> sharedData;
		private deqwe<hfpoe> negotiatedData;
		private deqwe<CertificateChain> ownCertificateChain;
		private deqwe<CertificateChain> peerCertificateChain;
		/// <summary>
		/// True from InitializeNew until vejrg turns it off; while true, yoxkl queues every message
		/// it receives.
		/// </summary>
		private bool collectMessages;
		/// <summary>
		/// Cached result of BuildSummary, carried to later states so it outlives the freed
		/// messages.
		/// </summary>
		private qtsxh summary;
		private njuhw context;

		/// <summary>
		/// Builds a follow-on state: role, hash and connection id come from previousState, and the
		/// remaining members come through CopyFrom.
		/// </summary>
		protected qgtic(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState, bgtxa currentStateId)
			: this(handshakeConnectionStateFactory, messageSerializer, previousState.jwnpc, currentStateId, previousState.ybxtq, previousState.kokxc, previousState)
		{
		}

		private qgtic(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, exokn endPointRole, bgtxa stateId, deqwe<fgycu> hashService, long tlsConnectionId, deqwe<qgtic> previousState)
		{
			if (handshakeConnectionStateFactory == null)
				throw new ArgumentNullException(nameof(handshakeConnectionStateFactory));
			if (messageSerializer == null)
				throw new ArgumentNullException(nameof(messageSerializer));
			// Roles equal to exokn.kybjm and state ids equal to bgtxa.vyemq are rejected.
			if (endPointRole == exokn.kybjm)
				throw new ArgumentException(nameof(endPointRole));
			if (stateId == bgtxa.vyemq)
				throw new ArgumentException("state");
			if (hashService == null)
				throw new ArgumentNullException(nameof(hashService));

			stateFactory = handshakeConnectionStateFactory;
			serializer = messageSerializer;
			role = endPointRole;
			ownStateId = stateId;
			hashing = hashService;
			// CopyFrom takes a previous state and InitializeNew takes none; the third constructor
			// passes the empty pmvke value. This runs before connectionId is assigned, and
			// CopyFrom does not touch the id.
			previousState.mgrpv(CopyFrom, InitializeNew);
			connectionId = tlsConnectionId;
		}

		/// <summary>
		/// Builds the first state of a connection, passing deqwe.pmvke as the previous state.
		/// </summary>
		protected qgtic(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, exokn endPointRole, bgtxa stateId, long tlsConnectionId, deqwe<fgycu> hashService):
			this(handshakeConnectionStateFactory, messageSerializer, endPointRole, stateId, hashService, tlsConnectionId, deqwe<qgtic>.pmvke)
		{
		}


		public deqwe<fgycu> ybxtq
		{
			get
			{
				ccqtc();
				return hashing;
			}
			protected set
			{
				ccqtc();
				// Replacing the hash replays the collected messages into the new one through
				// RehashMessages, so it covers the same message bytes as the old hash, up to the
				// counted-message limit.
				hashing = value.ymxeh(RehashMessages);
			}
		}

		public vujbm xhboo
		{
			get
			{
				ccqtc();
				// Falls back to acfnk.qhrug when no logger has been set.
				return logger ?? acfnk.qhrug;
			}
			internal set
			{
				ccqtc();
				logger = value;
			}
		}

		public hbeuc<qkbqa> kutyk
		{
			get
			{
				ccqtc();
				return sharedData;
			}
		}

		public njuhw fexot
		{
			get
			{
				ccqtc();
				return context;
			}
			set
			{
				ccqtc();
				context = value;
			}
		}

		protected cnmoq sdavh
		{
			get
			{
				ccqtc();
				return stateFactory;
			}
		}

		protected bool bwzsh { get
			{
				ccqtc();
				return context.nuhjl;
			} }

		/// <summary>
		/// Every public entry point from here to abasy follows one pattern: check disposal and
		/// null, then run the matching protected handler through qsgsb.eeuur, which is also given a
		/// lambda passing the exception to hcgfj.nizwm.
		/// </summary>
		public mmylx<mptrx> ngzvj(sdver message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => vjkrl(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> ksxhh(ohxfb message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => dqtvg(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> ejjll(webej message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => nydsd(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> qkmox(osdku message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => xcvnz(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> gqbic(iwhee message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => bhtgc(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> agbji(kjhkt message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => rigfz(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> ztqme(laqfu message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => dyubf(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> epymo(pkkpy message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => mvltc(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> kfjql(dlknq message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => rlhjt(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> qzeaq(cjvmb message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => wyqak(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> jibbp(usjzs message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => vtjso(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> sfqjl(ufjml message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => ychoi(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> hfpmk(gpqce message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => sduns(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> alazm(oculp message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => uitia(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> bhlwl(ohypl message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => aqgsk(message), exc => hcgfj.nizwm(exc));
		}

		public mmylx<mptrx> abasy(qaedd message)
		{
			ccqtc();
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			return qsgsb.eeuur<mmylx<mptrx>>(() => xyorb(message), exc => hcgfj.nizwm(exc));
		}

		public virtual deqwe<tterw> qrpxm(iooty type)
		{
			ccqtc();
			return sfuwb.vxskf(itemsByType, type);
		}

		/// <summary>
		/// Removes the entry for type and returns it; the removed item is not disposed, so the
		/// caller becomes responsible for it.
		/// </summary>
		public virtual deqwe<tterw> zzpag(iooty type)
		{
			ccqtc();
			var item = qrpxm(type);
			itemsByType.Remove(type);
			return item;
		}

		/// <summary>
		/// Disposes every stored item, empties the dictionary and resets jgzll to a new holder
		/// through its setter.
		/// </summary>
		public void fpwfa()
		{
			ccqtc();
			ssrqg.jfciu<KeyValuePair<iooty, tterw>>(itemsByType, pair => pair.Value.Dispose());
			itemsByType.Clear();
			jgzll = new deqwe<tterw>();
		}

		/// <summary>
		/// A second call returns at once. Errors from drnmf are logged at verbose level instead of
		/// thrown, and the finally block marks the state disposed even then.
		/// </summary>
		public void Dispose()
		{
			if (disposed)
				return;

			try
			{
				drnmf(true);
			}
			catch (Exception e)
			{
				tjnvt.zrwmq(logger ?? acfnk.qhrug, LogLevel.Verbose, "TLS", "HandshakeConnectionState - Exception while disposing: {0}", new object[] { e });
			}
			finally
			{
				logger = null;
				disposed = true;
			}
		}

		/// <summary>
		/// States are equal when state id and connection id match, whatever other data they hold.
		/// </summary>
		public bool Equals(qgtic other)
		{
			ccqtc();
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return ownStateId == other.ownStateId && connectionId == other.connectionId;
		}

		public deqwe<tterw> jgzll
		{
			get
			{
				ccqtc();
				return currentItem;
			}
			// Besides storing the value, registers the item in itemsByType under its awxtc key
			// through ReplaceItem; the second lambda does nothing.
			protected set
			{
				ccqtc();
				currentItem = value;
				currentItem.mgrpv(ReplaceItem, () => { });
			}
		}

		public long kokxc
		{
			get
			{
				ccqtc();
				return connectionId;
			}
			protected set
			{
				ccqtc();
				// The id may be set once: only while it is still -1, and only to a non-negative
				// value. Example: -1 to 5 succeeds, and any later set throws.
				if (connectionId != -1 /* not -1 = already set */)
					throw new InvalidOperationException();
				if(value < 0)
					throw new ArgumentException(nameof(value));
				connectionId = value;
			}
		}

		public IEnumerable<nntla> qeezp
		{
			get
			{
				ccqtc();
				return stateStack;
			}
		}

		public deqwe<nntla> aiqmg
		{
			get
			{
				ccqtc();
				return predecessor;
			}
		}

		public IEnumerable<sbnsj> uupyv
		{
			get
			{
				ccqtc();
				return messages;
			}
		}

		public exokn jwnpc
		{
			get
			{
				ccqtc();
				return role;
			}
		}

		public bgtxa tjpin
		{
			get
			{
				ccqtc();
				return ownStateId;
			}
		}

		public lyixp llfvn
		{
			get
			{
				ccqtc();
				return serializer;
			}
		}

		public deqwe<hfpoe> zehca
		{
			get
			{
				ccqtc();
				return negotiatedData;
			}
			set
			{
				ccqtc();
				negotiatedData = value;
			}
		}

		public deqwe<CertificateChain> jqajb
		{
			get
			{
				ccqtc();
				return ownCertificateChain;
			}
			protected set
			{
				ccqtc();
				ownCertificateChain = value;
			}
		}

		public deqwe<CertificateChain> ffrqa
		{
			get
			{
				ccqtc();
				return peerCertificateChain;
			}
			protected set
			{
				ccqtc();
				peerCertificateChain = value;
			}
		}

		public qtsxh asili
		{
			get
			{
				ccqtc();
				// Built on first read and cached in summary; epokn builds it before freeing the
				// messages it reads.
				return summary ?? BuildSummary();
			}
		}

		public virtual IEnumerable<TMessage> ubblp<TMessage>()
			where TMessage : sbnsj
		{
			ccqtc();
			return messages.OfType<TMessage>();
		}

		/// <summary>
		/// SingleOrDefault throws InvalidOperationException when more than one message of TMessage
		/// is queued.
		/// </summary>
		public virtual deqwe<TMessage> bhihc<TMessage>()
			where TMessage : sbnsj
		{
			ccqtc();
			return messages.OfType<TMessage>().SingleOrDefault();
		}

		public override bool Equals(object obj)
		{
			ccqtc();
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Requires the same runtime type, so instances of two different derived state classes
			// never compare equal.
			return obj.GetType() == GetType() && Equals((qgtic)obj);
		}

		public override int GetHashCode()
		{
			// Skips ccqtc, so it still works after disposal, and uses the same two fields as
			// Equals. Example: state id 2 and connection id 7 give 794 ^ 7 = 797.
			return ((int)ownStateId * 397) ^ connectionId.GetHashCode();
		}

		public override string ToString()
		{
			ccqtc();
			return licmh.cubxy("StateId: {0}", ownStateId);
		}

		/// <summary>
		/// Hashes the message's mczsf bytes unless wqhss is set or two counted messages were
		/// already hashed; only messages of type ndpty raise the count. Example: after two ndpty
		/// messages, a third message of any type is still queued but not hashed.
		/// </summary>
		public virtual mmylx<sbnsj> yoxkl(sbnsj handshakeMessage)
		{
			if (handshakeMessage == null)
				throw new ArgumentNullException($"{nameof(handshakeMessage)}");

			if (handshakeMessage.wqhss == false && false == IsCountLimitReached())
			{
				hashing.mgrpv(hash => hash.krdwf(handshakeMessage.mczsf), () => { });
				if (handshakeMessage.wqnfw.oaakm == wiesh.ndpty)
					++countedMessages;
			}

			if (collectMessages)
				messages.Enqueue(handshakeMessage);

			return handshakeMessage;
		}

		/// <summary>
		/// Stores the serializer's wssff output in the message's naguw and returns the same
		/// message.
		/// </summary>
		public virtual mmylx<sbnsj> bxunk(sbnsj message)
		{
			message.naguw = llfvn.wssff(message);
			return message;
		}

		/// <summary>
		/// Guard run at the start of most members; once disposed it calls ywjvt.uycel with the
		/// runtime type.
		/// </summary>
		protected virtual void ccqtc()
		{
			if (disposed)
				ywjvt.uycel(GetType());
		}

		/// <summary>
		/// Stops message collection for role aixxt when mruul.zxtcd holds, or for role rtjkj when
		/// mruul.nknxg holds, and reports whether it did.
		/// </summary>
		protected virtual mmylx<bool> vejrg()
		{
			switch (jwnpc)
			{
				case exokn.aixxt when mruul.zxtcd:
				case exokn.rtjkj when mruul.nknxg:
					collectMessages = false;
					return true;
			}
			return false;
		}

		/// <summary>
		/// Stays in this state if it already is fzsvw; otherwise asks the factory for an fzsvw
		/// state, passing yuyxq from the context.
		/// </summary>
		protected virtual mmylx<mptrx> sduns(gpqce message)
		{
			return (tjpin == bgtxa.fzsvw)
				? new mptrx(this)
				: new mptrx(sdavh.bveum(this, bgtxa.fzsvw, yuyxq));
		}

		/// <summary>
		/// Base handler for a message type a state does not accept: hcgfj.rghvx built from
		/// lokxk.lxprj of the message's oaakm. The handlers below that return hcgfj.nizwm with an
		/// empty exception take the other path.
		/// </summary>
		protected virtual mmylx<mptrx> xcvnz(osdku message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> bhtgc(iwhee message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> rigfz(kjhkt message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> dyubf(laqfu message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> rlhjt(dlknq message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> wyqak(cjvmb message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> vtjso(usjzs message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> ychoi(ufjml message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> vjkrl(sdver message)
		{
			return hcgfj.nizwm(deqwe<Exception>.pmvke);
		}

		protected virtual mmylx<mptrx> nydsd(webej message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> uitia(oculp message)
		{
			return hcgfj.nizwm(deqwe<Exception>.pmvke);
		}

		protected virtual mmylx<mptrx> mvltc(pkkpy message)
		{
			return hcgfj.rghvx(
				lokxk.lxprj(message.wqnfw.oaakm));
		}

		protected virtual mmylx<mptrx> dqtvg(ohxfb message)
		{
			return hcgfj.nizwm(deqwe<Exception>.pmvke);
		}

		protected virtual mmylx<mptrx> xyorb(qaedd message)
		{
			return hcgfj.nizwm(deqwe<Exception>.pmvke);
		}

		/// <summary>
		/// Pushes this state onto the shared stack through mabrc, then moves to the state in
		/// message.tmcpu when one is present, or stays in this state otherwise.
		/// </summary>
		protected virtual mmylx<mptrx> aqgsk(ohypl message)
		{
			return rlphg.gfcao<zhqce, mptrx, mptrx>(mabrc(this),
				connectionState => message.tmcpu.odmne<mmylx<mptrx>>(next => rlphg.trabs<mptrx>(
					next), () => new mptrx(this)), 
				(connectionState, messageMutator)
					=> messageMutator);
		}

		/// <summary>
		/// Checks only expected for duplicates: if any fhyzd key appears twice, the result is
		/// hcgfj.gefqx with ExtensionCountMessageFormat. Next, the first expected key absent from
		/// current goes to hcgfj.xybbb. Example: expected {a, b} with current {a} reports b;
		/// expected {a, a} yields the duplicate result before current is read.
		/// </summary>
		protected mmylx<zhqce> iaqyg(dzieq<vdxbb> current, dzieq<vdxbb> expected)
		{
			var groups = expected.GroupBy(
				extension => extension.fhyzd).ToArray();
			if (groups.Any(g => g.Count() > 1))
			{
				var duplicate = groups.First(g => g.Count() > 1);
				return hcgfj.gefqx($"HandshakeConnectionStateBase/CheckMessageExtensions - {licmh.cubxy(ExtensionCountMessageFormat, lokxk.bkkqu(duplicate.Key))}");
			}

			var missing = expected.Select(extension => extension.fhyzd).Except(current.Select(extension => extension.fhyzd)).ToArray();
			if (missing.Any())
				return hcgfj.xybbb(
					lokxk.bkkqu(
						missing.First()));
			return zhqce.lpeqd;
		}

		/// <summary>
		/// Falls back to mskqc.ccwfx while no context is set, as in a state built by InitializeNew
		/// until fexot is assigned.
		/// </summary>
		protected mskqc yuyxq => (context != null)
			? context.hgfja
			: mskqc.ccwfx;

		protected virtual mmylx<zhqce> mabrc(nntla connectionState)
		{
			if (connectionState == null)
				throw new ArgumentNullException(nameof(connectionState));

			stateStack.Push(connectionState);
			return zhqce.lpeqd;
		}

		/// <summary>
		/// Frees the hash, both certificate chains, items, messages and stacked states, then the
		/// context. Because those collections are shared, this also empties them for every other
		/// state of the connection.
		/// </summary>
		protected virtual void drnmf(bool disposing)
		{
			if (disposing == false)
				return;

			if (hashing.xtkrj)
				hashing.rfcmq().Dispose();

			if (ownCertificateChain.xtkrj)
				ownCertificateChain.rfcmq().Dispose();

			if (peerCertificateChain.xtkrj)
				peerCertificateChain.rfcmq().Dispose();

			DisposeItems();
			DisposeMessages();
			ClearStates();

			context.Dispose();
		}

		/// <summary>
		/// Under the same role conditions as vejrg, builds the summary first because BuildSummary
		/// reads the queued messages, then frees messages and states and stops collection; in the
		/// other order the summary would find no messages.
		/// </summary>
		protected virtual mmylx<bool> epokn()
		{
			switch (jwnpc)
			{
				case exokn.aixxt when mruul.zxtcd:
				case exokn.rtjkj when mruul.nknxg:
					BuildSummary();
					DisposeMessages();
					ClearStates();
					return vejrg();
			}
			return false;
		}

		/// <summary>
		/// Replays queued messages for rehashing with the same limit as yoxkl: messages with wqhss
		/// set are skipped but still counted when of type ndpty, and the walk stops right after the
		/// second counted message. Example: A(ndpty), B, C(ndpty), D yields A, B, C.
		/// </summary>
		protected IEnumerable<sbnsj> okmqc()
		{
			var counted = 0;
			foreach (var message in uupyv)
			{
				if (message.wqhss == false)
					yield return message;

				if (message.wqnfw.oaakm == wiesh.ndpty)
					counted++;

				if (counted == CountedMessageLimit)
					yield break;
			}
			countedMessages = counted;
		}

		/// <summary>
		/// For role aixxt, the own chain and the extension values come from the fwdut extension of
		/// the last usjzs message, and Last throws if none is queued; for other roles the values
		/// come from the rszsk option of the single oculp message and the own chain stays pmvke.
		/// The result is cached in summary.
		/// </summary>
		private qtsxh BuildSummary()
		{
			var isPrimaryRole = jwnpc == exokn.aixxt;
			var ownChain = isPrimaryRole ? jqajb.ymxeh(chain => chain.cauwj()) : deqwe<CertificateChain>.pmvke;
			var extensionValues = dzieq<rieji>.pklaw;
			if (isPrimaryRole)
			{
				var extension = ubblp<usjzs>().Last().rixbd(hvxvq.fwdut).SingleOrDefault();
				if (extension != null)
				{
					var extensionData = extension.jyfjm<wldjl>();
					extensionValues = extensionData.upuve;
				}
			}
			else
			{
				var option = bhihc<oculp>().rfcmq().rszsk;
				if (option.xtkrj)
				{
					var optionValue = option.rfcmq();
					extensionValues = optionValue.upuve;
				}
			}
			var hashAlgorithm = hashing.rfcmq().vwtnv;
			var peerChain = ffrqa.ymxeh(chain => chain.cauwj());
			var chains = new vjhkd(peerChain, ownChain);
			summary = new qtsxh(kokxc, jwnpc, chains, extensionValues, hashAlgorithm, zehca);
			return summary;
		}

		private bool IsCountLimitReached()
		{
			return countedMessages == CountedMessageLimit;
		}

		/// <summary>
		/// Calls gjlgb on each value before disposing it, then empties the shared dictionary.
		/// </summary>
		private void DisposeItems()
		{
			foreach (var entry in itemsByType)
				entry.Value.gjlgb().Dispose();

			itemsByType.Clear();
		}

		/// <summary>
		/// Empties the shared stack and resets predecessor to the pmvke value.
		/// </summary>
		private void ClearStates()
		{
			stateStack.Clear();
			predecessor = deqwe<nntla>.pmvke;
		}

		private void DisposeMessages()
		{
			foreach (var message in messages)
				message.Dispose();

			messages.Clear();
		}

		private bool IsCurrentState()
		{
			return stateStack.Count == 0 || ReferenceEquals(stateStack.Peek(), this);
		}

		/// <summary>
		/// Shares rather than copies the queue, stack and dictionary, so changes made through
		/// either state show up in both; predecessor is built from prev with jjgzg.fxdua.
		/// </summary>
		private void CopyFrom(qgtic prev)
		{
			predecessor = jjgzg.fxdua<nntla>(prev);
			messages = prev.messages;
			stateStack = prev.stateStack;
			currentItem = prev.jgzll;
			countedMessages = prev.countedMessages;
			itemsByType = prev.itemsByType;
			logger = prev.xhboo;
			sharedData = prev.sharedData;
			zehca = prev.zehca;
			ownCertificateChain = prev.jqajb;
			peerCertificateChain = prev.ffrqa;
			collectMessages = prev.collectMessages;
			summary = prev.summary;
			fexot = prev.fexot;
		}

		/// <summary>
		/// Starts with collection on and with no chains, negotiated data, summary or context.
		/// </summary>
		private void InitializeNew()
		{
			messages = new Queue<sbnsj>();
			predecessor = jjgzg.pbivd<nntla>();
			stateStack = new Stack<nntla>();
			currentItem = new deqwe<tterw>();
			countedMessages = 0;
			itemsByType = new Dictionary<iooty, tterw>();
			sharedData = new hbeuc<qkbqa>();
			zehca = deqwe<hfpoe>.pmvke;
			peerCertificateChain = deqwe<CertificateChain>.pmvke;
			ownCertificateChain = deqwe<CertificateChain>.pmvke;
			collectMessages = true;
			summary = null;
			fexot = null;
		}

		/// <summary>
		/// Feeds each message from okmqc into the hash in order and returns that same hash object.
		/// </summary>
		private fgycu RehashMessages(fgycu hash)
		{
			return okmqc().Aggregate(hash, (current, message) =>
				{
					current.krdwf(message.mczsf);
					return current;
				});
		}

		/// <summary>
		/// Removing first keeps Dictionary.Add from throwing on a second item with the same awxtc
		/// key; the replaced item is not disposed here.
		/// </summary>
		private void ReplaceItem(tterw item)
		{
			zzpag(item.awxtc); 
			itemsByType.Add(item.awxtc, item);
		}
	}
}
