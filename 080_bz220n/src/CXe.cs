/*
 * Empty abstract CXG subclass that CCC (number) and CXW (integer) both extend.
 */
namespace bz220n {
using bz220n;
internal abstract class CXe : CXG, CXq {
}
}
