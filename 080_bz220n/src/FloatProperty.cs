using bz220n;
namespace bz220n {
using bz220n;
/// <summary>
/// Number property whose format is always "float".
/// </summary>
internal class FloatProperty : NumberProperty {
    public FloatProperty() : base("float") {
    }
}
}
