/*
 * Two request types built on akhtb are defined here, along with a task wrapper and a payload
 * holder. reliu collects hutcq parts and reports on them, and rmlmk carries an eurab payload plus
 * an output buffer. Each request takes the first tterw from its schedule to choose a key set and a
 * cipher, or uses defaults when the schedule has no value. Pooled instances are made through the
 * protected constructors and must be filled by eaddy or ofrbe before use. The ablkc override of
 * each request does its cleanup and then, in a finally block, hands the instance back to its owner
 * pool. ymber turns a Func<Task> into a work item whose result is delivered through an izqwi<int>.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
    /// <summary>
    /// Request that gathers hutcq parts in arrival order; most of its state queries look at the
    /// whole list or only at the last part.
    /// </summary>
    class reliu : akhtb, pswyz, ygpyk
    {
        /// <summary>
        /// Created anew by eaddy and emptied by zpcpw, so it stays null on an instance from hxqsw
        /// until eaddy has run.
        /// </summary>
        private List<hutcq> parts;

        /// <summary>
        /// Used by amzzk only while no part has been added yet.
        /// </summary>
        private bool hadPreviousFragment;

        /// <summary>
        /// Stays null unless eaddy was given a pool, and in that case ablkc never hands the
        /// instance back.
        /// </summary>
        private mtwck<reliu> ownerPool;

        /// <summary>
        /// The base is set up here, so eaddy is called without a pool and does not run akwgv a
        /// second time.
        /// </summary>
        public reliu(dzieq<byte> requestBuffer, int connectionId, long requestId, deqwe<tterw> dataKeySchedule, izqwi<int> tcs, System.Threading.CancellationToken cancellationToken, System.Threading.CancellationTokenSource dataFlowCts, int timeOutInMs, bool previousRequestHasFragment) : base(ciaux.uhhjb, requestBuffer, tcs, connectionId, requestId, cancellationToken, dataFlowCts, timeOutInMs)
        {
            this.eaddy(requestBuffer, connectionId, requestId, dataKeySchedule, tcs, cancellationToken, dataFlowCts, timeOutInMs, previousRequestHasFragment);
        }

        /// <summary>
        /// Leaves every field unset; hxqsw uses it to make instances that eaddy must then
        /// initialise with a pool.
        /// </summary>
        protected reliu() : base() { }

        private deqwe<glagu> keySet;

        public deqwe<glagu> vrbnb
        {
            get
            {
                return this.keySet;
            }
            private set
            {
                this.keySet = value;
            }
        }

        private idnrr cipher;

        public idnrr urken
        {
            get
            {
                return this.cipher;
            }
            private set
            {
                this.cipher = value;
            }
        }

        /// <summary>
        /// A null or non-positive value means there is no override; see ggblo.
        /// </summary>
        private int? contentLengthOverride;

        public int? kgsqf
        {
            get
            {
                return this.contentLengthOverride;
            }
            set
            {
                this.contentLengthOverride = value;
            }
        }

        public IEnumerable<hutcq> mumey
        {
            get
            {
                {
                    return this.parts;
                }
            }
        }

        public int rafqx
        {
            get
            {
                return this.parts.Count;
            }
        }

        /// <summary>
        /// Checks emptiness first because All over an empty list would return true; with no parts
        /// this gives false.
        /// </summary>
        public bool hnlnp
        {
            get
            {
                if (this.parts.Count != 0)
                {
                    return this.parts.All(HasFinalState);
                }
                return false;
            }
        }

        /// <summary>
        /// True when at least one part has a positive pgxxk in either oelkm or ikklv.
        /// </summary>
        public bool ibuqr
        {
            get
            {
                return this.parts.Any(HasData);
            }
        }

        private bool matchesKeyKind;

        public bool sffdu
        {
            get
            {
                return this.matchesKeyKind;
            }
            private set
            {
                this.matchesKeyKind = value;
            }
        }

        public void lzfyl(hutcq item)
        {
            this.parts.Add(item);
        }

        /// <summary>
        /// Returns the override only when it is positive: with the override unset or 0 and
        /// contentLength 900 the result is 900, and with the override 512 the result is 512.
        /// </summary>
        public int ggblo(int contentLength)
        {
            if (!this.kgsqf.HasValue || this.kgsqf <= 0)
            {
                return contentLength;
            }
            return this.kgsqf.Value;
        }

        /// <summary>
        /// Sets up or resets every per-request field, so a pooled instance ends up like a freshly
        /// built one; the pool argument is the only thing that marks the instance as pooled.
        /// </summary>
        public void eaddy(dzieq<byte> requestBuffer, int connectionId, long requestId, deqwe<tterw> dataKeySchedule, izqwi<int> tcs, System.Threading.CancellationToken cancellationToken, System.Threading.CancellationTokenSource dataFlowCts, int timeOutInMs, bool previousRequestHasFragment, mtwck<reliu> pool = null)
        {
            mtwck<reliu> returnPool = pool;
            // The base state is reset only on the pooled path, because the public constructor has
            // already passed these values to base.
            if (returnPool is not (null))
            {
                this.akwgv(ciaux.uhhjb, requestBuffer, tcs, connectionId, requestId, cancellationToken, dataFlowCts, timeOutInMs);
            }

            deqwe<tterw> schedule = dataKeySchedule;
            if (dataKeySchedule is null)
            {
                schedule = deqwe<tterw>.pmvke;
            }

            dataKeySchedule = schedule;
            // Only the first entry of the schedule is read; with no value, the key set, cipher and
            // flag fall back to the defaults below.
            if (dataKeySchedule.xtkrj)
            {
                tterw key = dataKeySchedule.rfcmq();
                this.vrbnb = key.bqzwd;
                this.urken = key.bgziy;
                // True only when zxpbo is rtjkj and awxtc is either tlwql or ujedh; any other
                // combination gives false.
                this.sffdu = key.zxpbo == exokn.rtjkj && (key.awxtc == iooty.tlwql || key.awxtc == iooty.ujedh);
            }
            else
            {
                this.vrbnb = deqwe<glagu>.pmvke;
                this.urken = euqhz.mdqtt;
                this.sffdu = false;
            }

            // A fresh list is made on every init, and the content-length override is dropped, so
            // nothing from an earlier use carries over.
            this.parts = new List<hutcq>();
            this.kgsqf = null;
            this.hadPreviousFragment = previousRequestHasFragment;
            this.ownerPool = pool;
        }

        protected override void zpcpw()
        {
            this.parts.Clear();
        }

        /// <summary>
        /// Does nothing unless mruul.gheyp is set and there is exactly one part that is not in the
        /// jqyzh state and whose dtqqu is not kppcl; only then is that part's ikklv passed to
        /// itnrq.kbqgk.
        /// </summary>
        protected override void ablkc()
        {
            try
            {
                if (!mruul.gheyp)
                {
                    return;
                }

                int count = this.rafqx;
                if (this.hnlnp || count == 0)
                {
                    return;
                }

                hutcq first = this.mumey.First();
                if (count != 1 || first.dtqqu == wjbac.kppcl)
                {
                    return;
                }

                itnrq.kbqgk(first.ikklv);
            }

            finally
            {
                // The loop body runs at most once, so it works like an if; when mruul.fhvvn is
                // false and a pool is known, the instance goes back to the pool even after the
                // early returns above.
                while (!mruul.fhvvn)
                {
                    if (this.ownerPool is (null))
                    {
                        break;
                    }

                    this.ownerPool?.gnfdd(this);
                    break;
                }
            }
        }

        System.Threading.Tasks.Task ygpyk.njeuh(pshef visitor)
        {
            return visitor.cvawl(this);
        }

        akhtb pswyz.vzbva
        {
            get
            {
                return this;
            }
        }

        wjbac pswyz.faqpi
        {
            get
            {
                // Takes the dtqqu of the last part, or bbqxt when there are no parts.
                return this.parts.LastOrDefault()?.dtqqu ?? wjbac.bbqxt;
            }
        }

        reliu pswyz.xsqlm
        {
            get
            {
                return this;
            }
        }

        bool pswyz.lvcch
        {
            get
            {
                return this.hnlnp;
            }
        }

        /// <summary>
        /// Needs at least one part, since Last throws on an empty list; it yields fyazq only when
        /// the last part is ucqsb and not yet in the jqyzh state, and pklaw otherwise.
        /// </summary>
        public dzieq<byte> makac
        {
            get
            {
                hutcq last = this.parts.Last();
                if (last.dtqqu != wjbac.ucqsb || last.jtlyg == drsad.jqyzh)
                {
                    return dzieq<byte>.pklaw;
                }

                return last.fyazq;
            }
        }

        /// <summary>
        /// The loop returns on its first pass, so only the last part counts, giving the inverse of
        /// its oelkm.hgfpu; with no parts the flag passed to eaddy is returned.
        /// </summary>
        public bool amzzk
        {
            get
            {
                while (this.parts.Count >= 1)
                {
                    hutcq last = this.parts[this.parts.Count - 1];
                    return !last.oelkm.hgfpu;
                }

                return this.hadPreviousFragment;
            }
        }

        /// <summary>
        /// Returns an instance with nothing set, for pool use; eaddy must be called on it before
        /// any part is read.
        /// </summary>
        public static reliu hxqsw()
        {
            return new reliu();
        }

        private static bool HasFinalState(hutcq part)
        {
            return part.jtlyg == drsad.jqyzh;
        }

        private static bool HasData(hutcq part)
        {
            return part.oelkm.pgxxk > 0 || part.ikklv.pgxxk > 0;
        }
    }

    /// <summary>
    /// Work item that runs a Func&lt;Task&gt; once and reports the outcome through an
    /// izqwi&lt;int&gt; rather than by throwing.
    /// </summary>
    class ymber : ounlc, ygpyk
    {
        /// <summary>
        /// Passed to bqavg when the work finishes without an exception.
        /// </summary>
        private const int CompletedResult = -1;

        private Func<System.Threading.Tasks.Task> work;

        private izqwi<int> completion;

        /// <summary>
        /// Only func is checked for null; tcs is stored as given.
        /// </summary>
        public ymber(Func<System.Threading.Tasks.Task> func, izqwi<int> tcs)
        {
            if (func is (null))
            {
                throw new ArgumentNullException("func");
            }

            this.Work = func;
            this.irzai = tcs;
        }

        public ymber(Func<System.Threading.Tasks.Task> func) : this(func, new izqwi<int>()) { }

        private Func<System.Threading.Tasks.Task> Work
        {
            get
            {
                return this.work;
            }
            set
            {
                this.work = value;
            }
        }

        public moqzy eabra
        {
            get
            {
                return moqzy.jikrh;
            }
        }

        public izqwi<int> irzai
        {
            get
            {
                return this.completion;
            }
            private set
            {
                this.completion = value;
            }
        }

        /// <summary>
        /// Calling Work happens inside the try, so a synchronous throw is caught as well; the
        /// completion receives either -1 or the exception, and eudbq itself finishes normally.
        /// </summary>
        public async System.Threading.Tasks.Task eudbq()
        {
            try
            {
                await izmys.yhlpq(this.Work(), false);
                this.irzai.bqavg(CompletedResult);
            }

            catch (Exception err)
            {
                this.irzai.hfrtz(err);
            }
        }

        /// <summary>
        /// Intentionally has no body; this work item has nothing to release.
        /// </summary>
        public void lgxti()
        {
        }

        public eyypu bkuip()
        {
            return lpcsp.azzqe;
        }

        public virtual System.Threading.Tasks.Task njeuh(pshef visitor)
        {
            return visitor.wvjtm(this);
        }

        /// <summary>
        /// Allows a lambda to be passed where a ymber is expected; the one-argument constructor
        /// creates a new completion source for each conversion.
        /// </summary>
        public static implicit operator ymber(Func<System.Threading.Tasks.Task> func)
        {
            if (func is (null))
            {
                throw new ArgumentNullException("func");
            }

            return new ymber(func);
        }
    }

    /// <summary>
    /// Immutable description of outgoing data: raw bytes, a wjbac content type, optional content
    /// and a first-flight flag.
    /// </summary>
    class eurab
    {
        private bool isFirstFlight;

        /// <summary>
        /// Gets a value indicating whether this instance is first flight.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if this instance is first flight; otherwise, <see langword="false" />.
        /// </value>
        public bool ffdyv
        {
            get
            {
                return this.isFirstFlight;
            }
            private set
            {
                this.isFirstFlight = value;
            }
        }

        private dzieq<byte> rawData;

        /// <summary>
        /// Gets the raw data.
        /// </summary>
        /// <value>The raw data.</value>
        public dzieq<byte> qctwr
        {
            get
            {
                return this.rawData;
            }
            private set
            {
                this.rawData = value;
            }
        }

        private wjbac contentType;

        /// <summary>
        /// Gets the type of the content.
        /// </summary>
        /// <value>The type of the content.</value>
        public wjbac kshfs
        {
            get
            {
                return this.contentType;
            }
            private set
            {
                this.contentType = value;
            }
        }

        private deqwe<object> content;

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public deqwe<object> elvak
        {
            get
            {
                return this.content;
            }
            private set
            {
                this.content = value;
            }
        }

        /// <summary>
        /// Converts the segment to dzieq&lt;byte&gt; and uses deqwe&lt;object&gt;.pmvke as content,
        /// with isFirstFlight false.
        /// </summary>
        public eurab(ArraySegment<byte> data, wjbac applicationData) : this((dzieq<byte>)data, applicationData, deqwe<object>.pmvke, false) { }

        public eurab(dzieq<byte> rawData, wjbac contentType, deqwe<object> content) : this(rawData, contentType, content, false) { }

        public eurab(dzieq<byte> rawData, wjbac contentType, deqwe<object> content, bool isFirstFlight)
        {
            this.qctwr = rawData;
            this.kshfs = contentType;
            deqwe<object> actualContent = content;
            // A null content is replaced by jjgzg.pbivd<object>(), so elvak is never null after
            // construction.
            if (content is (null))
            {
                actualContent = jjgzg.pbivd<object>();
            }

            this.elvak = actualContent;
            this.ffdyv = isFirstFlight;
        }
    }

    /// <summary>
    /// Request that carries an eurab payload and an output buffer, and releases its key when
    /// cleaned up.
    /// </summary>
    class rmlmk : akhtb, pmxws, ygpyk
    {
        private deqwe<tterw> keySchedule;

        private mtwck<rmlmk> ownerPool;

        /// <summary>
        /// Volatile so that a veqfm call on one thread is seen by a later kmevn on another.
        /// </summary>
        private volatile bool marked;

        public rmlmk(eurab sendDataInfo, int connectionId, long requestId, deqwe<tterw> keySchedule, izqwi<int> tcs, System.Threading.CancellationToken cancellationToken, System.Threading.CancellationTokenSource dataFlowCts, int timeoutInMs) : base(ciaux.grlvk, sendDataInfo.qctwr, tcs, connectionId, requestId, cancellationToken, dataFlowCts, timeoutInMs)
        {
            this.ofrbe(sendDataInfo, connectionId, requestId, keySchedule, tcs, cancellationToken, dataFlowCts, timeoutInMs);
        }

        protected rmlmk() : base() { }

        public wjbac wozjw
        {
            get
            {
                return this.vnidv.kshfs;
            }
        }

        public deqwe<object> eqmnq
        {
            get
            {
                return this.vnidv.elvak;
            }
        }

        private deqwe<fzxeg> keySet;

        public deqwe<fzxeg> rdjnx
        {
            get
            {
                return this.keySet;
            }
            private set
            {
                this.keySet = value;
            }
        }

        private czyhz cipher;

        public czyhz wrrpj
        {
            get
            {
                return this.cipher;
            }
            private set
            {
                this.cipher = value;
            }
        }

        private dzieq<byte> outputBuffer;

        public dzieq<byte> zywry
        {
            get
            {
                return this.outputBuffer;
            }
            private set
            {
                this.outputBuffer = value;
            }
        }

        private eurab sendDataInfo;

        public eurab vnidv
        {
            get
            {
                return this.sendDataInfo;
            }
            private set
            {
                this.sendDataInfo = value;
            }
        }

        /// <summary>
        /// Returns early if the schedule reports gdtyz or its key reports vhamz; otherwise it
        /// disposes the key, or, when veqfm has been called, the value returned by gjlgb.
        /// </summary>
        public virtual void kmevn()
        {
            deqwe<tterw> schedule = this.keySchedule;
            if (schedule.gdtyz)
            {
                return;
            }

            tterw key = schedule.rfcmq();
            if (key.vhamz)
            {
                return;
            }

            if (this.marked)
            {
                key = key.gjlgb();
            }

            key.Dispose();
        }

        /// <summary>
        /// Returns the same instance so that setting the buffer can be chained.
        /// </summary>
        public virtual rmlmk aiepd(dzieq<byte> outputBuffer)
        {
            this.zywry = outputBuffer;
            return this;
        }

        public virtual void veqfm()
        {
            this.marked = true;
        }

        /// <summary>
        /// Resets every per-request field, in the same way eaddy does for reliu; marked is cleared
        /// so that a pooled instance starts unmarked.
        /// </summary>
        public void ofrbe(eurab sendDataInfo, int connectionId, long requestId, deqwe<tterw> keySchedule, izqwi<int> tcs, System.Threading.CancellationToken cancellationToken, System.Threading.CancellationTokenSource dataFlowCts, int timeoutInMs, mtwck<rmlmk> pool = null)
        {
            mtwck<rmlmk> returnPool = pool;
            if (returnPool is not (null))
            {
                this.akwgv(ciaux.grlvk, sendDataInfo.qctwr, tcs, connectionId, requestId, cancellationToken, dataFlowCts, timeoutInMs);
            }

            if (sendDataInfo is (null))
            {
                throw new ArgumentNullException("sendDataInfo");
            }

            this.vnidv = sendDataInfo;
            // A null schedule becomes pmvke, so kmevn can always read this field.
            this.keySchedule = keySchedule ?? deqwe<tterw>.pmvke;
            if (this.keySchedule.xtkrj)
            {
                tterw key = this.keySchedule.rfcmq();
                this.rdjnx = key.mkbkc;
                this.wrrpj = key.bgziy;
            }
            else
            {
                this.rdjnx = deqwe<fzxeg>.pmvke;
                this.wrrpj = euqhz.mdqtt;
            }

            this.marked = false;
            this.ownerPool = pool;
        }

        /// <summary>
        /// kmevn runs before the gheyp check, so the key is handled even when the rest of the
        /// cleanup is skipped; the finally block returns the instance to its pool.
        /// </summary>
        protected override void ablkc()
        {
            try
            {
                this.kmevn();
                if (!mruul.gheyp)
                {
                    return;
                }

                // Only kppcl payloads have their content disposed, and only when that content is a
                // wuquk.
                if (this.wozjw == wjbac.kppcl)
                {
                    if (this.vnidv.elvak.xtkrj)
                    {
                        if (this.vnidv.elvak.rfcmq() is wuquk disposable)
                        {
                            disposable.Dispose();
                        }
                    }
                }

                // The output buffer is given to itnrq.kbqgk before aclor runs.
                itnrq.kbqgk(this.zywry);
                this.aclor();
            }

            finally
            {
                while (!mruul.fhvvn)
                {
                    if (this.ownerPool is (null))
                    {
                        break;
                    }

                    this.ownerPool?.gnfdd(this);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears only the output buffer; the payload and key fields stay until ofrbe runs again.
        /// </summary>
        protected override void zpcpw()
        {
            this.zywry = dzieq<byte>.pklaw;
        }

        System.Threading.Tasks.Task ygpyk.njeuh(pshef visitor)
        {
            return visitor.mhvzo(this);
        }

        rmlmk pmxws.upasq
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Reports the pgxxk of the base member grhrx.
        /// </summary>
        int pmxws.cwswt
        {
            get
            {
                return this.grhrx.pgxxk;
            }
        }

        /// <summary>
        /// Returns an instance with nothing set, for pool use; ofrbe must be called on it with a
        /// pool before use.
        /// </summary>
        public static rmlmk ezozx()
        {
            return new rmlmk();
        }
    }
}
