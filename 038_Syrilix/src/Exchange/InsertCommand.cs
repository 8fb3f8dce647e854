/*
 * Inserts one row as a new item: it creates the item in the command's folder, writes the item's id
 * into the row's ID column, then calls the inherited Update; if that throws, it tries to delete
 * the item and rethrows.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

using Syrilix.Diagnostics;

namespace Syrilix.Exchange
{
    using static Constants;

    /// <summary>
    /// The insert command for the exchange provider.
    /// </summary>
    [DesignerCategory(CodeCategory)]
    internal class InsertCommand : ExchangeBaseDataCommand
    {
        /// <inheritdoc/>
        public override int ExecuteNonQuery()
        {
            var item = Folder.CreateItem();

            var dataRow = (DataRow)Parameters[RowParameterName].Value;
            var idColumn = dataRow.Table.Columns[IdFieldName];
            // The ID column is unlocked only for this write; the finally block locks it again even
            // if the assignment throws.
            idColumn.ReadOnly = false;
            try
            {
                dataRow[IdFieldName] = item.Id;
            }
            finally
            {
                idColumn.ReadOnly = true;
            }

            try
            {
                Update(item);
            }
            catch (Exception)
            {
                try
                {
                    // A failed cleanup is only logged, so the caller still gets the original
                    // exception from Update.
                    item.Delete();
                }
                catch (Exception e)
                {
                    Logger.Write(
                        LoggingLevel.Warning,
                        "Could not remove exchange-item after failed creation: {0}. This can result in orphaned items.",
                        e.Message);
                }

                throw;
            }

            return 1;
        }
    }
}
