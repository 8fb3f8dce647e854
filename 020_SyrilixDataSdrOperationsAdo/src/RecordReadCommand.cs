/*
 * Runs a read query through a RecordDataConnection and hands its records back as a data reader.
 * Before they are returned, the records are flattened, DateTimeOffset fields are retyped as
 * DateTime, values are converted to the schema and aliases are resolved. Schema-only reads fetch a
 * single record, and the resulting reader is cached for ten seconds per command text.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class RecordReadCommand: BaseDataCommand
	{
		public RecordReadCommand()
		{
			// Reads return one record unless MaxRecords is raised.
			MaxRecords = 1;
		}

		readonly SingleItemCache<RecordDataReader> _cachedDataReader = new SingleItemCache<RecordDataReader>(TimeSpan.FromSeconds(10));

		private string _cachedCommandText;

		private RecordSet ReadRecords(int maxRecords)
		{
			// The cast requires Connection to be a RecordDataConnection.
			var connection = (RecordDataConnection)Connection;
			var data = connection.Read(CommandText, maxRecords);

			data = data.Flatten();

			foreach (var field in data.Schema.Fields.Where(x => x.DataType == typeof(DateTimeOffset)))
				field.DataType = typeof(DateTime);

			data.ConvertValuesToSchema();
			data.ResolveAliases();
			return data;
		}

		public override int ExecuteNonQuery()
		{
			var data = ReadRecords(MaxRecords);
			// Returns the number of records the query read, not a count of changed rows.
			return data.Count();
		}


		protected override bool SupportsCommandText
		{
			get { return true; }
		}

		public int MaxRecords { get; set; }

		protected override DbDataReader ExecuteDbDataReader(System.Data.CommandBehavior behavior)
		{
			var maxRecords = MaxRecords;
			// if the user only need a schema, then fetch a single record
			// if possible, from cache
			if (behavior.Contains(CommandBehavior.SchemaOnly))
				maxRecords = 1;

			// Only schema reads of the same command text are served from the cache.
			if (maxRecords == 1 && behavior.Contains(CommandBehavior.SchemaOnly) && CommandText == _cachedCommandText)
				if (!_cachedDataReader.IsExpired)
					return _cachedDataReader.Get();

			var dataReader = new RecordDataReader(ReadRecords(maxRecords));

			// Only schema reads store their reader and command text for reuse.
			if (maxRecords == 1 && behavior.Contains(CommandBehavior.SchemaOnly))
			{
				_cachedDataReader.Set(dataReader);
				_cachedCommandText = CommandText;
			}

			return dataReader;
		}
	}
}
