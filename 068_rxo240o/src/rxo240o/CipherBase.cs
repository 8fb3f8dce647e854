namespace rxo240o {
  /// <summary>
  /// Base for ciphers chosen by algorithm name held in jhm.
  /// </summary>
  internal class CipherBase : SZB {
    protected internal TextBuffer jhm = new TextBuffer();

    public CipherBase(object owner, object state) : base(owner, state) {
    }

    /// <summary>
    /// True for any AES variant, including the GCM ones reported by E.
    /// </summary>
    protected internal bool y() {
      bool result = SZB.F(this.jhm.m(), "AES128") || SZB.F(this.jhm.m(), "AES192") || SZB.F(this.jhm.m(), "AES256") || this.E();
      return result;
    }

    protected internal bool E() {
      bool result = SZB.F(this.jhm.m(), "AES128GCM") || SZB.F(this.jhm.m(), "AES192GCM") || SZB.F(this.jhm.m(),
        "AES256GCM");
      return result;
    }
  }
}
