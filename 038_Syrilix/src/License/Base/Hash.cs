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
            using (var hashAlgorithm = SHA1.Create())
            {
                return Create(value, hashAlgorithm);
            }
        }

        private static string CreateMd5(string value)
        {
            using (var hashAlgorithm = MD5.Create())
            {
                return Create(value, hashAlgorithm);
            }
        }

        private static string Create(string value, HashAlgorithm algorithm)
        {
            byte[] data = Encoding.Default.GetBytes(value);
            byte[] hashed = algorithm.ComputeHash(data);

            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < hashed.Length; i++)
                sBuilder.Append(hashed[i].ToString("X2"));

            return sBuilder.ToString();
        }

        public static bool AreEqual(string hash, string value)
        {
            // this handles the broken cryptography that does not allow
            // the usage of MD5 on machines with a FIPS-compatible configuration
            // the FIPS config also says we are not allowed to use SHA1 (which is most probably used in licenses),
            // but one can say this was done to prevent exceptions in licensing... this is why we encode in SHA1
            // this time
            try
            {
                if (CreateMd5(value).Equals(hash, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }
            catch (Exception ex)
            {
                if (!IsFipsError(ex))
                    throw;

                // else: do nothing, we will try SHA 1 below
            }

            return CreateSha1(value).Equals(hash, StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool IsFipsError(Exception ex)
        {
            // the .net framework gets the FIPS-exception as indirectly thrown inside a TargetInvocationException
            if (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;

            const string fipsOperationMessageCheck = "FIPS";
            return (ex is InvalidOperationException && ex.Message.Contains(fipsOperationMessageCheck));
        }
    }
}
