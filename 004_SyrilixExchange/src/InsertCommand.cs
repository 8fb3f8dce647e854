/*
 * Creates a new Exchange item for an inserted DataRow, writes the item's id into the row, then
 * fills and saves the item from the row through the base Update.
 */
using System;
using System.ComponentModel;
using System.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;
using Syrilix.Exchange;

namespace Syrilix.Exchange
{
    [DesignerCategory(Constants.CodeCategory)]
    public class InsertCommand : ExchangeBaseDataCommand
    {
        public override int ExecuteNonQuery()
        {
            var item = Folder.CreateItem(GetFieldNames());
            var row = (DataRow) Parameters[Constants.RowParameterName].Value;
            var column = row.Table.Columns[Constants.IdFieldName];

            // Update our new row with the id of the created item.
            column.ReadOnly = false;
            try
            {
                // This replaces the GUID that DataAdapter.NewRow placed in the row.
                row[Constants.IdFieldName] = item.Id;
            }
            finally
            {
                column.ReadOnly = true;
            }

            try
            {
                Update(item, GetFieldNames());
            }
            catch (Exception)
            {
                // If filling or saving fails, the half-created item is deleted and the original
                // exception is rethrown; a failing delete is only logged so it does not hide that
                // exception.
                try
                {
                    item.Delete();
                }
                catch (Exception e)
                {
                    Logger.Write(LoggingLevel.Warning, "Could not remove exchange-item after failed creation: {0}. This can result in orphaned items.",
                        e.Message);
                }
                throw;
            }

            return 1;
        }
    }
}
