/*
 * Keeps a process-wide cache of TLS sessions keyed by a string id, each holding a master secret,
 * certificate chains, a PSK ticket value and tick counts for creation and last access. Callers
 * reach the shared Hashtable only through the static methods, which lock SyncRoot. AddEmpty can
 * reserve a key with a placeholder that has no master secret. Get hides such placeholders and
 * marks real sessions as used, and Add may later replace a placeholder. FreeObsoleted sweeps out
 * idle or old entries, but only once the cache is large.
 */
using System;
using System.Collections;

using draralor;

using Rebex;
using Rebex.Security.Certificates;


namespace Rebex.Net
{
	public class TlsSession
	{
		readonly deqwe<hfpoe> _pskSessionTickets;
		string _id;
		int _timestamp;
		int _accessTimestamp;
		byte[] _ID;
		byte[] _masterSecret;
		CertificateChain _serverCertificateChain, _clientCertificateChain;
		int _accessCount;

		internal string Id
		{
			get { return this._id; }
		}


		public override string ToString()
		{
			return this._id;
		}


		internal int Timestamp
		{
			get { return this._timestamp; }
		}


		internal int AccessTimestamp
		{
			get { return this._accessTimestamp; }
		}


		/// <summary>
		/// The count stops at int.MaxValue rather than wrapping negative. A count of zero is what
		/// FreeObsoleted treats as a never-used session.
		/// </summary>
		internal void Accessed()
		{
			if (this._accessCount < int.MaxValue)
				this._accessCount++;
			this._accessTimestamp = Environment.TickCount;
		}


		static readonly Hashtable _sessions = new Hashtable();
		static int _cleanupTimestamp = Environment.TickCount;

		internal static object SyncRoot
		{
			get { return _sessions.SyncRoot; }
		}

		internal static bool Contains(string sessionId)
		{
			lock (SyncRoot) {
				return _sessions.ContainsKey(sessionId);
			}
		}

		internal static void Add(string sessionId, TlsSession session)
		{
			lock (SyncRoot) {
				// A placeholder from AddEmpty has a null Id, so it may be overwritten. A second
				// real session under the same key throws.
				TlsSession existingSession = _sessions[sessionId] as TlsSession;
				if (existingSession != null && existingSession.Id != null)
					throw new ArgumentException("This session was already added into session cache.");
				_sessions[sessionId] = session;
			}
		}

		internal static void AddEmpty(string sessionId)
		{
			lock (SyncRoot) {
				// Hashtable.Add throws if the key already exists, so a placeholder cannot replace
				// a live entry.
				_sessions.Add(sessionId, new TlsSession(null, null, null, null, null));
			}
		}

		internal static TlsSession Get(string sessionId)
		{
			TlsSession session;
			lock (SyncRoot) {
				session = _sessions[sessionId] as TlsSession;
			}
			// This check and Accessed run after the lock is released.
			if (session != null) {
				// do not return empty sessions
				if (session._masterSecret == null)
					return null;

				// touch session
				session.Accessed();
			}
			return session;
		}


		internal static string GetID(byte[] ID)
		{
			// The padding is trimmed, so one byte {0} gives "AA==" and then "AA". Empty or null
			// input yields a null id.
			if (ID == null || ID.Length == 0)
				return null;

			return Convert.ToBase64String(ID, 0, ID.Length).TrimEnd('=');
		}

		internal static void FreeObsoleted()
		{
			lock (SyncRoot) {
				int tickCount = Environment.TickCount;

				//
				// Evaluate if we need to do clean-up.
				//

				int tickSinceLastCleanup = tickCount - _cleanupTimestamp;
				// The sweep is skipped unless at least 60000 ticks have passed since
				// _cleanupTimestamp and the cache holds at least 100 entries.
				if (tickSinceLastCleanup < 60000)
					return;

				if (_sessions.Count < 100)
					return;	// small count of sessions => do not clean-up


				//
				// Evaluate which sessions should be closed:
				//

				ArrayList obsoleteSessionKeys = new ArrayList();
				// Keys are gathered first and removed after the loop, because a Hashtable cannot
				// be changed while it is being enumerated.
				foreach (DictionaryEntry entry in _sessions) {
					TlsSession session = (TlsSession)entry.Value;
					int ticksSinceAccess = tickCount - session.AccessTimestamp;
					if (session.AccessCount == 0) {
						// Placeholders always have an access count of zero, so they are removed
						// here by entry.Key, because their Id is null.
						if (ticksSinceAccess > 300000) // 300 seconds
							obsoleteSessionKeys.Add((string)entry.Key);
						continue;
					}

					// Used sessions go after 1800000 ticks idle or 86400000 ticks since creation,
					// or when the ticket's wbogp is true.
					if (ticksSinceAccess > 1800000) {
						obsoleteSessionKeys.Add(session.Id);
					}
					else {
						int ticksSinceCreation = tickCount - session.Timestamp;
						if (ticksSinceCreation > 86400000) { // max cache time is one day
							obsoleteSessionKeys.Add(session.Id);
						}
						else {
							if (session.PskSessionTicket.odmne<bool>(ticket => ticket.wbogp, () => false))
								obsoleteSessionKeys.Add(session.Id);
						}
					}
				}

				//
				// Close evaluated sessions
				//

				string[] sessionIDs = (string[])obsoleteSessionKeys.ToArray(typeof(string));
				for (int i = 0; i < sessionIDs.Length; i++)
					_sessions.Remove(sessionIDs[i]);
			}
		}

		#region low-level session managing / getters
		internal byte[] ID
		{
			get { return this._ID; }
		}


		internal byte[] MasterSecret
		{
			get { return this._masterSecret; }
		}


		internal CertificateChain ClientCertificateChain
		{
			get { return this._clientCertificateChain; }
		}


		internal CertificateChain ServerCertificateChain
		{
			get { return this._serverCertificateChain; }
		}

		internal int AccessCount
		{
			get { return this._accessCount; }
		}

		internal deqwe<hfpoe> PskSessionTicket
		{
			get { return this._pskSessionTickets; }
		}

		internal bool HasPskSessionTickets
		{
			get { return this._pskSessionTickets.xtkrj; }
		}

		internal TlsSession(byte[] ID, byte[] masterSecret,
							CertificateChain serverCertificateChain, CertificateChain clientCertificateChain)
			:this(GetID(ID), ID, masterSecret, serverCertificateChain, clientCertificateChain)
		{
		}

		private TlsSession(string id, byte[] ID, byte[] masterSecret,
							CertificateChain serverCertificateChain, CertificateChain clientCertificateChain)
		{
			this._id = id;
			// Creation and last access start at the same tick, so a new session counts as idle
			// from the moment it is made.
			_timestamp = _accessTimestamp = Environment.TickCount;
			this._ID = ID;
			this._masterSecret = masterSecret;
			this._serverCertificateChain = serverCertificateChain;
			this._clientCertificateChain = clientCertificateChain;
			this._accessCount = 0;
			_pskSessionTickets = deqwe<hfpoe>.pmvke;
		}

		internal TlsSession(hfpoe pskSessionTicket) : this(pskSessionTicket.saxtb, null, null, null, null)
		{
			// When a ticket is given, it replaces the default value that the chained constructor
			// assigned.
			if (pskSessionTicket != null)
				_pskSessionTickets = pskSessionTicket;

			else
				throw new ArgumentNullException(nameof(pskSessionTicket));

		}


		#endregion
	}
}
