/*
 * Builds the TableEntry map for a cacheable query: a root entry, then, for each family table not
 * in the root family, in TableDepthComparer order, an entry with a generated unnest alias for each
 * new prefix that ends just before an "a" segment, and one entry for the table itself. orderedKeys
 * holds the non-root keys in creation order.
 */
using System;
using EvdeFen.Sql;
namespace Couchbase.Provider {
internal class CacheTableMap {
public readonly KeyedDictionary<string,TableEntry> entriesByKey;
public readonly ItemList<string> orderedKeys;
public CacheTableMap(SqlCacheAnalyzer analyzer,SchemaCache schemaCache,string separator) {
entriesByKey = new KeyedDictionary<string,TableEntry>();
orderedKeys = new ItemList<string>();
// The root entry has an empty path and parent path and is left out of orderedKeys.
this.entriesByKey.L( "",new TableEntry(analyzer.GetRootKey(),"","",false));
var childTables = new ItemList<SqlTable>();
bool check;
ListEnumerator<SqlTable> tableEnum = analyzer.GetFamilyTables().U();
try {
while (tableEnum.MoveNext()) {
var table = tableEnum.Current;
check = analyzer.IsInRootFamily( table);
if (!check) {
childTables.Add( table);
}
}
} finally {
check = tableEnum != null;
if (check) {
tableEnum.Dispose();
}
}
var sorted = childTables.p();
StringUtils.ME(sorted,new TableDepthComparer(schemaCache));
var unnestCount = 0;
var pathBuilder = new PathBuilder();
var tableIndex = 0;
while (tableIndex < sorted.Length) {
var table = sorted[tableIndex];
var path = schemaCache.GetPath( table.GetName());
bool optional = schemaCache.IsFlexible( table.GetName());
var segments = schemaCache.GetColumns( table.GetName());
var parentPath = "";
pathBuilder.J( 0);
var segmentIndex = 0;
while (segmentIndex < segments.Length) {
var kind = segments[segmentIndex];
var name = segments[segmentIndex + 1];
check = (kind.Equals("a"));
if (check) {
check = entriesByKey.ContainsKey( pathBuilder.ToString());
if (!check) {
// unnestCount spans all tables, so aliases run unnest$0, unnest$1 in creation order, and a prefix
// that is already present keeps its first alias.
var alias = "unnest$"+Convert.ToString(unnestCount);
unnestCount+=1;
this.entriesByKey.L( pathBuilder.ToString(),new TableEntry(alias,pathBuilder.ToString(),parentPath,false));
this.orderedKeys.Add( pathBuilder.ToString());
}
parentPath = pathBuilder.ToString();
}
check = (pathBuilder.N())>(0);
if (check) {
pathBuilder.Ml( separator);
}
pathBuilder.Ml( name);
segmentIndex+=2;
}
// parentPath is the last unnest prefix seen for this table, or empty if there was none.
this.entriesByKey.L( path,new TableEntry(table.GetAlias(),path,parentPath,optional));
this.orderedKeys.Add( path);
tableIndex+=1;
}
}
public TableEntry GetEntry(string key) {
var entry = this.entriesByKey.L( key);
return entry;
}
}
}
