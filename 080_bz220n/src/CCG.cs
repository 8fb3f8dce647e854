/*
 * CXW subtype passing format "int64", so y is "integer" and t is "int64".
 */
using bz220n;
namespace bz220n {
using bz220n;
internal class CCG : CXW {
    public CCG() : base("int64") {
    }
}
}
