/*
 * Maps fwocq values to Rebex TlsVersion and TlsProtocol values through two five-entry lookup
 * tables exposed as extension methods, and adjusts a fwocq value when lokxk.dwvtt returns false
 * for it.
 */
using Rebex.Net;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace draralor {
  internal static class lmmig {
    private static readonly Dictionary<fwocq, TlsVersion> TlsVersions = new Dictionary<fwocq, TlsVersion>() {
      {
        fwocq.wophb,
        TlsVersion.None
      },
      {
        fwocq.brnxj,
        TlsVersion.SSL30
      },
      {
        fwocq.djduf,
        TlsVersion.TLS10
      },
      {
        fwocq.ermic,
        TlsVersion.TLS11
      },
      {
        fwocq.dhuti,
        TlsVersion.TLS12
      }
    };

    private static readonly Dictionary<fwocq, TlsProtocol> TlsProtocols = new Dictionary<fwocq, TlsProtocol>() {
      {
        fwocq.wophb,
        TlsProtocol.None
      },
      {
        fwocq.brnxj,
        TlsProtocol.SSL30
      },
      {
        fwocq.djduf,
        TlsProtocol.TLS10
      },
      {
        fwocq.ermic,
        TlsProtocol.TLS11
      },
      {
        fwocq.dhuti,
        TlsProtocol.TLS12
      }
    };

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for any fwocq value that is not one of
    /// the five table keys; hstib behaves the same way.
    /// </summary>
    public static TlsVersion itxad(this fwocq version) {
      return TlsVersions[version];
    }

    public static TlsProtocol hstib(this fwocq version) {
      return TlsProtocols[version];
    }

    /// <summary>
    /// Returns version unchanged when lokxk.dwvtt is true or when any bit of the 32512 mask is
    /// clear; only a value that has every mask bit set becomes djduf.
    /// </summary>
    public static fwocq gfzfc(this fwocq version) {
      if (!lokxk.dwvtt(version)) {
        ushort value = (ushort)version;
        if ((value & 32512) != 32512) {
          return version;
        }
        return fwocq.djduf;
      }
      return version;
    }
  }
}
