/*
 * Runs the client side of an NTLM handshake using message types from the Mono.Security assembly,
 * reached entirely through reflection. Create loads the types and picks a concrete authenticator,
 * and the base constructor normalizes the credentials. Each call to Authenticate goes to the
 * subclass's AuthenticateCore. ModernNtlmAuthenticator keeps the last message it built, so
 * repeated calls move from a negotiate message to a response built from the server's challenge.
 * All member access goes by name through CreateInstance, SetProperty and GetProperty.
 */
using System;
using System.Data;
using System.Timers;
using System.Reflection;
using System.ServiceProcess;


namespace NtlmAuth {
	abstract class NtlmAuthenticator : IDisposable {
		private Type flagsType;
		private Type type1MessageType;
		private Type type2MessageType;
		private Type type3MessageType;
		private String userName;
		private String domain;
		private String password;
		
		protected Type FlagsType {
			get { return flagsType; }
			private set { flagsType = value; }
		}
		
		protected Type Type1MessageType {
			get { return type1MessageType; }
			private set { type1MessageType = value; }
		}
		
		protected Type Type2MessageType {
			get { return type2MessageType; }
			private set { type2MessageType = value; }
		}
		
		protected Type Type3MessageType {
			get { return type3MessageType; }
			private set { type3MessageType = value; }
		}
		
		protected String UserName {
			get { return userName; }
			private set { userName = value; }
		}
		
		protected String Domain {
			get { return domain; }
			private set { domain = value; }
		}
		
		protected String Password {
			get { return password; }
			private set { password = value; }
		}
		
		/// <summary>
		/// Returns null rather than throwing when the assembly cannot be loaded or any of the four
		/// types is missing, so callers must check the result.
		/// </summary>
		public static NtlmAuthenticator Create(String userName, String password, String userDomain) {
			Type flagsType;
			Type type1MessageType;
			Type type2MessageType;
			Type type3MessageType;
			try {
				Assembly assembly = Assembly.Load(new AssemblyName("Mono.Security, Version=2.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756"));
				flagsType = assembly.GetType("Mono.Security.Protocol.Ntlm.NtlmFlags");
				type1MessageType = assembly.GetType("Mono.Security.Protocol.Ntlm.Type1Message");
				type2MessageType = assembly.GetType("Mono.Security.Protocol.Ntlm.Type2Message");
				type3MessageType = assembly.GetType("Mono.Security.Protocol.Ntlm.Type3Message");
			}
			catch {
				return null;
			}
			if (flagsType == null || type1MessageType == null || type2MessageType == null || type3MessageType == null) {
				return null;
			}
			// The subclass depends on Type3Message's constructors: without one taking a
			// Type2Message, draralor.gwbpl is used; with one, ModernNtlmAuthenticator.
			if (type3MessageType.GetConstructor(new Type[] { type2MessageType }) == null) {
				return new draralor.gwbpl(userName, password, userDomain, flagsType, type1MessageType, type2MessageType, type3MessageType);
			}
			return new ModernNtlmAuthenticator(userName, password, userDomain, flagsType, type1MessageType, type2MessageType, type3MessageType);
		}
		
		public NtlmAuthenticator(String userName, String password, String userDomain, Type flagsType, Type type1MessageType, Type type2MessageType, Type type3MessageType) {
			FlagsType = flagsType;
			Type1MessageType = type1MessageType;
			Type2MessageType = type2MessageType;
			Type3MessageType = type3MessageType;
			Int32 separatorIndex;
			// A backslash is searched for first and a slash only if there is none. Only the first
			// separator splits, so "CORP\alice" gives domain "CORP" and user "alice", overriding
			// userDomain, while "a\b\c" gives domain "a" and user "b\c".
			separatorIndex = userName.IndexOf('\\');
			if (separatorIndex < 0) {
				separatorIndex = userName.IndexOf('/');
			}
			if (separatorIndex >= 0) {
				userDomain = userName.Substring(0, separatorIndex);
				userName = userName.Substring(separatorIndex+1);
			}
			if (password == null || password.Length == 0) {
				password = "";
			}
			if (userDomain == null) {
				userDomain = "";
			}
			UserName = userName;
			Domain = userDomain;
			Password = password;
		}
		
