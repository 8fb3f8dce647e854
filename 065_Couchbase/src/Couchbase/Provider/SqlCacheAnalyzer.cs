/*
 * Decides whether a parsed SQL statement can be answered from one cached table family when
 * enhanced SQL mode is not rewriting it. Analyze makes up to three passes over the statement's
 * main table, FROM tables and joins. CollectTables picks the root family and notes temp or cache
 * tables. ValidateFamily then checks every source table against that family and checks each join
 * condition. ValidateJoinConditions finally requires every family table to appear in an accepted
 * join. Problems become messages rather than exceptions, and callers read the results through the
 * getters afterwards.
 */
using System;
using EvdeFen.Sql;
namespace Couchbase.Provider {
internal class SqlCacheAnalyzer {
private SchemaCache schemaCache;
/// <summary>
/// Looked up by lowercased table name first and by lowercased alias when the name gives null.
/// </summary>
private KeyedDictionary<string,TableInfo2> tableInfos;
private SqlStatement statement;
private ItemList<SqlTable> familyTables;
/// <summary>
/// Only the keys are used: lowercased names of tables from accepted joins, later tested with
/// ContainsKey.
/// </summary>
private KeyedDictionary<string,string> joinedTables;
/// <summary>
/// Gets one entry per AddMessage call: the statement, join or table that caused it.
/// </summary>
private ItemList<object> messageTargets;
/// <summary>
/// Holds only the first message text; the texts of later messages are not kept.
/// </summary>
private string firstMessage;
private bool hasFamily;
private bool hasTempTables;
private bool enhancedMode;
private string rootFamily;
/// <summary>
/// Stays null unless ValidateTable sees a table that passes the FamilyHelpers.J test, and
/// GetRootKey falls back to a synthetic key in that case.
/// </summary>
private string rootAlias;
public SqlCacheAnalyzer(KeyedDictionary<string,TableInfo2> infos,SchemaCache cache,SqlStatement stmt) {
this.tableInfos = infos;
this.schemaCache = cache;
this.statement = stmt;
this.familyTables = new ItemList<SqlTable>();
this.joinedTables = new KeyedDictionary<string,string>();
this.messageTargets = new ItemList<object>();
this.firstMessage = null;
this.hasFamily = false;
this.rootFamily = null;
this.rootAlias = null;
}
/// <summary>
/// Only read inside ValidateJoin, so it must be set before Analyze to change how join conditions
/// are checked.
/// </summary>
public void SetEnhancedMode(bool enabled) {
this.enhancedMode = enabled;
}
public string GetFirstError() {
var message = this.firstMessage;
return message;
}
public ItemList<object> GetMessages() {
var targets = this.messageTargets;
return targets;
}
/// <summary>
/// Targets always grow, so GetMessages can list more entries than the single text GetFirstError
/// returns.
/// </summary>
private void AddMessage(string message,object target) {
var isFirst = (this.firstMessage)==(null);
if (isFirst) {
this.firstMessage = message;
}
this.messageTargets.Add(target);
}
/// <summary>
/// The steps depend on each other: validation needs the rootFamily chosen during collection, and
/// the join-condition check needs the joinedTables and familyTables filled during validation.
/// </summary>
public void Analyze() {
this.CollectTables( this.statement);
var check = this.hasFamily;
if (!check) {
return ;
}
check = this.ValidateFamily( this.statement);
if (!check) {
return ;
}
this.ValidateJoinConditions();
}
/// <summary>
/// Reflects only whether a root family was found; it stays true even after ValidateFamily has
/// recorded messages.
/// </summary>
public bool IsCacheable() {
var result = this.hasFamily;
return result;
}
/// <summary>
/// Example: with rootFamily "Orders" and no alias recorded the key is "Orders$root"; if
/// ValidateTable recorded alias "o", the key is just "o".
/// </summary>
public string GetRootKey() {
string key;
var hasAlias = (this.rootAlias)!=(null);
if (!hasAlias) {
key = this.rootFamily+ "$root";
} else {
key = this.rootAlias;
}
return key;
}
public string GetRootFamily() {
var family = this.rootFamily;
return family;
}
/// <summary>
/// Always false before CollectTable has set a family, whatever the table name.
/// </summary>
public bool IsInRootFamily(SqlTable table) {
bool result;
var check = this.hasFamily;
if (!check) {
result = false;
} else {
result = StringUtils.nY(table.GetName(),this.rootFamily);
}
return result;
}
public ItemList<SqlTable> GetFamilyTables() {
var tables = this.familyTables;
return tables;
}
public bool HasTempTables() {
var result = this.hasTempTables;
return result;
}
private bool IsSourceTable(SqlTable table) {
var result = (!(SqlUtilities.IsTempTable(table.GetName())))&&(!(SqlUtilities.IsCacheTable(table.GetName())));
return result;
}
/// <summary>
/// A non-empty WITH clause ends collection before any table is seen, so hasFamily stays false and
/// Analyze stops. Otherwise the order is main table, then FROM tables (select statements only),
/// then join tables. The order matters because the first qualifying source table fixes the root
/// family.
/// </summary>
private void CollectTables(SqlStatement stmt) {
var check = (stmt.GetWithClause()!=null && stmt.GetWithClause().Size() > 0);
if (check) {
this.AddMessage("WITH clause is not supported without enhanced SQL mode",stmt.GetWithClause());
return ;
}
SqlCollection<SqlJoin> joins = null;
SqlCollection<SqlTable> tables = null;
check = stmt is SqlQueryStatement;
if (check) {
joins = ((SqlQueryStatement)(stmt)).GetJoins();
check = stmt is SqlSelectStatement;
if (check) {
tables = ((SqlSelectStatement)(stmt)).GetTables();
}
}
check = (stmt.GetTable())!=(null);
if (check) {
this.CollectTable( stmt.GetTable());
}
check = (tables)!=(null);
if (check) {
SqlCollectionEnum<SqlTable> tableEnum = tables.GetEnumerator();
try {
while (tableEnum.MoveNext()) {
var table = tableEnum.Current;
this.CollectTable( table);
}
} finally {
check = tableEnum != null;
if (check) {
tableEnum.Dispose();
}
}
}
check = (joins)!=(null);
if (check) {
SqlCollectionEnum<SqlJoin> joinEnum = joins.GetEnumerator();
try {
while (joinEnum.MoveNext()) {
var join = joinEnum.Current;
check = (join.GetTable())!=(null);
if (check) {
this.CollectTable( join.GetTable());
}
}
} finally {
check = joinEnum != null;
if (check) {
joinEnum.Dispose();
}
}
}
}
/// <summary>
/// Subquery tables are skipped entirely, including anything joined to them.
/// </summary>
private void CollectTable(SqlTable table) {
bool isMarkedJoin;
var check = (table.GetQuery())!=(null);
if (check) {
return ;
}
isMarkedJoin = false;
check = (table.GetNestedJoin())!=(null);
if (check) {
this.AddMessage("Nested joins are not supported without enhanced SQL mode",table);
// A nested join is still walked after its message; if this table's name starts with the literal
// prefix, the table itself is kept out of root-family selection.
check = table.GetName().StartsWith("mj123456790");
if (check) {
isMarkedJoin = true;
}
this.CollectTable( table.GetNestedJoin());
}
// A table-valued function adds a message, and neither its join nor the table is examined.
check = (table.GetTableValueFunction())!=(null);
if (check) {
this.AddMessage("Table valued functions are not supported",table);
} else {
// The joined table is collected before this table is checked, so a table on the right of a join
// can become the root family first.
check = (table.GetJoin())!=(null);
if (check) {
var joinedTable = table.GetJoin().GetTable();
check = (joinedTable)!=(null);
if (check) {
this.CollectTable( joinedTable);
}
}
check = this.IsSourceTable( table);
if (check) {
check = isMarkedJoin;
if (!check) {
var path = this.schemaCache.GetPath( table.GetName());
// The family is set at most once: only when StringUtils.Oj on the schema path is false and no
// family exists yet. The stored value is the schema cache's full table name, not the raw name.
check = (StringUtils.Oj(path))||(this.hasFamily);
if (!check) {
this.hasFamily = true;
this.rootFamily = this.schemaCache.GetFullTableName( table.GetName());
}
}
} else {
// Temp and cache tables only raise this flag and never take part in family selection.
this.hasTempTables = true;
}
}
}
/// <summary>
/// A failed join type or operator check only adds a message; a join that is not a column-to-column
/// comparison adds a message and returns false before any cast.
/// </summary>
private bool ValidateJoin(SqlJoin join) {
var check = (join.GetJoinType())==(JoinType.INNER);
if (!check) {
this.AddMessage( "Non-INNER joins on child tables are not supported without enhanced SQL mode",join);
}
check = join.GetCondition() is SqlCriteria;
if (!check) {
this.AddMessage( "Complex criteria on child table joins are not supported without enhanced SQL mode",join);
return false;
}
var criteria = ((SqlCriteria)(join.GetCondition()));
check = (criteria.GetOperator())==(ComparisonType.EQUAL);
if (!check) {
this.AddMessage( "Non-equals comparisons in child table joins are not supported without enhanced SQL mode",join);
}
check = criteria.GetLeft() is SqlGeneralColumn;
if (!check) {
this.AddMessage( "Complex criteria on child table joins are not supported without enhanced SQL mode",join);
return false;
}
var left = ((SqlGeneralColumn)(criteria.GetLeft()));
check = criteria.GetRight() is SqlGeneralColumn;
if (!check) {
this.AddMessage( "Complex criteria on child table joins are not supported without enhanced SQL mode",join);
return false;
}
var right = ((SqlGeneralColumn)(criteria.GetRight()));
bool result;
// Enhanced mode checks a parent/child relationship; the default requires key columns on both
// sides.
check = this.enhancedMode;
if (check) {
result = this.ValidateParentChildJoin( left,right,join);
} else {
result = this.ValidateKeyJoin( left,right,join);
}
return result;
}
/// <summary>
/// Unqualified columns resolve to the statement's main table through ResolveTable. A
/// CouchbaseException from either GetPath call becomes a message rather than propagating.
/// </summary>
private bool ValidateParentChildJoin(SqlGeneralColumn left,SqlGeneralColumn right,SqlJoin join) {
var leftTable = this.ResolveTable( left.GetTable());
var rightTable = this.ResolveTable( right.GetTable());
string leftPath,rightPath;
try {
leftPath = this.schemaCache.GetPath( leftTable.GetName());
rightPath = this.schemaCache.GetPath( rightTable.GetName());
} catch (CouchbaseException) {
this.AddMessage( "Cannot resolve joined constituent to source table",join);
return false;
}
SqlGeneralColumn parentColumn = null;
SqlGeneralColumn childColumn = null;
SqlTable parentTable = null;
SqlTable childTable = null;
// The side whose path contains the other's path is the child. Example: left "orders.items"
// contains right "orders", so right is the parent. Equal paths also take this branch, making the
// right side the parent.
var check = (leftPath.Contains(rightPath));
if (check) {
parentTable = rightTable;
parentColumn = right;
childTable = leftTable;
childColumn = left;
} else {
check = (rightPath.Contains(leftPath));
if (check) {
parentTable = leftTable;
parentColumn = left;
childTable = rightTable;
childColumn = right;
} else {
this.AddMessage( "Cannot determine relationship between tables",join);
return false;
}
}
// The child's qualified name from the schema cache must match the parent table's name under
// StringUtils.nY, or the join is rejected.
var expectedParent = this.schemaCache.GetQualifiedName( childTable.GetName());
check = StringUtils.nY(expectedParent,parentTable.GetName());
if (!check) {
this.AddMessage( "Expected parent table different than actual table",join);
return false;
}
var parentInfo = this.tableInfos.L( parentTable.GetName().ToLower());
check = (parentInfo)==(null);
if (check) {
parentInfo = this.tableInfos.L( parentTable.GetAlias().ToLower());
}
var childInfo = this.tableInfos.L( childTable.GetName().ToLower());
check = (childInfo)==(null);
if (check) {
childInfo = this.tableInfos.L( childTable.GetAlias().ToLower());
}
// Both info entries must exist, and both must return a non-zero value from w().
check = (null!=(parentInfo) && 0!=(parentInfo.w())) && (null!=(childInfo) && 0!=(childInfo.w()));
if (!check) {
this.AddMessage( "Cannot perform subquery child table join without enhanced SQL mode",join);
return false;
}
var parentColumnInfo = parentInfo.m( parentColumn.GetColumnName());
var childColumnInfo = childInfo.m( childColumn.GetColumnName());
// The parent side must be a key column and the child side a parent-reference column; swapped roles
// fail.
check = (CouchbaseContext.IsKeyColumn(parentColumnInfo))&&(CouchbaseContext.IsParentRefColumn(childColumnInfo));
if (!check) {
this.AddMessage( "Child joins that are not on keys are not supported without enhanced SQL mode",join);
return false;
}
// Both lowercased names go to joinedTables.L, whose keys ValidateJoinConditions later tests.
this.joinedTables.L( parentTable.GetName().ToLower(),"");
this.joinedTables.L( childTable.GetName().ToLower(),"");
return true;
}
/// <summary>
/// Only requires key columns on both sides; it does not compare schema paths or families.
/// </summary>
private bool ValidateKeyJoin(SqlGeneralColumn left,SqlGeneralColumn right,SqlJoin join) {
var leftTable = this.ResolveTable( left.GetTable());
var rightTable = this.ResolveTable( right.GetTable());
var leftInfo = this.tableInfos.L( leftTable.GetName().ToLower());
var check = (leftInfo)==(null);
if (check) {
leftInfo = this.tableInfos.L( leftTable.GetAlias().ToLower());
}
var rightInfo = this.tableInfos.L( rightTable.GetName().ToLower());
check = (rightInfo)==(null);
if (check) {
rightInfo = this.tableInfos.L( rightTable.GetAlias().ToLower());
}
check = (null!=(leftInfo) && 0!=(leftInfo.w())) && (null!=(rightInfo) && 0!=(rightInfo.w()));
if (!check) {
this.AddMessage( "Cannot perform subquery child table join without enhanced SQL mode",join);
return false;
}
var leftColumnInfo = leftInfo.m( left.GetColumnName());
var rightColumnInfo = rightInfo.m( right.GetColumnName());
check = (CouchbaseContext.IsKeyColumn(leftColumnInfo))&&(CouchbaseContext.IsKeyColumn(rightColumnInfo));
if (!check) {
this.AddMessage( "Child joins that are not on keys are not supported without enhanced SQL mode",join);
return false;
}
this.joinedTables.L( leftTable.GetName().ToLower(),"");
this.joinedTables.L( rightTable.GetName().ToLower(),"");
return true;
}
/// <summary>
/// Walks the statement in the same order as CollectTables but stops at the first failure. Each join
/// is checked before the table it brings in.
/// </summary>
private bool ValidateFamily(SqlStatement stmt) {
SqlCollection<SqlJoin> joins = null;
SqlCollection<SqlTable> tables = null;
var check = stmt is SqlQueryStatement;
if (check) {
joins = ((SqlQueryStatement)(stmt)).GetJoins();
check = stmt is SqlSelectStatement;
if (check) {
tables = ((SqlSelectStatement)(stmt)).GetTables();
}
}
check = (stmt.GetTable())!=(null);
if (check) {
check = !(this.ValidateTable( stmt.GetTable(),stmt));
if (check) {
return false;
}
}
check = (tables)!=(null);
if (check) {
SqlCollectionEnum<SqlTable> tableEnum = tables.GetEnumerator();
try {
while (tableEnum.MoveNext()) {
var table = tableEnum.Current;
check = !(this.ValidateTable( table,stmt));
if (check) {
return false;
}
}
} finally {
check = tableEnum != null;
if (check) {
tableEnum.Dispose();
}
}
}
check = (joins)!=(null);
if (check) {
SqlCollectionEnum<SqlJoin> joinEnum = joins.GetEnumerator();
try {
while (joinEnum.MoveNext()) {
var join = joinEnum.Current;
check = !(this.ValidateJoin( join));
if (check) {
return false;
}
check = (join.GetTable())!=(null);
if (check) {
check = !(this.ValidateTable( join.GetTable(),join));
if (check) {
return false;
}
}
}
} finally {
check = joinEnum != null;
if (check) {
joinEnum.Dispose();
}
}
}
return true;
}
/// <summary>
/// source is the object messages are attached to: the statement, the enclosing join, or the outer
/// table of a nested join.
/// </summary>
private bool ValidateTable(SqlTable table,object source) {
var check = this.IsSourceTable( table);
if (check) {
var family = this.schemaCache.GetFullTableName( table.GetName());
// Any source table outside the root family fails, because the family was fixed from the first one
// collected.
check = StringUtils.nY(family,this.rootFamily);
if (!check) {
this.AddMessage( "Cannot select tables from multiple families without enhanced SQL mode",source);
return false;
}
// If several tables pass this test, the last one's alias is the one kept.
check = FamilyHelpers.J(family,table.GetName());
if (check) {
this.rootAlias = table.GetAlias();
}
var alreadyAdded = false;
// Names and aliases are compared with StringUtils.nY. Example: "items i" followed by "items j" is
// rejected, while "items i" seen twice is added only once.
ListEnumerator<SqlTable> tableEnum = this.familyTables.U();
try {
while (tableEnum.MoveNext()) {
var existing = tableEnum.Current;
var sameName = StringUtils.nY(existing.GetName(),table.GetName());
var sameAlias = StringUtils.nY(existing.GetAlias(),table.GetAlias());
check = (sameName)&&(!(sameAlias));
if (check) {
this.AddMessage( "Cannot query same child table multiple times without enhanced SQL mode",source);
return false;
}
check = sameName&&sameAlias;
if (check) {
alreadyAdded = true;
}
}
} finally {
check = tableEnum != null;
if (check) {
tableEnum.Dispose();
}
}
check = alreadyAdded;
if (!check) {
this.familyTables.Add( table);
}
}
// Nested joins and joins are checked even for temp or cache tables, which skip the family checks
// above.
check = (table.GetNestedJoin())!=(null);
if (check) {
check = this.ValidateTable( table.GetNestedJoin(),table);
if (!check) {
return false;
}
}
check = (table.GetJoin())!=(null);
if (check) {
var join = table.GetJoin();
check = this.ValidateJoin( table.GetJoin());
if (!check) {
return false;
}
check = (join.GetTable())!=(null);
if (check) {
check = this.ValidateTable( join.GetTable(),join);
if (!check) {
return false;
}
}
}
return true;
}
/// <summary>
/// A single family table needs no join condition. Otherwise the first table missing from
/// joinedTables adds one message against the statement and ends the loop. An empty list adds no
/// message.
/// </summary>
private void ValidateJoinConditions() {
var count = this.familyTables.Rl();
var check = (count)==(1);
if (check) {
return ;
}
ListEnumerator<SqlTable> tableEnum = this.familyTables.U();
try {
while (tableEnum.MoveNext()) {
var table = tableEnum.Current;
check = this.joinedTables.ContainsKey( table.GetName().ToLower());
if (!check) {
this.AddMessage( "All tables in a family must be a part of at least one condition when not using Enhanced SQL mode",this.statement);
return ;
}
}
} finally {
check = tableEnum != null;
if (check) {
tableEnum.Dispose();
}
}
}
/// <summary>
/// A null table (an unqualified column) means the statement's main table. Otherwise the alias is
/// resolved through the statement, and the table itself is used when that lookup returns null.
/// </summary>
private SqlTable ResolveTable(SqlTable table) {
SqlTable resolved,result;
var check = (table)==(null);
if (check) {
result = this.statement.GetTable();
} else {
resolved = this.statement.GetResolvedTable( table.GetAlias());
check = (resolved)==(null);
if (check) {
result = table;
} else {
result = resolved;
}
}
return result;
}
}
}
