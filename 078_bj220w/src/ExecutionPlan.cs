/*
 * Chooses and holds the plan for the part of a statement that the data source cannot run. V reads
 * the tracker's lowest unsupported rank through h() and builds the subclass for that rank, falling
 * back to DefaultPlan for any rank without a case of its own. Each plan keeps its tracker and asks
 * its subclass for the query through DW only when L is first called, then reuses that query. N
 * hands out numbered names from one counter shared by all plans.
 */
namespace bj220w
{
    // Plans the execution strategy for individual portions of a statement.
    internal abstract class ExecutionPlan
    {
        private UnsupportedOperationTracker owner;
        /// <summary>
        /// Null until L first runs; if DW returns null the field stays null and the next call to L
        /// runs DW again.
        /// </summary>
        private EvdeFen.Sql.SqlQueryStatement query;

        /// <summary>
        /// Subclasses build the query from the tracker passed in; it is reached only through
        /// BuildQuery, which passes the tracker given to the constructor.
        /// </summary>
        protected abstract EvdeFen.Sql.SqlQueryStatement DW(UnsupportedOperationTracker p0);

        public ExecutionPlan(UnsupportedOperationTracker a)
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
        public static ExecutionPlan V(UnsupportedOperationTracker bch)
        {
            ExecutionPlan result;
            switch(bch.h())
            {
                case EvdeFen.Sql.OperationRank.Where:
                    result = new WherePlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Join:
                    result = new JoinPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Grouping:
                    result = new GroupingPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Having:
                    result = new HavingPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.OrderBy:
                    result = new OrderByPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Offset:
                    result = new OffsetPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Limit:
                    result = new LimitPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.SubSelect:
                    result = new SubSelectPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Union:
                    result = new UnionPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.SelectListItem:
                    result = new SelectListItemPlan(bch);
                    break;
                case EvdeFen.Sql.OperationRank.Full:
                    result = new FullPlan(bch);
                    break;

                // Ranks that have no case of their own, such as None, get DefaultPlan.
                default:
                    result = new DefaultPlan(bch);
                    break;
            }

            return result;
        }

        // Returns the given prefix followed by a unique number.
        public static string N(string a)
        {
            // The counter is read before it is incremented, so the first call with "t" gives
            // "t1000" and the next gives "t1001"; the counter is static, so every plan draws from
            // the same sequence.
            return string.Concat(a, ExecutionPlan.nextId++);
        }

        private static int nextId = 1000;
    }
}
