/*
 * Builds 20-byte checksums by hashing each value's string form with SHA-1 and folding the hashes
 * together byte by byte with XOR.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Syrilix.License.Base.Resources;

namespace Syrilix.License.Base
{
    internal static class HashGenerator
    {
        private const int HASH_LENGTH = 20;

        public static byte[] CalculateHashCode(params object[] values)
        {
            var emptyHash = new byte[HASH_LENGTH];

            // Folding starts from a zeroed array of the SHA-1 length. Under the fixed calculation,
            // a single value therefore yields its own SHA-1 hash.
            return values.Aggregate(emptyHash, (current, currentValue) => CombineHashes(current, CalculateHashCode(currentValue)));
        }

        public static byte[] CombineHashes(params byte[][] hashCodes)
        {
            // Every array must match the first one's length, otherwise an ArgumentException is
            // thrown. An empty argument list fails here already, on hashCodes[0].
            int numberOfBytesPerHash = hashCodes[0].Length;
            var combinedHash = new byte[numberOfBytesPerHash];

            for (int arrayIndex = 0; arrayIndex < hashCodes.Length; arrayIndex++)
            {
                if (hashCodes[arrayIndex].Length != numberOfBytesPerHash)
                    throw new ArgumentException(Messages.InvalidArrayLength);

                for (int i = 0; i < numberOfBytesPerHash; i++)
                {
                    // Under the fixed calculation, each output byte is the XOR of that position
                    // over all inputs. For example, 0x0F and 0xF0 give 0xFF, and the same hash
                    // combined twice cancels out.
                    if (LicenseContext.UseFixedHashCalculation)
                        combinedHash[i] = Convert.ToByte(hashCodes[arrayIndex][i] ^ combinedHash[i]);
                    else
                        combinedHash[i] = Convert.ToByte(hashCodes[arrayIndex][i] ^ combinedHash[arrayIndex]);
                }
            }

            return combinedHash;
        }

        internal static byte[] CalculateHashCode(Object value)
        {
            using (var algorithm = SHA1.Create())
            {
                // The string form is encoded as UTF-16 before hashing, so a null value throws when
                // ToString is called.
                var sHashData = Encoding.Unicode.GetBytes(value.ToString());
                var bHash = algorithm.ComputeHash(sHashData);

                return bHash;
            }
        }
    }
}
