/*
 * A non-empty token is handed to the session's Vs and gets an empty reply. A null or empty token
 * returns the session's a(), which requires the session to also be a CopyHelper.
 */
namespace PostgresDriver {
  internal sealed class GssTokenAuthenticator : GssAuthenticator {
    public override byte[] ProcessToken(byte[] a) {
      byte[] b;
      if (a != null && a.Length > 0) {
        GetSession().Vs(a);
        b = new byte[0];
      } else {
        b = ((CopyHelper)GetSession()).a();
      }
      return b;
    }
  }
}
