namespace bz220n {
using System;
using bz220n;
/// <summary>
/// The whole API description. The version string b defaults to "2.0".
/// </summary>
internal class SwaggerSpec {
    protected internal string b = "2.0";
    protected internal ApiInfo u;
    protected internal string cuh;
    protected internal string g;
    protected internal Xqp<ApiTag> Q;
    protected internal Xqp<UrlScheme> J;
    protected internal aZm<string, PathItem> c;
    protected internal aZm<string, IModel> cui;
    private afe<Cmp> entries = new afe<Cmp>();
    private afe<string> names = new afe<string>();
    public void p(string value) {
        b = value; 
    }
    public void O(ApiInfo value) {
        u = value; 
    }
    public void x(string value) {
        cuh = value; 
    }
    public void f(string value) {
        g = value; 
    }
    public void T(Xqp<UrlScheme> value) {
        this.J = value;
    }
    public void r(Xqp<ApiTag> value) {
        Q = value; 
    }
    public aZm<string, PathItem> e() {
        return c;
    }
    public void d(aZm<string, PathItem> value) {
        c = value; 
    }
    public aZm<string, IModel> W() {
        return cui;
    }
    public void Y(aZm<string, IModel> value) {
        cui = value;
    }
    /// <summary>
    /// Returns the schema name behind the "200" response, either a direct reference or an array's
    /// item reference. For example, an array of "#/definitions/Order" gives "Order". Returns ""
    /// when there is no such response or no reference. operation.m() must not be null.
    /// </summary>
    public string pk(ApiOperation operation) {
        string schemaRef = "";
        ApiResponse response = operation.m().u("200");
        if (response != null) {
            IPropertySchema schema = response.u();
            if (schema is RefProperty) {
                schemaRef = ((RefProperty) schema).e();
            } else if (schema is ArrayProperty) {
                IPropertySchema items = ((ArrayProperty) schema).V();
                if (items is RefProperty) {
                    schemaRef = ((RefProperty) items).e();
                }
            }
        }
        string result = schemaRef;
        return result;
    }
    /// <summary>
    /// Returns an empty table when the name is absent and the model's own table (possibly null)
    /// when it is present. A non-ObjectTypeModel entry throws InvalidCastException, and W() must not be null.
    /// </summary>
    public aZm<string, IPropertySchema> pp(string name) {
        aZm<string, IPropertySchema> properties = new aZm<string, IPropertySchema>();
        ObjectTypeModel model = (ObjectTypeModel) this.W().u(name);
        if (model != null) {
            properties = model.p();
        }
        aZm<string, IPropertySchema> result = properties;
        return result;
    }
    /// <summary>
    /// Always true here. Subclasses may override it.
    /// </summary>
    protected internal virtual bool p(string first, string second) {
        return true;
    }
    /// <summary>
    /// Removes only spaces, so "Sales Order" becomes "SalesOrder" while tabs remain. name must not
    /// be null.
    /// </summary>
    protected internal virtual string pA(string name) {	
        return name.Replace(" ", "");
    }
}
}
