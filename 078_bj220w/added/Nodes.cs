using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// A value of the part's evaluator: cI tells whether it is null, cY gives the value, cZ its data type, ec
    /// compares it with another value.
    /// </summary>
    internal partial interface IEvaluatorValue {
        bool cI();
        object cY();
        int cZ();
        int ec(IEvaluatorValue other, NOV context);
    }

    /// <summary>
    /// A node of the evaluator's expression tree: Mv is its parent, Mg its children, eM replaces a child (or adds
    /// one when the old child is null), Mo its label.
    /// </summary>
    internal partial interface IExpressionNode {
        bool eD(VZR child, Njj collector);
        void eM(VZR oldChild, VZR newChild);
        void eM(VZR oldChild, IExpressionNode newChild);
        bool MB();
        bool Mc();
        bool Me();
        bool Ml();
        bool MM();
        string Mo();
        bool MP();
        bool Mq();
        int Mf();
        VBA<VZR> Mg();
        string MH();
        void Ms();
        IExpressionNode Mv();
        bool Mx();
        bool MD();
    }

    /// <summary>A node that stands as a child in the expression tree.</summary>
    internal partial interface VZR : IExpressionNode {
    }

    /// <summary>
    /// The base of the evaluator's nodes: a label and a parent. cs gives the node's value for a row (through cn),
    /// eq its column description (through eA).
    /// </summary>
    internal abstract partial class EvaluatorNodeBase : VZR, IEvaluatorValue {
        private readonly string label;
        private IExpressionNode parent;

        protected EvaluatorNodeBase(string label, IExpressionNode parent) {
            this.label = label;
            this.parent = parent;
        }

        public abstract VBA<VZR> Mg();
        protected abstract ColumnInfo eA(int index, int dataType);
        protected abstract IEvaluatorValue cn(VZI row);
        public abstract void eM(VZR oldChild, VZR newChild);
        public abstract void cj(Njj collector);
        public abstract IEvaluatorValue cP(VZI row);
        public abstract bool MB();
        public abstract bool MM();
        public abstract bool Mq();
        public abstract bool MD();
        public abstract void cW(NNp value);
        public abstract string MA();
        public abstract string MH();
        public abstract int MW();
        public abstract int Mf();
        public abstract IExpressionNode[] MR();

        public virtual IEvaluatorValue cs(VZI row) {
            return cn(row);
        }

        public virtual ColumnInfo eq(int index, int dataType) {
            return eA(index, dataType);
        }

        public virtual string Mo() {
            return label;
        }

        public virtual IExpressionNode Mv() {
            return parent;
        }

        public virtual void Mn(IExpressionNode newParent) {
            parent = newParent;
        }

        public virtual bool eD(VZR child, Njj collector) {
            return false;
        }

        public virtual bool Mc() {
            return false;
        }

        public virtual bool Me() {
            return false;
        }

        public virtual bool Ml() {
            return false;
        }

        public virtual bool MP() {
            return false;
        }

        public virtual void Ms() {
        }

        public virtual bool Mx() {
            return Mv() != null && Mv().Mx();
        }

        public virtual bool cI() {
            return cY() == null;
        }

        public virtual object cY() {
            return null;
        }

        public virtual int cZ() {
            return 0;
        }

        public virtual int ec(IEvaluatorValue other, NOV context) {
            return Equals(cY(), other == null ? null : other.cY()) ? 0 : -1;
        }

        // The key expressions its callers add (cA) and drop (a): nothing here reads them, so none is kept.
        internal void a(SqlOrderSpec spec)
        {
        }

        internal void cA(SqlOrderSpec spec)
        {
            cA(spec.GetExpr());
        }

        internal void cA(SqlExpression expression)
        {
        }
    }

    /// <summary>The base of the nodes that copy themselves (Do): Q is the alias of a node with no table.</summary>
    internal abstract partial class Njg : EvaluatorNodeBase {
        public const string Q = "";

        protected Njg(string label, IExpressionNode parent) : base(label, parent) {
        }

        protected abstract Njg Do();
    }

    /// <summary>
    /// A column of a query in the evaluator: its expression, alias, table and name; qT is its ordinal in the row,
    /// cs reads its value from a row at that ordinal.
    /// </summary>
    internal abstract partial class QueryColumnNode : Njg {
        private SqlExpression expression;
        private SqlExpression source;
        private string alias;
        private SqlTable table;
        private string name;
        private string tableAlias;
        private int ordinal = -1;
        private ColumnInfo columnInfo;
        private SelectBinder.CM.CF field;
        private bool hidden;
        private QueryColumnNode matched;

        protected QueryColumnNode(SqlExpression expression, SqlExpression source, string alias, SqlTable table, string name, string tableAlias, IExpressionNode parent) : base(name, parent) {
            this.expression = expression;
            this.source = source;
            this.alias = alias;
            this.table = table;
            this.name = name;
            this.tableAlias = tableAlias;
        }

        protected QueryColumnNode(QueryColumnNode other) : base(other.Mo(), other.Mv()) {
            expression = other.expression;
            source = other.source;
            alias = other.alias;
            table = other.table;
            name = other.name;
            tableAlias = other.tableAlias;
            ordinal = other.ordinal;
            columnInfo = other.columnInfo;
            field = other.field;
            hidden = other.hidden;
        }

        public override VBA<VZR> Mg() {
            return null;
        }

        protected override ColumnInfo eA(int index, int dataType) {
            return columnInfo;
        }

        protected override IEvaluatorValue cn(VZI row) {
            IList<IEvaluatorValue> values = row as IList<IEvaluatorValue>;
            return values != null && ordinal >= 0 && ordinal < values.Count ? values[ordinal] : null;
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

        /// <summary>The column's alias (its name when it has none).</summary>
        public override string MA() {
            return alias ?? name;
        }

        /// <summary>The alias of the column's table.</summary>
        public override string MH() {
            return tableAlias;
        }

        public override int MW() {
            return ordinal;
        }

        public override int Mf() {
            return 1;
        }

        public override IExpressionNode[] MR() {
            return new IExpressionNode[0];
        }

        public void cR(int position) {
            ordinal = position;
        }

        public void eI(int position, ColumnInfo info) {
            ordinal = position;
            columnInfo = info;
        }

        /// <summary>A copy of this column bound to the field of a table at a position.</summary>
        public QueryColumnNode eT(int position, SelectBinder.CM.CF tableField) {
            QueryColumnNode copy = qI();
            copy.ordinal = position;
            copy.field = tableField;
            return copy;
        }

        public TextBuilder MI(TextBuilder builder) {
            if (!string.IsNullOrEmpty(tableAlias)) {
                builder.WH(tableAlias).WH(".");
            }
            return builder.WH(name);
        }

        public void Mk(QueryColumnNode candidate) {
            matched = candidate;
        }

        public void Mn(NNL owner) {
            base.Mn(owner);
        }

        public void MP(SqlTable expandedTable) {
            table = expandedTable;
        }

        public bool Mu() {
            return hidden;
        }

        public void MY(bool value) {
            hidden = value;
        }

        public QueryColumnNode qI() {
            return (QueryColumnNode)Do();
        }

        public SqlExpression qn() {
            return expression;
        }

        /// <summary>The column's name.</summary>
        public string qP() {
            return name;
        }

        public SqlTable qs() {
            return table;
        }

        public int qT() {
            return ordinal;
        }

        /// <summary>Sets the column's position in the row.</summary>
        public void Ml(int position) {
            ordinal = position;
        }

        public SelectBinder.CM.CF qZ() {
            return field;
        }
    }

    /// <summary>The base of the columns that are built from an expression (NNI and its kin).</summary>
    internal partial class NjB : QueryColumnNode {

        protected NjB(QueryColumnNode other) : base(other) {
        }

        protected NjB(SqlExpression expression, SqlExpression source, string alias, SqlTable table, string name, string tableAlias, IExpressionNode parent) : base(expression, source, alias, table, name, tableAlias, parent) {
        }

        /// <summary>A column of a table as a node of the query.</summary>
        public NjB(SqlColumn column, IExpressionNode parent, SqlTable sqlTable) : base(column, column, column.GetAlias(), sqlTable, column.GetColumnName(), sqlTable == null ? null : sqlTable.GetAlias() ?? sqlTable.GetName(), parent)
        {
        }

        protected override Njg Do() {
            return new NjB(this);
        }

        /// <summary>Appends a text to a builder and gives the builder back.</summary>
        internal static TextBuilder r(TextBuilder builder, string text) {
            return builder.WH(text);
        }

        /// <summary>Sets the column's position in the row.</summary>
        internal void cf(int position)
        {
            Ml(position);
        }
    }
}

