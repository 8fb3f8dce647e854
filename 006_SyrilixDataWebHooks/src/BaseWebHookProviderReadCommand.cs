/*
 * Turns a SELECT statement into a reader whose columns are the selected field names. Each column
 * is typed as string unless a subclass overrides GetColumnDefinitions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
	public class BaseWebHookProviderReadCommand : BaseDataCommand
	{
		protected override bool SupportsCommandText
		{
			get
			{
				return true;
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			IEnumerable<SqlIdentifier> fields = SqlSelectStatement.Parse(this.CommandText).Fields;
			return new BaseWebHookProviderDataReader(this.GetColumnDefinitions(fields));
		}

		/// <summary>
		/// Each field must be a SqlName, otherwise the cast throws; a field name that appears twice
		/// makes ToDictionary throw ArgumentException.
		/// </summary>
		protected virtual Dictionary<string, Type> GetColumnDefinitions(IEnumerable<SqlIdentifier> fields)
		{
			return (from x in fields
			select ((SqlName)x).Name).ToDictionary((string columnName) => columnName, (string columnName) => typeof(string));
		}
	}
}
