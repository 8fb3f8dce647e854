// Stand-in for the component library embedded in the Facebook provider (part 070): keeps settings, refuses to run.
namespace FacebookConnector {
  /// <summary>Keeps the settings it is given; calls that would run the component refuse (RequestException).</summary>
  public class RequestEngine : Component, IUrlResolver {
    public string w(string p0) {
      throw Refuse("ResolveUrl");
    }

    public RequestEngine(object p0, object p1) {
    }

    public void Nc(string p0) {
      Set("Realm", p0);
    }

    public void NR(bool p0) {
      Set("NR", p0);
    }

    public void NO(string p0) {
      Set("Username", p0);
    }

    public void Nw(int p0) {
      Set("RetryCount", p0);
    }

    public void aH(int p0) {
      Set("BufferSize", p0);
    }

    public void K(string p0) {
      Set("Body", p0);
    }

    public void Nj(string p0) {
      Set("QueryString", p0);
    }

    public void x(string p0) {
      Set("x", p0);
    }

    public void lB(int p0) {
      Set("TimeoutSeconds", p0);
    }

    public void aq(long p0) {
      Set("MaxLength", p0);
    }

    public void Nq(string p0) {
      Set("Origin", p0);
    }

    public void Ni(string p0) {
      Set("Boundary", p0);
    }

    public int yK() {
      return Get<int>("RetryCount");
    }

    public bool es() {
      return Get<bool>("FollowingRedirects");
    }

    public void da(bool p0) {
      Set("FollowRedirects", p0);
    }

    public string Rz() {
      return Get<string>("ContentType");
    }

    public void NG(string p0) {
      Set("ContentType", p0);
    }

    private readonly System.Collections.Generic.List<object> headers = new System.Collections.Generic.List<object>();

    /// <summary>The headers the request is sent with.</summary>
    public System.Collections.Generic.List<object> yj() {
      return headers;
    }

    public void ds(CacheOptions p0) {
      Set("ResetCache", p0);
    }

    private readonly Settings proxy = new Settings();

    /// <summary>The proxy settings.</summary>
    public Settings em() {
      return proxy;
    }

    public int yg() {
      return Get<int>("AuthMode");
    }

    public string yi() {
      return Get<string>("UserAgent");
    }

    public void aD(string p0) {
      Set("UserAgent", p0);
    }

    public void aa(string p0) {
      Set("HostHeader", p0);
    }

    public bool Rx() {
      return Get<bool>("Secure");
    }

    public void Nl(string p0) {
      Set("Method", p0);
    }

    public void lP(string p0) {
      Set("Target", p0);
    }

    public void ax(string p0) {
      Set("Path", p0);
    }

    public System.Collections.Generic.List<object> yA() {
      return new System.Collections.Generic.List<object>();
    }

    public string yl() {
      return Get<string>("RawContent");
    }

    public byte[] Ri() {
      return Get<byte[]>("Payload");
    }

    public void NE(byte[] p0) {
      Set("Payload", p0);
    }

    public void NY(ParameterEntry p0) {
      Set("AddParameter", p0);
    }

    private readonly Settings credentials = new Settings();

    /// <summary>The authentication settings.</summary>
    public Settings Rj() {
      return credentials;
    }

    public void NZ(string p0) {
      Set("Charset", p0);
    }

    public void dR(FormEntry p0) {
      Set("AddEntryWithId", p0);
    }

    public void lR(FormEntry p0) {
      Set("InsertEntry", p0);
    }

    public string yF() {
      return Get<string>("BodyString");
    }

    public int x() {
      return Get<int>("TimeoutSeconds");
    }

    public byte[] yO() {
      return Get<byte[]>("RawBody");
    }

    public string yc() {
      return Get<string>("Encoding");
    }

    public string RF() {
      return Get<string>("ResponseText");
    }

    public void Nm(string p0) {
      Set("Referer", p0);
    }

    public void Nk(string p0) {
      Set("Language", p0);
    }

    public string yu() {
      return Get<string>("ProxyHeader");
    }

    public void H(string p0) {
      Set("Host", p0);
    }

    public void q(string p0) {
      Set("EncodingName", p0);
    }

    public void D(string p0) {
      Set("MimeType", p0);
    }

