using System;
using System.Security.Cryptography;
using System.Text;

namespace Syrilix.Web
{
    /// <summary>
    /// Hashes the UTF-8 bytes of the value and writes the hash as lower-case hex. The argument names
    /// the algorithm (for example ".md5", ".sha1", ".sha256"); without one SHA-256 is used.
    /// </summary>
    internal class HashTransformation : IValueTransformation
    {
        public string Token => ";hash";

        public string Transform(string input, string argument)
        {
            var algorithmName = string.IsNullOrEmpty(argument) ? "SHA256" : argument.TrimStart('.');
            using (var algorithm = HashAlgorithm.Create(algorithmName.ToUpperInvariant()))
            {
                if (algorithm == null)
                {
                    throw new ArgumentException($"Unknown hash algorithm '{algorithmName}'.", nameof(argument));
                }

                var hash = algorithm.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
                var result = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    result.Append(b.ToString("x2"));
                }

                return result.ToString();
            }
        }
    }
}