		public Byte[] Authenticate(Byte[] challenge, out Boolean isComplete) {
			try {
				return AuthenticateCore(challenge, out isComplete);
			}
			catch (TargetInvocationException ex) {
				throw new NotSupportedException("Unable to perform NTLM authentication on this platform.", ex);
			}
		}
		
		protected abstract Byte[] AuthenticateCore(Byte[] challenge, out Boolean isComplete);
		
		protected object CreateInstance(Type type, params object[] args) {
			// An empty argument array is passed as null so Activator uses the parameterless
			// constructor.
			if (args.Length == 0) {
				args = null;
			}
			return Activator.CreateInstance(type, args);
		}
		
		protected void SetProperty(Object target, String propertyName, Object value) {
			PropertyInfo property;
			// Non-public properties are included in this search, while GetProperty finds only
			// public instance properties. Either helper throws NotSupportedException when no
			// property matches.
			property = target.GetType().GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			if (property == null) {
				throw new NotSupportedException("Unable to perform NTLM authentication on this platform.");
			}
			property.SetValue(target, value, null);
		}
		
		protected Object GetProperty(Object target, String propertyName) {
			PropertyInfo property;
			property = target.GetType().GetProperty(propertyName);
			if (property == null) {
				throw new NotSupportedException("Unable to perform NTLM authentication on this platform.");
			}
			return property.GetValue(target, null);
		}
		
		public void Dispose() {
		}
	}
	
	class ModernNtlmAuthenticator : NtlmAuthenticator {
		/// <summary>
		/// Null until the first call. After that, its Type property decides what the next call
		/// produces.
		/// </summary>
		private object message;
		
		public ModernNtlmAuthenticator(String userName, String password, String userDomain, Type flagsType, Type type1MessageType, Type type2MessageType, Type type3MessageType)
			: base(userName, password, userDomain, flagsType, type1MessageType, type2MessageType, type3MessageType) {
		}
		
		protected override Byte[] AuthenticateCore(Byte[] challenge, out Boolean isComplete) {
			// On the first call the challenge is ignored, and a Type 1 message carrying the domain
			// is built.
			if (message == null) {
				message = CreateInstance(Type1MessageType);
				SetProperty(message, "Domain", Domain);
				Int32 flags;
				flags = (Int32)GetProperty(message, "Flags");
				FieldInfo ntlm2KeyField;
				ntlm2KeyField = FlagsType.GetField("NegotiateNtlm2Key");
				// The static NegotiateNtlm2Key value is ORed into the message's existing flags as
				// an Int32. Enum.ToObject converts the result back to the enum type that the Flags
				// property takes.
				flags = flags | (Int32)ntlm2KeyField.GetValue(FlagsType);
				Object flagsValue;
				flagsValue = Enum.ToObject(FlagsType, flags);
				SetProperty(message, "Flags", flagsValue);
				isComplete = false;
			}
			else if ((Int32)GetProperty(message, "Type") == 1) {
				if (challenge == null) {
					throw new InvalidOperationException("Missing challenge.");
				}
				message = CreateInstance(Type2MessageType, challenge);
				message = CreateInstance(Type3MessageType, message);
				SetProperty(message, "Username", UserName);
				SetProperty(message, "Password", Password);
				SetProperty(message, "Domain", Domain);
				isComplete = true;
			}
			else {
				// After the response has been produced, an empty or null challenge restarts with a
				// fresh Type 1 message, this time without the NTLM2 flag. Any other challenge
				// reports completion and returns the same response again.
				if (challenge == null || challenge.Length == 0) {
					message = CreateInstance(Type1MessageType);
					SetProperty(message, "Domain", Domain);
					isComplete = false;
				}
				else {
					isComplete = true;
				}
			}
			MethodInfo getBytesMethod;
			// Whichever message is current is serialized through its GetBytes method.
			getBytesMethod = message.GetType().GetMethod("GetBytes");
			return (Byte[])getBytesMethod.Invoke(message, null);
		}
	}
}
