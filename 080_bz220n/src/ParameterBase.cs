namespace bz220n {
/// <summary>
/// Common parameter state. Subclasses set E to the location, such as "body", "path", "query" or
/// "formData". N starts false, and path parameters set it to true.
/// </summary>
internal abstract class ParameterBase {
    protected internal string E;
    protected internal string Y;
    protected internal string P;
    protected internal string A;
    protected internal string L;
    protected internal bool N = false;
    protected internal bool e;
    protected internal bool l;

    public string FX() {
        return E; 
    }
    public void NP(string value) {
        E = value; 
    }
    public string Fl() {
        return Y; 
    }
    public void NR(string value) {
        Y = value; 
    }
    public string Ft() {
        return P; 
    }
    public void Ny(string value) {
        P = value; 
    }
    public bool Fs() {
        return N; 
    }
    public void No(bool value) {
        N = value; 
    }
    public string FC() {
        return A; 
    }
    public bool FA() {
        return l; 
    }
    public void Nw(bool value) {
        l = value; 
    }
    public bool FD() {
        return e; 
    }
    public void Nz(bool value) {
        e = value; 
    }
    public void Fv(string value) {
          A = value; 
      }
      public string FQ() {
          return L; 
      }
      public void FE(string value) {
          L = value;
      }
      public aZm<string,object> Fb() {
          return this.vendorExtensions;
      }

      private aZm<string, object> vendorExtensions = new aZm<string,object>();
}
}
