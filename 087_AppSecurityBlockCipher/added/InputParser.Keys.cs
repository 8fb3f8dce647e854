using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace App.Security.BlockCipher
{
    /// <summary>
    /// The readers the input parser calls for each format. Certificates, PFX and PKCS#7 go through the framework's
    /// X.509 classes. RSA keys are read from PKCS#1, unencrypted PKCS#8, SubjectPublicKeyInfo, SSH public keys, JWK
    /// and XML; PEM encrypted with DES-EDE3-CBC or DES-CBC is decrypted. DSA and EC keys, encrypted PKCS#8, SSH2 and
    /// OpenSSH private keys and PPK files are refused with a CryptoException that says so.
    /// </summary>
    internal sealed partial class InputParser
    {
        private const string PpkErrorMessage = "PuTTY (PPK) private keys are not supported.";

        private static byte[] uV(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <summary>Splits PEM text into its blocks: tag, headers (null when none) and DER body each.</summary>
        private static bool a(string text, ItemList tags, ItemList headers, ItemList bodies)
        {
            foreach (Match block in Regex.Matches(text, @"-----BEGIN ([A-Z0-9 ]+)-----(.*?)-----END \1-----", RegexOptions.Singleline))
            {
                string content = block.Groups[2].Value.Replace("\r", "");
                Hashtable blockHeaders = null;
                int blank = content.IndexOf("\n\n", StringComparison.Ordinal);
                if (blank >= 0 && content.Substring(0, blank).Contains(":"))
                {
                    blockHeaders = new Hashtable();
                    foreach (string line in content.Substring(0, blank).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0)
                        {
                            blockHeaders[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                        }
                    }
                    content = content.Substring(blank + 2);
                }
                tags.Add(block.Groups[1].Value);
                headers.Add(blockHeaders);
                bodies.Add(Convert.FromBase64String(content));
            }
            return tags.I() > 0;
        }

        private static int ap(string text, int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
            {
                position++;
            }
            return position;
        }

        /// <summary>Decrypts a PEM body that its DEK-Info header says is encrypted (the key from the password and the IV's salt, as OpenSSL derives it).</summary>
        private static byte[] h(byte[] body, string password, string cipherName, byte[] iv, bool unused)
        {
            if (cipherName == null)
            {
                return body;
            }
            SymmetricAlgorithm cipher;
            if (ByteTextHelper.gT(cipherName, "DES-EDE3-CBC"))
            {
                cipher = TripleDES.Create();
            }
            else if (ByteTextHelper.gT(cipherName, "DES-CBC"))
            {
                cipher = DES.Create();
            }
            else
            {
                throw new CryptoException(400, "The PEM cipher " + cipherName + " is not supported.");
            }
            byte[] secret = Encoding.UTF8.GetBytes(password ?? "");
            byte[] key = new byte[cipher.KeySize / 8];
            byte[] digest = new byte[0];
            using (MD5 md5 = MD5.Create())
            {
                for (int filled = 0; filled < key.Length; filled += digest.Length)
                {
                    byte[] input = new byte[digest.Length + secret.Length + 8];
                    Buffer.BlockCopy(digest, 0, input, 0, digest.Length);
                    Buffer.BlockCopy(secret, 0, input, digest.Length, secret.Length);
                    Buffer.BlockCopy(iv, 0, input, digest.Length + secret.Length, 8);
                    digest = md5.ComputeHash(input);
                    Buffer.BlockCopy(digest, 0, key, filled, Math.Min(digest.Length, key.Length - filled));
                }
            }
            try
            {
                using (ICryptoTransform decryptor = cipher.CreateDecryptor(key, iv))
                {
                    return decryptor.TransformFinalBlock(body, 0, body.Length);
                }
            }
            catch (CryptographicException)
            {
                throw new CryptoException(500, "The password of the encrypted key is wrong.");
            }
        }

        /// <summary>Reads a private key of the type (1 RSA, 2 DSA, 3 EC) from its DER body.</summary>
        private static void q(KeyContainer key, int type, byte[] der)
        {
            if (type != 1)
            {
                throw new CryptoException(400, (type == 2 ? "DSA" : "EC") + " private keys are not supported.");
            }
            List<byte[]> numbers = Der.Integers(der, 0);
            if (numbers.Count < 9)
            {
                throw new CryptoException(400, "The RSA private key is malformed.");
            }
            int size = numbers[1].Length, half = (size + 1) / 2;
            RSAParameters parameters = new RSAParameters
            {
                Modulus = numbers[1], Exponent = numbers[2], D = Pad(numbers[3], size), P = Pad(numbers[4], half), Q = Pad(numbers[5], half),
                DP = Pad(numbers[6], half), DQ = Pad(numbers[7], half), InverseQ = Pad(numbers[8], half)
            };
            SetRsa(key, parameters, true);
        }

        private static byte[] Pad(byte[] number, int length)
        {
            return number.Length >= length ? number : Concat(new byte[length - number.Length], number);
        }

        private static byte[] Concat(byte[] left, byte[] right)
        {
            byte[] result = new byte[left.Length + right.Length];
            Buffer.BlockCopy(left, 0, result, 0, left.Length);
            Buffer.BlockCopy(right, 0, result, left.Length, right.Length);
            return result;
        }

        private static void SetRsa(KeyContainer key, RSAParameters parameters, bool hasPrivate)
        {
            RSA rsa = RSA.Create();
            rsa.ImportParameters(parameters);
            key.Key = rsa;
            key.HasPrivate = hasPrivate;
        }

        /// <summary>A PKCS#8 private key (unencrypted, RSA).</summary>
        private static void U(KeyContainer key, byte[] der, bool unused, bool encrypted, string password)
        {
            if (encrypted)
            {
                throw new CryptoException(400, "Encrypted PKCS#8 private keys are not supported.");
            }
            List<int[]> fields = Der.Children(der, 0);
            string algorithm = Der.Oid(der, Der.Children(der, fields[1][0])[0]);
            q(key, algorithm == "1.2.840.113549.1.1.1" ? 1 : algorithm == "1.2.840.10040.4.1" ? 2 : 3, Der.Slice(der, fields[2][1], fields[2][2] - fields[2][1]));
        }

        /// <summary>A public key from PEM text ("PUBLIC KEY": SubjectPublicKeyInfo; "RSA PUBLIC KEY": PKCS#1).</summary>
        private static void aQ(KeyContainer key, string text)
        {
            ItemList tags = new ItemList(), headers = new ItemList(), bodies = new ItemList();
            if (!a(text, tags, headers, bodies))
            {
                throw new CryptoException(400, "No public key was found.");
            }
            byte[] der = (byte[])bodies.R(0);
            if (((string)tags.R(0)).Equals("PUBLIC KEY"))
            {
                List<int[]> fields = Der.Children(der, 0);
                if (Der.Oid(der, Der.Children(der, fields[0][0])[0]) != "1.2.840.113549.1.1.1")
                {
                    throw new CryptoException(400, "Only RSA public keys are supported.");
                }
                der = Der.Slice(der, fields[1][1] + 1, fields[1][2] - fields[1][1] - 1);
            }
            else if (!((string)tags.R(0)).Equals("RSA PUBLIC KEY"))
            {
                throw new CryptoException(400, "Only RSA public keys are supported.");
            }
            List<byte[]> numbers = Der.Integers(der, 0);
            SetRsa(key, new RSAParameters { Modulus = numbers[0], Exponent = numbers[1] }, false);
        }

        private static void v(KeyContainer key, byte[] body, string password)
        {
            throw new CryptoException(400, "SSH2 encrypted private keys are not supported.");
        }

        private static void B(KeyContainer key, byte[] body, string password)
        {
            throw new CryptoException(400, "OpenSSH private keys are not supported.");
        }

        private static void S(KeyContainer key, string text, string password)
        {
            if (!text.StartsWith("PuTTY-User-Key-File-", StringComparison.Ordinal))
            {
                throw new CryptoException(400, "The data is not a PPK file.");
            }
            throw new CryptoException(400, PpkErrorMessage);
        }

        /// <summary>An SSH public key in the SSH wire format (ssh-rsa: the name, e and n as length-prefixed strings).</summary>
        private static void aL(KeyContainer key, byte[] blob)
        {
            int position = 0;
            string name = Encoding.ASCII.GetString(SshString(blob, ref position));
            if (name != "ssh-rsa")
            {
                throw new CryptoException(400, "Only ssh-rsa public keys are supported.");
            }
            byte[] exponent = SshString(blob, ref position);
            byte[] modulus = SshString(blob, ref position);
            int zeros = 0;
            while (zeros < modulus.Length - 1 && modulus[zeros] == 0)
            {
                zeros++;
            }
            SetRsa(key, new RSAParameters { Exponent = exponent, Modulus = Der.Slice(modulus, zeros, modulus.Length - zeros) }, false);
        }

        private static byte[] SshString(byte[] blob, ref int position)
        {
            if (position + 4 > blob.Length)
            {
                throw new CryptoException(400, "The SSH key data is malformed.");
            }
            int length = (blob[position] << 24) | (blob[position + 1] << 16) | (blob[position + 2] << 8) | blob[position + 3];
            if (length < 0 || position + 4 + length > blob.Length)
            {
                throw new CryptoException(400, "The SSH key data is malformed.");
            }
            byte[] value = Der.Slice(blob, position + 4, length);
            position += 4 + length;
            return value;
        }

        /// <summary>An OpenSSH public key line ("ssh-rsa AAAA... comment").</summary>
        private static void aF(KeyContainer key, string text)
        {
            string[] parts = text.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || !parts[0].StartsWith("ssh-", StringComparison.Ordinal))
            {
                throw new CryptoException(400, "The data is not an OpenSSH public key.");
            }
            aL(key, Convert.FromBase64String(parts[1]));
        }

        /// <summary>An RSA JSON Web Key.</summary>
        private static void aR(KeyContainer key, string text)
        {
            JObject jwk = JObject.Parse(text);
            if ((string)jwk["kty"] != "RSA")
            {
                throw new CryptoException(400, "Only RSA JSON Web Keys are supported.");
            }
            bool hasPrivate = jwk["d"] != null;
            RSAParameters parameters = new RSAParameters { Modulus = Base64Url(jwk, "n"), Exponent = Base64Url(jwk, "e") };
            if (hasPrivate)
            {
                parameters.D = Base64Url(jwk, "d");
                parameters.P = Base64Url(jwk, "p");
                parameters.Q = Base64Url(jwk, "q");
                parameters.DP = Base64Url(jwk, "dp");
                parameters.DQ = Base64Url(jwk, "dq");
                parameters.InverseQ = Base64Url(jwk, "qi");
            }
            SetRsa(key, parameters, hasPrivate);
        }

        private static byte[] Base64Url(JObject jwk, string name)
        {
            string value = ((string)jwk[name] ?? "").Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(value.PadRight(value.Length + (4 - value.Length % 4) % 4, '='));
        }

        /// <summary>XML: RSAKeyValue elements are keys, X509Certificate elements (base64) certificates.</summary>
        private static void jp(string text, ItemList certificates, ItemList keys)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(text);
            foreach (XmlElement element in document.GetElementsByTagName("X509Certificate"))
            {
                certificates.Add(new X509CertificateData(Convert.FromBase64String(element.InnerText.Trim())));
            }
            foreach (XmlElement element in document.GetElementsByTagName("RSAKeyValue"))
            {
                RSA rsa = RSA.Create();
                rsa.FromXmlString(element.OuterXml);
                keys.Add(new KeyContainer { Key = rsa, HasPrivate = element["D"] != null });
            }
            if (certificates.I() + keys.I() == 0)
            {
                throw new CryptoException(400, "The XML holds no certificate or key.");
            }
        }

        /// <summary>A PFX of the certificate and its private key, protected by the password.</summary>
        private static byte[] R(byte[] certificate, string password, KeyContainer key, CertificateNode unused)
        {
            X509Certificate2 withKey = new X509Certificate2(certificate).CopyWithPrivateKey(key.Key);
            return withKey.Export(X509ContentType.Pfx, password);
        }

        private static void jf(ParseSink sink, byte[] pfxBytes, string password)
        {
            PfxData pfx = new PfxData();
            pfx.G(pfxBytes, password);
            ParseResult result = new ParseResult();
            result.I = pfx;
            result.P = pfxBytes;
            sink.M(result);
        }

        /// <summary>A distinguished name in one form for comparing: no spaces around its separators, upper case.</summary>
        internal static string Bk(string name)
        {
            return Regex.Replace(name ?? "", @"\s*,\s*", ",").Trim().ToUpperInvariant();
        }

        /// <summary>Whether the issuer's key verifies the CRL's signature (RSA with SHA-1 or SHA-2).</summary>
        private static bool K(byte[] signed, string algorithm, byte[] signature, CertificateNode issuer)
        {
            HashAlgorithmName hash;
            switch (algorithm)
            {
                case "1.2.840.113549.1.1.5": hash = HashAlgorithmName.SHA1; break;
                case "1.2.840.113549.1.1.11": hash = HashAlgorithmName.SHA256; break;
                case "1.2.840.113549.1.1.12": hash = HashAlgorithmName.SHA384; break;
                case "1.2.840.113549.1.1.13": hash = HashAlgorithmName.SHA512; break;
                default: throw new CryptoException(280, "The CRL signature algorithm " + algorithm + " is not supported.");
            }
            RSA rsa = issuer.Certificate.GetRSAPublicKey();
            return rsa != null && rsa.VerifyData(signed, signature, hash, RSASignaturePadding.Pkcs1);
        }

        /// <summary>Whether two serial numbers are equal, leading zero bytes aside.</summary>
        private static bool ao(byte[] left, byte[] right)
        {
            int i = 0, j = 0;
            while (i < left.Length - 1 && left[i] == 0) i++;
            while (j < right.Length - 1 && right[j] == 0) j++;
            if (left.Length - i != right.Length - j)
            {
                return false;
            }
            for (; i < left.Length; i++, j++)
            {
                if (left[i] != right[j])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The key as XML (with its private part when it has one).</summary>
        private static string uQ(KeyContainer key)
        {
            return key.Key.ToXmlString(key.HasPrivate);
        }
    }
}
