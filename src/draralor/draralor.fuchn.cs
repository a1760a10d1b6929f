/*
 * Validates one incoming handshake message, here called encryptedExtensions, against the last
 * stored usjzs and laqfu messages, and produces the next state. mvltc chains the work in a fixed
 * order: attach both stored messages, compare extension lists, check the dwfed extension against
 * the laqfu's pygnl flag and selected identity, then check the server's kdmfx protocol choice.
 * Only after those steps does it build the next state from sdavh.bveum and wrap it in an mptrx.
 * The protocol step is the only one that writes to the shared wopvz object; the static delegate
 * fields are shared by every instance.
 */
using System;
using System.Linq;

namespace draralor;

internal class fuchn : qgtic
{
    private const string NonZeroPskIdentityWithEarlyData = "ServerHello PresharedKeyExtension.SelectedIdentity is not 0, but server sends early_data extension.";

    private const string EarlyDataWithoutPsk = "Server sends EarlyDataIndication extension, but ServerHello does not contain PresharedKeyExtension.";

    private const string UnadvertisedApplicationProtocol = "Server selected application protocol not advertised by the client in the ALPN extension.";

    /// <summary>
    /// Receives the chosen protocol string in its xcggw member, but only once that protocol is
    /// found in the client's own kdmfx list.
    /// </summary>
    private readonly wopvz _tlsConnectionInfo;

    /// <summary>
    /// The static delegates here are created on first use and then reused by every instance; each
    /// wraps a static method, so sharing them carries no per-instance state.
    /// </summary>
    private static Func<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce, eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>> _appendExtensionsCheck;

    private static Func<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce, nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>> _appendEarlyDataCheck;

    private static Func<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce, uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>> _appendProtocolSelection;

    private static Func<ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla>, mptrx> _toStateResult;

