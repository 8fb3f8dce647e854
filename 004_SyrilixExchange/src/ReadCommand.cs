/*
 * Runs a SELECT against one Exchange folder and returns the matching items as a DataReader. The
 * fields, filter and TOP clause come from the parsed statement, while page size, recursion and
 * culture come from the connection. DataAdapter sets MaxRecords and ItemsLoadedCallback before
 * each fill.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;

namespace Syrilix.Exchange
{
    [DesignerCategory(Constants.CodeCategory)]
    public class ReadCommand : ExchangeBaseDataCommand
    {
        public int MaxRecords { private get; set; }

        public Action<int> ItemsLoadedCallback { get; set; }

        public override int ExecuteNonQuery()
        {
            // Running this as a non-query still loads the items and returns how many were read.
            return ExecuteReaderInternal(CommandBehavior.Default).ItemCount;
        }

        private DataReader ExecuteReaderInternal(CommandBehavior behavior)
        {
            var connection = (DataConnection) Connection;

            var aliaser = Aliaser;
            var fieldNames = GetFieldNames();

            var propertyDefinitions = Folder.GetPropertyDefinitions(fieldNames);

            // Schema-only requests get a reader with the property definitions and no items, so no
            // query runs.
            if ((behavior & CommandBehavior.SchemaOnly) == CommandBehavior.SchemaOnly)
            {
                return new DataReader(propertyDefinitions, new IExchangeItem[0], aliaser)
                {
                    Culture = connection.Culture
                };
            }

            var query = new ExchangeQuery(fieldNames, 1000)
            {
                PageSize = connection.BatchSize,
                Filter = SqlSelectStatement.Filter,
                IsRecursive = connection.Recursive,
                ItemLimit = GetItemLimit()
            };

            var items = Folder.GetItems(query, ItemsLoadedCallback);

            return new DataReader(propertyDefinitions, items, aliaser)
            {
                Culture = connection.Culture
            };
        }

        private int GetItemLimit()
        {
            var itemLimit = MaxRecords;

            // For example, MaxRecords 50 with TOP 10 gives 10, MaxRecords 0 with TOP 10 gives 10,
            // and MaxRecords 50 without TOP stays 50.
            if (SqlSelectStatement.Top > 0)
            {
                // If we have a setting for MaxRecords, then take that into account. Otherwise use whatever TOP specifies.
                // This algorithm will also handle MaxRecords is 0 (meaning unlimited).
                itemLimit = itemLimit > 0 ? Math.Min(itemLimit, SqlSelectStatement.Top) : SqlSelectStatement.Top;
            }
            return itemLimit;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReaderInternal(behavior);
        }
    }
}
