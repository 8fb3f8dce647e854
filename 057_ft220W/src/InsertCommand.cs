using EvdeFen.Sql;

namespace ft220W
{
    internal class InsertCommand : EgC, ENJ
    {
        public string Mg()
        {
            return "";
        }

        public void hV(ENQ f)
        {
            A(f);
            this.Q.Q();

            base.b = oYo.i(f, base.N.GetStatement().GetTableName(), true);
            base.Y.Tf("requestType", "post");
            
            base.Y.Tf("url", q + ((QueryParserBase)(this.Q)).E());
            base.Y.Tf("postdata", Tp(this.Q.n(), "application/json"));
            a.TN(new AffectedRowsOp(new Egd(), true), base.Y);
        }
    }
}
