/*
 * CXW subtype with format "int32", so y is "integer".
 */
using bz220n;
namespace bz220n {
using bz220n;
internal class CCd : CXW {
    public CCd() : base("int32") {
    }
}
}
