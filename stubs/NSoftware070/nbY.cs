// Stand-in for the component library embedded in the Facebook provider (part 070): keeps settings, refuses to run.
using FacebookConnector;
namespace nbY {
  /// <summary>Keeps the settings it is given; calls that would run the component refuse (RequestException).</summary>
  public class nlb : Component {
    public nlb(object p0, object p1) {
    }

    public void a(bool p0) {
      Set("a", p0);
    }

    public void e(string p0) {
      Set("e", p0);
    }

    public void u(bool p0) {
      Set("u", p0);
    }

    public void b(bool p0) {
      Set("b", p0);
    }

    public void N(bool p0) {
      Set("N", p0);
    }

    public void Xd(string p0) {
      Set("Xd", p0);
    }

    public void XW(object p0) {
      Set("XW", p0);
    }

    public void Xa(string p0) {
      Set("Xa", p0);
    }

    public void Xs(string p0) {
      Set("Xs", p0);
    }

    public void y(bool p0) {
      Set("y", p0);
    }

    public void Xl(string p0) {
      Set("Xl", p0);
    }

    public void XQ(bool p0) {
      Set("XQ", p0);
    }

    public void XJ(bool p0) {
      Set("XJ", p0);
    }

    public Value o() {
      throw Refuse("GetEncryptedValue");
    }

    public string w(string p0) {
      throw Refuse("TransformValue");
    }
  }

  /// <summary>The events the component raises to its listener (the stand-in raises none).</summary>
  public interface CTP {
    void i(int p0, string p1);
    void o(string p0, string p1, string p2, string p3);
    void e(string p0, string p1, string p2, byte[] p3);
  }
}
