/*
 * Wraps one URI string: lAD reports exact, case-sensitive equality with it, and lAE returns null
 * for any argument.
 */
using System;





using EvdeFen.Xml;

namespace djo250e {
  internal sealed class GGC : jy, GGu {
    protected internal string uri;

    public GGC(string uri) {
      this.uri = uri;
    }

    public string lAE(string URI) {
      return null;
    }

    public bool lAD(string URI) {
      return uri != null && uri.Equals(URI);
    }
  }
}
