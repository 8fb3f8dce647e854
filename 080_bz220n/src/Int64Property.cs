using bz220n;
namespace bz220n {
using bz220n;
/// <summary>
/// Integer property with format fixed to "int64".
/// </summary>
internal class Int64Property : IntegerProperty {
    public Int64Property() : base("int64") {
    }
}
}
