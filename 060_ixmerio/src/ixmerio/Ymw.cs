/*
 * Holds one shared static instance h, whose three string fields the static constructor sets once.
 */
namespace ixmerio {
  internal class Ymw {
    public static ixmerio.Ymw h = new ixmerio.Ymw();
    public string q;
    public string t;
    public string c;
    static Ymw() {
      ixmerio.Ymw.h.q = "a";
      ixmerio.Ymw.h.t = "b";
      ixmerio.Ymw.h.c = "c";
    }
    public Ymw() {
    }
  }
}
