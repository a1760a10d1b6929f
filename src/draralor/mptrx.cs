using System;
using System.Linq;

namespace draralor
{
	/// <summary>
	/// The result of a handshake message in a state: the next state and the messages to send,
	/// each with the key schedule it is to be protected with.
	/// </summary>
	internal class mptrx
	{
		public mptrx(nntla nextState)
			: this(nextState, dzieq<wuquk>.pklaw)
		{
		}

		public mptrx(nntla nextState, sbnsj toSendMessage)
			: this(nextState, (dzieq<wuquk>)new[] { toSendMessage }
				.Select(message => new wuquk(message, nextState.jgzll, false, false))
				.ToArray())
		{
		}

		public mptrx(nntla nextState, dzieq<wuquk> messageWithKeySchedulePairs)
		{
			if (nextState == null)
				throw new ArgumentNullException("nextState");

			llalh = nextState;
			lvebh = nextState.tjpin;
			jmlqm = nextState.jgzll;
			xerdv = messageWithKeySchedulePairs;
		}

		public bgtxa lvebh { get; private set; }

		public nntla llalh { get; private set; }

		public dzieq<wuquk> xerdv { get; private set; }

		public deqwe<tterw> jmlqm { get; private set; }

		public override string ToString()
		{
			return licmh.cubxy("NextState: {0}", lvebh);
		}
	}
}
