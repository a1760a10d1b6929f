/*
 * Represents a request of kind ciaux.pgxnk built on akhtb. Handlers receive it through njeuh,
 * which calls handler.cvawl back with this instance. Its pswyz view reports fixed values: itself,
 * wjbac.kppcl, no reliu, false and dzieq.pklaw.
 */
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
    internal class egobj : akhtb, ygpyk, pswyz
    {
        Task ygpyk.njeuh(pshef handler)
        {
            return handler.cvawl(this);
        }

        akhtb pswyz.vzbva => this;

        wjbac pswyz.faqpi => wjbac.kppcl;

        reliu pswyz.xsqlm => null;

        bool pswyz.lvcch => false;

        dzieq<byte> pswyz.makac => dzieq<byte>.pklaw;

        public egobj(dzieq<byte> requestBuffer, int connectionId, long requestId, CancellationTokenSource dataFlowCts)
            : base(ciaux.pgxnk, requestBuffer, connectionId, requestId, dataFlowCts)
        {
        }

        /// <summary>
        /// This overload also takes a completion source and a token, and passes -1 as the last base
        /// argument.
        /// </summary>
        public egobj(dzieq<byte> requestBuffer, izqwi<int> taskCompletionSource, int connectionId, int requestId, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts)
            : base(ciaux.pgxnk, requestBuffer, taskCompletionSource, connectionId, requestId, cancellationToken, dataFlowCts, -1)
        {
        }
    }
}
