/*
 * Record for one CacheTableMap key: its alias, path, parent unnest path, and whether the table is
 * optional.
 */
using EvdeFen.Sql;
namespace Couchbase.Provider {
internal class TableEntry {
public string Alias;
public string Path;
public string ParentPath;
public bool IsOptional;
public TableEntry(string alias,string path,string parentPath,bool isOptional) {
this.Alias = alias;
this.Path = path;
this.ParentPath = parentPath;
this.IsOptional = isOptional;
}
}
}
