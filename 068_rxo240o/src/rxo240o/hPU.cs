/*
 * Holds public SAS fields, a flag U and an hZJ. The constructor calls ZZ, which calls G on every
 * SAS field except y, calls o on jhl and sets U to false.
 */
namespace rxo240o {
  internal sealed class hPU : SZB {
    public bool U = false;

    public SAS s = new SAS();

    public SAS t = new SAS();

    public SAS f = new SAS();

    public SAS D = new SAS();

    public SAS A = new SAS();

    public SAS c = new SAS();

    public SAS q = new SAS();

    public SAS J = new SAS();

    public SAS y = new SAS();

    public hZJ jhl = new hZJ();

    public hPU() {
      this.ZZ();
    }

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
