/*
 * Classifies an ASN.1 key blob by how many top-level elements it has and by their first three
 * tags. TryDetectFormat passes a new probe and the data to mmqvf.iixot. The probe's rxaer records
 * each child's index and tag, and TryDetectFormat then matches the count and tags against fixed
 * patterns. The out values get defaults before matching, so a false result can still carry Raw and
 * a label set partway.
 */
using draralor;
namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Records the tags of the top-level elements of an ASN.1 sequence in order to detect the format of a key blob.
    /// </summary>
    internal class KeyFormatProbe : yxqtu
    {
        /// <summary>
        /// One more than the last child index recorded; stays zero if rxaer is never called.
        /// </summary>
        private int _count;
        /// <summary>
        /// Only indices 0 to 3 are stored; later children are still counted.
        /// </summary>
        private qliey[] _tags = new qliey[4];

        /// <summary>
        /// Initializes a new instance of the KeyFormatProbe class.
        /// </summary>
        public KeyFormatProbe()
        {
        }

        /// <summary>
        /// Detects the format and the key algorithm of an ASN.1 encoded key blob.
        /// </summary>
        /// <returns><b>true</b> if the format is recognized, <b>false</b> otherwise.</returns>
        public static bool TryDetectFormat(byte[] data, int length, out PrivateKeyInfo.KeyFormat format, out Rebex.Security.Certificates.KeyAlgorithm algorithm, out string label)
        {
            KeyFormatProbe probe = new KeyFormatProbe();
            draralor.mmqvf.iixot(probe, data, 0, length);

            label = null;
            algorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
            format = PrivateKeyInfo.KeyFormat.PublicKeyInfo;

            // When the first tag is not ynxqy, exactly two elements are required, and the second
            // tag alone picks the format.
            if (probe._tags[0] != qliey.ynxqy)
            {
                if (probe._count != 2)
                    return false;

                if (probe._tags[1] == qliey.vyujs)
                {
                    format = PrivateKeyInfo.KeyFormat.EncryptedPkcs8;
                    return true;
                }

                if (probe._tags[1] != qliey.rraip)
                    return false;

                format = PrivateKeyInfo.KeyFormat.PublicKeyInfo;
                return true;
            }

            if (probe._count < 3)
                return false;

            // Three ynxqy tags in a row mean Raw. The count then picks the algorithm: 6 gives DSA,
            // 9 or more gives RSA, and 7 or 8 returns false.
            if (probe._tags[1] == qliey.ynxqy)
            {
                if (probe._tags[2] != qliey.ynxqy)
                    return false;

                label = "";
                format = PrivateKeyInfo.KeyFormat.Raw;

                if (probe._count == 6)
                {
                    algorithm = Rebex.Security.Certificates.KeyAlgorithm.DSA;
                    return true;
                }

                if (probe._count < 9)
                    return false;

                algorithm = Rebex.Security.Certificates.KeyAlgorithm.RSA;
                return true;
            }

            if (probe._tags[2] != qliey.vyujs)
                return false;

            format = PrivateKeyInfo.KeyFormat.Pkcs8;
            return true;
        }

        void yxqtu.qprjn(qliey tag, bool constructed, int level)
        {
            draralor.mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
            _count = index + 1;
            if (index < 4)
                _tags[index] = tag;
            // Returning null gives no reader for the child's content, so only its tag and position
            // are kept.
            return null;
        }

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        void yxqtu.bzrvn()
        {
        }

        public void tofpd(gxcsx writer)
        {
        }
    }
}
