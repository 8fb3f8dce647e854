namespace bz220n {
using bz220n;
/// <summary>
/// Integer property. The format stays null unless given, for example "int32".
/// </summary>
internal class IntegerProperty : AbstractNumericProperty {
    public IntegerProperty() : this((string) null) {
    }
    public IntegerProperty(string format) {
        y = "integer";
        t = format;
    }
}
}
