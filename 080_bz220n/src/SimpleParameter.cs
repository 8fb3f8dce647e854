namespace bz220n {
using System;
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// A parameter with a simple type: type, format, array items, numeric bounds, item counts and
/// allowed values.
/// </summary>
internal abstract class SimpleParameter<CXr> : ParameterBase, ISimpleParameter, IParameter {
    protected internal string G;
    protected internal string u;
    protected internal string k;
    protected internal IPropertySchema ctz;
    /// <summary>
    /// Hides the inherited field of the same name. Fg and FP use this one, while FD and Nz reach
    /// the base one.
    /// </summary>
    protected internal bool e;
    /// <summary>
    /// Hides the base string P. Fy and FH use this decimal, while Ft and Ny use the base string.
    /// </summary>
    protected internal decimal P;
    protected internal bool o;
    protected internal decimal v;
    protected internal Xqp<string> p;
    public int r;
    /// <summary>
    /// Hides the base bool N. FI and FQ(int) use this int, while Fs and No use the base flag.
    /// </summary>
    public int N;
    public string O;
    public bool b;
    private int maxItems;
    private int minItems;

    /// <summary>
    /// Always "csv". It applies only to array-typed parameters.
    /// </summary>
    protected internal string K() {
        return "csv";
    }
    public Xqp<string> FN() {
        return p;
    }
    public void FC(Xqp<string> value) {
        p = value;
    }
    /// <summary>
    /// There are three cases. Null sets the list to null, the h() case gives a new empty list, and
    /// otherwise each item's ToString() is added in order. A null item throws
    /// NullReferenceException.
    /// </summary>
    public void FA(XqJ values) {
        Xqp<string> list;
        if (values == null) {
            p = null;
        } else if (values.h()) {
            p = new Xqp<string>(); 
        } else {
            list = new Xqp<string>(values.L());
            foreach (object item in values) {
                list.Add(item.ToString());
            }
            p = list;
        }
    }
    public IPropertySchema FM() {
        return ctz;
    }
    public void Fl(IPropertySchema value) {
        ctz = value;
    }
    public string FH() {
        return u;
    }
    public void Ft(string value) {
        u = value; 
    }
    public string Fg() {
        return this.G; 
    }
    /// <summary>
    /// Setting the type also resets the collection format: "csv" for "array" and null otherwise. A
    /// format set earlier through Fs is overwritten.
    /// </summary>
    public void FX(string value) {
        this.G = value;
        Fs(ArrayProperty.d(value) ? this.K() : null);
    }
    public string FU() {
        return k; 
    }
    public void Fs(string value) {
        k = value; 
    }
    public void Fg(bool value) {
        e = value; 
    }
    public decimal Fy() {
        return P; 
    }
    public void FH(decimal value) {
        P = value; 
    }
    public bool FR() {
        return this.o;
    }
    public void FM(bool value) {
        this.o = value; 
    }
    public decimal Fo() { 
        return v; 
    }
    public void FU(decimal value) {
        v = value; 
    }
    public int Fw() {
        return maxItems;
    }
    public void FN(int value) {
        maxItems = value; 
    }
    public int Fz() { 
        return minItems; 
    }
    public void FF(int value) {
        minItems = value; 
    }
    public int FJ() {
        return r; 
    }
    public void FD(int value) {
        r = value;
    }
    public int FI() {
        return N;
    }
    public void FQ(int value) {
        N = value;
    }
    /// <summary>
    /// Hides the base FQ/FE pair. Through this type they use O, and through ParameterBase they use L.
    /// </summary>
    public string FQ() {
        return O;
    }
    public void FE(string value) {
        O = value;
    }
    public bool Fk() {
        return b;
    }
    public void Fb(bool value) {
        b = value;
    }
    public bool FP() {
        return e; 
    }
    /// <summary>
    /// Throws for every call.
    /// </summary>
    public Xqp<object> FF() {
        throw new System.NotSupportedException(); 
    }
}
}
