using bz220n;
namespace bz220n {
using bz220n;
/// <summary>
/// Number property whose format is always "double".
/// </summary>
internal class DoubleProperty : NumberProperty {
    public DoubleProperty() : base("double") {
    }
}
}
