namespace bz220n {
using bz220n;
/// <summary>
/// Query parameter with its location fixed to "query".
/// </summary>
internal class QueryStringParameter : SimpleParameter<QueryStringParameter> {
    public QueryStringParameter() {
        NP("query");
    }
}
}
