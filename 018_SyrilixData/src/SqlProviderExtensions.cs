/*
 * Extension helpers for ADO.NET commands. One clones a SqlCommand and appends a variable
 * assignment that is read back through an output parameter. The others set a command timeout from
 * the "Timeout" entry of a connection string, with 300 as the fallback.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;

namespace Syrilix.Data
{
	public static class SqlProviderExtensions
	{
		private const int DEFAULT_COMMAND_TIMEOUT = 300;


		public static IDbCommand AddReadbackVariable(this SqlCommand command, string columnName, string variableName, string variableValue, DbType type)
		{
			var clone = command.Clone();
			var builder = new StringBuilder(clone.CommandText);
			builder.AppendLine();
			builder.Append("set @" + variableName + "=" + variableValue);
			clone.CommandText = builder.ToString();

			var rowIdParameter = clone.CreateParameter();
			rowIdParameter.ParameterName = "@" + variableName;
			rowIdParameter.DbType = type;
			rowIdParameter.Direction = ParameterDirection.Output;
			rowIdParameter.SourceColumn = columnName;
			clone.Parameters.Add(rowIdParameter);

			clone.UpdatedRowSource = UpdateRowSource.Both;

			return clone;
		}

		public static void AssignTimeout(this DbCommand command, string connectionString) => AssignTimeout(command, GetCommandTimeout(connectionString));

		/// <summary>
		/// A null command is ignored.
		/// </summary>
		public static void AssignTimeout(this DbCommand command, int timeout)
		{
			if (command is null)
			{
				return;
			}
			command.CommandTimeout = timeout;
		}

		/// <summary>
		/// A null connection gets the 300-second default without reading any connection string.
		/// </summary>
		public static int GetCommandTimeout(this DbConnection connection)
		{
			if (connection is null)
			{
				return DEFAULT_COMMAND_TIMEOUT;
			}
			return GetCommandTimeout(connection.ConnectionString);
		}

		private static int GetCommandTimeout(string connectionString)
		{
			var builder = ConnectionStringParser.Parse(connectionString ?? string.Empty);
			return builder.GetValue("Timeout", DEFAULT_COMMAND_TIMEOUT);
		}
	}
}
