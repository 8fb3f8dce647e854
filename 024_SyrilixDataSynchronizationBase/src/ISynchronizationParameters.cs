/*
 * Supplies the tolerances and equivalence sets used when comparing values: maximum numeric and
 * date-time differences, and values treated as null, true or false.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface ISynchronizationParameters
    {
        IEnumerable<string> FalseAquivalentStringValues { get; }
        decimal MaximumFloatDifference { get; }
        IEnumerable<object> NullEquivalentValues { get; }
        IEnumerable<string> TrueAquivalentStringValues { get; }
        TimeSpan MaximumDateTimeDifference { get; }
    }
}
