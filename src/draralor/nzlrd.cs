/*
 * Builds outgoing packets protected by two keyed stream transforms and a Poly1305 tag instead of a
 * separate MAC. The length field is encrypted with one key, the rest of the body with the other,
 * and the tag covers both encrypted parts. The sequence number is advanced once per packet and
 * written into the nonce.
 */
using Rebex.Security.Cryptography;
using System;
using System.Security.Cryptography;

namespace draralor
{
    internal class nzlrd : wweem
    {
        private readonly byte[] headerKey;

        private readonly byte[] mainKey;

        private readonly byte[] nonce;

        private readonly byte[] polyKey;

        public nzlrd(cdheo previousState, byte[] key, int? compressionLevel) : base(previousState, null, compressionLevel)
        {
            this.headerKey = new byte[32];
            this.mainKey = new byte[32];
            // The 64-byte key is split: its upper half encrypts only the length field, and its
            // lower half encrypts the body and derives the tag key.
            Buffer.BlockCopy(key, 32, this.headerKey, 0, 32);
            Buffer.BlockCopy(key, 0, this.mainKey, 0, 32);
            this.nonce = new byte[12];
            this.polyKey = new byte[32];
        }

        public override int asvwi(byte[] payload, int length, byte[] packet)
        {
            int num = this.slhur(payload, length, packet, 0);
            // Padding makes 1 + payload + padding a multiple of 8. For num 10 it is 15 - 10 = 5.
            // For num 13 it is 2, raised to 10 to meet the four-byte minimum, giving 24.
            int padding = (num | 7) - num;
            if (padding < 4)
            {
                padding += 8;
            }
            fhgdr();
            kifgr.mxdwn(this.nonce, 4, yuyrh);
            kifgr.yqbiq(packet, 0, num + padding + 1);
            using (cshiv lengthCipher = cshiv.sdsei(this.headerKey, this.nonce, 0, dshes.cywyf))
            {
                lengthCipher.jzrge(packet, 0, 4, packet, 0);
            }
            packet[4] = (byte)padding;
            gksxd.pxdob(packet, num + 5, padding);
            num += padding + 1;
            using (cshiv bodyCipher = cshiv.sdsei(this.mainKey, this.nonce, 1, dshes.cywyf))
            {
                bodyCipher.jzrge(packet, 4, num, packet, 4);
            }
            // Cleared because it is transformed in place and still holds the previous packet's tag
            // key. The main key at counter 0 produces it, while the body used counter 1.
            Array.Clear(this.polyKey, 0, this.polyKey.Length);
            using (cshiv keyCipher = cshiv.sdsei(this.mainKey, this.nonce, 0, dshes.cywyf))
            {
                keyCipher.jzrge(this.polyKey, 0, 32, this.polyKey, 0);
            }
            byte[] tag;
            using (Poly1305Base poly = Poly1305Base.Create((dzieq<byte>)this.polyKey))
            {
                poly.Process(packet, 0, num + 4);
                tag = poly.GetHash();
            }
            Buffer.BlockCopy(tag, 0, packet, num + 4, tag.Length);
            return num + 4 + 16;
        }
    }
}
