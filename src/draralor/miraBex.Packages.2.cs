using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Text;
using System.Threading;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
namespace draralor
{
	// ─────────────────────────────────────────────────────────────────────────────
	// Dataflow node that runs an action for each item.
	// ─────────────────────────────────────────────────────────────────────────────
	internal partial class pheiu<T0> : iqsic<T0, zhqce, object>
	{
		private readonly Func<T0, eyypu, Task> _itemAsyncAction;
		private readonly Action<T0, eyypu> _itemSyncAction;
		private readonly Func<Task, idwis<object, zhqce>> _continuation;
		private readonly bool _preferSynchronous;
		/// <summary>
		/// This single completed result is shared by every item and every call, because the node
		/// produces no per-item output.
		/// </summary>
		[Rebex.Utils.ReadOnlyField] private static readonly idwis<object, zhqce> s_completedResult = ltdpr.ixvpb<zhqce, object>(null, zhqce.lpeqd);
		private static readonly Task<idwis<object, zhqce>> s_completedResultTask = hympc.pmnhe<idwis<object, zhqce>>(pheiu<T0>.s_completedResult);

		// ─────────────────────────────────────────────────────────────────────────────
		// Initializes the node with an asynchronous action.
		// ─────────────────────────────────────────────────────────────────────────────
		public pheiu(Func<T0, Task> action, uajbq dataFlowNodeSettings)
            : this(action, dataFlowNodeSettings, efixg.bns<T0>.gmoyl)
        {
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Initializes the node with an asynchronous action that also receives the item's context.
		// ─────────────────────────────────────────────────────────────────────────────
		public pheiu(Func<T0, eyypu, Task> itemAction, uajbq dataFlowNodeSettings)
            : this(itemAction, dataFlowNodeSettings, efixg.bns<T0>.gmoyl)
        {
		}

		protected override Task<idwis<object, zhqce>> tmyrn(rhfet<T0> message, object state)
		{
			T0 item = message.rfiou;
			// Both asynchronous and synchronous invocations receive the per-item context from the
			// message alongside the item.
			Task task = _itemAsyncAction.Invoke(item, message.nzznc);
			// A task that has already finished successfully skips the continuation and returns the shared
			// cached result. This avoids allocating a new task for each item.
			if (task.Status != TaskStatus.RanToCompletion)
			{
				// A pending or unsuccessful task is handed to _continuation, which maps the action's outcome to
				// the node result once the task ends.
				return izmys.bhbeq<idwis<object, zhqce>>(task, _continuation);
			}
			// The same cached task instance is returned for every item that completes
			// synchronously, so callers must not rely on task identity.
			return pheiu<T0>.s_completedResultTask;
		}

		protected override idwis<object, zhqce> xmejm(rhfet<T0> message, object state)
		{
			T0 item = message.rfiou;
			_itemSyncAction.Invoke(item, message.nzznc);
			return pheiu<T0>.s_completedResult;
		}

		protected override bool dfpgd
		{
			get
			{
				return true;
			}
		}

		protected override bool hpvfq
		{
			get
			{
				return _preferSynchronous;
			}
		}

		private static idwis<object, zhqce> CompleteFromTask(Task task)
		{
			// vqhcr is applied to the finished task before the shared result is returned, so the
			// action's outcome is observed and not dropped.
			izmys.vqhcr(task);
			return pheiu<T0>.s_completedResult;
		}

		private static idwis<object, zhqce> CompleteFromItemTask(Task task)
		{
			izmys.vqhcr(task);
			return pheiu<T0>.s_completedResult;
		}
	}

	// ─────────────────────────────────────────────────────────────────────────────
	// Provides the dataflow node.
	// ─────────────────────────────────────────────────────────────────────────────
	internal class yvnhc<T0> : aykff<T0, zhqce>, vbnbz<T0>, blssm
	{
		private readonly aykff<T0, zhqce> _innerNode;
		private readonly fvldy _completeRequested;
		private readonly Func<Task> _surrogateCompleteAction;
		private readonly Func<Exception, Task> _surrogateFaultedAction;
		private readonly fvldy _useSurrogateActions;
		private readonly fvldy _surrogateInvoked;
		private izqwi<object> _completionSource;

