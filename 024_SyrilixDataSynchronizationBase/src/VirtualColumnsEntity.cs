using System;
using System.Collections.Generic;
using System.Data;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// <para>Decorator for <see cref="IDataEntity"/>, which adds virtual columns to the result on read for identifying purposes and
    /// removes these columns for write.</para>
    ///
    /// <para>Moved virutal column handling from RowSknchronization to here, because we need the virtual columns
    /// to identify a single source in a folder (for conflict resolution). Since syncing rows do not persist the dit
    /// with the decorators, we can (unlike as we did before), neither append the columns in the pull nor in the push activity.</para>
    /// </summary>
    internal class VirtualColumnsEntity : IDataEntity, IProgressIndicator
    {
        private readonly IDataEntity _innerDataEntity;
        private readonly string _connectionName;
        private const string VIRTUAL_COLUMN_CONNECTION_NAME = "CCConnectionName";
        private const string VIRTUAL_COLUMN_DATA_ENTITY_NAME = "CCDataEntityName";


        public VirtualColumnsEntity(IDataEntity innerDataEntity, string connectionName)
        {
            this._innerDataEntity = innerDataEntity;
            this._connectionName = connectionName;
        }

        public int ElementsProcessed => this._innerDataEntity.ElementsProcessed;

        public string DisplayName => this._innerDataEntity.DisplayName;

        public EntityDirection Direction => this._innerDataEntity.Direction;
        
        public string ConnectionString => this._innerDataEntity.ConnectionString;

        public IEnumerable<string> MandatoryColumns => this._innerDataEntity.MandatoryColumns;

        public void Read(DataTable table, int count)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            this._innerDataEntity.Read(table, count);

            AddVirtualColumn(table, VIRTUAL_COLUMN_CONNECTION_NAME, this._connectionName);
            AddVirtualColumn(table, VIRTUAL_COLUMN_DATA_ENTITY_NAME, this._innerDataEntity.DisplayName);
        }

        public IEntityStatistics Write(DataTable table)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            // remove virtual columns
            RemoveVirtualColumns(table);

            return this._innerDataEntity.Write(table);
        }

        public void TestConnection()
        {
            this._innerDataEntity.TestConnection();
        }

        private static void RemoveVirtualColumns(DataTable dataTable)
        {
            dataTable.Columns.Remove(VIRTUAL_COLUMN_CONNECTION_NAME);
            dataTable.Columns.Remove(VIRTUAL_COLUMN_DATA_ENTITY_NAME);
        }

        private static void AddVirtualColumn(DataTable dataTable, string columnName, string columnDefaultValue)
        {
            if (dataTable.Columns.Contains(columnName))
            {
                Logger.Write(LoggingLevel.Warning, string.Format(Messages.DuplicateVirtualColumnErrorMessage, columnName));
                return;
            }

            var virtualColumn = new DataColumn(columnName, typeof(string))
            {
                ReadOnly = true,
                AllowDBNull = false,
                DefaultValue = columnDefaultValue
            };

            dataTable.AddInternalColumn(virtualColumn);
        }
    }
}