    public void ld() {
      throw Refuse("Reset");
    }

    public void G(string p0) {
      Set("Cookie", p0);
    }

    public void S(string p0) {
      Set("HeaderValue", p0);
    }

    public void u() {
      throw Refuse("Execute");
    }

    public void j(object p0) {
      Set("WriteStream", p0);
    }

    public void i(object p0) {
      Set("ReadStream", p0);
    }
  }

  /// <summary>The events the component raises to its listener (the stand-in raises none).</summary>
  public interface IRequestListener {
    void I(int p0, string p1);
    void t(string p0, int p1, string p2);
    void f(int p0, string p1);
    void t(int p0);
    void R(int p0, string p1);
    void P(string p0, string p1);
    void s(int p0, string p1, string p2);
    void l(string p0, bool[] p1);
    void c(string p0, string p1, string p2, string p3, string p4, bool p5);
    void h(byte[] p0, string p1, string p2, string p3, bool[] p4);
    void s(string p0);
    void I(int p0);
    void I(string p0, int p1, string p2);
    void h(int p0, long p1, int p2, byte[] p3);
  }

  /// <summary>Keeps the settings it is given; calls that would run the component refuse (RequestException).</summary>
  public class ResponseEngine : Component {
    public ResponseEngine(object p0, object p1) {
    }

    public void b(object p0) {
      Set("b", p0);
    }

    public void i(int p0) {
      Set("i", p0);
    }

    public void e(int p0) {
      Set("ChunkSize", p0);
    }

    public void y(bool p0) {
      Set("Streaming", p0);
    }

    public void M(int p0) {
      Set("M", p0);
    }

    public void lg(bool p0) {
      Set("lg", p0);
    }

    public void dp(bool p0) {
      Set("dp", p0);
    }

    public void ll(int p0) {
      Set("Timeout", p0);
    }

    public void lf(bool p0) {
      Set("lf", p0);
    }

    public void Rj(int p0) {
      Set("Priority", p0);
    }

    public bool M() {
      return Get<bool>("Streaming");
    }

    public void gn(bool p0) {
      Set("KeepAlive", p0);
    }

    public string gY() {
      return Get<string>("Location");
    }

    public void lP(string p0) {
      Set("Location", p0);
    }

    public int gQ() {
      return Get<int>("StatusCode");
    }

    public void lR(FormEntry p0) {
      Set("AddChunk", p0);
    }

    public string w(string p0) {
      throw Refuse("ReadValue");
    }

    public void xI() {
      throw Refuse("Finish");
    }

    public void N(object p0, string p1) {
      Set("Header:" + p0, p1);
    }

    public void e() {
      throw Refuse("Flush");
    }
  }

  /// <summary>The events the component raises to its listener (the stand-in raises none).</summary>
  public interface IResponseHandler {
    void f(string p0, int p1, string p2);
    void R(string p0, int p1, bool[] p2);
    void P(string p0, byte[] p1, bool p2);
    void l(string p0, int p1, string p2);
    void g(string p0, int p1, string p2);
    void f(string p0);
    void J(string p0, byte[] p1, string p2, string p3, string p4, bool[] p5);
    void h(string p0, string p1, string p2, int[] p3, string[] p4, string[] p5, string[] p6);
    void g(string p0, string p1);
  }

  /// <summary>Keeps the settings it is given; calls that would run the component refuse (RequestException).</summary>
  public class ConnectionEngine : Component {
    public ConnectionEngine(object p0, object p1) {
    }

    public void @do(string p0) {
      Set("do", p0);
    }

    public void dC(object p0) {
      Set("dC", p0);
    }

    public void lg(bool p0) {
      Set("lg", p0);
    }

    public void dp(bool p0) {
      Set("dp", p0);
    }

    public void ll(int p0) {
      Set("ll", p0);
    }

    public void dW(int p0) {
      Set("dW", p0);
    }

    public void Rj(int p0) {
      Set("Rj", p0);
    }

    public void lB(int p0) {
      Set("lB", p0);
    }

    public string w(string p0) {
      throw Refuse("ReadText");
    }
  }

