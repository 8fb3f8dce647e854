namespace bz220n {
using System;
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// Shared state for property schemas, held in plain fields behind get/set pairs. Each subclass
/// constructor sets the type string in y.
/// </summary>
internal abstract class PropertySchema : IPropertySchema {
    protected internal string d;
    protected internal string y;
    protected internal string t;
    protected internal object J;
    protected internal XmlNaming n;
    protected internal bool v;
    protected internal int r;
    protected internal string H;
    protected internal string C;
    protected internal bool S;
    protected internal bool L;
    protected internal string w;

    /// <summary>
    /// These fluent setters store the value through another setter and return this, so calls can be
    /// chained.
    /// </summary>
    public IPropertySchema NC(string value) {
        ND(value); 
        return this; 
    }
    public IPropertySchema NA(string value) {
        NQ(value); 
        return this; 
    }
    public string NP() {
        return d; 
    }
    public void Ng(string value) {
        d = value;
    } 
    public object Ny() {
        return this.J; 
    }
    /// <summary>
    /// Stores the string as is through this class's object overload. No parsing happens here.
    /// </summary>
    public void NH(string value) {
        this.NH((object) value);
    }
    public void NH(object value) {
        this.J = value; 
    }
    public int Nw() { 
        return r; 
    }
    public void NN(int value) {
        r = value; 
    }
    public string NN() {
        return y;
    }
    public void O(string value) {
        y = value;
    }
    public string NF() {
        return t; 
    }
    public void G(string value) {
        t = value; 
    }
    public XmlNaming Nz() {
        return n; 
    }
    public void NF(XmlNaming value) {
        n = value; 
    }
    public bool NR() {
        return v; 
    }
    public void NM(bool value) {
        v = value; 
    }
    public string NJ() {
        return C; 
    }
    public void ND(string value) {
        C = value; 
    }
    public string NI() {
        return H; 
    }
    public void NQ(string value) {
        H = value; 
    }
    public bool No() {
        return this.S; 
    }
    public void NU(bool value) {
        this.S = value;
    }
    public void NJ(string value) {
    }
    /// <summary>
    /// Throws NotSupportedException for every input.
    /// </summary>
    public IPropertySchema Nk(String value) {
        throw new System.NotSupportedException(); 
    }
    public string Fv() {
        return w; 
    }
    public void NI(string value) {
        w = value; 
    }
    public bool Nk() {
        return L; 
    }
    public void Nb(bool value) {
        L = value; 
    }
    public aZm<string,object> FE() {
        return E;
    }

    /// <summary>
    /// Starts empty in each instance, so FE returns null only if something replaces it.
    /// </summary>
    protected internal aZm<string,object> E = new aZm<string,object>();
}
}
