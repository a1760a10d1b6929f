using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Permissions;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Provides data for the <see cref="Rebex.Net.FtpSession.ProblemDetected"/> event.
	/// </summary>
	/// <seealso cref="Rebex.Net.FtpSession.ProblemDetected"/>
	[Serializable()]
	public class FtpProblemDetectedEventArgs : Rebex.IO.ProblemDetectedEventArgs
	{
		internal FtpProblemDetectedEventArgs(object info) : base(info) { }
	}



	/// <summary>
	/// Provides data for the <see cref="Rebex.Net.FtpSession.Traversing"/> event.
	/// </summary>
	/// <seealso cref="Rebex.Net.FtpSession.Traversing"/>
	[Serializable()]
	public class FtpTraversingEventArgs : Rebex.IO.TraversingEventArgs
	{
		internal FtpTraversingEventArgs(object info) : base(info) { }

		internal FtpTraversingEventArgs(Rebex.IO.TraversingState state, draralor.iifoc batchInfo) :
			base(draralor.vphmh.cdubl(state, batchInfo))
		{
		}
	}



	/// <summary>
	/// Provides data for the <see cref="Rebex.Net.FtpSession.TransferProgressChanged"/> event.
	/// </summary>
	/// <seealso cref="Rebex.Net.FtpSession.TransferProgressChanged"/>
	[Serializable()]
	public class FtpTransferProgressChangedEventArgs : Rebex.IO.TransferProgressChangedEventArgs
	{
		internal FtpTransferProgressChangedEventArgs(object info) : base(info) { }

		/// <summary>
		/// bytesProcessed is a long running total but bytesSinceLastEvent is an int, so the change
		/// reported by one event must fit in an int.
		/// </summary>
		internal FtpTransferProgressChangedEventArgs(Rebex.IO.TransferProgressState state, draralor.iifoc batchInfo,
			long bytesProcessed, int bytesSinceLastEvent) :
			base(draralor.vphmh.qxmjm(state, batchInfo, bytesProcessed, bytesSinceLastEvent))
		{
		}
	}



	/// <summary>
	/// Provides data for the <see cref="Rebex.Net.FtpSession.DeleteProgressChanged"/>
	/// event.
	/// </summary>
	/// <seealso cref="Rebex.Net.FtpSession.DeleteProgressChanged"/>
	[Serializable()]
	public class FtpDeleteProgressChangedEventArgs : Rebex.IO.DeleteProgressChangedEventArgs
	{
		internal FtpDeleteProgressChangedEventArgs(object info) : base(info) { }

		internal FtpDeleteProgressChangedEventArgs(Rebex.IO.DeleteProgressState state, draralor.iifoc batchInfo) :
			base(draralor.vphmh.rardt(state, batchInfo))
		{
		}
	}
}
