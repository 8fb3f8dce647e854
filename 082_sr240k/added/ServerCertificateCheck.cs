using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>Checks a server certificate against the one the connection names.</summary>
  internal static class ServerCertificateCheck {
    /// <summary>
    /// True when the certificate is already accepted, when the configured value is "*" (any
    /// certificate), or when it names this certificate: as PEM or base64 text, or as its SHA-1
    /// or SHA-256 fingerprint in hexadecimal (colons and blanks ignored).
    /// </summary>
    public static bool r(string serverName, string configured, ILogger logger, byte[] certEncoded, bool accepted) {
      if (accepted) return true;
      if (Wr.ri(configured)) return false;
      string value = configured.Trim();
      if (value == "*") return true;
      string hex = value.Replace(":", "").Replace(" ", "").Replace("-", "");
      using (SHA1 sha1 = SHA1.Create()) {
        if (Wr.Ol(hex, Wr.rZ(sha1.ComputeHash(certEncoded)))) return true;
      }
      using (SHA256 sha256 = SHA256.Create()) {
        if (Wr.Ol(hex, Wr.rZ(sha256.ComputeHash(certEncoded)))) return true;
      }
      byte[] der = Decode(value);
      return der != null && Same(der, certEncoded);
    }

    /// <summary>As r, without a server name (the TLS layer run over SSH).</summary>
    public static bool X(string configured, ILogger logger, byte[] certEncoded, bool accepted) {
      return r(null, configured, logger, certEncoded, accepted);
    }

    /// <summary>Gives the TLS engine the server certificate the connection names.</summary>
    public static void l(string serverCert, ChannelTlsEngine tls, ILogger logger, string logModuleName) {
      tls.ServerCert(serverCert);
    }

    private static byte[] Decode(string value) {
      int begin = value.IndexOf("-----BEGIN");
      if (begin >= 0) {
        int start = value.IndexOf("-----", begin + 10);
        int end = value.IndexOf("-----END", begin);
        if (start < 0 || end < 0) return null;
        value = value.Substring(start + 5, end - start - 5);
      }
      try {
        return Convert.FromBase64String(value.Replace("\r", "").Replace("\n", "").Trim());
      } catch (FormatException) {
        return null;
      }
    }

    private static bool Same(byte[] a, byte[] b) {
      if (a == null || b == null || a.Length != b.Length) return false;
      for (int i = 0; i < a.Length; i++) {
        if (a[i] != b[i]) return false;
      }
      return true;
    }
  }
}
