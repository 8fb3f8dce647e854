/*
 * Number-typed property: sets y to "number" and t to the given format, null by default.
 */
namespace bz220n {
using bz220n;
internal class CCC : CXe {
    public CCC() : this((string) null) {
    }
    public CCC(string format) {
        y = "number";
        t = format;
    }
}
}
