/*
 * Parses a string as a long using NumberStyles.Any and the source table's locale, then converts it
 * to the target column's type, so one class serves short, int and long targets.
 */
using System.Data;
using System.Globalization;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
  internal class StringToIntConverter : IDataColumnConverter
  {
    public object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value)
    {
      ErrorHandling.CheckForNull("sourceColumn", sourceColumn);
      ErrorHandling.CheckForNull("targetColumn", targetColumn);

      long longValue = long.Parse((string)value, NumberStyles.Any, sourceColumn.Table.GetLocale());
      return global::System.Convert.ChangeType(longValue, targetColumn.DataType);
    }
  }
}
