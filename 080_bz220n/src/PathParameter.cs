/*
 * Parameter set up at construction by NP("path") and No(true).
 */
namespace bz220n {
using bz220n;
internal class PathParameter : SimpleParameter<PathParameter> {
    public PathParameter() {
        NP("path");
        No(true);
    }
}
}
