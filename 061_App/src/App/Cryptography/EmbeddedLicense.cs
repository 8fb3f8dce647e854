/*
 * Wraps raw key bytes as a License; LicenseKey passes the whole array to LicenseEncoder.H on each
 * read, and Dispose drops the bytes.
 */
using System.ComponentModel;

namespace App.Cryptography {
  internal sealed class EmbeddedLicense : License {
    public byte[] KeyBytes;
    public EmbeddedLicense(byte[] keyBytes) {
      this.KeyBytes = keyBytes;
    }

    public override string LicenseKey {
      get {
        // After Dispose, or when built with null, LicenseKey returns an empty string.
        if (this.KeyBytes == null) {
          return "";
        }
        return LicenseEncoder.H(this.KeyBytes, 0, this.KeyBytes.Length);
      }
    }
    public override void Dispose() {
      this.KeyBytes = null;
    }
  }

}
