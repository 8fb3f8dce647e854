/*
 * Holds signing-related state whose defaults are C14N and RSA-SHA1, plus a nested hPU; the
 * constructor and ZZ both run m(false), resetting the public fields and jht.
 */
namespace rxo240o {
  internal sealed class hPx : SZB {
    public bool y = false;

    private TextBuffer U = new TextBuffer();

    public TextBuffer J = new TextBuffer();

    public TextBuffer F = new TextBuffer();

    public TextBuffer L = new TextBuffer();

    public TextBuffer g = new TextBuffer();

    public TextBuffer a = new TextBuffer();

    public TextBuffer w = new TextBuffer();

    public SfU c = new SfU();

    public hPU jht = new hPU();

    public hPx() {
      this.ZZ();
    }

    public override void ZZ() {
      this.m(false);
    }

    public void m(bool keepInner) {
      this.J.G();
      this.F.p("C14N");
      this.L.p("RSA-SHA1");
      this.g.G();
      this.a.G();
      this.c.Clear();
      this.w.G();
      // Passing true keeps jht's contents, so only this object's own fields are reset.
      bool keep = keepInner;
      if (!keep) {
        this.jht.ZZ();
      }

      this.y = false;
    }
  }
}
