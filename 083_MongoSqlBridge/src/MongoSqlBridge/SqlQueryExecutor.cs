/*
 * Runs a SQL statement by sending it as an aggregate command with a $sql stage, and wraps the
 * cursor reply in a CursorResultSet. Result column types come from MongoSchemaProvider's result
 * schema. One selector per statement column, indexed by position, maps reply fields to row slots.
 */
namespace MongoSqlBridge
{
	using EvdeFen.Sql;

	internal sealed class SqlQueryExecutor : QueryExecutorBase
	{
		public SqlQueryExecutor(IDataConnection connection, Connection connectionInfo, SqlStatement statement, QueryParameterCollection queryParameters) : base(connection, connectionInfo, statement, queryParameters)
		{
		}
		protected internal override IResultSet ExecuteQuery()
		{
			cursorSource = new QueryMessage(collectionName, MessageFactory.CommandCollection, false);
			AggregateRequestBuilder builder = new AggregateRequestBuilder(connection, this.connectionSettings, new ScriptWriter());
			builder.SetStatement(statement);
			cursorSource.Buffer = builder.BuildCommandBytes();
			schemaProvider = new MongoSchemaProvider(this.connectionInfo, connection.GetCatalogName());
			// collectionName is passed as the database argument of the result schema request.
			ColumnInfo[] columns = schemaProvider.GetResultColumns(collectionName, statement);
			ColumnSelector[] selectors = new ColumnSelector[statement.GetColumns().Size()];
			for (int index = 0; index < statement.GetColumns().Size(); index++)
			{
				SqlColumn column = statement.GetColumns().Get(index);
				string[] paths = new string[1];
				paths[0] = column.GetColumnName();
				string[] aliases = new string[1];
				aliases[0] = column.GetAlias();
				ColumnSelector selector = ColumnSelector.CreateNested(paths, aliases, ",", this.connectionSettings.PathSeparators[0]);
				// Index is the row slot that ProcessBatch fills for this column.
				selector.Index = index;
				selectors[index] = selector;
			}
			// Sent with skip 0 and limit -1, and the command bytes are built again for sending.
			IResultSet result = new CursorResultSet(columns, new ResultSetEnumerator(new CommandCursorReader(this.connectionInfo, new CommandFactory(this.connectionInfo).SendRawBytes(collectionName, MessageFactory.CommandCollection, 0, -1, builder.BuildCommandBytes())), selectors), 0, this.connectionSettings);
			return result;
		}
	}
}
