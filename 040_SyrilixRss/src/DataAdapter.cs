/*
 * Fills the schema from the open connection's schema table, ignoring the reader and schema type
 * passed in, with MissingSchemaAction set to AddWithKey.
 */
using System.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
  public class DataAdapter : BaseDataAdapter
  {
    public DataAdapter(int maxRecordLicenseRestriction, string providerName)
      : base(maxRecordLicenseRestriction, providerName)
    {
    }

    protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
    {
      MissingSchemaAction = MissingSchemaAction.AddWithKey;
      // The select command's connection must be an open DataConnection, because GetSchemaDataTable
      // throws when it is not open.
      var connection = (DataConnection)SelectCommand.Connection;
      return connection.GetSchemaDataTable();
    }
  }
}
