using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// A node of the evaluator that holds no children and gives no value of its own (functions, conditions and
    /// formula columns that the part's query plans list): a leaf with the EvaluatorNodeBase defaults.
    /// </summary>
    internal abstract class EvaluatorNode : EvaluatorNodeBase {
        protected EvaluatorNode(string label, IExpressionNode parent) : base(label, parent) {
        }

        public override VBA<VZR> Mg() {
            return null;
        }

        protected override ColumnInfo eA(int index, int dataType) {
            return new ColumnInfo(null, null, Mo(), Mo(), dataType, 0);
        }

        protected override IEvaluatorValue cn(VZI row) {
            return null;
        }

        public override void eM(VZR oldChild, VZR newChild) {
        }

        public override void cj(Njj collector) {
        }

        public override IEvaluatorValue cP(VZI row) {
            return cs(row);
        }

        public override bool MB() {
            return false;
        }

        public override bool MM() {
            return false;
        }

        public override bool Mq() {
            return false;
        }

        public override bool MD() {
            return false;
        }

        public override void cW(NNp value) {
        }

        public override string MA() {
            return Mo();
        }

        public override string MH() {
            return null;
        }

        public override int MW() {
            return -1;
        }

        public override int Mf() {
            return 0;
        }

        public override IExpressionNode[] MR() {
            return new IExpressionNode[0];
        }
    }

    internal partial class WherePlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class JoinPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class GroupingPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class HavingPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class OrderByPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class OffsetPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class LimitPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class SubSelectPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class UnionPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class SelectListItemPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class FullPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }

    internal partial class DefaultPlan {
        /// <summary>The plan's query: the statement the plan was made for.</summary>
        protected override SqlQueryStatement DW(UnsupportedOperationTracker owner) {
            return owner.K() as SqlQueryStatement;
        }
    }
}

namespace bj220w {
    /// <summary>A node of the tree of (sub-)queries: DH is the node it hangs under; ql lets a visitor walk it.</summary>
    internal abstract class QueryTreeNode<T> {
        private readonly QueryTreeNode<T> parent;

        protected QueryTreeNode(QueryTreeNode<T> parent) {
            this.parent = parent;
        }

        public QueryTreeNode<T> DH() {
            return parent;
        }

        public abstract void ql<Q>(NOu<Q, T> visitor);
    }

    /// <summary>A query-tree node that passes a visitor to its own walk (qn); DB builds its formulas.</summary>
    internal abstract class NNV<T> : QueryTreeNode<T> {
        protected NNV(QueryTreeNode<T> parent) : base(parent) {
        }

        /// <summary>The source of the formula builder of the query's columns.</summary>
        public FormulaSource DB { get; internal set; } = new FormulaSource();

        public override void ql<Q>(NOu<Q, T> visitor) {
            qn(visitor);
        }

        protected abstract void qn<Q>(NOu<Q, T> visitor);
    }
}

namespace bj220w {
    /// <summary>
    /// The answer whether the service can run an UPDATE or DELETE: Complete or None, with no unsupported
    /// elements, operations or tips.
    /// </summary>
    internal sealed class ZB : IQueryEvaluationResult {
        private readonly ResultInfo resultInfo;

        public ZB(ResultInfo resultInfo) {
            this.resultInfo = resultInfo;
        }

        public ResultInfo GetResultInfo() {
            return resultInfo;
        }

        public SQLQuery GetExecutableQuery() {
            return null;
        }

        public ItemList<object> GetUnsupportedElements() {
            return new ItemList<object>();
        }

        public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
            return null;
        }

        public KeyValueMap<object, object> GetExecutionTips() {
            return null;
        }
    }

    /// <summary>A list of columns: X adds one, Q counts them, S gives them.</summary>
    internal sealed partial class TZ {
        private readonly System.Collections.Generic.List<ColumnInfo> columns = new System.Collections.Generic.List<ColumnInfo>();

        public TZ() {
        }

        public TZ(ColumnInfo[] columnInfos) {
            if (columnInfos != null) {
                columns.AddRange(columnInfos);
            }
        }

        public void X(ColumnInfo column) {
            columns.Add(column);
        }

        /// <summary>Ends a change of the list (nothing to do: the list is kept as it is).</summary>
        public void b() {
        }

        public int Q() {
            return columns.Count;
        }

        /// <summary>The position of the column of a name (without regard to case), else -1.</summary>
        public int Q(string name, object table) {
            for (int i = 0; i < columns.Count; i++) {
                if (string.Equals(columns[i].GetColumnName(), name, System.StringComparison.OrdinalIgnoreCase)) {
                    return i;
                }
            }
            return -1;
        }

        public ColumnInfo[] S() {
            return columns.ToArray();
        }
    }

    /// <summary>
    /// Arithmetic on the evaluator's values: G adds two numbers, t divides a number (the average of two values
    /// is t(G(a, b), 2)); Op.B is the kind of a value that is a set of values.
    /// </summary>
    internal static class VZV {
        internal static class Op {
            public static readonly Kind B = new Kind((int)System.Data.DbType.Object);
        }

        internal sealed class Kind {
            private readonly int code;

            public Kind(int code) {
                this.code = code;
            }

            public int K() {
                return code;
            }
        }

        internal static IEvaluatorValue G(IEvaluatorValue left, IEvaluatorValue right, NOV context) {
            if (left == null || right == null || left.cI() || right.cI()) {
                return new EvaluatorValue(null);
            }
            return new EvaluatorValue(System.Convert.ToDecimal(left.cY()) + System.Convert.ToDecimal(right.cY()));
        }

        internal static IEvaluatorValue t(IEvaluatorValue value, int divisor) {
            if (value == null || value.cI()) {
                return new EvaluatorValue(null);
            }
            return new EvaluatorValue(System.Convert.ToDecimal(value.cY()) / divisor);
        }
    }
}

namespace bj220w {
    /// <summary>Where a query's formula columns get their builder (y; none unless one is given).</summary>
    internal sealed class FormulaSource {
        public IFormulaBuilder y;
    }

    /// <summary>A SELECT made from another one (its columns, table, criteria, grouping and order).</summary>
    internal sealed class Nuq : SqlSelectStatement {
        public Nuq(SqlSelectStatement inner, bool distinct, bool copyOrder) : base(inner.GetDialectProcessor()) {
            SetColumns(inner.GetColumns());
            SetTable(inner.GetTable());
            SetCriteria(inner.GetCriteria());
            SetGroupByClause(inner.GetGroupBy(), inner.GetEachGroupBy());
            SetHavingClause(inner.GetHavingClause());
            SetDistinct(distinct);
            if (copyOrder) {
                SetOrderBy(inner.GetOrderBy());
            }
        }
    }
}
