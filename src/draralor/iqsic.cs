namespace draralor
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;

	/// <summary>
	/// The base of the dataflow nodes that turn each input item into output items with a state
	/// carried from item to item. Items are processed one at a time in the order they arrive;
	/// each output goes to the first linked target that accepts it (hmswv). Sending (ttter) and
	/// posting (ndgbq) only queue the item, so linked nodes may form cycles.
	/// </summary>
	internal abstract class iqsic<TInput, TOutput, TState> : aykff<TInput, TOutput>
	{
		private readonly Func<TInput, eyypu, bool> canAcceptInput;
		private readonly uajbq settings;
		private readonly List<vbnbz<TOutput>> targets = new List<vbnbz<TOutput>>();
		private readonly ConcurrentQueue<rhfet<TInput>> queue = new ConcurrentQueue<rhfet<TInput>>();
		private readonly izqwi<object> completion = new izqwi<object>();
		private TState state;
		private int processing;
		private int completeRequested;
		private int finished;
		private string name;

		protected iqsic(Func<TInput, eyypu, bool> canAcceptInput, uajbq settings)
		{
			this.canAcceptInput = canAcceptInput ?? ((item, context) => true);
			this.settings = settings ?? uajbq.Default;
			this.name = GetType().Name;
		}

		/// <summary>
		/// Transforms one item asynchronously.
		/// </summary>
		protected abstract Task<idwis<TState, TOutput>> tmyrn(rhfet<TInput> message, TState state);

		/// <summary>
		/// Transforms one item synchronously.
		/// </summary>
		protected abstract idwis<TState, TOutput> xmejm(rhfet<TInput> message, TState state);

		/// <summary>
		/// True when the node has an asynchronous transform.
		/// </summary>
		protected abstract bool dfpgd { get; }

		/// <summary>
		/// True when the synchronous transform is to be used.
		/// </summary>
		protected virtual bool hpvfq
		{
			get { return !dfpgd; }
		}

		public string wgtfx
		{
			get { return name; }
			set { name = value; }
		}

		public IEnumerable<blssm> xszic
		{
			get
			{
				lock (targets)
				{
					return targets.ToArray();
				}
			}
		}

		public Task fsady
		{
			get { return completion.mcwdm; }
		}

		public void hlgcm(vbnbz<TOutput> target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			lock (targets)
			{
				targets.Add(target);
			}
		}

		public bool hmswv(TInput item, eyypu context)
		{
			return Volatile.Read(ref finished) == 0 && canAcceptInput(item, context);
		}

		public Task ttter(TInput item, eyypu context)
		{
			ndgbq(item, context);
			return hympc.gsqfc;
		}

		public void ndgbq(TInput item, eyypu context)
		{
			if (Volatile.Read(ref finished) != 0)
			{
				return;
			}
			queue.Enqueue(new rhfet<TInput>(context, item));
			Pump();
		}

		/// <summary>
		/// Starts the node. Nodes run whenever items arrive, so there is nothing to start; the
		/// channel (honbd.gighl) starts its nodes before any item is sent.
		/// </summary>
		public void ajzxd()
		{
		}

		/// <summary>
		/// Completes the node: items already queued are still processed, then the node finishes
		/// (fsady completes) and passes the completion to each linked node (once, so cycles end),
		/// as hriyw does.
		/// </summary>
		public void qkuhi()
		{
			Interlocked.Exchange(ref completeRequested, 1);
			Pump();
		}

		/// <summary>
		/// Faults the node: it finishes at once with the exception, takes no more items and faults
		/// the linked nodes, each of them even when another one throws (a handshake end already
		/// closed).
		/// </summary>
		public void hriyw(Exception exception)
		{
			if (Interlocked.Exchange(ref finished, 1) != 0)
			{
				return;
			}
			completion.hfrtz(exception);
			foreach (vbnbz<TOutput> target in Snapshot())
			{
				qsgsb.ainvu(() => target.hriyw(exception));
			}
		}

		private void Finish()
		{
			if (Interlocked.Exchange(ref finished, 1) != 0)
			{
				return;
			}
			completion.bqavg(null);
			foreach (vbnbz<TOutput> target in Snapshot())
			{
				qsgsb.ainvu(new Action(target.qkuhi));
			}
		}

		private vbnbz<TOutput>[] Snapshot()
		{
			lock (targets)
			{
				return targets.ToArray();
			}
		}

		private void Pump()
		{
			if (Interlocked.CompareExchange(ref processing, 1, 0) != 0)
			{
				return;
			}
			Task.Run(new Func<Task>(ProcessAsync));
		}

		private async Task ProcessAsync()
		{
			while (true)
			{
				rhfet<TInput> message;
				while (Volatile.Read(ref finished) == 0 && queue.TryDequeue(out message))
				{
					try
					{
						idwis<TState, TOutput> result = hpvfq ? xmejm(message, state) : await tmyrn(message, state).ConfigureAwait(false);
						if (!result.ajasl)
						{
							continue;
						}
						state = result.qpqjx;
						if (result.lldha)
						{
							await ForwardAsync(result.orntm, message.nzznc).ConfigureAwait(false);
						}
						else
						{
							foreach (TOutput output in result.ktzfx)
							{
								await ForwardAsync(output, message.nzznc).ConfigureAwait(false);
							}
						}
					}
					catch (Exception ex)
					{
						hriyw(ex);
					}
				}

				Volatile.Write(ref processing, 0);
				if (Volatile.Read(ref completeRequested) != 0 && queue.IsEmpty)
				{
					Finish();
					return;
				}
				if (queue.IsEmpty || Volatile.Read(ref finished) != 0 || Interlocked.CompareExchange(ref processing, 1, 0) != 0)
				{
					return;
				}
			}
		}

		private Task ForwardAsync(TOutput output, eyypu context)
		{
			foreach (vbnbz<TOutput> target in Snapshot())
			{
				if (target.hmswv(output, context))
				{
					return target.ttter(output, context);
				}
			}
			return hympc.gsqfc;
		}
	}
}
