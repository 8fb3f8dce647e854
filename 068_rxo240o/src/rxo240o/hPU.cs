/*
 * Groups nine public text buffers, a text list and flag U; the constructor runs ZZ so each new
 * instance starts reset.
 */
namespace rxo240o {
  internal sealed class hPU : SZB {
    public bool U = false;

    public TextBuffer s = new TextBuffer();

    public TextBuffer t = new TextBuffer();

    public TextBuffer f = new TextBuffer();

    public TextBuffer D = new TextBuffer();

    public TextBuffer A = new TextBuffer();

    public TextBuffer c = new TextBuffer();

    public TextBuffer q = new TextBuffer();

    public TextBuffer J = new TextBuffer();

    public TextBuffer y = new TextBuffer();

    public TextList jhl = new TextList();

    public hPU() {
      this.ZZ();
    }

    /// <summary>
    /// hPx.m calls this to reset its nested jht unless asked to keep it.
    /// </summary>
    public override void ZZ() {
      this.s.G();
      this.t.G();
      this.f.G();
      this.D.G();
      this.A.G();
      this.c.G();
      this.q.G();
      this.J.G();
      this.jhl.o();
      this.U = false;
    }
  }
}
