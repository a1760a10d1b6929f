/*
 * Table-driven multipliers fold a 16-byte block into a tag using an encryptor. A factory picks one
 * by table width, and a helper class checks tag sizes and overlapping buffer ranges. Each
 * multiplier passes its width and a table delegate to the yidmc base, then walks the block in
 * chunks of that width.
 */
using System.Security.Cryptography;

namespace draralor
{
    class FourBitTableMultiplier : yidmc
    {
        public FourBitTableMultiplier(ICryptoTransform encryptor)
            : base(encryptor, 4, new yidmc.bhf(wtyct.ojotq))
        {
        }

        /// <summary>
        /// Splits the block into 32 nibbles, high nibble before low, and num (0 to 31) is the table
        /// position for each nibble. The first nibble seeds ratna through pzwko, each later one is
        /// combined into ratna, and only the last result is written to tag.
        /// </summary>
        protected override void dveuw(byte[] block, byte[] tag)
        {
            this.lgkqa();
            int num = 0;
            this.pzwko(num++, block[0] >> 4, ratna, 0);
            this.tolom(hlrzj, this.cbzvt(num++, block[0] & 0xF), ratna, 0, ratna, 0);
            for (int i = 1; i < 15; i++)
            {
                this.tolom(hlrzj, this.cbzvt(num++, block[i] >> 4), ratna, 0, ratna, 0);
                this.tolom(hlrzj, this.cbzvt(num++, block[i] & 0xF), ratna, 0, ratna, 0);
            }
            this.tolom(hlrzj, this.cbzvt(num++, block[15] >> 4), ratna, 0, ratna, 0);
            this.tolom(hlrzj, this.cbzvt(num++, block[15] & 0xF), ratna, 0, tag, 0);
        }
    }
}
namespace draralor
{
    class EightBitTableMultiplier : yidmc
    {
        public EightBitTableMultiplier(ICryptoTransform encryptor)
            : base(encryptor, 8, new yidmc.bhf(wtyct.lmxqa))
        {
        }

        protected override void dveuw(byte[] block, byte[] tag)
        {
            this.lgkqa();
            // The byte index doubles as the table position, so 16 steps cover the block, and only
            // the last one writes to tag.
            this.pzwko(0, block[0], ratna, 0);
            for (int i = 1; i < 15; i++)
            {
                this.tolom(hlrzj, this.cbzvt(i, block[i]), ratna, 0, ratna, 0);
            }
            this.tolom(hlrzj, this.cbzvt(15, block[15]), ratna, 0, tag, 0);
        }
    }
}
namespace draralor
{
    internal class AuthenticationChecks
    {
        /// <summary>
        /// Accepts only 64, 72 and so on up to 128. For example, 60 fails the range check and 65
        /// fails the multiple-of-8 check.
        /// </summary>
        public static void ValidateTagSize(int i, string paramName)
        {
            if (i < 64 || i > 128)
            {
                throw zjdis.cpbwk(paramName, i, "Authentication tag size has to be a number between 64 and 128.");
            }
            if (i % 8 != 0)
            {
                throw zjdis.cpbwk(paramName, i, "Authentication tag size has to be a multiple of 8.");
            }
        }

        /// <summary>
        /// Equal offsets do not count as a partial overlap. Otherwise the two count-long ranges
        /// overlap when they intersect: offsets 0 and 4 give true with count 8 and false with count
        /// 4.
        /// </summary>
        public static bool IsPartialOverlap(int offset2, int count, int offset)
        {
            if (offset2 != offset)
            {
                int num3 = offset2 + count;
                int num4 = offset + count;
                if (offset2 >= num4)
                {
                    return false;
                }
                return offset < num3;
            }
            return false;
        }
    }
}
namespace draralor
{
    static class MultiplierFactory
    {
        public static int DefaultTableBits = 8;

        internal static wtyct Create(ICryptoTransform encryptor)
        {
            return MultiplierFactory.Create(encryptor, MultiplierFactory.DefaultTableBits);
        }

        internal static wtyct Create(ICryptoTransform encryptor, int blockSize)
        {
            // Widths 2, 4 and 8 each pick a table multiplier. Any other value, including a changed
            // DefaultTableBits, falls back to dhdqy.
            switch (blockSize)
            {
                case 2:
                    return new dudcr(encryptor);
                case 4:
                    return new FourBitTableMultiplier(encryptor);
                case 8:
                    return new EightBitTableMultiplier(encryptor);
                default:
                    return new dhdqy(encryptor);
            }
        }
    }
}
