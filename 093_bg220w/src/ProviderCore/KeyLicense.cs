/*
 * Holds a key byte array as a License, rendering it through KeyUtil and discarding it on Dispose.
 */
using System.ComponentModel;

namespace ProviderCore {
  internal sealed class KeyLicense : License {
    public byte[] Key;
    public KeyLicense (byte[] nid) { Key = nid; }
    public override string LicenseKey { get { return (null == Key) ? "" : KeyUtil.ToKeyString(Key, 0, Key.Length); } }
    public override void Dispose() { Key = null; }
  }
}
