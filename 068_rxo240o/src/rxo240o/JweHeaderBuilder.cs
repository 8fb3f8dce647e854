namespace rxo240o {
  /// <summary>
  /// Builds JWE header parameters. Numeric codes are mapped to the JOSE algorithm and encryption
  /// names.
  /// </summary>
  internal sealed class JweHeaderBuilder : hPi {
    private int algorithm = 0;

    private int encryption = 0;

    private int pbesCount = 0;

    private int extra = 0;

    private TextBuffer compression = new TextBuffer();

    private TextBuffer partyUInfo = new TextBuffer();

    private TextBuffer partyVInfo = new TextBuffer();

    private hfT ephemeralKey = new hfT();

    private hZQ pbesSalt = new hZQ();

    public JweHeaderBuilder() {
      this.MiU();
    }

    public string F() {
      string name = JweHeaderBuilder.AlgorithmName(this.algorithm);
      return name;
    }

    public void F(int value) {
      this.algorithm = value;
    }

    public void L(string value) {
      this.compression.p(value);
    }

    public string L() {
      string value = this.compression.m();
      return value;
    }

    public void a(string value) {
      JweHeaderBuilder.ParseInfo(value, this.partyUInfo);
    }

    public string a() {
      string value = this.partyUInfo.m();
      return value;
    }

    public void w(string value) {
      JweHeaderBuilder.ParseInfo(value, this.partyVInfo);
    }

    public string w() {
      string value = this.partyVInfo.m();
      return value;
    }

    public void V(TextBuffer target) {
      JweHeaderBuilder.F(this.ephemeralKey, target);
    }

    public void b(int value) {
      this.encryption = value;
    }

    public string V() {
      string name = JweHeaderBuilder.EncryptionName(this.encryption);
      return name;
    }

    public override void MiU() {
      base.MiU();
      this.compression.G();
      this.partyUInfo.G();
      this.partyVInfo.G();
      this.ephemeralKey.k();
      this.pbesSalt.k();
      this.pbesCount = 0;
      this.algorithm = 0;
      this.encryption = 0;
      this.extra = 0;
    }

    /// <summary>
    /// Only alg is always written. The other parameters are added only when they have a value, with
    /// zero counts and empty values left out.
    /// </summary>
    protected internal override void MST(SfU headers) {
      TextBuffer buffer = new TextBuffer();
      hPi.F(headers, "alg", this.F(), 2);
      string enc = this.V();
      bool skip = hBA.RX(enc);
      if (!skip) {
        hPi.F(headers, "enc", enc, 2);
      }

      skip = this.compression.d() <= 0;
      if (!skip) {
        hPi.F(headers, "zip", this.compression.m(), 2);
      }

      // epk is passed with kind 0, because the value is a JSON object rather than a string.
      skip = this.ephemeralKey.q();
      if (!skip) {
        buffer.G();
        this.V(buffer);
        hPi.F(headers, "epk", buffer.m(), 0);
      }

      skip = this.partyUInfo.d() <= 0;
      if (!skip) {
        buffer.G();
        // apu, apv and p2s are written base64url-encoded from their raw bytes.
        hPO.j(this.partyUInfo.u(), 0, this.partyUInfo.d(), buffer);
        hPi.F(headers, "apu", buffer.m(), 2);
      }

      skip = this.partyVInfo.d() <= 0;
      if (!skip) {
        buffer.G();
        hPO.j(this.partyVInfo.u(), 0, this.partyVInfo.d(), buffer);
        hPi.F(headers, "apv", buffer.m(), 2);
      }

      skip = this.pbesCount <= 0;
      if (!skip) {
        buffer.G();
        buffer.o(this.pbesCount);
        hPi.F(headers, "p2c", buffer.m(), 3);
      }

      skip = this.pbesSalt.c() <= 0;
      if (!skip) {
        buffer.G();
        hPO.j(this.pbesSalt.u(), 0, this.pbesSalt.c(), buffer);
        hPi.F(headers, "p2s", buffer.m(), 2);
      }
    }

    /// <summary>
    /// The copy is shallow, so the TextBuffer and key objects stay shared with the original.
    /// </summary>
    public override object Clone() {
      object copy = MemberwiseClone();
      return copy;
    }

    /// <summary>
    /// Writes an EC public key as a JWK. The private d member is added only when the key is not
    /// public-only. Unknown curve ids throw error 101.
    /// </summary>
    public static void F(hfT key, TextBuffer target) {
      int curveId = key.d();
      string curve;
      switch (curveId) {
      case 0:
        curve = "P-256";
        break;
      case 1:
        curve = "P-384";
        break;
      case 2:
        curve = "P-521";
        break;
      case 10:
        curve = "secp256k1";
        break;
      default:
        throw new ComponentException(101, "Invalid EC curve.");
      }

      SlP writer = new SlP(null, new object());
      writer.JF();
      writer.L("kty", "EC", 2);
      writer.L("crv", curve, 2);
      TextBuffer encoded = new TextBuffer();
      byte[] x = key.p();
      hPO.j(x, 0, x.Length, encoded);
      writer.L("x", encoded.m(), 2);
      byte[] y = key.s();
      encoded.G();
      hPO.j(y, 0, y.Length, encoded);
      writer.L("y", encoded.m(), 2);
      bool publicOnly = key.E();
      if (!publicOnly) {
        byte[] d = key.j();
        encoded.G();
        hPO.j(d, 0, d.Length, encoded);
        writer.L("d", encoded.m(), 2);
      }

      writer.JL();
      target.y(writer.L());
    }

    private static string AlgorithmName(int value) {
      string name;
      switch (value) {
      case 0:
        name = "RSA1_5";
        break;
      case 1:
        name = "RSA-OAEP";
        break;
      case 2:
        name = "RSA-OAEP-256";
        break;
      case 3:
        name = "A128KW";
        break;
      case 4:
        name = "A192KW";
        break;
      case 5:
        name = "A256KW";
        break;
      case 6:
        name = "dir";
        break;
      case 7:
        name = "ECDH-ES";
        break;
      case 8:
        name = "ECDH-ES+A128KW";
        break;
      case 9:
        name = "ECDH-ES+A192KW";
        break;
      case 10:
        name = "ECDH-ES+A256KW";
        break;
      case 11:
        name = "A128GCMKW";
        break;
      case 12:
        name = "A192GCMKW";
        break;
      case 13:
        name = "A256GCMKW";
        break;
      case 14:
        name = "PBES2-HS256+A128KW";
        break;
      case 15:
        name = "PBES2-HS384+A192KW";
        break;
      case 16:
        name = "PBES2-HS512+A256KW";
        break;
      // An unknown code yields an empty name, and alg is then written empty.
      default:
        name = "";
        break;
      }

      return name;
    }

    private static string EncryptionName(int value) {
      string name;
      switch (value) {
      case 0:
        name = "A128CBC-HS256";
        break;
      case 1:
        name = "A192CBC-HS384";
        break;
      case 2:
        name = "A256CBC-HS512";
        break;
      case 3:
        name = "A128GCM";
        break;
      case 4:
        name = "A192GCM";
        break;
      case 5:
        name = "A256GCM";
        break;
      // An empty name makes MST leave out enc.
      default:
        name = "";
        break;
      }

      return name;
    }

    /// <summary>
    /// A value with a [b64] or [B64] prefix is base64-decoded after the 5-character prefix is
    /// stripped; any other value is stored as is.
    /// </summary>
    private static void ParseInfo(string value, TextBuffer target) {
      target.p(value);
      bool plain = !target.RH("[b64]") && !target.RH("[B64]");
      if (!plain) {
        TextBuffer encoded = new TextBuffer();
        encoded.p(target.qf(5));
        target.G();
        hPO.a(encoded.m(), target);
      }
    }
  }
}
