/*
 * Orders SqlTables by the length of their SchemaCache.GetColumns array, shorter first, with a null
 * array counting as 0 and ties decided by StringUtils.MT on the names. A CouchbaseException makes
 * the pair compare equal. CacheTableMap sorts with it.
 */
using EvdeFen.Sql;
namespace Couchbase.Provider {
internal sealed class TableDepthComparer :System.Collections.IComparer {
private SchemaCache schemaCache;
internal TableDepthComparer(SchemaCache cache) {
this.schemaCache = cache;
}
public int Compare(object x,object y) {
var left = ((SqlTable)(x));
var right = ((SqlTable)(y));
try {
var leftSegments = this.schemaCache.GetColumns( left.GetName());
var rightSegments = this.schemaCache.GetColumns( right.GetName());
var leftDepth = (leftSegments==null)?( 0):(leftSegments.Length);
var rightDepth = (rightSegments==null)?( 0):(rightSegments.Length);
var notShallower = leftDepth >= rightDepth;
if (!notShallower) {
return -1;
}
var sameDepth = leftDepth == rightDepth;
if (!sameDepth) {
return 1;
}
var result = StringUtils.MT( left.GetName(),right.GetName());
return result;
} catch (CouchbaseException) {
return 0;
}
}
}
}
