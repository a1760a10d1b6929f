using System.Linq;

namespace draralor
{
    internal static class wjgyu
    {
        public static int xjrnc(this System.Collections.Generic.IEnumerable<lskat> certificateEntries)
        {
            if (certificateEntries == null)
                throw new System.ArgumentNullException("certificateEntries");
            // Each entry adds 3 + fwwqq().pgxxk + 2 + pzont(); for example, two entries with pgxxk
            // 100 and pzont() 0 give 105 + 105 = 210. An empty sequence gives 0.
            return certificateEntries.Aggregate(0, (current, certificateEntry) => current + 3 + certificateEntry.fwwqq().pgxxk + 2 + certificateEntry.pzont());
        }

        public static bool HasOptions(this Rebex.Net.TlsParameters parameters, Rebex.Net.TlsOptions optionsToMatch)
        {
            if (parameters == null)
                throw new System.ArgumentNullException("parameters");
            // True only when every bit in optionsToMatch is set; an empty optionsToMatch always
            // matches.
            return (parameters.Options & optionsToMatch) == optionsToMatch;
        }
    }
}
