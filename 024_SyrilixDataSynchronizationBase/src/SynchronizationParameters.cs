/*
 * Fixed default settings for comparison and conversion; each list getter builds a new array on
 * every call.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Base
{
  internal class SynchronizationParameters : ISynchronizationParameters
  {
    public IEnumerable<string> FalseAquivalentStringValues
    {
      // Entries are lowercase because StringToBoolConverter lowercases the input before looking it
      // up.
      get { return new[] {"n", "0", "falsch", "no", "nein"}; }
    }

    public decimal MaximumFloatDifference
    {
      get { return 0.00000001m; }
    }

    public IEnumerable<object> NullEquivalentValues
    {
      // These two values are treated like null by the comparer and the converters.
      get { return new object[] {string.Empty, DBNull.Value}; }
    }

    public IEnumerable<string> TrueAquivalentStringValues
    {
      get { return new[] {"j", "y", "1", "wahr", "yes", "ja"}; }
    }

    public TimeSpan MaximumDateTimeDifference
    {
      // 999 milliseconds.
      get { return new TimeSpan(0, 0, 0, 0, 999); }
    }
  }
}
