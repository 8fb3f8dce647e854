/*
 * Copies a string into a string column. Null or DBNull is kept when the target allows DBNull and
 * becomes an empty string otherwise, and other text is cut to the target MaxLength.
 */
using System;
using System.Data;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
  internal class StringToStringConverter : IDataColumnConverter
  {
    public object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value)
    {
      ErrorHandling.CheckForNull("sourceColumn", sourceColumn);
      ErrorHandling.CheckForNull("targetColumn", targetColumn);

      if (value == null)
      {
        if (targetColumn.AllowDBNull)
        {
          return null;
        }

        return string.Empty;
      }

      if (value == DBNull.Value)
      {
        if (targetColumn.AllowDBNull)
        {
          return DBNull.Value;
        }

        return string.Empty;
      }

      // The MaxLength of the target property must be taken into account
      if (targetColumn.MaxLength == -1)
      {
        // Only exactly -1, the DataColumn default for no limit, skips the cut.
        return value;
      }

      return ((string)value).SubstringOrAll(0, targetColumn.MaxLength);
    }
  }
}
