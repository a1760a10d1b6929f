/*
 * Decides whether a handshake may go from a source state to a target state on a given message
 * type, by looking the pair (source state, message type) up in a fixed static table of allowed
 * target states. The public overloads reduce their arguments to state IDs and a message type,
 * build a TransitionKey, and pass it to a shared static delegate. That delegate wraps
 * CheckTransition through FunctionCache.Memoize and is assigned by the instance constructor. The
 * table is filled once by the static constructor and only read afterwards, while the delegate
 * field is shared by every instance.
 */
using System;
using System.Collections.Generic;
using Rebex.Utils;

namespace Rebex.Net
{
	/// <summary>
	/// Checks whether a handshake may move from one state to another on a given message.
	/// </summary>
	internal class HandshakeStateTransitionValidator : IHandshakeStateTransitionValidator
	{
		/// <summary>
		/// Keyed by (current state, message type); the value lists every state the handshake may
		/// move to from that key, so a pair missing from the table has no allowed target at all.
		/// </summary>
		static readonly Dictionary<StateMessageKey, List<HandshakeStateId>> allowedTransitions;
		/// <summary>
		/// Static and therefore shared by all instances, but assigned in the instance constructor,
		/// so each new validator replaces the delegate that every existing instance calls.
		/// </summary>
		static Func<TransitionKey, bool> isValidTransition;

		public HandshakeStateTransitionValidator()
		{
			// Wraps the table lookup first so that the memoizing wrapper on the next line has the
			// real check to call.
			isValidTransition = new Func<TransitionKey, bool>(CheckTransition);
			// TransitionKey's value equality and hash code let it serve as the argument key of the
			// memoized delegate.
			isValidTransition = FunctionCache.Memoize<bool, TransitionKey>(isValidTransition);
		}

