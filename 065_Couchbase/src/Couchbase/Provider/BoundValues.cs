using System.Security;
using System.Transactions;

using EvdeFen.Sql;

using Couchbase.Provider;

namespace Couchbase.Provider
{
/// <summary>
/// Holds the string values bound for a row, together with an optional lookup
/// of remapped column paths.
/// </summary>
internal class BoundValues
{
    public string[] Values;
    public KeyedDictionary<string, string> Lookup;

    /// <summary>
    /// Both fields stay null until the caller fills them; Lookup may be left null.
    /// </summary>
    public BoundValues() { }
}
}
