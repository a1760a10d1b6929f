/*
 * Holds the state of one data request: its ciaux type, buffer, ids, cancellation token and
 * timeout. It also holds the izqwi<int> whose mcwdm task is exposed as perih, and nqmbt, pekzt,
 * ltyat and tpuce all complete the request through that source. Exceptions can arrive from several
 * threads; they go into a hbeuc that is created lazily with Interlocked. A node counter starts at
 * splxb. xlqnm and zhbaw raise it, csfxv lowers it, and maxNodeId records the highest value it has
 * reached. akwgv performs all of the setup, and iwner and aclor call overridable hooks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace draralor {
    internal class akhtb: alltz {
    public const int splxb = 1;
    /// <summary>
    /// When CompareExchange is given -1 as both the value and the comparand, it writes -1 only over
    /// a field that already holds -1. That makes it an atomic read that never changes the field.
    /// </summary>
    private const int ReadComparand = -1;

    private hbeuc<Exception> exceptions;
    private int maxNodeId;
    private int nodeId;
    private int connectionId;
    private izqwi<int> taskCompletionSource;
    private CancellationTokenSource dataFlowCts;
    private TimeSpan timeout;
    private ciaux requestType;
    private CancellationToken cancellationToken;
    private long requestId;
    private Task<int> task;
    private dzieq<byte> requestBuffer;

    public akhtb(ciaux requestType, dzieq<byte> requestBuffer, int connectionId, long requestId, CancellationTokenSource dataFlowCts)
      : this(requestType, requestBuffer, new izqwi<int>(), connectionId, requestId, CancellationToken.None, dataFlowCts) {
    }

    /// <summary>
    /// A timeoutInMs of -1 is the default and is accepted by akwgv.
    /// </summary>
    public akhtb(ciaux requestType, dzieq<byte> requestBuffer, izqwi<int> taskCompletionSource, int connectionId, long requestId, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts, int timeoutInMs = -1) {
      this.akwgv(requestType, requestBuffer, taskCompletionSource, connectionId, requestId, cancellationToken, dataFlowCts, timeoutInMs);
    }

    /// <summary>
    /// Sets only the type. cmstb and perih stay null until akwgv runs.
    /// </summary>
    protected akhtb() {
      this.sfgrk = ciaux.mglyx;
    }

    public int fiauu {
      get { return this.connectionId; }
      private set { this.connectionId = value; }
    }

    public izqwi<int> cmstb {
      get { return this.taskCompletionSource; }
      private set { this.taskCompletionSource = value; }
    }

    public CancellationTokenSource xakul {
      get { return this.dataFlowCts; }
      private set { this.dataFlowCts = value; }
    }

    public virtual void nqmbt(knojd<Exception, int> result) {
        // Hands both completion callbacks to the knojd. tjvix decides which one runs.
        result.tjvix((Func<Exception, bool>)(FailTask), (Func<int, bool>)(CompleteTask));
    }

    public virtual void pekzt(Exception exception) {
        cmstb.hfrtz(exception);
    }

    public void ltyat(int result) {
        cmstb.bqavg(result);
    }

    public virtual void tpuce() {
        cmstb.ftult();
    }

    /// <summary>
    /// Add exception to the list of exceptions already occured for this request. Must be threadsafe
    /// </summary>
    public virtual void xppbh(Exception exception) {
        if ((exception) == null) {
            throw new ArgumentNullException("exception");
        }

#pragma warning disable 420
        // The new list is stored only if the field is still null. Concurrent first calls therefore
        // all end up sharing one list, and a losing thread's list is dropped.
        Interlocked.CompareExchange(ref this.exceptions, new hbeuc<Exception>(), null);
#pragma warning restore 420
        this.exceptions.kkaoc(exception);
    }

    /// <summary>
    /// Did any exceptions occured for this request. Must be threadsafe
    /// </summary>
    public virtual bool hpxjz() {
        // True only after some xppbh call has created the list, and that happens just before its
        // first exception is added.
        hbeuc<Exception> lExceptions = this.ReadExceptions();
        return lExceptions != null;
    }

    /// <summary>
    /// Return first exception (if any)
    /// </summary>
    public virtual deqwe<Exception> sguxz {
        get { return (deqwe<Exception>)this.ygbon.FirstOrDefault(); }
    }

    /// <summary>
    /// Add to dataflow node. Returns new value
    /// </summary>
    public int xlqnm(int count) {
      // Example: the counter is 1 and xlqnm(3) runs. The counter becomes 4 and the peak becomes 4.
      // A negative count lowers the counter and leaves the peak unchanged.
      var lNewNodeId = Interlocked.Add(ref this.nodeId, count);

      this.UpdateMaxNodeId(lNewNodeId);
      return lNewNodeId;
    }

    /// <summary>
    /// Decrement dataflow node. Returns new value
    /// </summary>
    public int csfxv() {
      // The peak is not touched. After xlqnm(3) and then csfxv, ormxr is 3 while efnmz stays 4.
      var lNewValue = Interlocked.Decrement(ref this.nodeId);
      return lNewValue;
    }

    public TimeSpan nhnyd {
      get { return this.timeout; }
      private set { this.timeout = value; }
    }

    /// <summary>
    /// Serves only as the comparand in ReadExceptions. The field is only ever null or a list
    /// created in xppbh, never this instance, so the read never writes it.
    /// </summary>
    private static readonly hbeuc<Exception> emptyExceptions = new hbeuc<Exception>();

    public IEnumerable<Exception> ygbon {
      get {
        hbeuc<Exception> lExceptions = this.ReadExceptions();

        if (lExceptions == null) {
          // Returns an empty sequence when nothing has been recorded, without creating the list.
          return Enumerable.Empty<Exception>();
        }

        return lExceptions.ifqbu();
      }
    }

    public int efnmz {
      get { return Interlocked.CompareExchange(ref this.maxNodeId, ReadComparand, ReadComparand); }
    }

    public ciaux sfgrk {
      get { return this.requestType; }
      private set { this.requestType = value; }
    }

    public  CancellationToken ywlmr {
      get { return this.cancellationToken; }
      private set { this.cancellationToken = value; }
    }

    public long rhkam { get { return this.requestId; } private set { this.requestId = value; } }

    public virtual Task<int> perih {
      get { return this.task; }
      private set { this.task = value; }
    }

    public dzieq<byte> grhrx { get { return this.requestBuffer; } private set { this.requestBuffer = value; } }

    public bool ecneg {
      get { return this.grhrx.hgfpu; }
    }

    public int ormxr {
      get { return Interlocked.CompareExchange(ref this.nodeId, ReadComparand, ReadComparand); }
    }

    /// <summary>
    /// Increment dataflow node. Returns new value
    /// </summary>
    public int zhbaw() {
      var lNewNodeId = Interlocked.Increment(ref this.nodeId);

      this.UpdateMaxNodeId(lNewNodeId);
      return lNewNodeId;
    }

    public override string ToString() {
      return licmh.cubxy("DataRequest - Id: {0}, Type: {1}, ConnectionId: {2}, Task.IsCompleted: {3}",
              this.rhkam, lokxk.wtkst(this.sfgrk), this.fiauu, this.perih.IsCompleted);
    }

    public void aclor() {
      this.ablkc();
    }

    public void iwner() {
      // Resets the type to mglyx, as the protected constructor does, before subclasses clear their
      // own fields in zpcpw.
      this.sfgrk = ciaux.mglyx;
      this.zpcpw();
    }

    /// <summary>
    /// Both checks run before any field is assigned, so a rejected call leaves the previous state
    /// as it was. Recorded exceptions are not cleared here.
    /// </summary>
    public void akwgv(ciaux requestType, dzieq<byte> requestBuffer,  izqwi<int> taskCompletionSource, int connectionId, long requestId , CancellationToken cancellationToken , CancellationTokenSource dataFlowCts, int timeoutInMs) {
      if ((dataFlowCts) == null) {
        throw new ArgumentNullException("dataFlowCts");
      }

      if (timeoutInMs < -1) {
        throw new ArgumentOutOfRangeException("timeoutInMs");
      }

      this.sfgrk =  requestType;
      this.grhrx = requestBuffer;
      // A null source is replaced with a new one, so cmstb and perih are never null after this
      // call.
      this.cmstb = (taskCompletionSource == null) ? new izqwi<int>() : taskCompletionSource;
      this.fiauu = connectionId;
      this.rhkam = requestId;
      this.ywlmr = cancellationToken;

      // Taken from the completion source, so completing cmstb completes perih.
      this.perih = this.cmstb.mcwdm;

      // Resets the counter and the peak together. Example: both are 1 with splxb = 1.
      this.nodeId = splxb;
      this.maxNodeId = this.nodeId;

      this.xakul = dataFlowCts;

      // -1 gives a TimeSpan of -1 ms, which equals Timeout.InfiniteTimeSpan. 0 gives a zero
      // timeout.
      this.nhnyd = TimeSpan.FromMilliseconds(timeoutInMs);
    }

    protected virtual void zpcpw() {
    }

    protected virtual void ablkc() {
    }

    private hbeuc<Exception> ReadExceptions() {
      return Interlocked.CompareExchange(ref this.exceptions, emptyExceptions, emptyExceptions);
    }

    /// <summary>
    /// Lock-free maximum. Example: the peak is 4 and candidate 6 reads 4, then tries to swap 6 in.
    /// If another thread stored 5 first, the swap fails, the loop reads 5 and tries again. A
    /// candidate below the peak returns without writing.
    /// </summary>
    private void UpdateMaxNodeId(int candidate) {
      int lOld;

      do {
        lOld = this.efnmz;
        if (lOld > candidate) {
          return;
        }
      } while (Interlocked.CompareExchange(ref this.maxNodeId, candidate, lOld) != lOld);
    }
    #region methods passed as funcs

    private bool FailTask(Exception exception) {
      return this.cmstb.hfrtz(exception);
    }

    private bool CompleteTask(int result) {
      return this.cmstb.bqavg(result);
    }
    #endregion
  }
}
