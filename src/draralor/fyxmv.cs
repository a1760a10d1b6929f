/*
 * Runs a block transform through the native rpskv call, using the pmryb handle and ezqlm as IV
 * from the jyfvh base. Both the streaming and the final-block paths go through Transform. The
 * final-block path first asks rpskv for the output length and then allocates exactly that many
 * bytes. Input and output are wrapped in xsylt objects, which are released in finally blocks
 * whether or not the status check completes.
 */
namespace draralor
{
    using System;
    using System.Security;
    using System.Security.Cryptography;
    
    using Rebex.Security.Cryptography;

    using static jnrsv;

    [SecuritySafeCritical]
    internal class fyxmv : jyfvh
    {
        public fyxmv(txkod bCryptTransformParams) : base(bCryptTransformParams)
        {
        }

        protected override int yvxwj(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            return Transform(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }

        protected override byte[] utpop(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            var outputSize = GetOutputSize(inputBuffer, inputOffset, inputCount);

            var result = new byte[outputSize];
            Transform(inputBuffer, inputOffset, inputCount, result, 0);

            return result;
        }
        
        private int GetOutputSize(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            var input = new xsylt(inputBuffer, inputOffset, inputCount);

            try
            {
                // Supplies no output buffer (IntPtr.Zero with length 0), and only the length that
                // rpskv reports through outputSize is used.
                var status = rpskv(pmryb, input.eazgd(), input.hcndh, new bgc(IntPtr.Zero), ezqlm, GetIvLength(), IntPtr.Zero, 0, out var outputSize, 0U);

                usxkn(status);
                return outputSize;
            }
            finally
            {
                input.uvgbj();
            }
        }

        private int Transform(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // When sanag.mztii reports nothing to do for these buffers, 0 is returned and rpskv is
            // never called.
            var nothingToDo = sanag.mztii(inputBuffer, outputBuffer);

            if (nothingToDo)
            {
                return 0;
            }

            // ebzoh may supply a buffer other than outputBuffer, in which case rpskv writes there
            // first and the bytes are copied back afterwards.
            var output = ebzoh(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            var uwori = output.uwori;
            var ymzvh = output.ymzvh;

            var input = new xsylt(inputBuffer, inputOffset, inputCount);
            var target = new xsylt(uwori, ymzvh);

            try
            {
                var status = rpskv(pmryb, input.eazgd(), input.hcndh, skbaf.bqnmn, ezqlm, GetIvLength(), target.eazgd(), target.hcndh, out var written, 0U);
                usxkn(status);

                if (!ReferenceEquals(uwori, outputBuffer))
                {
                    // Copies the whole of uwori starting at outputOffset, so outputBuffer must
                    // have room for that full length past the offset, or CopyTo throws.
                    uwori.CopyTo(outputBuffer, outputOffset);
                }

                return written;
            }
            finally
            {
                input.uvgbj();
                target.uvgbj();
            }
        }
        
        private int GetIvLength()
        {
            // A null IV gives a length of 0, which is passed to rpskv together with the null
            // ezqlm.
            if (ezqlm != null)
            {
                return ezqlm.Length;
            }

            return 0;
        }
    }
}
