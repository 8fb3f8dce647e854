namespace bz220n {
using bz220n;
/// <summary>
/// Number property. Subclasses fix the format to "double" or "float".
/// </summary>
internal class NumberProperty : AbstractNumericProperty {
    public NumberProperty() : this((string) null) {
    }
    public NumberProperty(string format) {
        y = "number";
        t = format;
    }
}
}