    public fuchn(cnmoq handshakeConnectionStateFactory, qgtic previousState, lyixp handshakeSerializer, wopvz tlsConnectionInfo)
        : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, bgtxa.yugis)
    {
        // A null tlsConnectionInfo is rejected here rather than failing later, when
        // SelectApplicationProtocol writes to it.
        if (tlsConnectionInfo == null)
        {
            throw new ArgumentNullException("tlsConnectionInfo");
        }
        _tlsConnectionInfo = tlsConnectionInfo;
    }

    protected override mmylx<mptrx> mvltc(pkkpy encryptedExtensions)
    {
        // Enumerable.Last takes the most recently stored usjzs and laqfu; if either list is empty,
        // Last throws InvalidOperationException instead of returning a failed result.
        mmylx<pzumz<ylrdr<sbnsj, usjzs>, laqfu>> hellos = rlphg.dcwxw<ylrdr<sbnsj, usjzs>, pzumz<ylrdr<sbnsj, usjzs>, laqfu>>(rlphg.dcwxw<sbnsj, ylrdr<sbnsj, usjzs>>(yoxkl(encryptedExtensions), new Func<sbnsj, ylrdr<sbnsj, usjzs>>(AttachClientHello)), new Func<ylrdr<sbnsj, usjzs>, pzumz<ylrdr<sbnsj, usjzs>, laqfu>>(AttachServerHello));
        // Compares the pypko extension list of the stored usjzs with that of the incoming message;
        // iaqyg decides what counts as a mismatch.
        Func<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, mmylx<zhqce>> checkExtensions = delegate(pzumz<ylrdr<sbnsj, usjzs>, laqfu> context)
        {
            return iaqyg(context.rwgbi.kbdgt.pypko, encryptedExtensions.pypko);
        };
        if (_appendExtensionsCheck == null)
        {
            _appendExtensionsCheck = new Func<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce, eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>>(CombineExtensionsCheck);
        }
        // Each gfcao stage takes the context built so far and a check returning mmylx<zhqce>, and
        // its combiner pairs that context with the check's value, so later stages can still reach
        // the original messages through the nested members.
        mmylx<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>> extensionsChecked = rlphg.gfcao<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce, eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>>(hellos, checkExtensions, _appendExtensionsCheck);
        // The early-data check reads the laqfu through mfeii.rztht, one level deeper than the
        // previous stage because of the added pairing.
        Func<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, mmylx<zhqce>> checkEarlyData = delegate(eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce> context)
        {
            return CheckPskEarlyData(encryptedExtensions, context.mfeii.rztht);
        };
        if (_appendEarlyDataCheck == null)
        {
            _appendEarlyDataCheck = new Func<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce, nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>>(CombineEarlyDataCheck);
        }
        mmylx<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>> earlyDataChecked = rlphg.gfcao<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce, nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>>(extensionsChecked, checkEarlyData, _appendEarlyDataCheck);
        // ubmtj.mfeii.rwgbi.kbdgt walks back through three pairings to reach the stored usjzs.
        Func<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, mmylx<zhqce>> selectProtocol = delegate(nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce> context)
        {
            return SelectApplicationProtocol(encryptedExtensions, context.ubmtj.mfeii.rwgbi.kbdgt);
        };
        if (_appendProtocolSelection == null)
        {
            _appendProtocolSelection = new Func<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce, uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>>(CombineProtocolSelection);
        }
        mmylx<ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla>> withNextState = rlphg.dcwxw<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla>>(rlphg.gfcao<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce, uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>>(earlyDataChecked, selectProtocol, _appendProtocolSelection), new Func<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla>>(AttachNextState));
        // The ?? assignment is the same lazy caching as the three if blocks above, written inline.
        return rlphg.dcwxw<ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla>, mptrx>(withNextState, _toStateResult ?? (_toStateResult = new Func<ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla>, mptrx>(CreateStateResult)));
    }

    private mmylx<zhqce> SelectApplicationProtocol(pkkpy encryptedExtensions, usjzs clientHello)
    {
        // If there is no kdmfx extension, nothing is recorded and the step succeeds with
        // zhqce.lpeqd.
        if (!encryptedExtensions.lhcvv(hvxvq.kdmfx))
        {
            return (mmylx<zhqce>)zhqce.lpeqd;
        }
        // Enumerable.Single throws unless exactly one kdmfx extension is present; the same holds
        // for the usjzs lookup below, so a usjzs without that extension throws rather than
        // returning a failure.
        pdkac serverAlpn = Enumerable.Single(encryptedExtensions.rixbd(hvxvq.kdmfx)).jyfjm<pdkac>();
        string protocol = serverAlpn.qkfra;
        if (!Enumerable.Single(clientHello.rixbd(hvxvq.kdmfx)).jyfjm<pdkac>().mnbqv.ymgpc(protocol))
        {
            return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForEncryptedExtensionsState/getSelectedApplicationProtocol - Server selected application protocol not advertised by the client in the ALPN extension.");
        }
        // This assignment is a side effect inside the chain: it happens before the next state is
        // created, and only when the membership test above passed.
        _tlsConnectionInfo.xcggw = protocol;
        return (mmylx<zhqce>)zhqce.lpeqd;
    }

    /// <summary>
    /// There are three outcomes. With no dwfed extension, the step succeeds. With the extension but
    /// pygnl false, it fails. With the extension and pygnl true, the single cnyjs extension's oyuxg
    /// must equal 0, so a value of 1 fails and 0 succeeds.
    /// </summary>
    private static mmylx<zhqce> CheckPskEarlyData(pkkpy encryptedExtensions, laqfu serverHello)
    {
        if (!encryptedExtensions.lhcvv(hvxvq.dwfed))
        {
            return (mmylx<zhqce>)zhqce.lpeqd;
        }
        if (!serverHello.pygnl)
        {
            return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForEncryptedExtensionsState/checkPskEarlyData - Server sends EarlyDataIndication extension, but ServerHello does not contain PresharedKeyExtension.");
        }
        if (Enumerable.Single(serverHello.rixbd(hvxvq.cnyjs)).jyfjm<ciipq>()
            .oyuxg != 0)
        {
            return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForEncryptedExtensionsState/checkPskEarlyData - ServerHello PresharedKeyExtension.SelectedIdentity is not 0, but server sends early_data extension.");
        }
        return (mmylx<zhqce>)zhqce.lpeqd;
    }

    private nntla CreateNextState(laqfu serverHello)
    {
        // pygnl true selects bgtxa.ztffs and false selects bgtxa.nnxei; this is the same flag that
        // CheckPskEarlyData requires whenever dwfed is present.
        return sdavh.bveum(this, (!UsesPreSharedKey(serverHello)) ? bgtxa.nnxei : bgtxa.ztffs, yuyxq);
    }

    private static bool UsesPreSharedKey(laqfu serverHello)
    {
        return serverHello.pygnl;
    }

    private ylrdr<sbnsj, usjzs> AttachClientHello(sbnsj message)
    {
        return new ylrdr<sbnsj, usjzs>(message, Enumerable.Last(ubblp<usjzs>()));
    }

    private pzumz<ylrdr<sbnsj, usjzs>, laqfu> AttachServerHello(ylrdr<sbnsj, usjzs> context)
    {
        return new pzumz<ylrdr<sbnsj, usjzs>, laqfu>(context, Enumerable.Last(ubblp<laqfu>()));
    }

    private static eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce> CombineExtensionsCheck(pzumz<ylrdr<sbnsj, usjzs>, laqfu> context, zhqce result)
    {
        return new eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>(context, result);
    }

    private static nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce> CombineEarlyDataCheck(eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce> context, zhqce result)
    {
        return new nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>(context, result);
    }

    private static uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce> CombineProtocolSelection(nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce> context, zhqce result)
    {
        return new uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>(context, result);
    }

    private ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla> AttachNextState(uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce> context)
    {
        // iydoc.ubmtj.mfeii.rztht unwraps the three check pairings to reach the stored laqfu,
        // which decides the next state.
        return new ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla>(context, CreateNextState(context.iydoc.ubmtj.mfeii.rztht));
    }

    private static mptrx CreateStateResult(ecifb<uomgw<nxwmo<eozjd<pzumz<ylrdr<sbnsj, usjzs>, laqfu>, zhqce>, zhqce>, zhqce>, nntla> context)
    {
        // Only imlwy is passed on to the mptrx; the collected check values are dropped at this
        // point.
        return new mptrx(context.imlwy);
    }
}
