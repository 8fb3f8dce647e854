/*
 * Root of an API document. It holds version string b, which defaults to "2.0", info CCo, two
 * strings, two lists, path entries c mapping names to CCS and models cui mapping names to CXo. pk
 * maps an operation to the reference of its 200 response schema, and pp maps a model name to its
 * properties.
 */
namespace bz220n {
using System;
using bz220n;
internal class CmJ {
    protected internal string b = "2.0";
    protected internal CCo u;
    protected internal string cuh;
    protected internal string g;
    protected internal Xqp<CmK> Q;
    protected internal Xqp<Cma> J;
    protected internal aZm<string, CCS> c;
    protected internal aZm<string, CXo> cui;
    private afe<Cmp> entries = new afe<Cmp>();
    private afe<string> names = new afe<string>();
    public void p(string value) {
        b = value; 
    }
    public void O(CCo value) {
        u = value; 
    }
    public void x(string value) {
        cuh = value; 
    }
    public void f(string value) {
        g = value; 
    }
    public void T(Xqp<Cma> value) {
        this.J = value;
    }
    public void r(Xqp<CmK> value) {
        Q = value; 
    }
    public aZm<string, CCS> e() {
        aZm<string,CCS> result = c;
        return result;
    }
    public void d(aZm<string, CCS> value) {
        c = value; 
    }
    public aZm<string, CXo> W() {
        aZm<string, CXo> result = cui;
        return result;
    }
    public void Y(aZm<string, CXo> value) {
        cui = value;
    }
    /// <summary>
    /// Looks up response "200". A CCH schema gives its e() value, and a CXV gives its items' e()
    /// value when the items are a CCH. Otherwise, or when there is no "200" entry, the result stays
    /// "". A CCH without a reference gives null, and operation.m() must not be null.
    /// </summary>
    public string pk(CCi operation) {
        string schemaRef = "";
        CmB response = operation.m().u("200");
        if (response != null) {
            CXq schema = response.u();
            if (schema is CCH) {
                schemaRef = ((CCH) schema).e();
            } else if (schema is CXV) {
                CXq items = ((CXV) schema).V();
                if (items is CCH) {
                    schemaRef = ((CCH) items).e();
                }
            }
        }
        string result = schemaRef;
        return result;
    }
    /// <summary>
    /// An unknown name returns an empty aZm, and a CCe without properties returns null. The cast
    /// throws InvalidCastException when the stored CXo is not a CCe, and cui must have been set
    /// through Y.
    /// </summary>
    public aZm<string, CXq> pp(string name) {
        aZm<string, CXq> properties = new aZm<string, CXq>();
        CCe model = (CCe) this.W().u(name);
        if (model != null) {
            properties = model.p();
        }
        aZm<string, CXq> result = properties;
        return result;
    }
    /// <summary>
    /// Returns true for any pair; being virtual, it may be overridden by a subclass.
    /// </summary>
    protected internal virtual bool p(string first, string second) {
        bool result = true;
        return result;
    }
    /// <summary>
    /// Removes only space characters, so "Sales Order" becomes "SalesOrder" while tabs stay. A null
    /// name throws.
    /// </summary>
    protected internal virtual string pA(string name) {	
        string result = name.Replace(" ", "");
        return result;
    }
}
}
