namespace bz220n {
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// Body parameter. Its location is fixed to "body" at construction, and M holds its schema.
/// </summary>
internal class BodyParameter : ParameterBase, IParameter {
    internal IModel M;

    public BodyParameter() {
        NP("body");
    }
    public IModel S() {
        return M;
    }
    public void p(IModel value) {
        M = value;
    }
}
}