namespace bj220w {
    /// <summary>A value of the evaluator: the value, its data type (0 when not given) and the options it came with.</summary>
    internal sealed class EvaluatorValue : IEvaluatorValue {
        private readonly object value;
        private readonly int type;
        private readonly object options;

        public EvaluatorValue(object value) : this(value, 0, null) {
        }

        public EvaluatorValue(object value, int type, object options) {
            this.value = value;
            this.type = type;
            this.options = options;
        }

        public bool cI() {
            return value == null || value is System.DBNull;
        }

        public object cY() {
            return value;
        }

        public int cZ() {
            return type;
        }

        /// <summary>Compares the values: null first, then numbers by value, then text without regard to case.</summary>
        public int ec(IEvaluatorValue other, NOV context) {
            object right = other == null ? null : other.cY();
            if (cI() || right == null) {
                return cI() ? (right == null ? 0 : -1) : 1;
            }
            decimal leftNumber, rightNumber;
            if (decimal.TryParse(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out leftNumber)
                && decimal.TryParse(System.Convert.ToString(right, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out rightNumber)) {
                return leftNumber.CompareTo(rightNumber);
            }
            return string.Compare(System.Convert.ToString(value), System.Convert.ToString(right), System.StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A named key of a group (its name and value); keys compare by their value.</summary>
    internal class GroupKey : VZs, IEvaluatorValue {
        private readonly string name;
        private readonly object value;

        public GroupKey(string name, object value) {
            this.name = name;
            this.value = value;
        }

        public bool cI() {
            return value == null;
        }

        public object cY() {
            return value;
        }

        public int cZ() {
            return 0;
        }

        public int ec(IEvaluatorValue other, NOV context) {
            return new EvaluatorValue(value).ec(other, context);
        }

        public int ej<NNT>(NNT right, NOV context) where NNT : VZm {
            IEvaluatorValue other = right as IEvaluatorValue;
            return other == null ? 1 : ec(other, context);
        }

        public override string ToString() {
            return name;
        }
    }

    /// <summary>A column of an outer query that a correlated sub-query refers to (L is the column).</summary>
    internal class OuterColumnReference : NjB {
        private readonly QueryColumnNode reference;

        public OuterColumnReference(QueryColumnNode reference) : base(reference) {
            this.reference = reference;
        }

        public QueryColumnNode L() {
            return reference;
        }

        protected override Njg Do() {
            return new OuterColumnReference(reference);
        }
    }
}

namespace bj220w {
    /// <summary>
    /// The keys of a GROUP BY or ORDER BY node: their nodes (Mg), the directions and null orders of the order,
    /// and a row's key value (K, cs: the keys' values of the row joined into one value).
    /// </summary>
    internal sealed class GroupOrderKeys {
        private readonly VBA<VZR> keys = new VBA<VZR>();
        private readonly bool grouped;
        private readonly OrderGroupNode owner;
        private int[] directions = new int[0];
        private int[] nullOrders = new int[0];
        private NNp comparer;

        private GroupOrderKeys(bool grouped, OrderGroupNode owner) {
            this.grouped = grouped;
            this.owner = owner;
        }

        internal static GroupOrderKeys w(bool grouped, string label, OrderGroupNode owner, object first, object second) {
            return new GroupOrderKeys(grouped, owner);
        }

        internal void a(int[] directions, int[] nullOrders) {
            this.directions = directions ?? new int[0];
            this.nullOrders = nullOrders ?? new int[0];
        }

        internal void cj(Njj collector) {
            foreach (VZR key in keys) {
                EvaluatorNodeBase node = key as EvaluatorNodeBase;
                if (node != null) {
                    node.cj(collector);
                }
            }
        }

        internal int cR() {
            return keys.Size();
        }

        internal IEvaluatorValue uH(int index) {
            return keys.Get(index) as IEvaluatorValue;
        }

        internal IEvaluatorValue K(VZI row) {
            System.Text.StringBuilder key = new System.Text.StringBuilder();
            foreach (VZR node in keys) {
                EvaluatorNodeBase value = node as EvaluatorNodeBase;
                IEvaluatorValue cell = value == null ? null : value.cs(row);
                key.Append(cell == null || cell.cI() ? "" : System.Convert.ToString(cell.cY(), System.Globalization.CultureInfo.InvariantCulture)).Append('\u0001');
            }
            return new EvaluatorValue(key.ToString());
        }

        internal IEvaluatorValue cs(VZI row) {
            return K(row);
        }

        internal void eM(VZR oldColumn, VZR newColumn) {
            int index = oldColumn == null ? -1 : keys.IndexOf(oldColumn);
            if (index >= 0) {
                keys[index] = newColumn;
            } else if (newColumn != null) {
                keys.Add(newColumn);
            }
        }

        internal ColumnInfo eq(int index, int dataType) {
            EvaluatorNodeBase node = keys.Get(index) as EvaluatorNodeBase;
            return node == null ? null : node.eq(index, dataType);
        }

        internal void J(int index, IEvaluatorValue moved) {
            keys.Insert(index, (VZR)moved);
        }

        internal bool MB() {
            return grouped;
        }

        internal bool MD() {
            return directions.Length > 0;
        }

        internal VBA<VZR> Mg() {
            return keys;
        }

        internal IExpressionNode[] MR() {
            IExpressionNode[] nodes = new IExpressionNode[keys.Size()];
            for (int i = 0; i < nodes.Length; i++) {
                nodes[i] = keys.Get(i);
            }
            return nodes;
        }

        internal void Mx(NNp value) {
            comparer = value;
        }

        internal void Remove(VZR column) {
            keys.Remove(column);
        }

        internal void RemoveAt(int index) {
            keys.RemoveAt(index);
        }
    }
}
