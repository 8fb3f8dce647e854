namespace bj220w
{
    // Plans the execution strategy for individual portions of a statement.
    internal abstract class NyI
    {
        private NyW owner;
        private EvdeFen.Sql.SqlQueryStatement query;

        protected abstract EvdeFen.Sql.SqlQueryStatement DW(NyW p0);

        public NyI(NyW a)
        {
            owner = a;
        }

        // Returns the query of this plan, building it on first use.
        public EvdeFen.Sql.SqlQueryStatement L()
        {
            EvdeFen.Sql.SqlQueryStatement a;

            bool c = !(query != null);
            if(c)
            {
                query = BuildQuery();
            }

            a = query;
            return a;
        }

        private EvdeFen.Sql.SqlQueryStatement BuildQuery()
        {
            return this.DW(owner);
        }

        public virtual bool Ak()
        {
            return true;
        }

        // Creates the plan matching the lowest operation the data source cannot execute.
        public static NyI V(NyW bch)
        {
            NyI result;
            switch(bch.h())
            {
                case EvdeFen.Sql.OperationRank.Where:
                    result = new Nyh(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Join:
                    result = new NyL(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Grouping:
                    result = new NyD(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Having:
                    result = new NyE(bch);
                    break;
                case EvdeFen.Sql.OperationRank.OrderBy:
                    result = new Nyq(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Offset:
                    result = new NyK(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Limit:
                    result = new Nym(bch);
                    break;
                case EvdeFen.Sql.OperationRank.SubSelect:
                    result = new NyT(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Union:
                    result = new NyF(bch);
                    break;
                case EvdeFen.Sql.OperationRank.SelectListItem:
                    result = new Nyp(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Full:
                    result = new NyA(bch);
                    break;

                default:
                    result = new NyX(bch);
                    break;
            }

            return result;
        }

        // Returns the given prefix followed by a unique number.
        public static string N(string a)
        {
            return string.Concat(a, NyI.nextId++);
        }

        private static int nextId = 1000;
    }
}
