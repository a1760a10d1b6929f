/*
 * Wraps a Diffie-Hellman key held by the hchpu base and moves it in and out as blobs that yslcq
 * builds and parses. fwldr, xtuja, rlxix and udnjm call rsaxt before working with the key. ptsoy
 * and udnjm both fall back to qergw when no usable key data is present. pgqsz turns a peer's
 * public value into a public blob that carries this key's own parameters.
 */
namespace draralor
{
    using System;
    using System.Security;
    using System.Security.Cryptography;

    using Rebex;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    using static jnrsv;

    [SecuritySafeCritical]
    internal class ddofw : hchpu, vgswx, jppff, xufal
    {
        public ddofw(kwwqv algorithmDescriptor) : base(algorithmDescriptor)
        {
        }

        public override bool zewda(cyshb parameters)
        {
            // Returns false for any parameters without inspecting them.
            return false;
        }

        public byte[] qeohw()
        {
            // Exports the current blob through odbum and converts it with yslcq.ubinn, without
            // calling rsaxt first.
            var keyBlob = odbum();
            return yslcq.ubinn(keyBlob);
        }

        public virtual KeyMaterialDeriver fwldr(byte[] otherPublicKey)
        {
            rsaxt();

            return bofee(otherPublicKey);
        }

        public byte[] xtuja(byte[] otherPublicKey)
        {
            rsaxt();

            // Passes the result of hrlda through kifgr.gvxvn before returning it, whereas
            // igctc.xtuja returns the result of hrlda unchanged.
            return kifgr.gvxvn(hrlda(otherPublicKey));
        }

        /// <summary>
        /// If X is present, the private blob is imported and the method returns. Otherwise, if Y is present,
        /// the public blob is imported and the method returns. Without X or Y, qergw is called instead.
        /// </summary>
        public void ptsoy(DiffieHellmanParameters parameters)
        {
            // Null and zero-length arrays both count as absent, so an empty X falls through to the
            // Y check and then to qergw.
            if (parameters.X != null && parameters.X.Length != 0)
            {
                var privateBlob = yslcq.mhxwe(parameters, true, true);

                rrjht(privateBlob);

                return;
            }

            if (parameters.Y != null && parameters.Y.Length != 0)
            {
                var publicBlob = yslcq.mhxwe(parameters, false, true);

                gfhan(publicBlob);

                return;
            }

            qergw(parameters);
        }

        public override void rlxix(PublicKeyInfo publicKey)
        {
            rsaxt();

            // rsaxt runs before the throw, so any exception it raises is seen instead of
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public DiffieHellmanParameters udnjm(bool includePrivate)
        {
            rsaxt();

            // When jixig returns false, qergw is called with null before any blob is read, the
            // same call ptsoy makes when neither X nor Y is supplied.
            if (!jixig())
            {
                qergw(null);
            }

            // Private parameters are returned only when the caller asks for them and mlerz is set;
            // otherwise the public blob from odbum is parsed, so a request for private data still
            // yields public parameters.
            if (includePrivate && mlerz)
            {
                return yslcq.ibfze(opmlr());
            }

            return yslcq.uzznt(odbum());
        }

        protected override byte[] pgqsz(byte[] publicValue)
        {
            var keyBlob = odbum();
            // Reuses this key's parameters and replaces only Y with the peer value, so the public
            // blob that results combines the peer value with this key's other parameters.
            var parameters = yslcq.uzznt(keyBlob);
            
            parameters.Y = publicValue;
            return yslcq.mhxwe(parameters, false, true);
        }
    }
}
