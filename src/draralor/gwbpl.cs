/*
 * Builds the client side of an NTLM handshake from message types supplied at construction, reading
 * and setting their properties by name through reflection. The message field holds the last
 * message built, and its state picks the next step. When it is null, a negotiate (Type 1) message
 * is built. When the stored message's Type is 1, the challenge is parsed as a Type 2 message, and
 * its nonce and flags fill a Type 3 response. Any other state either restarts negotiation or
 * finishes. The chosen message is turned into bytes by calling its GetBytes method.
 */
using System;
using System.Reflection;
using NtlmAuth;
namespace draralor
{
    class gwbpl : NtlmAuthenticator
    {
		[Flags]
		private enum NtlmFlags
		{
			NegotiateUnicode = 0x00000001,
			NegotiateOem = 0x00000002,
			RequestTarget = 0x00000004,
			NegotiateNtlm = 0x00000200,
			NegotiateDomainSupplied = 0x00001000,
			NegotiateAlwaysSign = 0x00008000,
			NegotiateNtlm2Key = 0x00080000
		}

		private object message;

		public gwbpl(string userName, string userDomain, string password, Type flagsType,
			Type type1MessageType, Type type2MessageType, Type type3MessageType)
			: base(userName, userDomain, password, flagsType, type1MessageType,
				type2MessageType, type3MessageType)
		{
		}

		protected override byte[] AuthenticateCore(byte[] challenge, out bool isComplete)
		{
			if (message == null)
			{
				message = CreateInstance(Type1MessageType);

				SetProperty(message, "Domain", Domain);
				SetProperty(message, "Host", System.Environment.MachineName);

				// Offers both Unicode and OEM encodings, because the server's reply decides which
				// one is used.
				int flags = (int)(
					NtlmFlags.NegotiateUnicode |
					NtlmFlags.NegotiateOem |
					NtlmFlags.NegotiateNtlm |
					NtlmFlags.NegotiateAlwaysSign);

				// Null and "" both leave the domain-supplied bit clear.
				if (Domain != null && Domain != "")
					flags |= (int)NtlmFlags.NegotiateDomainSupplied;

				SetProperty(message, "Flags", Enum.ToObject(FlagsType, flags));

				isComplete = false;
			}
			else if ((int)GetProperty(message, "Type") == 1)
			{
				if (challenge == null)
					throw new InvalidOperationException("Missing challenge.");

				object type2Message = CreateInstance(Type2MessageType, challenge);

				byte[] nonce = (byte[])GetProperty(type2Message, "Nonce");

				message = CreateInstance(Type3MessageType);

				int flags = (int)(
					NtlmFlags.NegotiateNtlm |
					NtlmFlags.NegotiateAlwaysSign);

				// Server flags 0x00080201 give Ntlm, AlwaysSign, Unicode and Ntlm2Key, which is
				// 0x00088201. OEM is used only when the server clears the Unicode bit.
				int nonceFlags = (int)GetProperty(type2Message, "Flags");
				if ((nonceFlags &
					(int)NtlmFlags.NegotiateUnicode) == 0)
					flags |=
						(int)NtlmFlags.NegotiateOem;
				else
					flags |=
						(int)NtlmFlags.NegotiateUnicode;

				if ((nonceFlags &
					(int)NtlmFlags.NegotiateNtlm2Key) != 0)
					flags |=
						(int)NtlmFlags.NegotiateNtlm2Key;

				SetProperty(message, "Flags", Enum.ToObject(FlagsType, flags));
				SetProperty(message, "Challenge", nonce);
				SetProperty(message, "Username", UserName);
				SetProperty(message, "Password", Password);
				SetProperty(message, "Domain", Domain);

				isComplete = true;
			}
			else
			{
				// A restart also sets RequestTarget and sends an empty Host. A non-empty challenge
				// leaves message as it is, so its bytes are returned again with isComplete true.
				if (challenge == null || challenge.Length == 0)
				{
					message = CreateInstance(Type1MessageType);

					SetProperty(message, "Domain", Domain);
					SetProperty(message, "Host", "");

					int flags = (int)(
						NtlmFlags.NegotiateUnicode |
						NtlmFlags.NegotiateOem |
						NtlmFlags.RequestTarget |
						NtlmFlags.NegotiateAlwaysSign |
						NtlmFlags.NegotiateNtlm);

					if (Domain != null && Domain != "")
						flags |= (int)NtlmFlags.NegotiateDomainSupplied;

					SetProperty(message, "Flags", Enum.ToObject(FlagsType, flags));

					isComplete = false;
				}
				else
					isComplete = true;
			}

			// Looks up GetBytes by name on the message's runtime type.
			MethodInfo getBytesMethod = message.GetType().GetMethod("GetBytes");

			return (byte[])getBytesMethod.Invoke(message, null);
		}
    }
}
