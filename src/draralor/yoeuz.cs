/*
 * Central place for the shared key-utility instances. Each static field is created once when the
 * class is initialized and exposed through a property typed by interface, so callers see dywdu or
 * uufft rather than the concrete classes. The one iuhtp instance is reached through wkeul.
 */
namespace draralor
{
    internal static class yoeuz
    {
        public static dywdu wkeul => AsymmetricKeyUtilityBcrypt;
        public static dywdu twfdd => AsymmetricKeyUtilityDotNet;
        public static dywdu uuxkz => AsymmetricKeyUtilityManaged;
        public static uufft zsszu => AsymmetricKeyBlobUtility;
        public static dywdu gbhql => AsymmetricKeyUtilityCng;
        
        private static readonly iuhtp AsymmetricKeyUtilityBcrypt = new iuhtp();
        private static readonly algnn AsymmetricKeyUtilityDotNet = new algnn();
        private static readonly dywdu AsymmetricKeyUtilityManaged = new xxxxq();
        private static readonly uufft AsymmetricKeyBlobUtility = new gcdxp();
        private static readonly yslcq AsymmetricKeyUtilityCng = new yslcq();
    }
}
