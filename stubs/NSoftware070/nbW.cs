// Stand-in for the component library embedded in the Facebook provider (part 070): keeps settings, refuses to run.
using FacebookConnector;
namespace nbW {
  /// <summary>Keeps the settings it is given; calls that would run the component refuse (RequestException).</summary>
  public class nuT : Component {
    public nuT(object p0, object p1) {
    }

    public void Uv(bool p0) {
      Set("Buffered", p0);
    }

    public void Uj(bool p0) {
      Set("Uj", p0);
    }

    public void UQ(bool p0) {
      Set("Trimmed", p0);
    }

    public void UN(string p0) {
      Set("CommandText", p0);
    }

    public System.Collections.Generic.List<object> Pu() {
      return new System.Collections.Generic.List<object>();
    }

    public System.Collections.Generic.List<object> Pb() {
      return new System.Collections.Generic.List<object>();
    }

    public System.Collections.Generic.List<object> Pa() {
      return new System.Collections.Generic.List<object>();
    }

    public string Qb() {
      return Get<string>("Catalog");
    }

    public string Qa() {
      return Get<string>("Schema");
    }

    public string Qu() {
      return Get<string>("TableName");
    }

    public string gv() {
      return Get<string>("SourceName");
    }

    public string Qx() {
      return Get<string>("Query");
    }

    public string Qw() {
      return Get<string>("ServerName");
    }

    public string gK() {
      return Get<string>("DatabaseName");
    }

    public void K(char[] p0, int p1, int p2) {
      throw Refuse("ReadChars");
    }

    public string e(string p0) {
      throw Refuse("ParseValue");
    }

    public string w(string p0) {
      throw Refuse("FormatValue");
    }

    public bool H(string p0) {
      throw Refuse("HasValue");
    }

    public void M(string p0) {
      Set("AddValue", p0);
    }

    public void Pw() {
      throw Refuse("ResetState");
    }
  }

  /// <summary>The events the component raises to its listener (the stand-in raises none).</summary>
  public interface nK {
    void hY(string p0);
    void hQ(string p0);
    void J(string p0, string p1, string p2, bool p3);
    void hB(string p0);
    void hn(int p0, string p1);
    void hh(string p0, string[] p1);
    void hV(string p0);
    void hO(string p0);
    void ht(string p0);
    void hc(string p0, string p1);
    void Y(string p0, string p1, string p2, bool p3);
    void hJ(string p0, string p1);
  }
}
