/*
 * Adapts the shared base adapter to this provider: before a fill it hands the row cap to the read
 * command, and it builds table columns from the reader's result table.
 */
using System.Data;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Soap
{
   public class DataAdapter : BaseDataAdapter
   {
      public DataAdapter(int maxRecordLicenseRestriction, string providerName)
         : base(maxRecordLicenseRestriction, providerName)
      {
      }

      protected override void BeforeFill(DataTable table, int maxRecords, IDbCommand command)
      {
         // Throws InvalidCastException unless the command is a ReadCommand.
         var readCommand = (ReadCommand)command;
         readCommand.MaxRecords = maxRecords;
      }

      protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
      {
         ErrorHandling.CheckForNull("dataTable", dataTable);
         ErrorHandling.CheckForNull("dataReader", dataReader);
         // Ignore drops source columns that were not added here.
         MissingSchemaAction = MissingSchemaAction.Ignore;
         var reader = (DataReader)dataReader;
         foreach (DataColumn column in reader.GetSchemaTable().Columns)
            dataTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
         return dataTable;
      }
   }
}
