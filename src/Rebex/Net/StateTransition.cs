using System;
using System.Linq;

namespace Rebex.Net
{
	/// <summary>
	/// Describes the result of a handshake state transition.
	/// </summary>
	internal class StateTransition
	{
		public StateTransition(HandshakeState nextState)
			: this(nextState, ReadOnlyArray<MessageToSend>.Empty)
		{
		}

		/// <summary>
		/// The single message is wrapped as a MessageToSend using the next state's secrets, so it
		/// is protected with the keys of the state being entered, not the keys of the one being
		/// left.
		/// </summary>
		public StateTransition(HandshakeState nextState, HandshakeMessageBase toSendMessage)
			: this(nextState, (ReadOnlyArray<MessageToSend>)new[] { toSendMessage }
				.Select(message => new MessageToSend(message, nextState.Secrets, false, false))
				.ToArray())
		{
		}

		/// <summary>
		/// The messages are stored as passed in; only nextState is checked for null.
		/// </summary>
		public StateTransition(HandshakeState nextState, ReadOnlyArray<MessageToSend> messageWithKeySchedulePairs)
		{
			if (nextState == null)
				throw new ArgumentNullException("nextState");

			NextState = nextState;
			NextStateId = nextState.Id;
			// The id and secrets are copied from nextState now, so they stay as they were when the
			// transition was built.
			Secrets = nextState.Secrets;
			MessagesToSend = messageWithKeySchedulePairs;
		}

		public HandshakeStateId NextStateId { get; private set; }

		public HandshakeState NextState { get; private set; }

		public ReadOnlyArray<MessageToSend> MessagesToSend { get; private set; }

		public LinkedSequence<TrafficSecret> Secrets { get; private set; }

		public override string ToString()
		{
			return TextUtil.Format("NextState: {0}", NextStateId);
		}
	}
}
