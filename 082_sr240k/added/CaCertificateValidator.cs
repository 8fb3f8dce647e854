using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>The certificate validator of a connection that brings its own certificates (KC).</summary>
  internal static class CaCertificateValidator {
    /// <summary>
    /// A validator that also accepts a server certificate issued by one of the CA certificates
    /// the connection lists (its "SSLServerCACerts=" settings, or PEM text); the local check
    /// stays in force.
    /// </summary>
    public static qZ J(IDataConnection connection) {
      List<X509Certificate2> authorities = new List<X509Certificate2>();
      KC own = connection as KC;
      if (own != null) {
        foreach (string setting in own.cw()) {
          string text = setting;
          if (text == null) continue;
          int eq = text.IndexOf('=');
          if (eq > 0 && text.IndexOf("-----BEGIN") > eq) {
            if (!Wr.Ol(text.Substring(0, eq).Trim(), "SSLServerCACerts")) continue;
            text = text.Substring(eq + 1);
          }
          authorities.AddRange(Pem(text));
        }
      }
      return new CaValidator(authorities);
    }

    private static IEnumerable<X509Certificate2> Pem(string text) {
      int at = 0;
      while ((at = text.IndexOf("-----BEGIN CERTIFICATE-----", at, StringComparison.Ordinal)) >= 0) {
        int start = at + "-----BEGIN CERTIFICATE-----".Length;
        int end = text.IndexOf("-----END CERTIFICATE-----", start, StringComparison.Ordinal);
        if (end < 0) yield break;
        X509Certificate2 cert = null;
        try {
          cert = new X509Certificate2(Convert.FromBase64String(text.Substring(start, end - start).Replace("\r", "").Replace("\n", "").Trim()));
        } catch (FormatException) {
        }
        if (cert != null) yield return cert;
        at = end;
      }
    }

    private sealed class CaValidator : qZ {
      private readonly List<X509Certificate2> authorities;

      public CaValidator(List<X509Certificate2> authorities) {
        this.authorities = authorities;
      }

      public bool g() {
        return false;
      }

      public void F(ILogger logger, byte[] certEncoded, object source, bool[] accept) {
        if (accept[0] || authorities.Count == 0) return;
        X509Certificate2 server = new X509Certificate2(certEncoded);
        using (X509Chain chain = new X509Chain()) {
          chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
          chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
          foreach (X509Certificate2 ca in authorities) chain.ChainPolicy.ExtraStore.Add(ca);
          if (!chain.Build(server)) return;
          X509Certificate2 root = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
          foreach (X509Certificate2 ca in authorities) {
            if (ca.Thumbprint == root.Thumbprint) {
              accept[0] = true;
              return;
            }
          }
        }
      }
    }
  }
}
