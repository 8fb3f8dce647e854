/*
 * Supplies rebuild options that quote identifiers in backticks and reuse the MySQL parameter-name
 * pattern.
 */
namespace Couchbase.Provider
{
    using EvdeFen.Sql;

    internal class CouchbaseRebuildOptions : Dialect
    {
        public override RebuildOptions GetRebuildOptions()
        {
            var options = new RebuildOptions("`{0}`", RebuildOptions.MySQL.GetParaNamePattern(), true, false, true, false, false, true);
            return options;
        }
    }
}
