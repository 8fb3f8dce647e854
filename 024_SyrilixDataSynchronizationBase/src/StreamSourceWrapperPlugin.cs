/*
 * Swaps binary columns in plugin event tables between byte arrays and stream-source objects. After
 * a read or a successful write, each byte[] column is replaced by an IStreamSource column of the
 * same name, filled through the derived class's CreateStreamSource. Before a write, columns
 * flagged as converted are turned back into byte[] by reading each changed row through
 * ReadStreamSource. Derived classes supply only those two conversions. Each swap renames the old
 * column with the "_L2OLD" suffix so the new column can take its name, and then removes the old
 * one.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
    internal abstract class StreamSourceWrapperPlugin : IAdoProviderPlugin
    {
        protected abstract byte[] ReadStreamSource(AdoPluginEvent pluginEvent, DataRow row, DataColumn column);
        protected abstract IStreamSource CreateStreamSource(AdoPluginEvent pluginEvent, DataRow row,
            DataColumn column);

        public virtual AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
        {
            // A failed write returns at once and does not rewrap the table.
            if (pluginEvent.Type == AdoEventType.AfterWrite &&
                pluginEvent.Error != null)
                return new AdoPluginResult();

            if (pluginEvent.Type.IsIn(AdoEventType.AfterRead, AdoEventType.AfterWrite))
            {
                CheckTableForNull(pluginEvent);
                WrapByteArrays(pluginEvent.Table, (row, column) => CreateStreamSource(pluginEvent, row, column));
            }

            if (pluginEvent.Type == AdoEventType.BeforeWrite)
            {
                CheckTableForNull(pluginEvent);
                UnwrapByteArrays(pluginEvent);
            }

            return new AdoPluginResult();
        }

        protected void CheckTableForNull(AdoPluginEvent pluginEvent)
        {
            if (pluginEvent.Table == null)
                throw new ArgumentNullException("Table",
                    string.Format("Cannot handle {0} when table is null.", pluginEvent.Type));
        }

        private void UnwrapByteArrays(AdoPluginEvent pluginEvent)
        {
            var table = pluginEvent.Table;

            // The columns are copied into an array first because the loop adds and removes
            // columns, and changing the collection during a foreach over it would throw.
            var columns = table.Columns.Cast<DataColumn>().ToArray();
            foreach (var source in columns)
            {
                if (!source.WasConvertedFromByteArray())
                    continue;

                if (source.DataType != typeof(IStreamSource))
                    continue;

                var target = new DataColumn(source.ColumnName) { DataType = typeof(byte[]) };
                // Extended properties are copied so the byte[] column carries the same metadata as
                // the stream column it replaces.
                foreach (DictionaryEntry property in source.ExtendedProperties)
                {
                    target.ExtendedProperties.Add(property.Key, property.Value);
                }
                // The source is renamed before the target is added because a table cannot hold two
                // columns with the same name.
                source.ColumnName += "_L2OLD";

                table.Columns.Add(target);

                try
                {
                    ConvertColumn(pluginEvent, source, target);
                    table.Columns.Remove(source);
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Write(LoggingLevel.Warn,
                        $@"Could not adjust binary-{""}sourceColumn '{source.ColumnName}' of table '{table.TableName}' to support streaming: {ex.Message} {
                        ""
                        }Synchronizing this sourceColumn might cause high memory consumption.");
                    // On failure the new column is dropped and the source gets its name back, so
                    // the column stays a stream source and the loop goes on with the other
                    // columns. Only InvalidOperationException is handled here.
                    table.Columns.Remove(target);
                    source.ColumnName = target.ColumnName;
                }
            }
        }

        private void ConvertColumn(
            AdoPluginEvent pluginEvent,
            DataColumn sourceColumn,
            DataColumn targetColumn)
        {
            var rows = pluginEvent.Table.Rows.Cast<DataRow>();

            foreach (var row in rows)
            {
                // Only added and modified rows are read. Deleted, detached and unchanged rows get
                // no value in the new column.
                if (row.RowState.IsIn(DataRowState.Deleted, DataRowState.Detached, DataRowState.Unchanged))
                    continue;

                // Rows where this column did not change are skipped, and the loop goes on with the
                // rows after them.
                if (!row.IsColumnChanged(sourceColumn.ColumnName))
                    continue;

                row[targetColumn] = ReadStreamSource(pluginEvent, row, sourceColumn);
            }
        }

        private static void WrapByteArrays(DataTable table, Func<DataRow, DataColumn, IStreamSource> createStreamSource)
        {
            var columns = table.Columns.Cast<DataColumn>().ToArray();
            foreach (var column in columns)
            {
                if (column.DataType != typeof(byte[]))
                    continue;

                var streamSourceColumn = new DataColumn(column.ColumnName) { DataType = typeof(IStreamSource) };
                foreach (DictionaryEntry property in column.ExtendedProperties)
                {
                    streamSourceColumn.ExtendedProperties.Add(property.Key, property.Value);
                }

                var name = column.ColumnName;
                // The old column records the real name as its original name, and the new column is
                // flagged so that UnwrapByteArrays picks it up before a write.
                column.ColumnName = name + "_L2OLD";
                column.SetOriginalName(name);
                streamSourceColumn.SetWasConvertedFromByteArray();

                table.Columns.Add(streamSourceColumn);
                var rows = table.Rows.Cast<DataRow>();
                foreach (var dataRow in rows)
                {
                    // Every row gets a stream source built from the old byte[] column, whatever
                    // its state.
                    dataRow[streamSourceColumn] = createStreamSource(dataRow, column);
                }

                table.Columns.Remove(column);
            }

            // AcceptChanges runs once, after all columns are swapped, so filling them does not
            // count as a change. IsColumnChanged in ConvertColumn then only sees edits made after
            // wrapping.
            table.AcceptChanges();
        }
    }
}
