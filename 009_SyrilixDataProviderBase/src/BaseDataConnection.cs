/*
 * Provides a DbConnection base whose state is only an in-memory flag: Open, SetOpen and Close
 * switch it without contacting any server. Assigning ConnectionString parses it and runs
 * ConfigureConnection, which by default builds the Authentication that derived classes use.
 * Commands come from the derived CreateCommandInternal, are bound to this connection and are
 * tracked so that Dispose releases them. RowErrorHandler raises a restriction-violation counter,
 * and Close turns it into one warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Web;

namespace Syrilix.Data.ProviderBase
{
	[DesignerCategory("Code")]
	public abstract class BaseDataConnection : DbConnection
	{
		/// <summary>
		/// Owned by the connection: every command from CreateDbCommand plus anything given to
		/// AddResource.
		/// </summary>
		private readonly IList<IDisposable> _createdResources = new List<IDisposable>();
		private ConnectionState _connectionState;
		private string _connectionString;
		/// <summary>
		/// Never reset, so each later Close warns again with the running total.
		/// </summary>
		private int _restrictionViolations;

		protected BaseDataConnection()
		{
		}

		public override string ConnectionString
		{
			get => _connectionString;
			set
			{
				_connectionString = value;
				// Parsing and ConfigureConnection run on every assignment, so derived overrides
				// see the new settings before Open is called.
				ConnectionStringParser connectionStringParser = ConnectionStringParser.Parse(_connectionString);
				ConfigureConnection(connectionStringParser);
			}
		}

		protected abstract DbCommand CreateCommandInternal();

		protected IAuthentication Authentication { get; private set; }

		public override string Database => string.Empty;

		public override ConnectionState State => _connectionState;

		public override string ServerVersion => string.Empty;

		protected virtual void ConfigureConnection(ConnectionStringParser parser)
		{
			Authentication = ProviderAuthenticationFactory.GetAuthentication(parser);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			// The requested isolation level is ignored, and the returned transaction's Commit and
			// Rollback do nothing.
			return new BaseDataTransaction();
		}

		protected void SetOpen()
		{
			_connectionState = ConnectionState.Open;
		}

		public override void Close()
		{
			_connectionState = ConnectionState.Closed;
			if (_restrictionViolations > 0)
			{
				// The count picks the plural or singular word forms passed into the warning text,
				// e.g. 1 gives "restriction ... has not been written to a", 3 gives "restrictions ... have not been written to".
				bool multipleViolations = _restrictionViolations != 1;
				Logger.Write(LoggingLevel.Warn,
					string.Format(Syrilix_Data_ProviderBase_Texts.TargetSystemRestrictionViolationsWarningMessage, _restrictionViolations,
						multipleViolations ? "s" : string.Empty, multipleViolations ? "ve" : "s",
						multipleViolations ? string.Empty : " a"));
			}
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException("The ChangeDatabase()-method is not supported by the provider!");
		}

		/// <summary>
		/// Rows with an Original version are compared against that version. Otherwise, as for a
		/// newly added row, any column default that is non-null, non-DBNull and not empty as text
		/// forces an update (a default of 0 gives true). Without such a default, the value is sent
		/// only if it differs from the default, with null and DBNull counting as equal.
		/// </summary>
		public bool FieldNeedsToBeUpdated(DataRow row, DataParameter parameter)
		{
			if (row.HasVersion(DataRowVersion.Original))
			{
				return !EqualValues(parameter.Value, row[parameter.SourceColumn, DataRowVersion.Original]);
			}

			object defaultValue = row.Table.Columns[parameter.ParameterName].DefaultValue;
			if (defaultValue != null && defaultValue != DBNull.Value && defaultValue.ToString() != string.Empty)
			{
				return true;
			}

			return !EqualValues(parameter.Value, defaultValue);
		}

		private bool EqualValues(object value1, object value2)
		{
			// True when both are the same reference, when one is DBNull and the other is null, or
			// when value1.Equals(value2); for example, two separately boxed 5s are equal.
			return !(value1 != value2 && (value1 != DBNull.Value || value2 != null) &&
			         (value2 != DBNull.Value || value1 != null) && (value1 == null || !value1.Equals(value2)));
		}

		/// <summary>
		/// Primary keys declared by the data source take precedence: if any exist, only those names
		/// match, case-insensitively. The DataTable's own PrimaryKey is consulted only when the
		/// data source declares none.
		/// </summary>
		public bool IsPrimaryKeyField(DataRow row, IDataParameter dataParameter)
		{
			var dataSourcePrimaryKeys = row.Table.GetDataSourcePrimaryKey().ToList();
			if (dataSourcePrimaryKeys.Any(x =>
				    x.Equals(dataParameter.ParameterName, StringComparison.CurrentCultureIgnoreCase)))
			{
				return true;
			}

			if (dataSourcePrimaryKeys.Any())
			{
				return false;
			}

			return row.Table.PrimaryKey.Any(column => column.ColumnName.EqualsIgnoreCase(dataParameter.ParameterName));
		}

		protected sealed override DbCommand CreateDbCommand()
		{
			DbCommand command = CreateCommandInternal();
			command.Connection = this;
			AddResource(command);
			return command;
		}

		protected void AddResource(IDisposable resource)
		{
			_createdResources.Add(resource);
		}

		public override void Open()
		{
			_connectionState = ConnectionState.Open;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (!disposing)
			{
				return;
			}

			foreach (IDisposable disposable in _createdResources)
			{
				disposable.Dispose();
			}
		}

		public void IncrementRestrictionViolationCount()
		{
			_restrictionViolations++;
		}
	}
}
