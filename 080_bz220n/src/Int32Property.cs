using bz220n;
namespace bz220n {
using bz220n;
/// <summary>
/// Integer property with format fixed to "int32".
/// </summary>
internal class Int32Property : IntegerProperty {
    public Int32Property() : base("int32") {
    }
}
}