  /// <summary>The events the component raises to its listener (the stand-in raises none).</summary>
  public interface IConnectionListener {
    void A(int p0, string p1);
    void A(string p0, int p1, string p2);
    void d(byte[] p0, bool p1);
    void U(int p0, string p1);
    void E(int p0, string p1);
    void J();
    void c(byte[] p0, string p1, string p2, string p3, bool[] p4);
    void R(string p0);
  }

  /// <summary>Keeps the settings it is given; calls that would run the component refuse (RequestException).</summary>
  public class JsonEngine : Component {
    public JsonEngine(object p0, object p1) {
    }

    public void o(bool p0) {
      Set("StrictMode", p0);
    }

    public void C(string p0) {
      Set("Input", p0);
    }

    public void y(string p0) {
      Set("SourceName", p0);
    }

    public void b(string p0) {
      Set("b", p0);
    }

    public void S(string p0) {
      Set("S", p0);
    }

    public void N(bool p0) {
      Set("N", p0);
    }

    public void K(bool p0) {
      Set("K", p0);
    }

    public void L(string p0) {
      Set("L", p0);
    }

    public void T(string p0) {
      Set("T", p0);
    }

    public void u(string p0) {
      Set("CurrentName", p0);
    }

    public void M(string p0) {
      Set("M", p0);
    }

    public System.Collections.Generic.List<object> C() {
      return new System.Collections.Generic.List<object>();
    }

    public string p() {
      return Get<string>("CurrentPath");
    }

    public int v() {
      return Get<int>("TokenType");
    }

    public string a() {
      return Get<string>("NextToken");
    }

    public string y() {
      return Get<string>("SourceName");
    }

    public void w(char[] p0, int p1, int p2) {
      throw Refuse("ReadChars");
    }

    public string w(string p0) {
      throw Refuse("ReadString");
    }

    public int og(int p0) {
      throw Refuse("ReadInt");
    }

    public string oW(int p0) {
      throw Refuse("ReadDecimal");
    }

    public int F() {
      return Get<int>("Depth");
    }

    public bool oo(string p0) {
      throw Refuse("HasProperty");
    }

    public void i() {
      throw Refuse("SkipValue");
    }

    public void o() {
      throw Refuse("CloseScope");
    }

    public bool oC(string p0) {
      throw Refuse("HasKey");
    }
  }

  /// <summary>The events the component raises to its listener (the stand-in raises none).</summary>
  public interface IJsonReaderHandler {
    void P(string p0);
    void Y();
    void l(string p0);
    void W(int p0, string p1);
    void g(string p0);
    void A(string p0);
    void Q();
    void d(string p0);
  }

  /// <summary>Keeps the settings it is given; calls that would run the component refuse (RequestException).</summary>
  public class nlJ : Component, IUrlResolver, nyZ {
    public string w(string p0) {
      throw Refuse("ResolveUrl");
    }

    public nlJ(object p0, object p1) {
    }

    public void K(string p0) {
      Set("K", p0);
    }

    public void T(int p0) {
      Set("T", p0);
    }

    public void q(string p0) {
      Set("User", p0);
    }

    public void aH(int p0) {
      Set("aH", p0);
    }

    public void G(string p0) {
      Set("G", p0);
    }

    public void K(bool p0) {
      Set("UseSsl", p0);
    }

    public void XJ(string p0) {
      Set("Region", p0);
    }

    public void Xs(string p0) {
      Set("Xs", p0);
    }

    public void lB(int p0) {
      Set("Timeout", p0);
    }

    private readonly Settings proxy = new Settings();

    /// <summary>The proxy settings.</summary>
    public Settings em() {
      return proxy;
    }

    public byte[] e() {
      return Get<byte[]>("SessionBytes");
    }

    public void XK(byte[] p0) {
      Set("SessionBytes", p0);
    }

    private readonly Settings credentials = new Settings();

    /// <summary>The authentication settings.</summary>
    public Settings Rj() {
      return credentials;
    }

    public void Xq(int p0) {
      Set("StorageProviderCode", p0);
    }

    public void XB(string p0) {
      Set("Endpoint", p0);
    }

    public string Px() {
      return Get<string>("Status");
    }

    public void XD(string p0) {
      Set("ProfileName", p0);
    }
  }
}
