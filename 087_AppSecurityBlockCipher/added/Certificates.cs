using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace App.Security.BlockCipher
{
    /// <summary>Collects the lines the input parser logs.</summary>
    internal sealed class ProgressLogger
    {
        public readonly StringBuilder Text = new StringBuilder();

        public void h(string line)
        {
            Text.Append(line);
        }
    }

    /// <summary>What one parse of the input found: a certificate (x), a key (F), a PKCS#7 bundle (Q), a PFX (I) or an XML key (cyi), with its encoded form (P).</summary>
    internal sealed class ParseResult
    {
        public X509CertificateData x;
        public KeyContainer F;
        public Pkcs7Data Q;
        public PfxData I;
        public XmlKeyData cyi;
        public byte[] P;
    }

    /// <summary>Takes the results of a parse (K clears them, M adds one).</summary>
    internal sealed class ParseSink
    {
        public readonly ItemList<ParseResult> Results = new ItemList<ParseResult>();

        public void K()
        {
            Results.Clear();
        }

        public void M(ParseResult result)
        {
            Results.Add(result);
        }
    }

    /// <summary>An error of the certificate and key code, with its code (e) and message (B).</summary>
    internal sealed class CryptoException : Exception
    {
        private readonly int code;

        public CryptoException(int code, string message) : base(message)
        {
            this.code = code;
        }

        public int e()
        {
            return code;
        }

        public string B()
        {
            return Message;
        }

        public static string a(Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>Byte and text helpers of the certificate code.</summary>
    internal static class ByteTextHelper
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        public static string Vk(byte[] data)
        {
            return Encoding.UTF8.GetString(data).Trim();
        }

        public static string VU(byte[] data)
        {
            return Latin1.GetString(data);
        }

        public static byte[] VC(string text)
        {
            return Latin1.GetBytes(text);
        }

        /// <summary>DER bytes as PEM under the tag.</summary>
        public static byte[] h(byte[] der, string tag)
        {
            return VC("-----BEGIN " + tag + "-----\r\n" + Convert.ToBase64String(der, Base64FormattingOptions.InsertLineBreaks) + "\r\n-----END " + tag + "-----\r\n");
        }

        public static string[] c(string text, string separator, bool trim)
        {
            return O(text, separator, trim, false);
        }

        public static string[] O(string text, string separator, bool trim, bool dropEmpty)
        {
            List<string> parts = new List<string>();
            foreach (string part in (text ?? "").Split(new string[] { separator }, StringSplitOptions.None))
            {
                string item = trim ? part.Trim() : part;
                if (!dropEmpty || item.Length > 0)
                {
                    parts.Add(item);
                }
            }
            return parts.ToArray();
        }

        /// <summary>The first length bytes of data, zero-padded.</summary>
        public static byte[] n(int length, byte[] data)
        {
            byte[] result = new byte[length];
            Buffer.BlockCopy(data, 0, result, 0, Math.Min(length, data.Length));
            return result;
        }

        public static byte[] Vl(string hex)
        {
            hex = Regex.Replace(hex ?? "", "[^0-9A-Fa-f]", "");
            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return result;
        }

        public static byte[] VQ(string hex)
        {
            return Vl(hex);
        }

        public static byte[] l(string base64)
        {
            return Convert.FromBase64String(base64);
        }

        public static string W(string text, int start, int end)
        {
            return text.Substring(start, end - start);
        }

        public static string gh(string text, int start)
        {
            return text.Substring(start);
        }

        public static bool VN(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static bool gT(string left, string right)
        {
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Whether the input names a file.</summary>
    internal sealed class FileFormatReader
    {
        private readonly string path;

        public FileFormatReader(string path)
        {
            this.path = path;
        }

        public bool M()
        {
            try
            {
                return path.Length > 0 && File.Exists(path);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }

    internal static class HeaderLookup
    {
        /// <summary>The header's value, ignoring the case of its name.</summary>
        public static object K(Hashtable headers, string name)
        {
            foreach (DictionaryEntry entry in headers)
            {
                if (string.Equals((string)entry.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return entry.Value;
                }
            }
            return null;
        }
    }

    internal sealed class PemBlockCollector
    {
        private readonly List<string> blocks = new List<string>();

        public void h(string block)
        {
            blocks.Add(block);
        }

        public string[] U()
        {
            return blocks.ToArray();
        }
    }

    /// <summary>The encoded form of a certificate (w).</summary>
    internal sealed class EncodedData
    {
        public byte[] w;
    }

    /// <summary>An X.509 certificate read from its DER bytes.</summary>
    internal sealed class X509CertificateData
    {
        public readonly EncodedData b = new EncodedData();
        public readonly X509Certificate2 Certificate;

        public X509CertificateData(byte[] der)
        {
            try
            {
                Certificate = new X509Certificate2(der);
            }
            catch (CryptographicException e)
            {
                throw new CryptoException(400, "The data is not an X.509 certificate: " + e.Message);
            }
            b.w = Certificate.RawData;
        }

        public byte[] p()
        {
            return b.w;
        }
    }

    /// <summary>A public or private key (RSA).</summary>
    internal sealed class KeyContainer
    {
        public RSA Key;
        public bool HasPrivate;
    }

    /// <summary>A PKCS#7 bundle of certificates.</summary>
    internal sealed class Pkcs7Data
    {
        public X509Certificate2Collection Certificates;

        public void y(byte[] data)
        {
            try
            {
                SignedCms cms = new SignedCms();
                cms.Decode(data);
                Certificates = cms.Certificates;
            }
            catch (CryptographicException e)
            {
                throw new CryptoException(400, "The data is not a PKCS#7 bundle: " + e.Message);
            }
        }
    }

    /// <summary>A PFX (PKCS#12) store opened with its password.</summary>
    internal sealed class PfxData
    {
        public X509Certificate2Collection Certificates;

        public void G(byte[] data, string password)
        {
            try
            {
                Certificates = new X509Certificate2Collection();
                Certificates.Import(data, password, X509KeyStorageFlags.Exportable);
            }
            catch (CryptographicException e)
            {
                throw new CryptoException(400, "The PFX data could not be opened: " + e.Message);
            }
        }
    }

    /// <summary>A key in a "SECURITY KEY" PEM block; such keys are not read here.</summary>
    internal sealed class XmlKeyData
    {
        public void J(string text, string password)
        {
            throw new CryptoException(400, "SECURITY KEY blocks are not supported.");
        }
    }

    internal static class PfxValidator
    {
        /// <summary>Whether the data is one DER SEQUENCE (as PFX, X.509 and PKCS#7 data are).</summary>
        public static bool Xl(byte[] data, bool whole)
        {
            int start, length;
            return data.Length > 1 && data[0] == 0x30 && Der.Header(data, 0, out start, out length) && (!whole || start + length == data.Length);
        }
    }

    /// <summary>The results of checking a certificate: f OK, L outside its validity period, A untrusted chain.</summary>
    internal static class VerifyStatus
    {
        public const uint f = 0;
        public const uint L = 0x800B0101;
        public const uint A = 0x800B0109;

        /// <summary>Whether the subject's common name matches the server name ("*." matches one label).</summary>
        public static bool R(string subject, string serverName)
        {
            Match cn = Regex.Match(subject ?? "", @"CN=([^,]+)");
            return cn.Success && Matches(cn.Groups[1].Value.Trim(), serverName);
        }

        /// <summary>Whether one of the alternative DNS names (comma-separated) matches the server name.</summary>
        public static bool B(string altNames, string serverName)
        {
            foreach (string name in ByteTextHelper.O(altNames, ",", true, true))
            {
                if (Matches(name, serverName))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Matches(string name, string serverName)
        {
            if (name.StartsWith("*."))
            {
                int dot = serverName.IndexOf('.');
                return dot > 0 && string.Equals(name.Substring(1), serverName.Substring(dot), StringComparison.OrdinalIgnoreCase);
            }
            return string.Equals(name, serverName, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// A certificate with the chain it came with: type 7 is one PEM certificate, 9 a chain of PEM certificates (the
    /// first is the certificate itself).
    /// </summary>
    internal sealed class CertificateNode
    {
        private static readonly Dictionary<string, string> SignatureNames = new Dictionary<string, string>
        {
            { "1.2.840.113549.1.1.4", "RSA_MD5RSA" }, { "1.2.840.113549.1.1.5", "sha1RSA" }, { "1.2.840.113549.1.1.11", "RSA_SHA256RSA" },
            { "1.2.840.113549.1.1.12", "RSA_SHA384RSA" }, { "1.2.840.113549.1.1.13", "RSA_SHA512RSA" }, { "1.2.840.113549.1.1.14", "RSA_SHA224RSA" },
            { "1.2.840.10040.4.3", "DATA_STRUCTURE" }, { "2.16.840.1.101.3.4.3.2", "dsa-with-sha256" }, { "1.2.840.10045.4.1", "ECDSA_SHA1" },
            { "1.2.840.10045.4.3.1", "ECDSA_SHA224" }, { "1.2.840.10045.4.3.2", "ECDSA_SHA256" }, { "1.2.840.10045.4.3.3", "ECDSA_SHA384" },
            { "1.2.840.10045.4.3.4", "ECDSA_SHA512" }
        };

        private readonly X509Certificate2[] chain;

        public CertificateNode(int type, string data, string password, string subject)
        {
            List<X509Certificate2> certificates = new List<X509Certificate2>();
            foreach (Match block in Regex.Matches(data, "-----BEGIN CERTIFICATE-----(.*?)-----END CERTIFICATE-----", RegexOptions.Singleline))
            {
                certificates.Add(new X509Certificate2(Convert.FromBase64String(block.Groups[1].Value)));
            }
            if (certificates.Count == 0)
            {
                throw new CryptoException(400, "No certificate was found in the data.");
            }
            chain = certificates.ToArray();
        }

        private CertificateNode(X509Certificate2 certificate)
        {
            chain = new X509Certificate2[] { certificate };
        }

        public X509Certificate2 Certificate
        {
            get { return chain[0]; }
        }

        /// <summary>0 within the validity period, -1 before it, 1 after it.</summary>
        public int CS()
        {
            DateTime now = DateTime.Now;
            return now < Certificate.NotBefore ? -1 : now > Certificate.NotAfter ? 1 : 0;
        }

        public string CB()
        {
            return Certificate.Subject;
        }

        /// <summary>The DNS names of the subject-alternative-name extension, comma-separated.</summary>
        public string D()
        {
            return string.Join(",", ExtensionValues("2.5.29.17", 0x82).ToArray());
        }

        public string CG()
        {
            string name;
            return SignatureNames.TryGetValue(Certificate.SignatureAlgorithm.Value, out name) ? name : Certificate.SignatureAlgorithm.FriendlyName;
        }

        public string Cq()
        {
            return Certificate.SerialNumber;
        }

        /// <summary>The URLs of the CRL distribution points.</summary>
        public ItemList W()
        {
            ItemList urls = new ItemList();
            foreach (string url in ExtensionValues("2.5.29.31", 0x86))
            {
                urls.Add(url);
            }
            return urls;
        }

        public CertificateNode[] M()
        {
            CertificateNode[] nodes = new CertificateNode[chain.Length];
            for (int i = 0; i < chain.Length; i++)
            {
                nodes[i] = new CertificateNode(chain[i]);
            }
            return nodes;
        }

        public X509Certificate2[] Chain()
        {
            return chain;
        }

        private List<string> ExtensionValues(string oid, int tag)
        {
            List<string> values = new List<string>();
            foreach (X509Extension extension in Certificate.Extensions)
            {
                if (extension.Oid.Value == oid)
                {
                    foreach (byte[] value in Der.Find(extension.RawData, tag))
                    {
                        values.Add(Encoding.ASCII.GetString(value));
                    }
                }
            }
            return values;
        }
    }

    /// <summary>Builds a certificate's chain; T sets the certificates trusted besides the machine's roots.</summary>
    internal sealed class ChainBuilder
    {
        private readonly List<X509Certificate2> trusted = new List<X509Certificate2>();

        public void T(ItemList nodes)
        {
            for (int i = 0; i < nodes.I(); i++)
            {
                trusted.Add(((CertificateNode)nodes.R(i)).Certificate);
            }
        }

        /// <summary>0 when the chain ends in a trusted root (one of the trusted certificates or the machine's roots), else 1.</summary>
        public int p(CertificateNode node, string storeName, int flags)
        {
            X509Chain chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid | X509VerificationFlags.AllowUnknownCertificateAuthority;
            chain.ChainPolicy.ExtraStore.AddRange(node.Chain());
            chain.ChainPolicy.ExtraStore.AddRange(trusted.ToArray());
            bool built = chain.Build(node.Certificate);
            X509Certificate2 root = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
            foreach (X509Certificate2 certificate in trusted)
            {
                if (certificate.Thumbprint == root.Thumbprint)
                {
                    return 0;
                }
            }
            foreach (X509ChainStatus status in chain.ChainStatus)
            {
                if (status.Status == X509ChainStatusFlags.UntrustedRoot || status.Status == X509ChainStatusFlags.PartialChain)
                {
                    return 1;
                }
            }
            return built ? 0 : 1;
        }
    }

    /// <summary>A certificate revocation list: its issuer (i), signed part (X), signature algorithm (l), signature (F), and the revoked serial numbers (e) with their dates (O).</summary>
    internal sealed class CrlInfo
    {
        public string i;
        public byte[] X;
        public string l;
        public byte[] F;
        public readonly ItemList e = new ItemList();
        public readonly ItemList O = new ItemList();

        public void T(byte[] data)
        {
            try
            {
                List<int[]> list = Der.Children(data, 0);
                List<int[]> tbs = Der.Children(data, list[0][0]);
                X = Der.Slice(data, list[0][0], list[0][2] - list[0][0]);
                l = Der.Oid(data, Der.Children(data, list[1][0])[0]);
                F = Der.Slice(data, list[2][1] + 1, list[2][2] - list[2][1] - 1);
                int n = data[tbs[0][0]] == 0x02 ? 1 : 0;
                i = InputParser.Bk(new X500DistinguishedName(Der.Slice(data, tbs[n + 1][0], tbs[n + 1][2] - tbs[n + 1][0])).Name);
                for (int k = n + 3; k < tbs.Count; k++)
                {
                    if (data[tbs[k][0]] == 0x30 && Der.Children(data, tbs[k][0]).Count > 0 && data[Der.Children(data, tbs[k][0])[0][0]] == 0x30)
                    {
                        foreach (int[] entry in Der.Children(data, tbs[k][0]))
                        {
                            List<int[]> fields = Der.Children(data, entry[0]);
                            e.Add(Der.Slice(data, fields[0][1], fields[0][2] - fields[0][1]));
                            O.Add(Encoding.ASCII.GetString(data, fields[1][1], fields[1][2] - fields[1][1]));
                        }
                    }
                }
            }
            catch (Exception ex) when (!(ex is CryptoException))
            {
                throw new CryptoException(280, "The CRL could not be read: " + ex.Message);
            }
        }
    }

    /// <summary>A small reader of DER: an element is {start of its tag, start of its value, end}.</summary>
    internal static class Der
    {
        public static bool Header(byte[] data, int offset, out int valueStart, out int length)
        {
            valueStart = offset + 2;
            length = 0;
            if (offset + 1 >= data.Length)
            {
                return false;
            }
            int first = data[offset + 1];
            if (first < 0x80)
            {
                length = first;
            }
            else
            {
                int count = first & 0x7F;
                if (count == 0 || count > 4 || offset + 2 + count > data.Length)
                {
                    return false;
                }
                for (int k = 0; k < count; k++)
                {
                    length = (length << 8) | data[offset + 2 + k];
                }
                valueStart += count;
            }
            return length >= 0 && valueStart + length <= data.Length;
        }

        public static List<int[]> Children(byte[] data, int offset)
        {
            int start, length;
            if (!Header(data, offset, out start, out length))
            {
                throw new CryptoException(400, "The DER data is malformed.");
            }
            List<int[]> children = new List<int[]>();
            for (int p = start; p < start + length;)
            {
                int childStart, childLength;
                if (!Header(data, p, out childStart, out childLength))
                {
                    throw new CryptoException(400, "The DER data is malformed.");
                }
                children.Add(new int[] { p, childStart, childStart + childLength });
                p = childStart + childLength;
            }
            return children;
        }

        /// <summary>The values of every element with the tag, searching constructed elements.</summary>
        public static List<byte[]> Find(byte[] data, int tag)
        {
            List<byte[]> found = new List<byte[]>();
            Walk(data, 0, data.Length, tag, found);
            return found;
        }

        private static void Walk(byte[] data, int from, int to, int tag, List<byte[]> found)
        {
            for (int p = from; p < to;)
            {
                int start, length;
                if (!Header(data, p, out start, out length))
                {
                    return;
                }
                if (data[p] == tag)
                {
                    found.Add(Slice(data, start, length));
                }
                else if ((data[p] & 0x20) != 0)
                {
                    Walk(data, start, start + length, tag, found);
                }
                p = start + length;
            }
        }

        public static byte[] Slice(byte[] data, int start, int length)
        {
            byte[] result = new byte[length];
            Buffer.BlockCopy(data, start, result, 0, length);
            return result;
        }

        public static string Oid(byte[] data, int[] element)
        {
            return DecodeOid(data, element[1], element[2]);
        }

        private static string DecodeOid(byte[] data, int start, int end)
        {
            StringBuilder oid = new StringBuilder();
            oid.Append(data[start] / 40).Append('.').Append(data[start] % 40);
            long value = 0;
            for (int p = start + 1; p < end; p++)
            {
                value = (value << 7) | (uint)(data[p] & 0x7F);
                if ((data[p] & 0x80) == 0)
                {
                    oid.Append('.').Append(value);
                    value = 0;
                }
            }
            return oid.ToString();
        }

        /// <summary>The integers of a SEQUENCE, big-endian without leading zeros.</summary>
        public static List<byte[]> Integers(byte[] data, int offset)
        {
            List<byte[]> integers = new List<byte[]>();
            foreach (int[] child in Children(data, offset))
            {
                if (data[child[0]] == 0x02)
                {
                    int start = child[1];
                    while (start < child[2] - 1 && data[start] == 0)
                    {
                        start++;
                    }
                    integers.Add(Slice(data, start, child[2] - start));
                }
            }
            return integers;
        }
    }
}
