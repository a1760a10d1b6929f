using System;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// Builds the plain (not mmylx-wrapped) nodes of the data flow: end nodes that hand each item
	/// to an action and put out nothing (the logger at the end of the TLS 1.3 graph, the channel's
	/// actor), transform nodes over any item type (the error handlers), and a reference node that
	/// forwards to a node built later (the handshake chain, which the error handler needs before
	/// it exists). honfi's iayze, ytiff, svvua and pgpmp hand over to these.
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

		/// <summary>An end node running an asynchronous action for each item the filter accepts.</summary>
		public static aykff<TInput, zhqce> AsyncAction<TInput>(Func<TInput, eyypu, Task> action, uajbq settings, Func<TInput, eyypu, bool> filter)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			return new FuncNode<TInput, zhqce, zhqce>(async (item, state, context) =>
			{
				await action(item, context).ConfigureAwait(false);
				return ltdpr.qvjao<zhqce, zhqce>(state, new zhqce[0]);
			}, settings, filter, new vbnbz<zhqce>[0]);
		}

		/// <summary>A transform node over any item type, with its state carried from item to item.</summary>
		public static aykff<TInput, TOutput> Transform<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> func, uajbq settings, Func<TInput, eyypu, bool> filter, vbnbz<TOutput>[] targets)
		{
			if (func == null)
			{
				throw new ArgumentNullException("func");
			}
			return new FuncNode<TInput, TOutput, TState>(func, settings, filter, targets ?? new vbnbz<TOutput>[0]);
		}

		/// <summary>A node that forwards everything to the node target gives when first used.</summary>
		public static aykff<TInput, TOutput> Reference<TInput, TOutput>(Func<aykff<TInput, TOutput>> target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			return new ReferenceNode<TInput, TOutput>(target);
		}

		private sealed class FuncNode<TInput, TOutput, TState> : iqsic<TInput, TOutput, TState>
		{
			private readonly Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> func;

			public FuncNode(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> func, uajbq settings, Func<TInput, eyypu, bool> filter, vbnbz<TOutput>[] targets)
				: base(filter, settings)
			{
				this.func = func;
				foreach (vbnbz<TOutput> target in targets)
				{
					hlgcm(target);
				}
			}

			protected override bool dfpgd
			{
				get { return true; }
			}

			protected override Task<idwis<TState, TOutput>> tmyrn(rhfet<TInput> message, TState state)
			{
				return func(message.rfiou, state, message.nzznc);
			}

			protected override idwis<TState, TOutput> xmejm(rhfet<TInput> message, TState state)
			{
				return tmyrn(message, state).GetAwaiter().GetResult();
			}
		}

		private sealed class ReferenceNode<TInput, TOutput> : aykff<TInput, TOutput>
		{
			private readonly Lazy<aykff<TInput, TOutput>> target;

			private string name = "Reference";

			public ReferenceNode(Func<aykff<TInput, TOutput>> target)
			{
				this.target = new Lazy<aykff<TInput, TOutput>>(target);
			}

			public string wgtfx
			{
				get { return name; }
				set { name = value; }
			}

			public System.Collections.Generic.IEnumerable<blssm> xszic
			{
				get { return target.Value.xszic; }
			}

			public Task fsady
			{
				get { return target.Value.fsady; }
			}

			public void ajzxd()
			{
				target.Value.ajzxd();
			}

			public void qkuhi()
			{
				target.Value.qkuhi();
			}

			public void hriyw(Exception exception)
			{
				target.Value.hriyw(exception);
			}

			public void hlgcm(vbnbz<TOutput> output)
			{
				target.Value.hlgcm(output);
			}

			public Task ttter(TInput message, eyypu context)
			{
				return target.Value.ttter(message, context);
			}

			public void ndgbq(TInput message, eyypu context)
			{
				target.Value.ndgbq(message, context);
			}

			public bool hmswv(TInput message, eyypu context)
			{
				return target.Value.hmswv(message, context);
			}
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
