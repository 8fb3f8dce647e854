using System;
using System.Security.Cryptography;
using System.Text;

namespace sr240k {
  /// <summary>
  /// Digests for request signing: x(data) the SHA-256 of bytes; x(key, data, algorithm) the HMAC
  /// ("SHA256", "SHA1", "MD5") of the text data (UTF-8) under a key given as text whose characters
  /// each stand for one byte, given back the same way, so one result keys the next.
  /// </summary>
  internal static class HA {
    public static byte[] x(byte[] data) {
      using (SHA256 sha = SHA256.Create()) return sha.ComputeHash(data);
    }

    public static string x(string key, string data, string algorithm) {
      Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
      byte[] keyBytes = latin1.GetBytes(key ?? "");
      byte[] dataBytes = Encoding.UTF8.GetBytes(data ?? "");
      HMAC hmac;
      switch ((algorithm ?? "").ToUpperInvariant()) {
        case "SHA256": hmac = new HMACSHA256(keyBytes); break;
        case "SHA1": hmac = new HMACSHA1(keyBytes); break;
        case "MD5": hmac = new HMACMD5(keyBytes); break;
        default: throw new ArgumentException("Unsupported HMAC algorithm " + algorithm + ".");
      }
      using (hmac) return latin1.GetString(hmac.ComputeHash(dataBytes));
    }
  }

  /// <summary>Bytes as signed 8-bit values (O(data, 8)), as the hexadecimal writers (Wr.rT, Wr.dG) take them.</summary>
  internal static class Xr {
    public static sbyte[] O(byte[] data, int bits) {
      if (bits != 8) throw new ArgumentException("Only 8-bit values are made.");
      sbyte[] result = new sbyte[data.Length];
      Buffer.BlockCopy(data, 0, result, 0, data.Length);
      return result;
    }
  }
}
