/*
 * Builds the insert, update and delete commands for a DataAdapter of this file-system provider.
 * Each command is bound to the adapter's connection and root path and carries its own parameter
 * named CrudParameters, which the adapter fills for each row before that row's command runs.
 */
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using System;
using System.Data.Common;

namespace Syrilix.FileSystem
{
    [System.ComponentModel.DesignerCategory("Code")]
    class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
    {
        public DataCommandBuilder(int maxItems) : base(maxItems)
        {
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            if (adapter == DataAdapter)
            {
                // The adapter is being released from this builder: nothing to set up again.
                return;
            }
            // Only an adapter of this provider with a select command is accepted.
            var fileAdapter = adapter as DataAdapter;
            ErrorHandling.CheckForNull("fileAdapter", fileAdapter);

            if (adapter.SelectCommand == null)
            {
                throw new ArgumentException("The select statement of the adapter is null!", "adapter");
            }

            var selectCommand = adapter.SelectCommand;
            var connection = (DataConnection)adapter.SelectCommand.Connection;
            // The connection is initialized from the select text before RootPath is read, so the
            // commands get the root for this statement.
            connection.InitializeFileSystemAccess(selectCommand.CommandText);

            UpdateCommand updateCommand = new UpdateCommand(connection.RootPath)
            {
                Connection = connection,
            };

            DeleteCommand deleteCommand = new DeleteCommand(connection.RootPath)
            {
                Connection = connection
            };

            // Only the insert command receives the builder's MaxItems limit.
            InsertCommand insertCommand = new InsertCommand(MaxItems, connection.RootPath)
            {
                Connection = connection
            };

            adapter.DeleteCommand = deleteCommand;
            adapter.UpdateCommand = updateCommand;
            adapter.InsertCommand = insertCommand;

            // Each command gets its own parameter object, whose name matches the lookup in
            // DataAdapter.BeforeRowUpdate.
            var updateCommandParameter = new DataParameter() { ParameterName = "CrudParameters" };
            adapter.UpdateCommand.Parameters.Add(updateCommandParameter);

            var insertCommandParameter = new DataParameter() { ParameterName = "CrudParameters" };
            adapter.InsertCommand.Parameters.Add(insertCommandParameter);

            var deleteCommandParameter = new DataParameter() { ParameterName = "CrudParameters" };
            adapter.DeleteCommand.Parameters.Add(deleteCommandParameter);
        }
    }
}
