/*
 * Base for query executors. It holds the connection, statement, parameters and settings that a
 * subclass's ExecuteQuery uses. The constructor resolves the target collection name from the
 * statement's table, or falls back to the connection's database when there is no statement or no
 * table.
 */
namespace MongoSqlBridge
{
	using EvdeFen.Sql;

	internal abstract class QueryExecutorBase
	{
		protected internal readonly IDataConnection connection;
		protected internal readonly Connection connectionInfo;
		protected internal readonly SqlStatement statement;
		protected internal readonly QueryParameterCollection queryParameters;
		protected internal readonly CommandContext connectionSettings;
		protected internal readonly string collectionName;
		protected internal readonly SqlTable sqlTable;
		protected internal ColumnInfoProviderBase schemaProvider;
		protected internal QueryMessage cursorSource;
		protected internal ExtraFieldWriter sortSpec;
		protected internal CursorFactory filterSpec;
		protected internal abstract IResultSet ExecuteQuery();
		protected internal QueryExecutorBase(IDataConnection connection, Connection connectionInfo, SqlStatement statement, QueryParameterCollection queryParameters)
		{
			this.connection = connection;
			this.connectionInfo = connectionInfo;
			this.statement = statement;
			this.queryParameters = queryParameters;
			this.connectionSettings = this.connectionInfo.GetContext();
			// A null statement yields no table.
			sqlTable = this.statement != null ? this.statement.GetTable() : null;
			if (sqlTable != null)
			{
				collectionName = ColumnBinder.GetCollectionName(sqlTable, this.connectionSettings);
			}
			else
			{
				collectionName = this.connectionSettings.Database;
			}
		}
		/// <summary>
		/// Returns this so that the call can be chained.
		/// </summary>
		public QueryExecutorBase UseSchemaProvider(ColumnInfoProviderBase provider)
		{
			schemaProvider = provider;
			QueryExecutorBase executor = this;
			return executor;
		}
	}
}
