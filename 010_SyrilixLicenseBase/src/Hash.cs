/*
 * Tests whether a stored hex digest matches a value, trying MD5 first and then SHA-1. SHA-1 is
 * used when the MD5 digest does not match, or when MD5 is refused under a FIPS policy. Stored
 * digests of either kind are therefore accepted.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Syrilix.License.Base
{
    internal static class Hash
    {
        private static string CreateSha1(string value)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return Create(value, sha1);
            }
        }

        private static string CreateMd5(string value)
        {
            using (MD5 md5 = MD5.Create())
            {
                return Create(value, md5);
            }
        }

        private static string Create(string value, HashAlgorithm algorithm)
        {
            // Encoding.Default depends on the platform and system settings, so the same text can
            // produce different bytes, and digests, on differently configured machines.
            byte[] data = Encoding.Default.GetBytes(value);
            byte[] result = algorithm.ComputeHash(data);

            StringBuilder builder = new StringBuilder();
            foreach (byte currentByte in result)
            {
                // Two uppercase hex digits per byte: a 16-byte MD5 gives 32 characters, a 20-byte
                // SHA-1 gives 40.
                builder.Append(currentByte.ToString("X2"));
            }

            return builder.ToString();
        }

        public static bool AreEqual(string hash, string value)
        {
            bool result;

            try
            {
                // The comparison ignores case, so stored digests in lowercase still match the
                // uppercase output.
                result = CreateMd5(value).Equals(hash, StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception ex)
            {
                // Catches FIPS error for MD5 invocation:
                // security: This implementation is not part of the Windows Platform FIPS validated cryptographic algorithms.
                if (!IsFipsError(ex))
                {
                    // Only FIPS refusals switch to SHA-1; any other exception propagates
                    // unchanged.
                    throw;
                }

                return CreateSha1(value).Equals(hash, StringComparison.CurrentCultureIgnoreCase);
            }

            if (!result)
            {
                // Fallback to SHA1 to support FIPS
                return CreateSha1(value).Equals(hash, StringComparison.CurrentCultureIgnoreCase);
            }

            return true;
        }

        private static bool IsFipsError(Exception ex)
        {
            // Unwraps one level of TargetInvocationException, then looks for an
            // InvalidOperationException whose message mentions FIPS.
            if (ex is TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            return (ex is InvalidOperationException && ex.Message.Contains("FIPS"));
        }
    }
}
