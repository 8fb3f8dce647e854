/*
 * Parses the SQL command text and returns a reader whose columns are the selected field names; no
 * data source is queried.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
	internal class BaseWebHookProviderReadCommand : BaseDataCommand
	{
		protected override bool SupportsCommandText
		{
			get { return true; }
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			var parser = new SqlParser();
			parser.Parse(CommandText);
			var fields = parser.Fields;
			var columDefinitions = GetColumnDefinitions(fields);
			return new BaseWebHookProviderDataReader(columDefinitions);
		}

		protected virtual Dictionary<string, Type> GetColumnDefinitions(IEnumerable<SqlElement> fields)
		{
			// Every column is typed as string unless a subclass overrides this method.
			// ToDictionary throws on duplicate names, for example when the same field is selected
			// twice.
			return fields.Select(x => x.Name).ToDictionary(columnName => columnName, columnName => typeof(string));
		}
	}
}
