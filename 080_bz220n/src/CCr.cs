namespace bz220n {
using bz220n;
/// <summary>
/// Path parameter. The location is "path", and N is set to true at construction.
/// </summary>
internal class CCr : SimpleParameter<CCr> {
    public CCr() {
        NP("path");
        No(true);
    }
}
}
