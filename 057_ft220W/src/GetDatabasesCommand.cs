using EvdeFen.Sql;

namespace ft220W
{
    internal class GetDatabasesCommand : GetDatabasesCommandBase
    {
        public override void Ml()
        {
            dQh param = new dQh();
            param.i("TableType", "TABLE");
            AddTable("Companies", "Query, create, update and delete the companies.", param);
            AddTable("Contacts", "Query, create, update and delete the contacts.", param);
            AddTable("Groups", "Query, create, update and delete the groups.", param);
            AddTable("Opportunities", "Query, create, update and delete the opportunities.", param);
            AddTable("Products", "Query, create, update and delete the products.", param);
        }
        public override void Me() => this.Ml();

        public override void aM(ENI e)
        {
        }

        private void AddTable(string name, string description, dQh parm)
        {
            RequestSettings t = new RequestSettings(name);
            t.y(parm);
            t.u(description);
            w.Add(t);
        }
    }
}
