using System;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// Builds end nodes of the data flow: nodes that hand each item to an action and put out
	/// nothing (the logger at the end of the TLS 1.3 graph).
	/// </summary>
	internal static class fuiat
	{
		public static aykff<TInput, zhqce> ysxxm<TInput>(Action<TInput, eyypu> action, uajbq settings)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			return new ActionNode<TInput>(action, settings);
		}

		private sealed class ActionNode<TInput> : iqsic<TInput, zhqce, zhqce>
		{
			private static readonly zhqce[] NoOutput = new zhqce[0];

			private readonly Action<TInput, eyypu> action;

			public ActionNode(Action<TInput, eyypu> action, uajbq settings)
				: base(null, settings)
			{
				this.action = action;
			}

			protected override bool dfpgd
			{
				get { return false; }
			}

			protected override Task<idwis<zhqce, zhqce>> tmyrn(rhfet<TInput> message, zhqce state)
			{
				return Task.FromResult(xmejm(message, state));
			}

			protected override idwis<zhqce, zhqce> xmejm(rhfet<TInput> message, zhqce state)
			{
				action(message.rfiou, message.nzznc);
				return ltdpr.qvjao<zhqce, zhqce>(state, NoOutput);
			}
		}
	}
}
