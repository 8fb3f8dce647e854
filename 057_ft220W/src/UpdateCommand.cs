using EvdeFen.Sql;

namespace ft220W
{
    internal class UpdateCommand : EgC, ENJ
    {
        public string Mg()
        {
            return "";
        }

        public void hV(ENQ f)
        {
            A(f);
            this.Q.Q();

            
            Y.Tf("requestType", "patch");
            
            Y.Tf("url", q + ((QueryParserBase)(this.Q)).E());
            Y.Tf("postdata", Tp(this.Q.n(), "application/json"));
            a.TN(new AffectedRowsOp(new Egd(), true), Y);
        }
    }
}
