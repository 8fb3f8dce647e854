/*
 * Marks a value as the original side or the conflicting side of a conflict.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal enum ConflictRole { Original, Conflict }
}
