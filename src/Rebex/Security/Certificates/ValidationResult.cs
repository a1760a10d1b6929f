using System;
using System.ComponentModel;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Specifies the validation status of a certificate chain.
	/// </summary>
	[Serializable]
	public class ValidationResult
	{
		private long status;
		private bool valid;
		private int nativeErrorCode;



		/// <summary>
		/// Gets the validation status of the certificate chain.
		/// </summary>
		public ValidationStatus Status
		{
			// After Append this may hold several flags combined rather than one named value.
			get { return (ValidationStatus)status; }
		}


		/// <summary>
		/// Gets a value indicating whether the certificate chain was validated successfully.
		/// </summary>
		public bool Valid
		{
			get { return valid; }
		}

		/// <summary>
		/// Not used anymore. Use <see cref="ValidationResult.NativeErrorCode"/> instead.
		/// </summary>
		/// <remarks>
		/// This property has been deprecated and will be removed in future versions.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("ErrorCode property has been deprecated and will be removed. Use NativeErrorCode instead.", true)]
		public int ErrorCode
		{
			get { return 0;  }
		}


		/// <summary>
		/// Gets the native platform error code of the validation procedure.
		/// </summary>
		public int NativeErrorCode
		{
			get { return nativeErrorCode; }
		}


		/// <summary>
		/// The valid flag and status are stored as given, without checking one against the other.
		/// </summary>
		internal ValidationResult(bool valid, long status, int errorCode)
		{
			this.valid = valid;
			this.status = status;
			nativeErrorCode = errorCode;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ValidationResult"/> class.
		/// </summary>
		/// <param name="status">The validation status.</param>
		public ValidationResult(ValidationStatus status)
			: this(status == ValidationStatus.Ok, (long)status, 0)
		{

		}


		internal void Append(bool valid, long status)
		{
			// Validity can only be cleared here, never restored, so one failed check keeps the
			// whole result invalid.
			this.valid &= valid;
			// Flags from each check are OR-ed in, so earlier failures stay reported;
			// NativeErrorCode is left unchanged.
			this.status |= status;
		}

	}
}
