/*
 * Builds file-system insert, update and delete commands for a data adapter whose select command
 * reads through a DataConnection. When the builder attaches to an adapter, the select command's
 * text first initializes the connection's file system access. Only after that are the three
 * commands created over that file system, and each is given a "CrudParameters" slot that it later
 * reads its row from.
 */
using System;
using System.ComponentModel;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.CloudConnector.Common;
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    [DesignerCategory("Code")]
    public class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
    {
        public DataCommandBuilder(int maxItems) : base(maxItems)
        {
        }

        protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter)
        {
            if (adapter == DataAdapter)
            {
                // The adapter is being released from this builder: nothing to set up again.
                return;
            }
            var fileAdapter = adapter as DataAdapter;
            ErrorHandling.CheckForNull("fileAdapter", fileAdapter);

            // The select command is required because its connection and command text set up the
            // file system the new commands work on.
            if (adapter.SelectCommand == null)
            {
                throw new ArgumentException("The select statement of the adapter is null!", "adapter");
            }

            var readCommand = adapter.SelectCommand;
            // The cast throws if the select command's connection is not a DataConnection.
            var dataConnection = (DataConnection)adapter.SelectCommand.Connection;
            dataConnection.InitializeFileSystemAccess(readCommand.CommandText);

            //Replace the original adapter's insert, update and delete commands
            var updateCommand = new UpdateCommand(dataConnection.FileSystem) { Connection = dataConnection };
            var deleteCommand = new DeleteCommand(dataConnection.FileSystem) { Connection = dataConnection};

            var insertCommand = new InsertCommand(MaxItems, dataConnection.FileSystem) { Connection = dataConnection };
            adapter.DeleteCommand = deleteCommand;
            adapter.UpdateCommand = updateCommand;
            adapter.InsertCommand = insertCommand;

            //add the crud parameter to each of the three commands
            var crudParameters = new DataParameter { ParameterName = "CrudParameters" };
            adapter.UpdateCommand.Parameters.Add(crudParameters);

            var crudParameters2 = new DataParameter { ParameterName = "CrudParameters" };
            adapter.InsertCommand.Parameters.Add(crudParameters2);

            var crudParameters3 = new DataParameter { ParameterName = "CrudParameters" };
            adapter.DeleteCommand.Parameters.Add(crudParameters3);
        }
    }
}
