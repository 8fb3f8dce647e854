/*
 * Query parameter: the constructor sets CXY's E field to "query" through NP.
 */
namespace bz220n {
using bz220n;
internal class CCU : CXS<CCU> {
    public CCU() {
        NP("query");
    }
}
}
