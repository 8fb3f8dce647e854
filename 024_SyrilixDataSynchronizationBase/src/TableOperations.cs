/*
 * Bit flags for table operations, combinable; All equals 1|2|4 = 7.
 */
using System;

namespace Syrilix.Data.Synchronization.Base
{
    [Flags]
    internal enum TableOperations
    {
        None = 0,
        Insert = 1,
        Update = 2,
        Delete = 4,
        All = Insert | Update | Delete
    }
}
