/*
 * Provides lpcsp, a placeholder eyypu context, and tpycj, a proxy that passes every member to a
 * node built on first use. lpcsp has three shared instances. They differ only in the ciaux type of
 * the akhtb request each one holds. Its setters and mutators ignore their input, and its getters
 * return fixed values: node id -1, port "none", no connections, and zero from both counters. tpycj
 * leaves its Lazy untouched until a member is used. After that, each call reads the Lazy value and
 * throws InvalidOperationException if that value is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace draralor {
  /// <summary>
  /// Empty data flow context with no node and no output port.
  /// </summary>
  internal class lpcsp : eyypu {
    /// <summary>
    /// The constructor assigns this to htmht. Because the setter is private and no method changes
    /// it, every instance keeps it.
    /// </summary>
    private const int InvalidNodeId = -1;
    private const string NoOutputPort = "none";

    private int id;
    private string outputPort;
    private vujbm destination;
    private alltz request;
    private bool connectionCanceled;

    /// <summary>
    /// Uses ciaux.mglyx, the same type that akhtb's protected constructor assigns.
    /// </summary>
    private lpcsp()
      : this(ciaux.mglyx) {
    }

    private lpcsp(ciaux dataRequestType) {
      this.htmht = InvalidNodeId;

      this.yxmkz = NoOutputPort;

      this.hmicb = acfnk.qhrug;

      var tcs = new izqwi<int>();

      // Each instance gets its own request: an empty buffer, a fresh completion source and token
      // source, connection and request ids of -1, and no cancellation token. The request's task is
      // never completed by this class.
      this.flsyr = new akhtb(dataRequestType, dzieq<byte>.pklaw, tcs, -1, -1L, CancellationToken.None, new CancellationTokenSource());

      this.levyw = false;
    }

    public static lpcsp azzqe { get { return defaultInstance; } }
    public static lpcsp sugej { get { return firstTypedInstance; } }
    public static lpcsp sfcln { get { return secondTypedInstance; } }

    /// <summary>
    /// These three instances are shared by all callers. The mutators below are empty, so none of
    /// them can change the shared state.
    /// </summary>
    private static readonly lpcsp defaultInstance = new lpcsp();

    private static readonly lpcsp firstTypedInstance = new lpcsp(ciaux.grlvk);

    private static readonly lpcsp secondTypedInstance = new lpcsp(ciaux.uhhjb);

    public void srysh(kbczn connection) {
    }

    public void ydihx(blssm node, object result) {
    }

    /// <summary>
    /// Returns the same constant that yxmkz reports.
    /// </summary>
    public string cbxch() {
      return NoOutputPort;
    }

    public int htmht {
      get { return this.id; }
      private set { this.id = value; }
    }

    public string yxmkz {
      get { return this.outputPort; }
      private set { this.outputPort = value; }
    }

    public vujbm hmicb {
      get { return this.destination; }
      private set { this.destination = value; }
    }

    public alltz flsyr {
      get { return this.request; }
      private set { this.request = value; }
    }

    public bool levyw {
      get { return this.connectionCanceled; }
      private set { this.connectionCanceled = value; }
    }


    public ConcurrentDictionary<object, object> zenmr {
      // Throws on every read, so callers must not use this member on the placeholder context.
      get { throw new InvalidOperationException(); }
    }

    public IEnumerable<kbczn> ibtnt {
      get { return Enumerable.Empty<kbczn>(); }
    }

    public bool dxoku { get { return false; } }

    public void tkztr() {
    }

    /// <summary>
    /// Ignores every argument, so the shared instances stay unchanged.
    /// </summary>
    public void gsuij(int id, string outputPort, alltz request, bool connectionCanceled, vujbm destination, int count, mtwck<qwixo> nodes) {
    }

    public int omart() {
      return 0;
    }

    public int ivobu() {
      return 0;
    }
    public bool ipbim {
      get {return true;}
    }
  }
}

namespace draralor
{
    /// <summary>
    /// Data flow node proxy that forwards every call to a lazily created node.
    /// </summary>
    internal class tpycj<TInput, TOutput> : aykff<TInput, TOutput>, vbnbz<TInput>, blssm {
        private const string NodeIsNullMessage = "LazyDataFlowNodeProxy  - real node is null.";
        /// <summary>
        /// Only checks the Lazy for null and does not read its Value. The node is first created
        /// when a member below is used.
        /// </summary>
        public tpycj(Lazy<aykff<TInput, TOutput>> lazyNode) {
            if ((lazyNode) == null) {
                throw new ArgumentNullException("lazyNode");
            }

            this.lazyNode = lazyNode;
        }

        public void hlgcm(vbnbz<TOutput> target) {
            this.GetNode().hlgcm(target);
        }

        public void ajzxd() {
            this.GetNode().ajzxd();
        }

        public void qkuhi() {
            this.GetNode().qkuhi();
        }

        public void hriyw(Exception exception) {
            this.GetNode().hriyw(exception);
        }

        public Task ttter(TInput input, eyypu context) {
            return this.GetNode().ttter(input, context);
        }

        public void ndgbq(TInput input, eyypu context) {
            this.GetNode().ndgbq(input, context);
        }

        public bool hmswv(TInput input, eyypu context) {
            return this.GetNode().hmswv(input, context);
        }

        public IEnumerable<blssm> xszic {
            get { return this.GetNode().xszic; }
        }

        public string wgtfx {
            get { return this.GetNode().wgtfx; }
            // Setting the value also forces the node to be created.
            set { this.GetNode().wgtfx = value; }
        }

        public Task fsady {
            get { return this.GetNode().fsady; }
        }

        private readonly Lazy<aykff<TInput, TOutput>> lazyNode;

        /// <summary>
        /// Runs on every forwarded call. The Lazy hands back the same node after it is first built,
        /// but a null node is rejected each time, not only once.
        /// </summary>
        private aykff<TInput, TOutput> GetNode() {
            var lNode = this.lazyNode.Value;

            if (lNode == null) {
                throw new InvalidOperationException(NodeIsNullMessage);
            }

            return lNode;
        }
    }
}
