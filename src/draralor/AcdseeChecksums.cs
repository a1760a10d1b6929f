using System;
using System.Security.Cryptography;
using System.Globalization;
using Rebex;
using Rebex.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// Helper class calculating ACDSee checksums.
    /// </summary>
    internal class AcdseeChecksums
    {
        /// <summary>
        /// Calculates old-version AcdSee checksum.
        /// </summary>
        public static string GetOldAcdseeChecksum(HashingAlgorithm algorithm, int count, string password,
            string filename)
        {
            // The password bytes go after the lowercased file name, so the first round hashes name
            // then password.
            byte[] passwordBytes = EncodingTools.Default.GetBytes(password);
            byte[] bytes = EncodingTools.Default.GetBytes(filename.ToLower(CultureInfo.InvariantCulture));
            byte[] concatBytes = new byte[bytes.Length + passwordBytes.Length];
            bytes.CopyTo(concatBytes, 0);
            passwordBytes.CopyTo(concatBytes, bytes.Length);

            bytes = concatBytes;
            // The loop runs count + 1 times because of <=, so count 0 still hashes once.
            for (int j = 0; j <= count; j++)
            {
                byte[] hashedBytes = algorithm.ComputeHash(bytes);

                // Each round folds the first 16 hash bytes into 8 by XOR, so the algorithm must
                // give at least 16 bytes or indexing throws.
                bytes = new byte[8];
                for (int ix = 0; ix < 8; ix++)
                {
                    bytes[ix] = (byte) (hashedBytes[ix] ^ hashedBytes[ix + 8]);
                }
            }

            // Eight bytes always yield sixteen lowercase hex characters, for example 0A-FF becomes
            // "0aff".
            return BitConverter.ToString(bytes).Replace("-", "").ToLower(CultureInfo.InvariantCulture);
        }
    }
}
