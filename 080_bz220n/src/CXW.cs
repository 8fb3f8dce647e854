/*
 * Integer property: sets y to "integer" and t to the given format.
 */
namespace bz220n {
using bz220n;
internal class CXW : CXe {
    public CXW() : this((string) null) {
    }
    public CXW(string format) {
        y = "integer";
        t = format;
    }
}
}
