/*
 * Carries the tag and block sizes that hqtgm's AEAD factories read. The block size is fixed at
 * construction, while the tag size can be reassigned later.
 */
namespace draralor
{
    internal class tnvli
    {

        private pskjl blockSizeValue;

        private rkfqv tagSizeValue;

        public tnvli(
            rkfqv tagSize, pskjl blockSize)
        {
            kafnk = tagSize;
            baxek = blockSize;
        }

        public pskjl baxek
        {
            get => blockSizeValue;
            private set => blockSizeValue = value;
        }

        public rkfqv kafnk
        {
            get => tagSizeValue;
            set => tagSizeValue = value;
        }
    }
}
