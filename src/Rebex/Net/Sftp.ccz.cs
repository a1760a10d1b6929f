using System;

namespace Rebex.Net
{
	public partial class Sftp
	{
		/// <summary>
		/// SSH session that forwards its banner, fingerprint and authentication events to the owning Sftp object.
		/// </summary>
		internal class ccz : SshSession
		{
			/// <summary>
			/// The owning Sftp object whose events and locking helpers receive the forwarded
			/// session events.
			/// </summary>
			private Sftp _sftp;
			private OperationState _progressState;
			private OperationState _asyncState;

			public ccz(Sftp sftp, ISocket socket) : base(socket)
			{
				_sftp = sftp;
			}

			public void uzyrn(string username, string password, SshPrivateKey privateKey, OperationState progressState)
			{
				// Banner and authentication-request events raised while authenticating are passed
				// this state; outside Authenticate it is null, and the finally block restores that
				// even when authentication throws.
				_progressState = progressState;
				try
				{
					// Supplying either a password or a private key selects the explicit overload;
					// with both null, the username-only overload is used.
					if (password != null || privateKey != null)
					{
						Authenticate(username, password, privateKey);
					}
					else
					{
						Authenticate(username);
					}
				}
				finally
				{
					_progressState = null;
				}
			}

			public void hstpx(SshGssApiCredentials credentials, OperationState progressState)
			{
				_progressState = progressState;
				try
				{
					Authenticate(credentials);
				}
				finally
				{
					_progressState = null;
				}
			}

			/// <summary>
			/// Returns false instead of throwing only when alwaysThrow is false and the exception's
			/// "SshCause" data entry equals "MicrosoftKeyDeriver"; every other SshException, and
			/// that one too when alwaysThrow is true, propagates to the caller.
			/// </summary>
			public bool wfhks(OperationState progressState, bool alwaysThrow)
			{
				// Fingerprint checks raised during negotiation are passed this state; it is
				// cleared in finally so a later event never sees the state of a finished call.
				_asyncState = progressState;
				try
				{
					Negotiate();
					return true;
				}
				catch (SshException ex)
				{
					if (!alwaysThrow && (ex.Data["SshCause"] as string) == "MicrosoftKeyDeriver") 
					{
						return false;
					}
					throw;
				}
				finally
				{
					_asyncState = null;
				}
			}

			protected override void OnBannerReceived(SshMessageEventArgs e)
			{
				// The event is raised only when the Sftp object has subscribers, but the base
				// handler always runs afterwards.
				if (_sftp.bannerReceived != null)
					_sftp.xxvow<SshMessageEventArgs>(_sftp.OnBannerReceived, e, _progressState);
				base.OnBannerReceived(e);
			}

			/// <summary>
			/// The Sftp-level handler and the session's own handler can both run. The base check is
			/// skipped only when the Sftp-level handler alone is attached; with no handler at all
			/// the base behaviour still applies.
			/// </summary>
			protected override void OnFingerprintCheck(SshFingerprintEventArgs e)
			{
				bool handled = false;
				if (_sftp.fingerprintCheck != null)
				{
					_sftp.xxvow<SshFingerprintEventArgs>(_sftp.OnFingerprintCheck, e, _asyncState);
					handled = true;
				}
				if (HasFingerprintEventHandler)
				{
					base.OnFingerprintCheck(e);
					handled = true;
				}
				if (!handled)
				{
					base.OnFingerprintCheck(e);
				}
			}

			/// <summary>
			/// Unlike the fingerprint check, an authentication request that nobody handles is
			/// ignored rather than passed to the base implementation.
			/// </summary>
			protected override void OnAuthenticationRequest(SshAuthenticationRequestEventArgs e)
			{
				bool handled = false;
				if (_sftp.vrokq != null)
				{
					_sftp.xxvow<SshAuthenticationRequestEventArgs>(_sftp.OnAuthenticationRequest, e, _progressState);
					handled = true;
				}
				if (HasAuthenticationRequestEventHandler)
				{
					base.OnAuthenticationRequest(e);
					handled = true;
				}
				if (!handled)
				{
					e.Ignore();
				}
			}
		}
	}
}
