using System;
using System.Reflection;
using System.Threading;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// The base of the client sessions (Ftp, Sftp, Scp): the server they are connected to, the user logged in,
	/// the log writer, and the licence checks they make when created or connected.
	/// </summary>
	public abstract class NetworkSession
	{
		private static int lastInstanceId;

		private readonly int instanceId = Interlocked.Increment(ref lastInstanceId);

		/// <summary>
		/// Gets the number that tells this session from others in the log.
		/// </summary>
		public int InstanceId
		{
			get { return instanceId; }
		}

		/// <summary>
		/// Gets the name of the server the session is connected to.
		/// </summary>
		public string ServerName { get; protected set; }

		/// <summary>
		/// Gets the port of the server the session is connected to.
		/// </summary>
		public int ServerPort { get; protected set; }

		/// <summary>
		/// Gets the name of the user logged in.
		/// </summary>
		public string UserName { get; protected set; }

		/// <summary>
		/// Gets or sets the log writer.
		/// </summary>
		public ILogWriter LogWriter { get; set; }

		/// <summary>
		/// Gets whether the session is connected.
		/// </summary>
		public abstract bool IsConnected { get; }

		/// <summary>
		/// Gets whether the session is logged in.
		/// </summary>
		public abstract bool IsAuthenticated { get; }

		/// <summary>
		/// Gets the version of the library.
		/// </summary>
		public static Version Version
		{
			get { return vcxwq.qemqu(typeof(NetworkSession)); }
		}

		// The licence checks. No licence key exists, so each refuses with its exception.

		internal void LicenseCheck(kuoxf licensedProducts)
		{
			throw new LicenseException(string.Format("{0} is not licensed: no licence key is installed.", GetType().Name));
		}

		internal void PreCheckRegistration(Assembly caller)
		{
			throw new RegistrationException(string.Format("{0} is not registered: no licence key is installed.", GetType().Name));
		}

		internal void CheckRegistration(Assembly caller)
		{
			PreCheckRegistration(caller);
		}

		internal void Activate(tdkyh product)
		{
			mteui.lfgif(product);
		}

		internal void tuvgb(tdkyh product)
		{
			Activate(product);
		}

		/// <summary>
		/// Writes the activation state of the product to the log.
		/// </summary>
		internal void TraceActivation(tdkyh product)
		{
			ILogWriter log = LogWriter;
			if (log != null)
				log.Write(LogLevel.Info, GetType(), instanceId, "Info", string.Format("{0}: no licence key is installed.", product));
		}

		internal void llodi(tdkyh product)
		{
			TraceActivation(product);
		}
	}
}
