/*
 * Compares two numeric values by converting both to decimal and treating them as equal when their
 * absolute difference is strictly below the configured maximum.
 */
using System;
using System.Data;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
  internal class FloatColumnComparer : IDataColumnComparer
  {
    private readonly decimal _maxDifference;

    public FloatColumnComparer(decimal maxDifference)
    {
      _maxDifference = maxDifference;
    }

    public bool AreEqual(DataColumn column1, object value1, DataColumn column2, object value2)
    {
      ErrorHandling.CheckForNull("column1", column1);
      ErrorHandling.CheckForNull("column2", column2);

      decimal v1 = (decimal)Convert.ChangeType(value1, typeof(decimal));
      decimal v2 = (decimal)Convert.ChangeType(value2, typeof(decimal));
      // With a maximum of 0.00000001, a difference of exactly 0.00000001 counts as different.
      return Math.Abs(v1 - v2) < _maxDifference;
    }
  }
}
