using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Rebex.Net
{
	/// <summary>
	/// Throws an exception when a file transfer operation fails.
	/// </summary>
	[Serializable]
	[Obsolete("FtpBatchTransferException has been deprecated. Please use FtpException instead.")]
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class FtpBatchTransferException : FtpException
	{
		/// <summary>
		/// This goes through the FtpException wrapping constructor. ex becomes the inner exception,
		/// and its message, status and Data entries are copied, so ex must not be null.
		/// </summary>
		internal FtpBatchTransferException(FtpException ex) :
			base(ex)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="FtpBatchTransferException"/> class with serialized
		/// data.
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds
		/// the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains
		/// contextual information about the source or destination.</param>
		protected FtpBatchTransferException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
