/*
 * SQL Server plugin that applies the connection's command timeout to the event's select command
 * and to the adapter's commands on BeforeRead and BeforeWrite. On BeforeConversion it trims string
 * values in the table unless the connection string sets TrimWhitespaces to false. On BeforeWrite
 * it also hooks RowUpdating so inserts into tables with an auto-increment key read back the
 * generated identity. Events from other providers yield an empty result.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
	internal class MsSqlProviderPlugin : IAdoProviderPlugin
	{
		private const string MSSQL_PROVIDER_NAME = "System.Data.SqlClient";

		public AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
		{
			if (pluginEvent.ProviderId != MSSQL_PROVIDER_NAME)
			{
				return new AdoPluginResult();
			}

			if (pluginEvent.Type == AdoEventType.BeforeRead)
			{
				AssignCommandTimeouts(pluginEvent);
			}

			if (pluginEvent.Type == AdoEventType.BeforeConversion)
			{
				CheckTableForNull(pluginEvent);
				RemoveWhitespace(pluginEvent);
			}

			if (pluginEvent.Type == AdoEventType.BeforeWrite)
			{
				AssignCommandTimeouts(pluginEvent);
				if (pluginEvent.Adapter is SqlDataAdapter sqlAdapter)
				{
					sqlAdapter.RowUpdating += RowUpdating;
				}
			}

			return new AdoPluginResult();
		}

		private static void CheckTableForNull(AdoPluginEvent pluginEvent)
		{
			if (pluginEvent.Table == null)
			{
				throw new ArgumentNullException(
					"Table", 
					$"Cannot handle {pluginEvent.Type} when table is null."
				);
			}
		}

		private static void RemoveWhitespace(AdoPluginEvent pluginEvent)
		{
			if (!ShouldTrimWhitespaces(pluginEvent))
			{
				return;
			}
			

			var stringColumns = pluginEvent.Table.Columns.Cast<DataColumn>().Where(x => x.DataType == typeof(string));

			foreach (var column in stringColumns)
			{
				// Read-only columns are writable only inside this using block, so trimmed values
				// can be assigned.
				using (column.DisableReadOnly())
				{
					foreach (DataRow row in pluginEvent.Table.Rows)
					{
						// DBNull and non-string values are left unchanged.
						if (row[column] is string colValue)
						{
							row[column] = colValue.Trim();
						}
					}
				}
			}
		}

		private static void AssignCommandTimeouts(AdoPluginEvent pluginEvent)
		{
			var commandTimeout = pluginEvent.Connection.GetCommandTimeout();
			var adapter = pluginEvent.Adapter;

			pluginEvent.SelectCommand.AssignTimeout(commandTimeout);
			adapter?.InsertCommand.AssignTimeout(commandTimeout);
			adapter?.SelectCommand.AssignTimeout(commandTimeout);
			adapter?.UpdateCommand.AssignTimeout(commandTimeout);
			adapter?.DeleteCommand.AssignTimeout(commandTimeout);
		}

		private static void RowUpdating(object sender, RowUpdatingEventArgs e)
		{
			var changedTable = e.Row.Table;

			var command = (SqlCommand) e.Command;

			if (changedTable.HasAutoIncrementKeyColumn() && e.StatementType == StatementType.Insert)
			{
				var identityKeyColumn = changedTable.GetAutoIncrementKeyColumn();

				// The insert command is replaced by one that reads Scope_Identity() back into the
				// identity key column as Int32.
				e.Command = command
					.AddReadbackVariable(identityKeyColumn.ColumnName, "Identity", "Scope_Identity()", DbType.Int32);
			}
		}

		private static bool ShouldTrimWhitespaces(AdoPluginEvent pluginEvent)
		{
			var providerConnectionString = pluginEvent.ConnectionString;
			// Trimming is on by default: an empty connection string, or one without
			// TrimWhitespaces, enables it.
			return string.IsNullOrEmpty(providerConnectionString) ||
			       ConnectionStringParser.Parse(providerConnectionString).GetValue("TrimWhitespaces", true);
		}
	}
}
