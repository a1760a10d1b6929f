namespace draralor
{
	/// <summary>
	/// Stores lazy results for <see cref="qgtic"/> members which are equal for all derived TLS handshake states.
	/// </summary>
	internal class mskqc
	{
		/// <summary>
		/// Shared instance of <see cref="mskqc"/>.
		/// </summary>
		public static mskqc ccwfx => instance;

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="mskqc"/> class.
		/// </summary>
		public mskqc()
		{
			// Every slot starts out empty so the dispose method can check xtkrj before calling
			// rfcmq.
			kcyni = deqwe<pemgt>.pmvke;
			fjfig = deqwe<amrjj>.pmvke;
			jpyxe = deqwe<dxcxy>.pmvke;
			yubkr = deqwe<ygjac>.pmvke;
			uabbh = deqwe<rbinn>.pmvke;
			iuffp = deqwe<dcdxd>.pmvke;
			kntgh = deqwe<udqbj>.pmvke;
			oqsop = deqwe<sqfbp>.pmvke;
			isgag = deqwe<qokde>.pmvke;
			njsqg = deqwe<cpgov>.pmvke;
			kbwfa = deqwe<lyixp>.pmvke;
			kdztw = deqwe<wumbz>.pmvke;
			ycozw = deqwe<jkopr>.pmvke;
			wwsqq = deqwe<zmrlm>.pmvke;
			thkwa = deqwe<jotrq>.pmvke;
			hbmuj = deqwe<imbqi>.pmvke;
			btavt = deqwe<wopvz>.pmvke;
		}

		#endregion

		#region Dispose pattern

		/// <summary>
		/// Disposes unmanaged resources.
		/// </summary>
		public void nunoe()
		{
			// The early return runs only while disposed is true.
			if (disposed)
			{
				return;
			}

			// Each slot is checked on its own, so one empty slot does not stop the others from
			// being released.
			if (kcyni.xtkrj)
			{
				kcyni.rfcmq().Dispose();
			}

			if (fjfig.xtkrj)
			{
				fjfig.rfcmq().Dispose();
			}

			if (jpyxe.xtkrj)
			{
				jpyxe.rfcmq().Dispose();
			}

			if (uabbh.xtkrj)
			{
				uabbh.rfcmq().Dispose();
			}

			if (iuffp.xtkrj)
			{
				iuffp.rfcmq().Dispose();
			}

			if (kntgh.xtkrj)
			{
				kntgh.rfcmq().Dispose();
			}

			if (oqsop.xtkrj)
			{
				oqsop.rfcmq().Dispose();
			}

			if (isgag.xtkrj)
			{
				isgag.rfcmq().Dispose();
			}

			if (njsqg.xtkrj)
			{
				njsqg.rfcmq().Dispose();
			}

			if (wwsqq.xtkrj)
			{
				wwsqq.rfcmq().Dispose();
			}

			if (ycozw.xtkrj)
			{
				ycozw.rfcmq().Dispose();
			}

			if (thkwa.xtkrj)
			{
				thkwa.rfcmq().Dispose();
			}

			if (hbmuj.xtkrj)
			{
				hbmuj.rfcmq().Dispose();
			}
		}

		#region Properties

		/// <summary>
		/// A public key service used in state transition.
		/// </summary>
		public deqwe<pemgt> kcyni
		{
			// Setters replace the stored slot without disposing the value it held before; the
			// caller is responsible for that value.
			get => publicKeyService;
			set => publicKeyService = value;
		}

		/// <summary>
		/// A client Hello message.
		/// </summary>
		public deqwe<amrjj> fjfig
		{
			get => clientHello;
			set => clientHello = value;
		}

		/// <summary>
		/// A client key share extension.
		/// </summary>
		public deqwe<dxcxy> jpyxe
		{
			get => clientKeyShare;
			set => clientKeyShare = value;
		}

		/// <summary>
		/// A client early traffic secret.
		/// </summary>
		public deqwe<ygjac> yubkr
		{
			get => clientEarlyTrafficSecret;
			set => clientEarlyTrafficSecret = value;
		}
		
		/// <summary>
		/// A key schedule for current TLS connection.
		/// </summary>
		public deqwe<rbinn> uabbh
		{
			get => keySchedule;
			set => keySchedule = value;
		}

		/// <summary>
		/// A client Finished message.
		/// </summary>
		public deqwe<dcdxd> iuffp
		{
			get => clientFinished;
			set => clientFinished = value;
		}

		/// <summary>
		/// A key schedule service.
		/// </summary>
		public deqwe<udqbj> kntgh
		{
			get => keyScheduleService;
			set => keyScheduleService = value;
		}

		/// <summary>
		/// A client traffic secret.
		/// </summary>
		public deqwe<sqfbp> oqsop
		{
			get => clientTrafficSecret;
			// The setter is private, so this value can be set only from inside this class.
			private set => clientTrafficSecret = value;
		}

		/// <summary>
		/// A message hash.
		/// </summary>
		public deqwe<qokde> isgag
		{
			get => messageHash;
			set => messageHash = value;
		}

		/// <summary>
		/// An early-data indication extension, in ClientHello.
		/// </summary>
		public deqwe<cpgov> njsqg
		{
			get => earlyDataIndication;
			set => earlyDataIndication = value;
		}

		/// <summary>
		/// A service that verifies the data in the Finished message.
		/// </summary>
		public deqwe<jotrq> thkwa
		{
			get => verifyFinishedDataService;
			set => verifyFinishedDataService = value;
		}

		/// <summary>
		/// TLS message serializer.
		/// </summary>
		public deqwe<lyixp> kbwfa
		{
			get => messageSerializer;
			set => messageSerializer = value;
		}

		/// <summary>
		/// A server TLS record streamer.
		/// </summary>
		public deqwe<wumbz> kdztw
		{
			get => serverRecordStreamer;
			set => serverRecordStreamer = value;
		}

		/// <summary>
		/// A hash algorithm parameters for TLS connection.
		/// </summary>
		public deqwe<zmrlm> wwsqq
		{
			get => hashAlgorithm;
			set => hashAlgorithm = value;
		}

		/// <summary>
		/// An AEAD algorithm parameters for TLS connection.
		/// </summary>
		public deqwe<imbqi> hbmuj
		{
			get => aeadAlgorithm;
			set => aeadAlgorithm = value;
		}

		/// <summary>
		/// Information about the TLS connection.
		/// </summary>
		public deqwe<wopvz> btavt
		{
			get => connectionInfo;
			set => connectionInfo = value;
		}

		/// <summary>
		/// A TLS extensions list.
		/// </summary>
		public deqwe<jkopr> ycozw
		{
			get => extensions;
			set => extensions = value;
		}

		#endregion

		#endregion

		#region Fields

		private deqwe<pemgt> publicKeyService;
		private deqwe<amrjj> clientHello;
		private deqwe<dxcxy> clientKeyShare;
		private deqwe<ygjac> clientEarlyTrafficSecret;
		private deqwe<rbinn> keySchedule;
		private deqwe<dcdxd> clientFinished;
		private deqwe<udqbj> keyScheduleService;
		private deqwe<sqfbp> clientTrafficSecret;
		private deqwe<qokde> messageHash;
		private deqwe<cpgov> earlyDataIndication;
		private deqwe<jotrq> verifyFinishedDataService;
		private deqwe<lyixp> messageSerializer;
		private deqwe<wumbz> serverRecordStreamer;
		private deqwe<zmrlm> hashAlgorithm;
		private deqwe<imbqi> aeadAlgorithm;
		private deqwe<wopvz> connectionInfo;
		private deqwe<jkopr> extensions;

		private static readonly mskqc instance = new mskqc();

		private readonly bool disposed = false;

		#endregion
	}
}
