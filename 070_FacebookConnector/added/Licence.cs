namespace FacebookConnector {
  /// <summary>
  /// The licence lookup of the About page: a (code, product, ref status, ref serial, install) finds no licence on this
  /// machine, so status is 1 (none) and no serial is given.
  /// </summary>
  internal static class CKx {
    public static string a(int code, string product, ref int status, ref string serial, bool install) {
      status = 1;
      serial = null;
      return null;
    }
  }

  /// <summary>The node id of this machine for the licence: none is made.</summary>
  internal static class KVW {
    public static string H() {
      return "";
    }
  }
}
