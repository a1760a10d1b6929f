/*
 * Two internal exception types: one carries no message, the other reuses its inner exception's
 * message.
 */
using System;

namespace draralor
{
	class EmptyException : System.Exception
	{
		public EmptyException()
			: base()
		{
		}
	}

	class WrappedException : System.Exception
	{
		/// <summary>
		/// A null inner throws NullReferenceException here, since inner.Message is read first.
		/// </summary>
		public WrappedException(Exception inner)
			: base(inner.Message, inner)
		{
		}
	}
}
