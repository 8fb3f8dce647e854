// Stand-in for the component library embedded in the Facebook provider (part 070): keeps settings, refuses to run.
using FacebookConnector;
namespace nbB {
  /// <summary>Keeps the settings it is given; calls that would run the component refuse (RequestException).</summary>
  public class nun : Component {
    public nun(object p0, object p1) {
    }

    public void T(bool p0) {
      Set("Enabled", p0);
    }

    public void y(string p0) {
      Set("Filter", p0);
    }

    public void b(string p0) {
      Set("b", p0);
    }

    public void N(string p0) {
      Set("N", p0);
    }

    public void u(string p0) {
      Set("u", p0);
    }

    public void K(bool p0) {
      Set("K", p0);
    }

    public void x(bool p0) {
      Set("x", p0);
    }

    public void F(string p0) {
      Set("F", p0);
    }

    public void i(string p0) {
      Set("i", p0);
    }

    public void H(string p0) {
      Set("Key", p0);
    }

    public void z(string p0) {
      Set("z", p0);
    }

    public void j(string p0) {
      Set("j", p0);
    }

    public System.Collections.Generic.List<object> H() {
      return new System.Collections.Generic.List<object>();
    }

    public string x() {
      return Get<string>("CurrentKey");
    }

    public string S() {
      return Get<string>("Label");
    }

    public void N() {
      throw Refuse("ClearEntries");
    }
  }

  /// <summary>The events the component raises to its listener (the stand-in raises none).</summary>
  public interface CTy {
    void D(string p0);
    void S(string p0);
    void L(string p0, string p1, string p2, bool p3);
    void t(string p0);
    void a(int p0, string p1);
    void U(string p0, string[] p1);
    void W(string p0);
    void v(string p0);
    void P(string p0);
    void B(string p0, string p1);
    void n(string p0, string p1, string p2, bool p3);
    void N(string p0, string p1);
    void o(string p0);
  }
}
