using Rebex.Net;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace draralor {
  internal static class TlsVersionExtensions {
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
        fwocq.dhuti,
        TlsVersion.TLS10
      },
      {
        fwocq.bprfk,
        TlsVersion.TLS11
      },
      {
        fwocq.fdjxx,
        TlsVersion.TLS12
      }
    };

    /// <summary>
    /// Keep the same keys as TlsVersions so both conversions accept the same codes.
    /// </summary>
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
        fwocq.dhuti,
        TlsProtocol.TLS10
      },
      {
        fwocq.bprfk,
        TlsProtocol.TLS11
      },
      {
        fwocq.fdjxx,
        TlsProtocol.TLS12
      }
    };

    public static TlsVersion ToTlsVersion(this fwocq version) {
      // Throws KeyNotFoundException for any code not in the table, including unmapped codes that
      // NormalizeVersion passes through.
      return TlsVersions[version];
    }

    public static TlsProtocol ToTlsProtocol(this fwocq version) {
      return TlsProtocols[version];
    }

    public static fwocq NormalizeVersion(this fwocq version) {
      if (!lokxk.dwvtt(version)) {
        ushort value = (ushort)version;
        // Unrecognised codes become TLS 1.0 only when bits 8 to 14 are all set. For example,
        // 0x7F05 & 0x7F00 = 0x7F00 gives TLS 1.0, while 0x0105 is returned unchanged.
        if ((value & 32512) != 32512) {
          return version;
        }
        return fwocq.dhuti;
      }
      return version;
    }
  }
}
