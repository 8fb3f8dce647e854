/*
 * Checks whether two string cell values are equal: DBNull and null both count as empty, and both
 * strings go through SubstringOrAll with the smaller of the two columns' MaxLength before a
 * case-sensitive ordinal comparison.
 */
using System;
using System.Data;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
  internal class StringColumnComparer : IDataColumnComparer
  {
    public bool AreEqual(DataColumn column1, object value1, DataColumn column2, object value2)
    {
      ErrorHandling.CheckForNull("column1", column1);
      ErrorHandling.CheckForNull("column2", column2);

      int length = GetLength(column1, column2);
      string string1 = CleanString(value1, length);
      string string2 = CleanString(value2, length);
      return string1 == string2;
    }

    private static string CleanString(object value, int length)
    {
      // Non-string values throw InvalidCastException here, so null, DBNull and empty string
      // compare equal.
      string retVal = value == DBNull.Value ? string.Empty : (string)value ?? string.Empty;
      return retVal.SubstringOrAll(0, length);
    }

    private static int GetLength(DataColumn column1, DataColumn column2)
    {
      int length1 = column1.MaxLength;
      int length2 = column2.MaxLength;

      // A negative MaxLength, as DataColumn reports when there is no limit, becomes int.MaxValue,
      // so lengths 10 and -1 give 10.
      if (length1 < 0)
      {
        length1 = int.MaxValue;
      }

      if (length2 < 0)
      {
        length2 = int.MaxValue;
      }

      return Math.Min(length1, length2);
    }
  }
}
