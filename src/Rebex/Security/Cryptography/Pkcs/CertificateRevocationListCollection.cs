/*
 * Keeps certificate revocation lists in a collection built on CryptographicCollection. Through
 * draralor.yxqtu, each child request creates and stores a new empty list, and bzrvn later calls
 * jwmzw on every stored list in index order.
 */
namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Represents a collection of certificate revocation lists.
    /// </summary>
    public class CertificateRevocationListCollection : CryptographicCollection<CertificateRevocationList>, draralor.yxqtu
    {
        internal CertificateRevocationListCollection()
            : base(draralor.qliey.qqncg)
        { }

        /// <summary>
        /// The three arguments are ignored: each call appends one new empty list to plotf and
        /// returns it, so the collection grows by one per call.
        /// </summary>
        draralor.yxqtu draralor.yxqtu.rxaer(draralor.qliey p0, bool p1, int p2)
        {
            CertificateRevocationList l = new CertificateRevocationList();
            this.plotf.Add(l);

            return l;
        }

        /// <summary>
        /// Builds a new collection and adds every list of this one to it, in enumeration order.
        /// </summary>
        internal CertificateRevocationListCollection htwfw()
        {
            CertificateRevocationListCollection result = new CertificateRevocationListCollection();

            foreach (CertificateRevocationList crl in this)
                result.Add(crl);

            return result;
        }

        void draralor.yxqtu.bzrvn()
        {
            for (int i = 0; i < this.Count ; i++)
            {
                CertificateRevocationList crl = this[i];
                crl.jwmzw();
            }
        }
    }
}
