// Stand-in for the component library embedded in the Facebook provider (part 070): keeps settings, refuses to run.
using FacebookConnector;
namespace nbP {
  /// <summary>The events the component raises to its listener (the stand-in raises none).</summary>
  public interface Trr {
    void hI(string p0, string p1, string p2, string p3);
    void Bs(int p0);
    void Jd(int p0, string p1);
    void cV(int p0, int p1, bool[] p2);
    void JU(string p0, string p1);
    void cO(int p0, string p1, string p2);
    void JE(string p0, string p1);
    void n(string p0, string p1, string p2, long p3, string p4, string p5, string p6, string p7, string p8, bool p9, bool p10);
    void c(int p0, string p1, string p2, long p3, string p4, string p5, string p6);
    void JW(string p0, string p1);
    void hf(int p0, long p1, long p2, int p3);
    void R(byte[] p0, string p1, string p2, string p3, bool[] p4);
    void BI(string p0);
    void Bf(int p0);
    void hR(int p0, long p1, int p2, byte[] p3);
  }
}
