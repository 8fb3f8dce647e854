/*
 * Picks a GSS token handler and holds the session it works on. Create returns a
 * GssTokenAuthenticator only when StringHelper.o(a, a) is true and throws otherwise. SetSession
 * must be called before a subclass's ProcessToken reads GetSession.
 */
namespace PostgresDriver {
  internal abstract class GssAuthenticator {
    private GssSession session;
    public abstract byte[] ProcessToken(byte[] p0);
    public static GssAuthenticator Create(string a) {
      GssAuthenticator b;
      if (StringHelper.o(a, a)) {
        b = new GssTokenAuthenticator();
      } else {
        throw new System.Exception("Not supported GSS authentication");
      }
      return b;
    }
    public void SetSession(GssSession a) {
      session = a;
    }
    public GssSession GetSession() {
      GssSession a = session;
      return a;
    }
  }
}
