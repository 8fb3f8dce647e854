/*
 * Builds 20-byte checksums for license evidence by taking the SHA-1 of each value's text and
 * folding the results together byte by byte. The params overload starts from a zeroed array and
 * merges one value at a time through CombineHashes. LicenseContext.UseFixedHashCalculation selects
 * the merge rule, so signing and checking must run with the same setting.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Syrilix.License.Base.Resources;

namespace Syrilix.License.Base
{
    internal static class HashGenerator
    {
        private const int HASH_LENGTH = 20;

        public static byte[] CalculateHashCode(params object[] values)
        {
            byte[] zeroHashBytes = new byte[HASH_LENGTH];
            // currentValue is typed object, so this call binds to the single-object overload
            // rather than recursing into the params one; with no values the zeroed array is
            // returned.
            return values.Aggregate(zeroHashBytes, (current, currentValue) => CombineHashes(new[]
                                                                                                {
                                                                                                    current,
                                                                                                    CalculateHashCode(currentValue)
                                                                                                }));
        }

        public static byte[] CombineHashes(params byte[][] hashCodes)
        {
            // At least one array is required, and every array must match the first one's length,
            // or ArgumentException is thrown.
            int length = hashCodes[0].Length;
            byte[] result = new byte[length];
            for (int arrayIndex = 0; arrayIndex < hashCodes.Length; arrayIndex++)
            {
                if (hashCodes[arrayIndex].Length != length)
                {
                    throw new ArgumentException(Messages.InvalidArrayLength);
                }

                for (int index = 0; index < length; index++)
                {
                    if (LicenseContext.UseFixedHashCalculation)
                    {
                        // Plain XOR across all arrays, so order does not matter and equal arrays
                        // cancel: 0x0F in one array and 0xF0 in the other give 0xFF.
                        result[index] = Convert.ToByte(hashCodes[arrayIndex][index] ^ result[index]);
                    }
                    else
                    {
                        result[index] = Convert.ToByte(hashCodes[arrayIndex][index] ^ result[arrayIndex]);
                    }
                }
            }

            return result;
        }

        internal static byte[] CalculateHashCode(object value)
        {
            using (SHA1 sha = SHA1.Create())
            {
                // value must be non-null; its ToString text is hashed as UTF-16.
                var valueBytes = Encoding.Unicode.GetBytes(value.ToString());
                return sha.ComputeHash(valueBytes);
            }
        }
    }
}
