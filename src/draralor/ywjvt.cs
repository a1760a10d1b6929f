namespace draralor
{
    internal partial class ywjvt
    {
        public static void uycel(System.Type type)
        {
            // type must not be null, because FullName is read while the message is built, before
            // the throw.
            throw new System.ObjectDisposedException(null, licmh.cubxy("TLS 1.3: Cannot access a disposed instance ({0}).", new object[] { type.FullName }));
        }

        public static void yavjm<TObject>()
        {
            throw new System.InvalidOperationException(licmh.cubxy("TLS 1.3: Object is not valid ({0}).", new object[] { typeof(TObject).FullName }));
        }
    }
}
