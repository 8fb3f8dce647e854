/*
 * Names the table a value belongs to: left, right, metabase, or unspecified.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal enum TableRole
    {
        Left,
        Right,
        Metabase,
        Unspecified
    }
}
