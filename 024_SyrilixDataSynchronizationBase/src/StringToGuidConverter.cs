using System;
using System.Data;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
  internal class StringToGuidConverter : IDataColumnConverter
  {
    public object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value)
    {
      ErrorHandling.CheckForNull(@"sourceColumn", sourceColumn);
      ErrorHandling.CheckForNull(@"targetColumn", targetColumn);

      // A null value becomes Guid.Empty when the target column rejects nulls.
      if (value == null) return targetColumn.AllowDBNull ? null : (object)Guid.Empty;
      if (value == DBNull.Value) return targetColumn.AllowDBNull ? DBNull.Value : (object)Guid.Empty;

      // When the target is not a Guid column and its MaxLength is -1, the value is returned unconverted.
      if (targetColumn.DataType != typeof(Guid) && targetColumn.MaxLength == -1) return value;

      // To be compatible with any guid string of target system.
      if (Syrilix.Common.StringExtender.IsGuid(value.ToString()))
      {
        // Any text that IsGuid accepts is parsed into a Guid. Anything else throws.
        return new Guid(value.ToString());
      }

      throw new ArgumentException(string.Format("Provided string '{0}' is is not a valid guid string", value));
    }
  }
}
