using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal sealed class StatementWrapper : NNR, IDataStatement, ISubStatementSupport
{
private IDataStatement statement;
private SQLQuery query;
private SqlTable table;
private Nju parameters = null;
private bool disableThreading = false;
public StatementWrapper(IDataStatement statement, SQLQuery query, Nju parameters) {
this.statement = statement;
this.query = query;
this.parameters = parameters;
}
public IDataConnection GetConnection() {
return statement.GetConnection();
}
public string GetUserStatementId() {
return statement.GetUserStatementId();
}
public SQLQuery GetQuery() {
return query;
}
public void SetQuery(SQLQuery value) {
this.query = value;
}
public QueryParameterCollection GetQueryParameters(){
QueryParameterCollection result = null;
// This wrapper keeps no query parameters, so it always returns null and the setter ignores its
// value.
return result;
}
public void SetQueryParameters(QueryParameterCollection value){
}
public void Close() {
}
public void SetDisableThreading(bool value) {
this.disableThreading = value;
}
public bool GetDisableThreading() {
return disableThreading;
}
public int GetTimeout() {
return statement.GetTimeout();
}
public void SetTimeout(int value) {
statement.SetTimeout(value);
}
public bool GetQueryPassThrough() {
return statement.GetQueryPassThrough();
}
public void SetQueryPassThrough(bool value) {
statement.SetQueryPassThrough(value);
}
public IDataStatement GetOriginalStatement() {
return statement;
}
public void qI(Nju value) {
this.parameters = value;
}
public Nju Dj() {
return parameters;
}
public bool Ds() {
// Reports whether correlation parameters have been attached.
return parameters!=null;
}
public void qT(SqlTable value) {
this.table = value;
}
public SqlTable DP() {
return table;
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal abstract class PlanningCapabilities
{
private bool primaryFlag = false;
/// <summary>
/// The default row limit is 150,000.
/// </summary>
private int rowLimit = 150000;
private bool joinsSupported = false;
private int maxJoins = 0;
private string joinOption = null;
private VBA<JoinType> joinTypes = new VBA<JoinType>();
private bool secondaryFlag = true;
private bool extendedFlag = false;
private int depthLimit = 10;
public PlanningCapabilities()
{
joinTypes.Add(JoinType.INNER);
joinTypes.Add(JoinType.RIGHT);
}
public virtual PlanningCapabilities Dl() {
return null;
}
protected virtual void K(bool value) {
this.primaryFlag = value;
}
protected virtual void y(bool supported, int count, VBA<JoinType> types) {
h(supported, count, types, null);
}
protected virtual void h(bool supported, int count, VBA<JoinType> types, string option) {
this.joinsSupported = supported;
// A negative join count is stored as 0. A null type list keeps the current types, which default to
// INNER and RIGHT.
this.maxJoins = count > 0 ? count : 0;
if (types != null) {
this.joinTypes = types;
}
this.joinOption = option;
}
protected virtual void p(bool value) {
this.secondaryFlag = value;
}
public bool a() {
return primaryFlag;
}
public bool r() {
return joinsSupported;
}
public int y() {
return maxJoins;
}
public string V() {
return joinOption;
}
public VBA<JoinType> S() {
return joinTypes;
}
public void i(int value) {
// Only values from 1 to 149,999 are accepted. Anything else leaves the current limit unchanged, so
// the limit can be lowered but never raised above the default.
if (value > 0 && value < 150000) {
this.rowLimit = value;
}
}
public int h() {
return rowLimit;
}
public bool m() {
return secondaryFlag;
}
public bool w() {
return extendedFlag;
}
public int i() {
return depthLimit;
}
public static PlanningCapabilities f = new DefaultPlanningCapabilities();
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal sealed class DefaultPlanningCapabilities : PlanningCapabilities
{
public override PlanningCapabilities Dl() {
return new DefaultPlanningCapabilities();
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal class NNI : NjB
{
internal NNI(SqlValueExpression expression, IExpressionNode parent, string alias) : this((SqlExpression)expression, parent, alias, alias) {
}
protected NNI(SqlExpression expression, IExpressionNode parent, string alias, string name) : base(expression, expression, alias, DefaultTable, name, Njg.Q, parent) {
}
protected NNI(NNI other) : base((QueryColumnNode)other) {
}
protected override Njg Do() {
return new NNI(this);
}
private static SqlTable DefaultTable = new SqlTable(Njg.Q);
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal abstract class SubqueryNode : NNI
{
private SqlSubQueryExpression subQuery;
private NNO owner;
private NOV context;
private IEvaluatorValue cachedValue;
private string alias;
private bool cacheable;
private bool flag;
protected abstract Njg M(SqlSubQueryExpression subQuery, string alias, IExpressionNode parent, bool flag, NNO owner, NOV context);
protected abstract bool qZ(IResultSet resultSet);
protected abstract IEvaluatorValue Do(IResultSet resultSet);
internal SubqueryNode(SqlSubQueryExpression subQuery, string alias, IExpressionNode parent, bool flag, bool cacheable, NNO owner, NOV context) : base(subQuery, parent, alias, alias) {
this.subQuery = subQuery;
// Walks the data access chain to the first NNO and runs the sub-query on that. If there is none,
// or the walk throws, the owner passed in is used.
IDataAccess access = owner.Df();
try {
while (access != null && !(access is NNO)) {
access = access.GetNext();
}
}
catch(Exception) {
}
this.owner = access == null ? owner : (NNO)access;
this.context = context;
this.alias = alias;
this.cacheable = cacheable;
this.flag = flag;
}
protected ColumnInfo K(int index, int dataType) {
return new MetaInfo(index, "", "", MH(), MH(), alias, alias, dataType, 0, 2000, 0, 0, false, false, false, true, true, false, false, null, null, null);
}
protected virtual ColumnInfo r(int index, int dataType) {
return K(index, 16);
}
protected virtual Nju xc(SqlQueryStatement statement, QueryParameterCollection queryParameters) {
foreach (SqlValueExpression parameter in statement.GetParameterList()) {
QueryParameter queryParameter = new QueryParameter(parameter.GetParameterName(), parameter.GetParameterDataType(), parameter.GetParameterValue());
queryParameters.Add(queryParameter);
}
return null;
}
protected NOV L() {
return context;
}
protected IEvaluatorValue d() {
IEvaluatorValue result;
// Once a result is cached it is returned with no new query. cs clears the cache first when the
// sub-query is not cacheable, so a correlated sub-query runs again for each row.
if (cachedValue != null) {
result = cachedValue;
} else {
QueryParameterCollection queryParameters = new QueryParameterCollection();
Nju parameters = this.CollectParameters(queryParameters);
IResultSet resultSet = null;
try {
SqlQueryStatement statement = subQuery.GetQuery();
if (NNy.k) {
NNy.K("*** Executing correlated or scalar sub-query *** ->\n\t" + statement);
}
// The statement is prepared with the parameters from CollectParameters. NNL supplies the
// correlation, which is filled from the current row before this runs.
NNR prepared = this.owner.gI(context.Ag(), new SqlParser(statement), parameters);
resultSet = this.owner.vP(prepared, queryParameters, 0, false);
if (!IsValidResult(resultSet)) {
SqlBuilder builder = SqlBuilder.CreateBuilder();
string sql = builder.Build(statement);
throw new Exception("Sub-query is wrong or not supported: " + sql);
}
cachedValue = ReadValue(resultSet);
result = cachedValue;
} finally {
if (resultSet != null) {
resultSet.Close();
}
}
}
return result;
}
public override int cZ() {
// -99 is the answer given before any value has been cached.
return cachedValue != null ? cachedValue.cZ() : -99;
}
public override bool Mx() {
return Mv()!=null && Mv().Mx() || flag;
}
public override void eM(VZR oldColumn, VZR newColumn) {
}
public override VBA<VZR> Mg() {
return null;
}
public override bool MB() {
return true;
}
public override int ec(IEvaluatorValue other, NOV comparisonContext) {
try {
// Two sub-query values match only when qn returns the same object reference. Anything else, or an
// exception, counts as different, never as greater.
bool same = other is SubqueryNode && (object)this.qn() == (object)((SubqueryNode)other).qn();
return same ? 0 : -1;
} catch (Exception) {
return -1;
}
}
public override void cj(Njj value) {
}
public override IEvaluatorValue cs(VZI row) {
if (!cacheable) {
cachedValue = null;
}
return this.d();
}
public override IEvaluatorValue cP(VZI row) {
return this.cs(row);
}
protected override Njg Do() {
return M(subQuery, alias, Mv(), flag, owner, context);
}
public override ColumnInfo eq(int index, int dataType) {
ColumnInfo info = null;
try {
info = r(index, dataType);
}
catch(Exception) {
}
// When building the column info fails or yields nothing, a default column with data type 16 is
// used.
return info == null ? K(index, 16) : info;
}
private Nju CollectParameters(QueryParameterCollection queryParameters) {
try {
return xc(subQuery.GetQuery(), queryParameters);
}
catch(Exception) {
throw;
}
}
private bool IsValidResult(IResultSet resultSet) {
try {
return this.qZ(resultSet);
}
catch(Exception) {
throw;
}
}
private IEvaluatorValue ReadValue(IResultSet resultSet) {
try {
return this.Do(resultSet);
}
catch(Exception) {
throw;
}
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal class NNL : SubqueryNode
{
private VBA<VZR> dummyColumns;
private Nju correlation;
/// <summary>
/// The result is cached only when there are no correlated columns, because then it does not depend
/// on the outer row.
/// </summary>
public NNL(VBA<OuterColumnReference> columns, SqlSubQueryExpression subQuery, string alias, IExpressionNode parent, bool flag, NNO owner, NOV context) : base(subQuery, alias, parent, flag, columns == null || columns.cR() == 0, owner, context) {
correlation = new Nju(columns);
using (SnapshotEnumerator<OuterColumnReference> items = columns.X()) {
while (items.MoveNext()) {
QueryColumnNode column = items.get_Current();
IExpressionNode columnParent = column.Mv();
if (columnParent != null) {
// Each correlated column is unhooked from its old parent and attached to this sub-query.
columnParent.eM(column, this);
}
column.Mn(this);
}
}
// With no correlated columns, a dummy column is made so that Mg never returns an empty list.
// columns must not be null here, since cR is called on it.
if (columns.cR() == 0) {
dummyColumns = new VBA<VZR>();
dummyColumns.Add(new NuD(new SqlFormulaColumn("dummy", new SqlCollection<SqlExpression>()), this, new SqlTable("dummy")));
}
}
protected VBA<OuterColumnReference> C() {
VBA<OuterColumnReference> copy = new VBA<OuterColumnReference>();
using (SnapshotEnumerator<OuterColumnReference> items = correlation.J().X()) {
while (items.MoveNext()) {
OuterColumnReference item = items.get_Current();
copy.Add(item);
}
}
return copy;
}
public override void eM(VZR oldColumn, VZR newColumn) {
// Only QueryColumnNode replacements are passed on to the correlated columns.
if (!(newColumn is QueryColumnNode)) {
return;
}
VBA<OuterColumnReference> columns = correlation.J();
for (int index = 0; index < columns.cR(); index++) {
OuterColumnReference column = columns.uH(index);
column.eM(oldColumn, newColumn);
}
if (dummyColumns != null) {
for (int index = 0; index < dummyColumns.cR(); index++) {
if (oldColumn == dummyColumns.uH(index)) {
dummyColumns.F(index, newColumn);
break;
}
}
}
}
public override VBA<VZR> Mg() {
VBA<VZR> result;
if (correlation.J().cR() > 0) {
VBA<VZR> columns = new VBA<VZR>();
using (SnapshotEnumerator<OuterColumnReference> items = correlation.J().X()) {
while (items.MoveNext()) {
IExpressionNode item = items.get_Current();
columns.Add((QueryColumnNode)item);
}
}
result = columns;
} else {
result = dummyColumns;
}
return result;
}
protected override Njg M(SqlSubQueryExpression subQuery, string alias, IExpressionNode parent, bool flag, NNO owner, NOV context) {
return new NNL(C(), subQuery, alias, parent, flag, owner, context);
}
public override bool Me() {
return true;
}
public override void cj(Njj value) {
base.cj(value);
correlation.J(value);
}
public override IEvaluatorValue cs(VZI row) {
correlation.i(row);
return base.cs(row);
}
protected override Nju xc(SqlQueryStatement statement, QueryParameterCollection queryParameters) {
base.xc(statement, queryParameters);
return correlation;
}
protected override bool qZ(IResultSet resultSet) {
return resultSet != null;
}
protected override IEvaluatorValue Do(IResultSet resultSet) {
// EXISTS semantics: the answer is true if any row comes back and false if none does.
return resultSet.Next() ? ExistsValues.X : ExistsValues.U;
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal sealed class CorrelatedSubquery : NNL
{
private bool scalarFlag;
public CorrelatedSubquery(bool scalarFlag, VBA<OuterColumnReference> columns, SqlSubQueryExpression subQuery, string alias, IExpressionNode parent, bool flag, NNO owner, NOV context) : base(columns, subQuery, alias, parent, flag, owner, context) {
this.scalarFlag = scalarFlag;
}
protected override Njg M(SqlSubQueryExpression subQuery, string alias, IExpressionNode parent, bool flag, NNO owner, NOV context) {
return new CorrelatedSubquery(scalarFlag, C(), subQuery, alias, parent, flag, owner, context);
}
protected override IEvaluatorValue Do(IResultSet resultSet) {
// Only the first column of the first row is read. No rows gives VZh.G.
return resultSet.Next() ? new EvaluatorValue(resultSet.GetValue(0), resultSet.GetMetadata()[0].GetDataType(), L().AH()) : VZh.G;
}
public override bool Me() {
return scalarFlag;
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal sealed class OrderGroupNode : EvaluatorNodeBase, VZR, IExpressionNode, VZO, IEvaluatorValue
{
private GroupOrderKeys keys;
private bool grouped;
private SqlCollection<SqlOrderSpec> orderSpecs;
private NjI<IExpressionNode, SqlOrderSpec> orderSpecMap;
/// <summary>
/// The base name is "ORDER BY" only when groupBy is null. An empty GROUP BY list is still named
/// "GROUP" but is not treated as grouped.
/// </summary>
public OrderGroupNode(SqlCollection<SqlExpression> groupBy, SqlCollection<SqlOrderSpec> orderBy) : base(groupBy == null ? "ORDER BY" : "GROUP", null) {
this.grouped = groupBy != null && groupBy.Size() > 0;
if (orderBy != null && orderBy.Size() > 0) {
this.orderSpecs = new SqlCollection<SqlOrderSpec>();
foreach (SqlOrderSpec spec in orderBy) {
this.orderSpecs.Add(spec);
}
}
// ORDER BY keys are added before GROUP BY keys, so they come first in the list.
if (Mq()) {
foreach (SqlOrderSpec spec in this.orderSpecs) {
this.cA(spec);
}
}
if (grouped) {
foreach (SqlExpression expression in groupBy) {
this.cA(expression);
}
}
}
public SqlCollection<SqlOrderSpec> J() {
return orderSpecs;
}
public override VBA<VZR> Mg() {
return keys.Mg();
}
protected override ColumnInfo eA(int index, int dataType) {
return keys.eq(index, dataType);
}
protected override IEvaluatorValue cn(VZI row) {
return keys.cs(row);
}
public override void eM(VZR oldColumn, VZR newColumn) {
if (keys == null) {
// The key set is built on first use, because eM can run before cj.
keys = GroupOrderKeys.w(grouped, this.Mo(), this, null, null);
}
keys.eM(oldColumn, newColumn);
if (oldColumn != null && orderSpecMap != null && orderSpecMap.ContainsKey(oldColumn)) {
SqlOrderSpec spec = orderSpecMap.F(oldColumn);
orderSpecMap.d(oldColumn);
orderSpecMap.eZ(newColumn, spec);
}
}
public override void cj(Njj value) {
if (Mq()) {
int[] directions = new int[orderSpecs.Size()];
int[] nullOrders = new int[orderSpecs.Size()];
int index = 0;
foreach (SqlOrderSpec spec in orderSpecs) {
// The direction is -1 for DESC and 1 for ASC. The null order is 1 when nulls sort first and -1
// otherwise, with one entry per order spec, in order.
directions[index] = spec.GetOrder().Equals(SortOrder.Desc) ? -1 : 1;
nullOrders[index++] = spec.IsNullsFirst() ? 1 : -1;
}
keys.a(directions, nullOrders);
}
keys.cj(value);
}
public override IEvaluatorValue cP(VZI row) {
return keys.K(row);
}
public override bool MB() {
return keys.MB();
}
public override bool MM() {
return Mv()!=null && Mv().MM() || grouped;
}
public override bool Mq() {
return Mv()!=null && Mv().Mq() || orderSpecs != null;
}
public override bool MD() {
return Mv()!=null && Mv().MD() || (keys != null && keys.MD());
}
public override void cW(NNp value) {
if (keys != null) {
keys.Mx(value);
}
}
public override string MA() {
return null;
}
public override string MH() {
return null;
}
public override int MW() {
return int.MaxValue;
}
public override int Mf() {
return int.MaxValue;
}
internal void V(VZR column) {
if (keys == null) {
return;
}
for (int index = 0; index < keys.cR(); index++) {
IEvaluatorValue key = keys.uH(index);
IExpressionNode current = column;
// When column, or any of its ancestors, is one of the keys, that key is moved to the front. Keys
// are matched by reference.
while(current.Mv()!=null) {
if (key == current) {
IEvaluatorValue moved = keys.uH(index);
keys.RemoveAt(index);
keys.J(0, moved);
return;
}
current = current.Mv();
}
}
}
public override IExpressionNode[] MR() {
return keys.MR();
}
public void p(VZR column) {
if (!Mq() || orderSpecMap == null) {
return;
}
if (!orderSpecMap.ContainsKey(column)) {
return;
}
SqlOrderSpec spec = orderSpecMap.F(column);
keys.Remove(column);
orderSpecs.Remove(spec);
// When the last order spec is removed the list becomes null, so Mq no longer reports ordering
// unless a parent does.
if (orderSpecs.Size() == 0) {
orderSpecs = null;
}
a(spec);
}
public void E(NjI<IExpressionNode, SqlOrderSpec> map) {
orderSpecMap = map;
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal class NNK<NNT, NNF> : NjK<NNT, NNF>, NNE<NNT, NNF> where NNT : VZm
{
public NNK(NOV context) : base(new NNK<NNT, NNF>.Fd(context)) {
}
public ICollection<NNT> Dk() {
return Keys;
}
public ICollection<NNF> Dn() {
return Values;
}
public sealed class Fd : IComparer<NNT>
{
private NOV context;
public Fd(NOV context) {
this.context = context;
}
public int Compare(NNT left, NNT right) {
// A null left sorts before any non-null right, and two nulls compare equal. A null right with a
// non-null left is passed to ej.
return left == null ? right == null ? 0 : -2147483647 : left.ej(right, context);
}
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal class NNA : NNK<VZs, NNs>, NNp, NNE<VZs, NNs>
{
public NNA(NOV context) : base(context) {
}
public void xM(VZs key, NNs value) {
if (key == null) {
key = NullKey;
}
// The first value stored for a key wins, and later ones are dropped.
if (!ContainsKey(key)) {
Add(key, value);
}
}
public NNs Dv(VZs key) {
if (key == null) {
key = NullKey;
}
return MT(key);
}
public void Dg(VBA<VZs> keys) {
// A null key list clears every group, while a list removes only the keys it names.
if (keys == null) {
this.Clear();
return;
}
using (SnapshotEnumerator<VZs> items = keys.X()) {
while (items.MoveNext()) {
VZs key = items.get_Current();
this.Remove(key);
}
}
}
public bool DY() {
return Count == 0;
}
private static GroupKey NullKey = new PseudoNullKey();
private sealed class PseudoNullKey : GroupKey
{
public PseudoNullKey() : base("pseudonull", null) {
}
public override int GetHashCode() {
return 0;
}
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal class NNc : VZX, NNs, VZI, IList<IEvaluatorValue>, ICollection<IEvaluatorValue>, IEnumerable<IEvaluatorValue>, System.Collections.IEnumerable
{
private bool active;
private VZs groupKey;
public NNc(int capacity, bool active, VZs groupKey) : base(capacity) {
this.active = active;
this.groupKey = groupKey;
}
private NNc(NNc source, int depth) : base(source, depth) {
this.active = source.active;
this.groupKey = source.groupKey;
}
public bool DI() {
return active;
}
public void DT() {
this.active = false;
}
public VZs DZ() {
return groupKey;
}
protected override VZX qe() {
return new NNc(this, MZ()+1);
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal class NOj : IComparer<string>
{
public int Compare(string left, string right) {
// Compares strings ignoring case.
int result = string.Compare(left, right, true);
// Median of medians: values are split into groups of GroupSize (9), each group's median is taken
// by sorting, then the median of those medians becomes the pivot. Lists shorter than 9 are sorted
// directly.
return result;
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal class NOB : Dictionary<int, Dictionary<int, VZI>>
{
public void F(int group, VZI row) {
// The row key packs MT and MZ together as MT + MZ * 10,000,000. Keys stay distinct only while MT
// is below 10,000,000, and a large MZ can overflow int.
int rowKey = row.MT() + row.MZ() * 10000000;
Dictionary<int, VZI> rows;
if (ContainsKey(group)) {
rows = base[group];
// The same row added twice to one group is ignored, so each group holds a row only once.
if (rows.ContainsKey(rowKey)) {
return;
}
} else {
rows = new Dictionary<int, VZI>();
this.Add(group, rows);
}
rows.Add(rowKey, row);
}
public VBA<VZI> G() {
VBA<VZI> all = new VBA<VZI>();
foreach (Dictionary<int, VZI> rows in this.Values) {
foreach (VZI row in rows.Values) {
all.Add(row);
}
}
return all;
}
}
}
namespace bj220w
{
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Transactions;
internal class NOW
{
private Fz comparer;
private NOV context;
public NOW(NOV context) {
comparer = new Fz(context);
this.context = context;
}
private IEvaluatorValue SortedMedian(VBA<IEvaluatorValue> values) {
int count = values.cR();
IEvaluatorValue[] sorted = values.G(typeof(IEvaluatorValue));
Array.Sort(sorted, comparer);
// count / 2 is the upper middle index. For 4 sorted values it is index 2, and for 5 it is index 2,
// the exact middle.
IEvaluatorValue middle = sorted[count / 2];
IEvaluatorValue result;
if (count % 2 == 1) {
result = middle;
} else {
IEvaluatorValue lower = sorted[count / 2 - 1];
// For an even count the result is (lower + middle) / 2. For sorted 1, 3, 5, 7 that gives (3 + 5) /
// 2 = 4.
result = VZV.t(VZV.G(lower, middle, context), 2);
}
return result;
}
private IEvaluatorValue EstimatePivot(VBA<IEvaluatorValue> values) {
int count = values.cR();
if (count < GroupSize) {
IEvaluatorValue median = this.SortedMedian(values);
return median;
}
VBA<VBA<IEvaluatorValue>> groups = SplitIntoGroups(values, GroupSize);
VBA<IEvaluatorValue> medians = new VBA<IEvaluatorValue>();
using (SnapshotEnumerator<VBA<IEvaluatorValue>> items = groups.X()) {
while (items.MoveNext()) {
VBA<IEvaluatorValue> group = items.get_Current();
IEvaluatorValue groupMedian = this.SortedMedian(group);
medians.Add(groupMedian);
}
}
return Median(medians);
}
private VBA<VBA<IEvaluatorValue>> SplitIntoGroups(VBA<IEvaluatorValue> values, int size) {
VBA<VBA<IEvaluatorValue>> groups = new VBA<VBA<IEvaluatorValue>>();
// The last group may be shorter than size. 20 values with size 9 give groups of 9, 9 and 2.
for (int start = 0; start < values.cR(); start = start + size) {
VBA<IEvaluatorValue> group = new VBA<IEvaluatorValue>();
for (int offset = 0; offset < size; offset++) {
int index = start + offset;
if (index >= values.cR()) {
break;
}
group.Add(values.uH(index));
}
groups.Add(group);
}
return groups;
}
/// <summary>
/// Quickselect with a three-way partition around the estimated pivot. position is zero-based within
/// values and must be less than values.cR(). An empty list would reach SortedMedian and index past
/// the end.
/// </summary>
private IEvaluatorValue SelectNth(VBA<IEvaluatorValue> values, int position) {
IEvaluatorValue result;
if (values.cR() == 1) {
IEvaluatorValue only = values.uH(0);
result = only;
} else {
IEvaluatorValue pivot = this.EstimatePivot(values);
VBA<IEvaluatorValue> lower = new VBA<IEvaluatorValue>();
VBA<IEvaluatorValue> higher = new VBA<IEvaluatorValue>();
VBA<IEvaluatorValue> equal = new VBA<IEvaluatorValue>();
using (SnapshotEnumerator<IEvaluatorValue> items = values.X()) {
while (items.MoveNext()) {
IEvaluatorValue value = items.get_Current();
// Values equal to the pivot are kept apart, so repeated values end the recursion instead of
// landing in lower or higher again.
int comparison = value.ec(pivot, context);
if (comparison < 0) {
lower.Add(value);
} else if (comparison > 0) {
higher.Add(value);
} else {
equal.Add(value);
}
}
}
int lowerCount = lower.cR();
if (position < lowerCount) {
IEvaluatorValue found = this.SelectNth(lower, position);
result = found;
} else {
int equalCount = equal.cR();
if (position < lowerCount+equalCount) {
// Every entry in equal compares as 0 to the pivot, so any one of them answers a position that
// falls inside that band.
IEvaluatorValue found = equal.uH(0);
result = found;
} else {
// The position is shifted past the lower and equal bands. With 3 lower, 2 equal and position 6,
// the search continues in higher at position 1.
IEvaluatorValue found = this.SelectNth(higher, position - lowerCount - equalCount);
result = found;
}
}
}
return result;
}
private IEvaluatorValue ToNumeric(IEvaluatorValue value, int dataType) {
// Adding the value to a zero of the target type makes the result Decimal when dataType is 7 and
// double otherwise.
return VZV.G(new EvaluatorValue(dataType == 7 ? (Object)(Decimal)0 : (Object)(double)0), value, context);
}
private IEvaluatorValue Median(VBA<IEvaluatorValue> values) {
int count = values.cR();
IEvaluatorValue middle = this.SelectNth(values, count / 2);
IEvaluatorValue result;
if (count % 2 == 1) {
result = middle;
} else {
IEvaluatorValue lower = this.SelectNth(values, count / 2 - 1);
IEvaluatorValue average = VZV.t(VZV.G(lower, middle, context), 2);
result = average;
}
return result;
}
/// <summary>
/// Public median entry point. Both middle values and their average are turned into numbers of the
/// requested type, so an even count yields a fractional average in that type. values must not be
/// empty.
/// </summary>
public IEvaluatorValue L(VBA<IEvaluatorValue> values, int dataType) {
int count = values.cR();
IEvaluatorValue middle = this.SelectNth(values, count / 2);
middle = ToNumeric(middle, dataType);
IEvaluatorValue result;
if (count % 2 == 1) {
result = middle;
} else {
IEvaluatorValue lower = this.SelectNth(values, count / 2 - 1);
lower = this.ToNumeric(lower, dataType);
IEvaluatorValue average = VZV.t(VZV.G(lower, middle, context), 2);
// The division by 2 may change the type, so the average is converted again.
average = this.ToNumeric(average, dataType);
result = average;
}
return result;
}
private static int GroupSize = 9;
public sealed class Fz : IComparer<IEvaluatorValue>
{
private NOV context;
public Fz(NOV context) {
this.context = context;
}
public int Compare(IEvaluatorValue left, IEvaluatorValue right) {
return left.ec(right, context);
}
}
}
}