		// ─────────────────────────────────────────────────────────────────────────────
		// Constructor of the wrapper.
		// ─────────────────────────────────────────────────────────────────────────────
		public yvnhc(aykff<T0, zhqce> innerNode, Func<Task> surrogateCompleteAction, Func<Exception, Task> surrogateFaultedAction, fvldy useSurrogateActions)
		{
			if (innerNode == null)
			{
				throw new ArgumentNullException("innerNode");
			}
			if (surrogateCompleteAction == null)
			{
				throw new ArgumentNullException("surrogateCompleteAction");
			}
			if (surrogateFaultedAction == null)
			{
				throw new ArgumentNullException("surrogateFaultedAction");
			}
			if (useSurrogateActions == null)
			{
				throw new ArgumentNullException("useSurrogateActions");
			}
			_innerNode = innerNode;
			_surrogateCompleteAction = surrogateCompleteAction;
			_surrogateFaultedAction = surrogateFaultedAction;
			_useSurrogateActions = useSurrogateActions;
			plgmu = new izqwi<object>();
			_completeRequested = new fvldy();
			_surrogateInvoked = new fvldy();
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Completion source of the node.
		// ─────────────────────────────────────────────────────────────────────────────
		public izqwi<object> plgmu
		{
			get
			{
				return _completionSource;
			}
			private set
			{
				_completionSource = value;
			}
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// The completion task of the node.
		// ─────────────────────────────────────────────────────────────────────────────
		public Task drumw
		{
			get
			{
				return plgmu.mcwdm;
			}
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Links the node to a target.
		// ─────────────────────────────────────────────────────────────────────────────
		public void hlgcm(vbnbz<zhqce> target)
		{
			_innerNode.hlgcm(target);
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Completes the inner node.
		// ─────────────────────────────────────────────────────────────────────────────
		public void ajzxd()
		{
			// gesqn acts as a one-time gate, so repeated ajzxd calls forward the completion
			// request to the inner node only once.
			if (!_completeRequested.gesqn())
			{
				return;
			}
			_innerNode.ajzxd();
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// General completion function.
		// ─────────────────────────────────────────────────────────────────────────────
		public void qkuhi()
		{
			// plgmu is settled before the inner node or the surrogate action runs, so drumw
			// already reports completion while that work is still going on.
			plgmu.bqavg(null);
			if (!_useSurrogateActions.akfzm)
			{
				_innerNode.qkuhi();
				return;
			}
			if (!_surrogateInvoked.gesqn())
			{
				return;
			}
			// Only the first of qkuhi and hriyw to pass the _surrogateInvoked gate runs a
			// surrogate action, so a later call of either one just settles plgmu and returns. The
			// substitute action is awaited synchronously, which blocks the calling thread until it
			// finishes.
			qsgsb.ngdnh(_surrogateCompleteAction).Wait();
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// General exception handler which will fault the inner node or run the surrogate action.
		// ─────────────────────────────────────────────────────────────────────────────
		public void hriyw(Exception exception)
		{
			// The exception is recorded on plgmu first. When surrogate actions are not in use, the
			// inner node is faulted as well and decides the outcome of its own pipeline.
			plgmu.hfrtz(exception);
			if (!_useSurrogateActions.akfzm)
			{
				_innerNode.hriyw(exception);
				return;
			}
			if (!_surrogateInvoked.gesqn())
			{
				return;
			}
			// The surrogate fault action runs at most once and only while _useSurrogateActions
			// reads akfzm. Its returned task is awaited synchronously on the calling thread.
			qsgsb.zxyfx<Exception>(_surrogateFaultedAction, exception).Wait();
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Processes an item asynchronously with the inner node.
		// ─────────────────────────────────────────────────────────────────────────────
		public Task ttter(T0 item, eyypu context)
		{
			return _innerNode.ttter(item, context);
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Processes an item synchronously with the inner node.
		// ─────────────────────────────────────────────────────────────────────────────
		public void ndgbq(T0 item, eyypu context)
		{
			_innerNode.ndgbq(item, context);
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Offers a message to the node.
		// ─────────────────────────────────────────────────────────────────────────────
		public bool hmswv(T0 item, eyypu context)
		{
			return _innerNode.hmswv(item, context);
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Return all inner nodes.
		// ─────────────────────────────────────────────────────────────────────────────
		public IEnumerable<blssm> xszic
		{
			get
			{
				return _innerNode.xszic;
			}
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Name of the block.
		// ─────────────────────────────────────────────────────────────────────────────
		public string wgtfx
		{
			get
			{
				return _innerNode.wgtfx;
			}
			set
			{
				_innerNode.wgtfx = value;
			}
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Composition task of the inner node.
		// ─────────────────────────────────────────────────────────────────────────────
		public Task fsady
		{
			get
			{
				return _innerNode.fsady;
			}
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Finishes the node once its completion task has finished.
		// ─────────────────────────────────────────────────────────────────────────────
		public void fnzrf()
		{
			// This is the non-blocking form of mkhxx: it does nothing while drumw is still
			// pending, so a caller may invoke it repeatedly.
			if (!drumw.IsCompleted)
			{
				return;
			}
			Finish();
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Async procedure which waits for the completion task and then finishes the node.
		// ─────────────────────────────────────────────────────────────────────────────
		public async Task mkhxx()
		{
			// The completion task is fetched through a delegate and awaited without capturing the
			// synchronization context. Finish then runs on whichever thread completes drumw.
			await izmys.yhlpq(qsgsb.ngdnh(new Func<Task>(GetCompletionTask)), false);
			Finish();
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Completes the node, or faults it when the completion task failed or was canceled.
		// ─────────────────────────────────────────────────────────────────────────────
		private void Finish()
		{
			// A canceled drumw is routed to hriyw as well. drumw.Exception is null for a canceled
			// task, so hriyw may receive null in that case.
			if (!drumw.IsFaulted && !drumw.IsCanceled)
			{
				qkuhi();
				return;
			}
			// For a faulted task the exception passed on is the AggregateException that wraps the
			// original failures.
			hriyw(drumw.Exception);
		}

		private Task GetCompletionTask()
		{
			return drumw;
		}
	}
}

namespace draralor
{
	// ─────────────────────────────────────────────────────────────────────────────
	// Context of a data flow. Records the data flow history for debugging and provides local storage.
	// ─────────────────────────────────────────────────────────────────────────────
	internal class qwixo : fmfuc<qwixo>, eyypu
	{
		private mtwck<qwixo> _pool;
		private ConcurrentQueue<kbczn> _history;
		private ConcurrentDictionary<object, object> _localStorage;

		// ─────────────────────────────────────────────────────────────────────────────
		// Initializes the context data flow.
		// ─────────────────────────────────────────────────────────────────────────────
		private qwixo(int connectionId, string networkProtocol, alltz request, bool dataFlowHistoryEnabled, vujbm log)
			: base(0, (Action<qwixo>)null)
		{
			gsuij(connectionId, networkProtocol, request, dataFlowHistoryEnabled, log, 0, null);
		}

		// Need to set <paramref name="dataFlowHistoryEnabled"/> to <see langword="true" /> to utilize data flow debugging.
		public qwixo(int connectionId, string networkProtocol, alltz request, bool dataFlowHistoryEnabled)
            : this(connectionId, networkProtocol, request, dataFlowHistoryEnabled, (vujbm)acfnk.qhrug)
        {
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Creates a context for Source blocks, which do not have a context.
		// ─────────────────────────────────────────────────────────────────────────────
		private qwixo()
			: base(0, (Action<qwixo>)null)
		{
			// Contexts for source blocks carry only defaults, with history disabled and no request
			// or log.
			tkztr();
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Record a data flow history in the data flow tracking queue.
		// ─────────────────────────────────────────────────────────────────────────────
		public virtual void srysh(kbczn pair)
		{
			if (pair == null)
			{
				throw new ArgumentNullException("pair");
			}
			// Records are ignored rather than rejected when history is disabled, because no queue
			// exists to hold them.
			if (levyw)
			{
				_history.Enqueue(pair);
			}
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Records the result of a node in the data flow history.
		// ─────────────────────────────────────────────────────────────────────────────
		public virtual void ydihx(blssm node, object result)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			srysh(new kbczn(node, result));
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Represents a string-formatted data flow history recorded by this context.
		// ─────────────────────────────────────────────────────────────────────────────
		public virtual string cbxch()
		{
			int sequenceId;
			// When history is off, _history is null, so every reader must check levyw before
			// touching the queue.
			if (!levyw)
			{
				return string.Empty;
			}
			sequenceId = 0;
			// Records are formatted from an array snapshot of the queue. SequenceId counts from 0,
			// and each line after the first is prefixed with a newline, so three records yield
			// lines 0, 1 and 2.
			return ibtnt.Aggregate(
				new StringBuilder(),
				(builder, pair) => builder.AppendFormat(
					CultureInfo.InvariantCulture,
					"{0}  SequenceId: {1}, NodeId: {2}, Result: {3}.",
					sequenceId > 0 ? "\n" : "",
					sequenceId++,
					pair.aumrf,
					pair.myheg),
				builder => builder.ToString());
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Id of the connection to which the context data flow belongs.
		// ─────────────────────────────────────────────────────────────────────────────
		public int htmht
		{
			get;
			private set;
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// The protocol used by the connection to which the context data flow belongs.
		// ─────────────────────────────────────────────────────────────────────────────
		public string yxmkz
		{
			get;
			private set;
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// The <see cref="vujbm"/> object that logs the context of the data flow.
		// ─────────────────────────────────────────────────────────────────────────────
		public vujbm hmicb
		{
			get;
			private set;
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// The <see cref="alltz"/> object to which the context data flow belongs.
		// ─────────────────────────────────────────────────────────────────────────────
		public alltz flsyr
		{
			get;
			private set;
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Returns whether the data flow history is recorded.
		// ─────────────────────────────────────────────────────────────────────────────
		public bool levyw
		{
			get;
			private set;
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Provides local storage in the context of data flows.
		// ─────────────────────────────────────────────────────────────────────────────
		public ConcurrentDictionary<object, object> zenmr
		{
			get
			{
				if (_localStorage == null)
				{
					ConcurrentDictionary<object, object> storage = new ConcurrentDictionary<object, object>();
					// The dictionary is created lazily. When two threads race here,
					// CompareExchange keeps only the first one stored and the other copy is
					// discarded, so every caller reads the same instance.
					Interlocked.CompareExchange<ConcurrentDictionary<object, object>>(ref _localStorage, storage, (ConcurrentDictionary<object, object>)null);
				}
				return _localStorage;
			}
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Query data flow tracking records for the context data flow.
		// ─────────────────────────────────────────────────────────────────────────────
		public IEnumerable<kbczn> ibtnt
		{
			get
			{
				if (!levyw)
				{
					return Enumerable.Empty<kbczn>();
				}
				return _history.ToArray();
			}
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Indicates whether the data flow tracking queue holds any record.
		// ─────────────────────────────────────────────────────────────────────────────
		public bool dxoku
		{
			get
			{
				// This returns false both when history is off and when the queue is empty.
				return levyw && _history.Count != 0;
			}
		}

		// Reset to default value.
		public void tkztr()
		{
			// Resetting clears every field, including _pool. A context reset this way must be
			// initialized again through gsuij before it is reused.
			lpcsp defaults = lpcsp.azzqe;
			htmht = defaults.htmht;
			yxmkz = defaults.yxmkz;
			hmicb = null;
			flsyr = null;
			levyw = false;
			_history = null;
			_localStorage = null;
			_pool = null;
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Data flow context initialization.
		// ─────────────────────────────────────────────────────────────────────────────
		public void gsuij(int connectionId, string networkProtocol, alltz request, bool dataFlowHistoryEnabled, vujbm log, int referenceCount, mtwck<qwixo> pool)
		{
			if (request == null)
			{
				throw new ArgumentNullException("request");
			}
			// An empty protocol is rejected along with a null one.
			if (string.IsNullOrEmpty(networkProtocol))
			{
				throw new ArgumentException("networkProtocol");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			htmht = connectionId;
			yxmkz = networkProtocol;
			hmicb = log;
			flsyr = request;
			levyw = dataFlowHistoryEnabled;
			// The queue is created only when history is enabled. Otherwise it stays null from
			// tkztr, or keeps whatever value it had before.
			if (levyw)
			{
				_history = new ConcurrentQueue<kbczn>();
			}
			_pool = pool;
			// Storage from earlier use is dropped so that a reinitialized context never exposes
			// values left by a previous data flow.
			_localStorage = null;
			// A nonzero referenceCount is applied through eygnx. Zero leaves the count set by the
			// base constructor unchanged.
			if (referenceCount != 0)
			{
				eygnx(referenceCount);
			}
		}

		public bool ipbim
		{
			get
			{
				return false;
			}
		}

		public override string ToString()
		{
			return licmh.cubxy("ConnectionId: {0}, NetworkProtocol: {1}, Request: {2}, DataFlowHistory: {3}", new object[]
			{
				htmht,
				yxmkz,
				flsyr,
				levyw
			});
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Creates a context object representing a new data flow.
		// ─────────────────────────────────────────────────────────────────────────────
		public static eyypu yhkfi(int connectionId, string networkProtocol, vujbm log, alltz request)
		{
			// This factory always disables history recording.
			return qwixo.szkbq(connectionId, networkProtocol, log, false, request);
		}

		// ─────────────────────────────────────────────────────────────────────────────
		// Creates a context object representing a new data flow.
		// ─────────────────────────────────────────────────────────────────────────────
		public static eyypu szkbq(int connectionId, string networkProtocol, vujbm log, bool dataFlowHistoryEnabled, alltz request)
		{
			return new qwixo(connectionId, networkProtocol, request, dataFlowHistoryEnabled, log);
		}

		protected override void mqwlq()
		{
			// flsyr is read without a null check, so this runs only on contexts that went through
			// gsuij. The default context from udnyn leaves it null.
			alltz request = flsyr;
			request.iwner();
			mtwck<qwixo> pool = _pool;
			// The context returns to its pool only when mruul.fhvvn holds and it was created with
			// a pool. Otherwise it is simply left alone after the request is handled.
			if (!mruul.fhvvn || pool == null)
			{
				return;
			}
			// State is reset before the context is handed back, so the pool never holds a context
			// that still references the old request or log.
			tkztr();
			pool.gnfdd(this);
		}

		public static qwixo udnyn()
		{
			return new qwixo();
		}

		int eyypu.omart()
		{
			return gukjf();
		}

		int eyypu.ivobu()
		{
			return gtiqj();
		}
	}

	// ─────────────────────────────────────────────────────────────────────────────
	// Exception raised by data flows.
	// ─────────────────────────────────────────────────────────────────────────────
	internal class vhvfm : Exception
	{
		public vhvfm()
		{
		}

		public vhvfm(string message)
			: base(message)
		{
		}

		public vhvfm(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected vhvfm(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}

	// ─────────────────────────────────────────────────────────────────────────────
	// Provides helpers for dataflow nodes.
	// ─────────────────────────────────────────────────────────────────────────────
	internal static class uuwgp
	{
		// Wraps the node in a <see cref="yvnhc{T0}"/> that calls <paramref name="surrogateCompleteAction"/>
		// on completion and <paramref name="surrogateFaultedAction"/> on failure when surrogate actions are in use.
		public static yvnhc<TInput> znqwj<TInput>(this aykff<TInput, zhqce> node, Func<Task> surrogateCompleteAction, Func<Exception, Task> surrogateFaultedAction, fvldy useSurrogateActions)
        {
			return new yvnhc<TInput>(node, surrogateCompleteAction, surrogateFaultedAction, useSurrogateActions);
		}
	}
}
