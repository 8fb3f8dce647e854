namespace bz220n {
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// Body parameter. Its location is fixed to "body" at construction, and M holds its schema.
/// </summary>
internal class BodyParameter : ParameterBase, CXi {
    internal CXo M;

    public BodyParameter() {
        NP("body");
    }
    public CXo S() {
        return M;
    }
    public void p(CXo value) {
        M = value;
    }
}
}
