namespace rxo240o {
  /// <summary>
  /// Builds JWS header parameters, optionally embedding certificate data selected by
  /// certificateFormat bit flags.
  /// </summary>
  internal sealed class JwsHeaderBuilder : hPi {
    private int algorithm = 0;

    private int certificateFormat = 0;

    private TextBuffer certificateSource = new TextBuffer();

    public JwsHeaderBuilder() {
      this.MiU();
    }

    public void n(int value) {
      this.algorithm = value;
    }

    public string F() {
      string name = JwsHeaderBuilder.AlgorithmName(this.algorithm);
      return name;
    }

    public override void MiU() {
      base.MiU();
      this.algorithm = 0;
      this.certificateFormat = 0;
      this.certificateSource.G();
    }

    /// <summary>
    /// True for the RSA-family codes 3, 4, 5, 9, 10 and 11.
    /// </summary>
    public bool L() {
      bool result = this.algorithm == 3 || this.algorithm == 4 || this.algorithm == 5 || this.algorithm == 9 || this.algorithm == 10 || this.algorithm == 11;
      return result;
    }

    /// <summary>
    /// True for the EC codes 6, 7, 8 and 12.
    /// </summary>
    public bool a() {
      bool result = this.algorithm == 6 || this.algorithm == 7 || this.algorithm == 8 || this.algorithm == 12;
      return result;
    }

    public void t(string value) {
      this.certificateSource.p(value);
    }

    public string w() {
      string value = this.certificateSource.m();
      return value;
    }

    public void I(int value) {
      this.certificateFormat = value;
    }

    public int V() {
      int value = this.certificateFormat;
      return value;
    }

    /// <summary>
    /// Flags: 1 is a thumbprint, 2 and 4 are the two certificate forms, and 8 is JWK, which always
    /// throws.
    /// </summary>
    public bool b() {
      bool result = !((this.certificateFormat & 1) == 0);
      return result;
    }

    public bool t() {
      bool result = !((this.certificateFormat & 2) == 0);
      return result;
    }

    public bool s() {
      bool result = !((this.certificateFormat & 4) == 0);
      return result;
    }

    public bool o() {
      bool result = !((this.certificateFormat & 8) == 0);
      return result;
    }

    protected internal override void MST(SfU headers) {
      hPi.F(headers, "alg", this.F(), 2);
      // Certificates are only loaded for asymmetric algorithms with some flag set. Flags 1, 2 and
      // 4 require a certificate to be present, otherwise error 205 is raised.
      bool check = this.V() != 0 && (this.a() || this.L());
      if (check) {
        check = (this.b() || this.t() || this.s()) && (jgd.yy() || hBA.RX(jgd.je()));
        if (check) {
          throw new ComponentException(205,
            "Certificate must be set to an X.509 certificate for the specified IncludeCertificateFormat.");
        }

        base.V();
        SfU certificates = new SfU();
        SPN.E(this.jgd, this.certificateSource.m(), certificates);
        for (int index = 0; index < certificates.Count; index++) {
          this.H(hBA.dO(((SPi) certificates[index]).lk()));
        }
      }

      // The thumbprint is written only for asymmetric algorithms, while flags 2 and 4 use the
      // first certificate in the chain without that check.
      TextList chain = this.y();
      check = this.b() && (this.L() || this.a());
      if (check) {
        TextBuffer thumbprint = new TextBuffer();
        hPi.y(chain, thumbprint);
        this.E(thumbprint.m());
      }

      check = this.t();
      if (check) {
        SPi certificate = new SPi(7, chain.w(0), "", "*");
        this.G(certificate.jR());
      }

      check = this.s();
      if (check) {
        SPi certificate = new SPi(7, chain.w(0), "", "*");
        this.I(certificate.jh());
      }

      // Flag 8 always throws error 206, after the other headers have been set.
      check = this.o();
      if (check) {
        throw new ComponentException(206, "JWK is not yet implemented for IncludeCertificateFormat.");
      }
    }

    public override object Clone() {
      JwsHeaderBuilder copy = (JwsHeaderBuilder) MemberwiseClone();
      copy.certificateSource = new TextBuffer(this.certificateSource.m());
      return copy;
    }

    private static string AlgorithmName(int value) {
      string name;
      switch (value) {
      case 0:
        name = "HS256";
        break;
      case 1:
        name = "HS384";
        break;
      case 2:
        name = "HS512";
        break;
      case 3:
        name = "RS256";
        break;
      case 4:
        name = "RS384";
        break;
      case 5:
        name = "RS512";
        break;
      case 6:
        name = "ES256";
        break;
      case 7:
        name = "ES384";
        break;
      case 8:
        name = "ES512";
        break;
      case 9:
        name = "PS256";
        break;
      case 10:
        name = "PS384";
        break;
      case 11:
        name = "PS512";
        break;
      // Code 99 maps to none, and code 12 comes after it in this list.
      case 99:
        name = "none";
        break;
      case 12:
        name = "ES256K";
        break;
      default:
        name = "";
        break;
      }

      return name;
    }
  }
}