		static HandshakeStateTransitionValidator()
		{
			// Every target list contains the closed state of its own side, so closing is allowed
			// from each listed pair. No entry has ClientClosed or ServerClosed as its source, so
			// any move out of a closed state is rejected. Entries with HandshakeMessageType.None
			// mostly allow staying in the same state. For example, ClientWaitEncryptedExtensions
			// with EncryptedExtensions may go to ClientWaitCertificateOrCertificateRequest or
			// ClientWaitFinished, but not to ClientWaitCertificate.
			allowedTransitions = new Dictionary<StateMessageKey, List<HandshakeStateId>>
			{
				// client side
				{
					new StateMessageKey(HandshakeStateId.ClientStart, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ClientStart, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientStart, HandshakeMessageType.ClientHelloSent),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitServerHello, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitServerHello, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitServerHello, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitServerHello, HandshakeMessageType.ServerHello),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitServerHello, HandshakeStateId.ClientWaitEncryptedExtensions, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitEncryptedExtensions, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitEncryptedExtensions, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitEncryptedExtensions, HandshakeMessageType.EncryptedExtensions),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitCertificateOrCertificateRequest, HandshakeStateId.ClientWaitFinished, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitCertificateOrCertificateRequest, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitCertificateOrCertificateRequest, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitCertificateOrCertificateRequest, HandshakeMessageType.CertificateRequest),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitCertificate, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitCertificateOrCertificateRequest, HandshakeMessageType.Certificate),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitCertificateVerify, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitCertificate, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitCertificate, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitCertificate, HandshakeMessageType.Certificate),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitCertificateVerify, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitCertificateVerify, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitCertificateVerify, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitCertificateVerify, HandshakeMessageType.CertificateVerify),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitFinished, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitFinished, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ClientWaitFinished, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientWaitFinished, HandshakeMessageType.Finished),
					new List<HandshakeStateId> { HandshakeStateId.ClientConnected, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientConnected, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ClientConnected, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientConnected, HandshakeMessageType.NewSessionTicket),
					new List<HandshakeStateId> { HandshakeStateId.ClientConnected, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientConnected, HandshakeMessageType.KeyUpdate),
					new List<HandshakeStateId> { HandshakeStateId.ClientConnected, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientConnected, HandshakeMessageType.CertificateRequest),
					new List<HandshakeStateId> { HandshakeStateId.ClientConnected, HandshakeStateId.ClientClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ClientConnected, HandshakeMessageType.ApplicationData),
					new List<HandshakeStateId> { HandshakeStateId.ClientConnected, HandshakeStateId.ClientClosed }
				},

				// server side
				{
					new StateMessageKey(HandshakeStateId.ServerStart, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerStart, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerStart, HandshakeMessageType.ClientHello),
					new List<HandshakeStateId> { HandshakeStateId.ServerReceivedClientHello, HandshakeStateId.ServerStart, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerStart, HandshakeMessageType.ChangeCipherSpec),
					new List<HandshakeStateId> { HandshakeStateId.ServerStart, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerReceivedClientHello, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerStart, HandshakeStateId.ServerNegotiated, HandshakeStateId.ServerStart, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerNegotiated, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerNegotiated, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerNegotiated, HandshakeMessageType.ServerHelloSent),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitFlight2, HandshakeStateId.ServerWaitEndOfEarlyData, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitEndOfEarlyData, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitEndOfEarlyData, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitEndOfEarlyData, HandshakeMessageType.EndOfEarlyData),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitFlight2, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitFlight2, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitFinished, HandshakeStateId.ServerWaitCertificate, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitCertificate, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitCertificate, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitCertificate, HandshakeMessageType.Certificate),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitFinished, HandshakeStateId.ServerWaitCertificateVerify, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitCertificateVerify, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitCertificateVerify, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitCertificateVerify, HandshakeMessageType.CertificateVerify),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitFinished, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitFinished, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerWaitFinished, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerWaitFinished, HandshakeMessageType.Finished),
					new List<HandshakeStateId> { HandshakeStateId.ServerConnected, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerConnected, HandshakeMessageType.None),
					new List<HandshakeStateId> { HandshakeStateId.ServerConnected, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerConnected, HandshakeMessageType.KeyUpdate),
					new List<HandshakeStateId> { HandshakeStateId.ServerConnected, HandshakeStateId.ServerClosed }
				},
				{
					new StateMessageKey(HandshakeStateId.ServerConnected, HandshakeMessageType.ApplicationData),
					new List<HandshakeStateId> { HandshakeStateId.ServerConnected, HandshakeStateId.ServerClosed }
				},
			};
		}

		/// <summary>
		/// Core overload; the other overloads reduce their arguments to these three values and end
		/// up here.
		/// </summary>
		public bool IsValidTransition(HandshakeStateId sourceState, HandshakeStateId targetState, HandshakeMessageType messageType)
		{
			var key = new TransitionKey(sourceState, targetState, messageType);
			// Goes through the shared delegate rather than calling CheckTransition directly, so
			// the result comes from whatever wrapper the most recent constructor installed.
			return isValidTransition(key);
		}

		/// <summary>
		/// Rejects null states with ArgumentNullException before reading their Id, then compares
		/// only the IDs; other state data plays no part in the decision.
		/// </summary>
		public bool IsValidTransition(HandshakeState oldState, HandshakeState newState, HandshakeMessageType messageType)
		{
			if (oldState == null)
				throw new ArgumentNullException("oldState");

			if (newState == null)
				throw new ArgumentNullException("newState");

			return IsValidTransition(oldState.Id, newState.Id, messageType);
		}

		public bool IsValidTransition(HandshakeState oldState, HandshakeState newState, HandshakeMessageBase handshakeMessageBase)
		{
			if (handshakeMessageBase == null)
				throw new ArgumentNullException("handshakeMessageBase");

			// Only the message type from the header is used. Null checks for oldState and newState
			// happen in the overload called here, after the message has already been checked.
			return IsValidTransition(oldState, newState, handshakeMessageBase.Header.MessageType);
		}

		/// <summary>
		/// Returns false both when the (source, message) pair is absent from the table and when it
		/// is present but the target is not listed. For example, ServerWaitFinished with Finished
		/// allows ServerConnected, but not ServerWaitCertificate.
		/// </summary>
		static bool CheckTransition(TransitionKey transition)
		{
			List<HandshakeStateId> targets;
			// The lookup ignores the target state, because the table groups all allowed targets
			// under one source-and-message key.
			if (!allowedTransitions.TryGetValue(new StateMessageKey(transition.SourceState, transition.MessageType), out targets))
				return false;

			// A linear search through a list of a few entries; a target listed twice is still just
			// true.
			return targets.Contains(transition.TargetState);
		}

		/// <summary>
		/// Dictionary key for the transition table, compared by value on state and message type
		/// together.
		/// </summary>
		struct StateMessageKey : IEquatable<StateMessageKey>
		{
			[ReadOnlyField]
			HandshakeMessageType messageType;
			[ReadOnlyField]
			HandshakeStateId handshakeState;

			/// <summary>
			/// Chaining to this() zero-initializes every field before the two fields are assigned.
			/// </summary>
			public StateMessageKey(HandshakeStateId handshakeState, HandshakeMessageType messageType)
				: this()
			{
				this.handshakeState = handshakeState;
				this.messageType = messageType;
			}

			public HandshakeStateId HandshakeState
			{
				get
				{
					return handshakeState;
				}
			}

			public HandshakeMessageType MessageType
			{
				get
				{
					return messageType;
				}
			}

			/// <summary>
			/// Both fields must match; a key with the same state but a different message type is a
			/// different table entry.
			/// </summary>
			public bool Equals(StateMessageKey other)
			{
				return HandshakeState == other.HandshakeState && MessageType == other.MessageType;
			}

			public override bool Equals(object obj)
			{
				if (ReferenceEquals(null, obj))
					return false;

				// Requires the exact runtime type, so a boxed value of any other type compares
				// unequal even if its contents look alike.
				if (obj.GetType() != GetType())
					return false;

				return Equals((StateMessageKey)obj);
			}

			public override int GetHashCode()
			{
				// Multiplying the state by 397 spreads it over higher bits before the XOR with the
				// message type. The message type is cast to byte, so only its low 8 bits affect
				// the hash, but Equals still compares full values. For example, state value 2 and
				// message value 5 give 794 ^ 5 = 799.
				return ((int)HandshakeState * 397) ^ (byte)MessageType;
			}
		}

		/// <summary>
		/// Argument of the memoized check; it holds a full transition so that equal queries compare
		/// equal by value.
		/// </summary>
		struct TransitionKey : IEquatable<TransitionKey>
		{
			[ReadOnlyField]
			HandshakeStateId sourceState;
			[ReadOnlyField]
			HandshakeStateId targetState;
			[ReadOnlyField]
			HandshakeMessageType messageType;

			public TransitionKey(HandshakeStateId sourceState, HandshakeStateId targetState, HandshakeMessageType messageType)
				: this()
			{
				this.sourceState = sourceState;
				this.targetState = targetState;
				this.messageType = messageType;
			}

			public HandshakeStateId SourceState
			{
				get
				{
					return sourceState;
				}
			}

			public HandshakeStateId TargetState
			{
				get
				{
					return targetState;
				}
			}

			public HandshakeMessageType MessageType
			{
				get
				{
					return messageType;
				}
			}

			/// <summary>
			/// All three parts must match; the same source and message with a different target is a
			/// separate query with its own answer.
			/// </summary>
			public bool Equals(TransitionKey other)
			{
				return SourceState == other.SourceState
					&& TargetState == other.TargetState
					&& MessageType == other.MessageType;
			}

			public override bool Equals(object obj)
			{
				if (ReferenceEquals(null, obj))
					return false;

				// Uses an is-check instead of GetType, which for a struct type has the same
				// effect: only boxed TransitionKey values can be equal.
				return obj is TransitionKey && Equals((TransitionKey)obj);
			}

			public override int GetHashCode()
			{
				// Folds source, target and message type in that order, multiplying by 397 before
				// each XOR. In an unchecked context the multiplication wraps on overflow. For
				// example, source 1, target 2 and message 3 give 1, then 397 ^ 2 = 399, then 399 *
				// 397 = 158403, and 158403 ^ 3 = 158400.
				int hash = (int)SourceState;
				hash = (hash * 397) ^ (int)TargetState;
				hash = (hash * 397) ^ (byte)MessageType;
				return hash;
			}
		}
	}
}
