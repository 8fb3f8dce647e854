namespace bz220n {
using bz220n;
/// <summary>
/// Reference property. y is "ref", and W stores a definitions reference.
/// </summary>
internal class RefProperty : PropertySchema, IPropertySchema {
    private SchemaRef genericRef;
    
    public RefProperty() {
        this.q("ref");
    }
    public string NN() {
        return y;
    }
    public void q(string value) {
        y = value;
    }
    public void W(string value) {
        genericRef = new SchemaRef(RefType.F, value);
    }
    /// <summary>
    /// Null before W is called. Otherwise returns the short form, for example "Order" for
    /// "#/definitions/Order".
    /// </summary>
    public string e() {
        string result;
        if (genericRef != null) {
            result = genericRef.Y();
        } else {
            result = null;
        }
        return result;
    }
}
}
