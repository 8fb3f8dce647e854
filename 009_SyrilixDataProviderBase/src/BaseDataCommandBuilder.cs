/*
 * Builds insert, update and delete commands for a BaseDataAdapter without generating SQL. Each
 * command copies the select command's connection and text and gets one shared parameter per
 * writable schema column. Update and insert also get a "Row" parameter, and update and delete get
 * an ID parameter if no column supplied one. When the adapter is detached, the commands created
 * here are removed from it, and every created command is disposed with the builder.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Data.ProviderBase
{
    [DesignerCategory("Code")]
    public class BaseDataCommandBuilder<TInsertCommand, TUpdateCommand, TDeleteCommand> : DbCommandBuilder
        where TInsertCommand : BaseDataCommand
        where TUpdateCommand : BaseDataCommand
        where TDeleteCommand : BaseDataCommand
    {
        private const string ADAPTER_SELECT_COMMAND_IS_NULL_MESSAGE = "The select statement of the adapter has been null while assigning the command builder! Please make sure to assign a select statement to the adapter before assigning it to a command builder!";
        private const string ID_FIELD_NAME = "ID";
        private readonly int _maxItems;
        /// <summary>
        /// Commands created by this builder, used to recognize them when an adapter is released and
        /// to dispose them.
        /// </summary>
        private readonly IList<IDisposable> _createdResources = new List<IDisposable>();

        public BaseDataCommandBuilder(int maxItems)
        {
            _maxItems = maxItems;
        }

        protected int MaxItems => _maxItems;

        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
        }

        protected override string GetParameterName(string parameterName)
        {
            return string.Empty;
        }

        protected override string GetParameterName(int parameterOrdinal)
        {
            return string.Empty;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return string.Empty;
        }

        private void AddResource(IDisposable resource)
        {
            _createdResources.Add(resource);
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            ErrorHandling.CheckForNull(nameof(adapter), adapter);
            if (adapter == DataAdapter)
            {
                // The adapter is being released from this builder: take back the commands created here.
                if (_createdResources.Contains(adapter.InsertCommand))
                {
                    adapter.InsertCommand = null;
                }
                if (_createdResources.Contains(adapter.UpdateCommand))
                {
                    adapter.UpdateCommand = null;
                }
                if (_createdResources.Contains(adapter.DeleteCommand))
                {
                    adapter.DeleteCommand = null;
                }
                return;
            }
            var ourAdapter = adapter as BaseDataAdapter;
            if (ourAdapter == null)
            {
                throw new ArgumentException("The adapter must be of type 'BaseDataAdapter'!", nameof(adapter));
            }
            // Required because CreateDbCommand copies the select command's connection and command
            // text.
            if (adapter.SelectCommand == null)
            {
                throw new ArgumentException(ADAPTER_SELECT_COMMAND_IS_NULL_MESSAGE, nameof(adapter));
            }

            var updateCommand = BaseDataCommandBuilder<TInsertCommand, TUpdateCommand, TDeleteCommand>.CreateDbCommand<TUpdateCommand>(adapter);
            var deleteCommand = BaseDataCommandBuilder<TInsertCommand, TUpdateCommand, TDeleteCommand>.CreateDbCommand<TDeleteCommand>(adapter);
            var insertCommand = BaseDataCommandBuilder<TInsertCommand, TUpdateCommand, TDeleteCommand>.CreateDbCommand<TInsertCommand>(adapter);
            AddResource(updateCommand);
            AddResource(insertCommand);
            AddResource(deleteCommand);
            adapter.DeleteCommand = deleteCommand;
            adapter.UpdateCommand = updateCommand;
            adapter.InsertCommand = insertCommand;

            // BaseDataAdapter fills this parameter with the whole DataRow for inserts and updates.
            var rowParameter = new DataParameter { ParameterName = "Row" };
            adapter.UpdateCommand.Parameters.Add(rowParameter);
            var rowParameterInsert = new DataParameter { ParameterName = "Row" };
            adapter.InsertCommand.Parameters.Add(rowParameterInsert);

            var idParameter = GetIdParameter(ourAdapter);

            using (var dataTable = new DataTable())
            {
                // Reading the mapped schema goes through the adapter's FillSchema hooks; the
                // temporary table only supplies column names.
                adapter.FillSchema(dataTable, SchemaType.Mapped);
                foreach (DataColumn c in dataTable.Columns)
                {
                    if (SkipColumnForParameters(c))
                    {
                        continue;
                    }
                    // One parameter object is added to all three commands, so a value set for one
                    // command is seen by the others.
                    var parameter = new DataParameter { ParameterName = c.ColumnName, SourceColumn = c.ColumnName };
                    adapter.InsertCommand.Parameters.Add(parameter);
                    adapter.UpdateCommand.Parameters.Add(parameter);
                    adapter.DeleteCommand.Parameters.Add(parameter);
                }
            }

            // The match ignores case. If a schema column already produced the ID parameter,
            // nothing is added; otherwise it goes to update and delete, never to insert.
            var idParameterFound = adapter.UpdateCommand.Parameters.Cast<DataParameter>().Any(x => x.ParameterName.EqualsIgnoreCase(idParameter.ParameterName));
            if (idParameterFound == false)
            {

                adapter.UpdateCommand.Parameters.Add(idParameter);
                adapter.DeleteCommand.Parameters.Add(idParameter);
            }
        }

        protected virtual bool SkipColumnForParameters(DataColumn column)
        {
            return column.ReadOnly;
        }

        /// <summary>
        /// Activator requires T to have a public parameterless constructor.
        /// </summary>
        private static DbCommand CreateDbCommand<T>(DbDataAdapter adapter) where T : DbCommand
        {
            DbCommand result = (DbCommand)Activator.CreateInstance(typeof(T));
            result.Connection = adapter.SelectCommand.Connection;
            result.CommandText = adapter.SelectCommand.CommandText;
            return result;
        }

        protected virtual DataParameter GetIdParameter(BaseDataAdapter adapter)
        {
            // For deleted rows, BaseDataAdapter looks up the parameter named "ID" and fills it
            // from its GetIdField column.
            return new DataParameter { ParameterName = ID_FIELD_NAME, SourceColumn = ID_FIELD_NAME };
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Commands are disposed only on explicit disposal, including those still assigned to
            // an adapter.
            if (!disposing)
            {
                return;
            }
            foreach (IDisposable disposable in _createdResources)
            {
                disposable.Dispose();
            }
        }
    }
}
