using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

using Syrilix.Data.ProviderBase;

namespace Syrilix.Exchange
{
    using Parser;

    using static Constants;

    /// <summary>
    /// The read command for the exchange provider.
    /// </summary>
    [DesignerCategory(CodeCategory)]
    internal class ReadCommand : ExchangeBaseDataCommand
    {
        /// <summary>
        /// Gets or sets the maximum number of items to retrieve.
        /// </summary>
        public int MaxRecords { private get; set; }

        /// <summary>
        /// Callback function once an item is loaded and added to the Exchange-Datareader.
        /// </summary>
        public Action<int> ItemsLoadedCallback { get; set; }

        /// <inheritdoc />
        public override int ExecuteNonQuery() => ExecuteReaderInternal(CommandBehavior.Default).ItemCount;

        private DataReader ExecuteReaderInternal(CommandBehavior behavior)
        {
            var connection = (DataConnection)Connection;
            var aliaser = Aliaser;

            var columns = GetFieldNames();
            var propertyDefinitions = Folder.GetPropertyDefinitions(columns);
            if ((behavior & CommandBehavior.SchemaOnly) != CommandBehavior.SchemaOnly)
            {
                var query = new ExchangeQuery(columns, 1000)
                {
                    PageSize = connection.BatchSize,
                    Filter = SqlParser.Filter,
                    IsRecursive = connection.Recursive,
                    ItemLimit = GetItemLimit()
                };
                var items = Folder.GetItems(query, ItemsLoadedCallback);

                return new DataReader(propertyDefinitions, items, aliaser) { Culture = connection.Culture };
            }

            return new DataReader(propertyDefinitions, Array.Empty<IExchangeItem>(), aliaser)
            {
                Culture = connection.Culture,
            };
        }

        private int GetItemLimit()
        {
            int value = MaxRecords;

            if (SqlParser.Top > 0)
            {
                value = value > 0
                    ? Math.Min(value, SqlParser.Top)
                    : SqlParser.Top;
            }

            return value;
        }

        /// <summary>
        /// Overwrites the ExecuteDbDataReader function. Executes the current command and sets it to the class.
        /// </summary>
        /// <param name="behavior">The command behaviour.</param>
        /// <returns>The resulting data reader. Cast to <see cref="DataReader" /> for exchange-specific methods.</returns>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) =>
            ExecuteReaderInternal(behavior);
    }
}
