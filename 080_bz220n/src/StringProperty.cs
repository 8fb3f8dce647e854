namespace bz220n {
using bz220n;
/// <summary>
/// String property with an optional format. J here hides the base object value, so W and Ny reach
/// different fields.
/// </summary>
internal class StringProperty : PropertySchema, IPropertySchema {
    protected internal Xqp<string> J;
    protected internal string i;
    protected internal string g = null;

    public StringProperty() : this((string) null) {
    }
    public StringProperty(string format) {
        y = "string";
        t = format;
    }
    public void W(Xqp<string> value) {
        this.J = value;
    }
    public void NJ(string value) {
        this.i = value; 
    }
}
}
