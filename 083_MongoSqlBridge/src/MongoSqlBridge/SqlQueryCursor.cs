/*
 * Pages through a collection's documents for a given column list. The first Advance builds a
 * SELECT from the columns, turns it into a command with DocumentRecordBuilder and opens a spooled
 * stream. GetCurrentBatch returns that stream's current element, so Advance must be called first.
 */
using EvdeFen.Sql;

namespace MongoSqlBridge {
	internal sealed class SqlQueryCursor : RowSourceBase {
		private readonly SqlCollection<SqlColumn> columns;
		private readonly Connection connection;
		private readonly string databaseName;
		private readonly string collectionName;
		private DocumentStream stream;
		
		/// <summary>
		/// Without a column list an empty collection is used.
		/// </summary>
		public SqlQueryCursor(Connection connection, string databaseName, string collectionName) : this(connection, databaseName, collectionName, new SqlCollection<SqlColumn>()) {}

		public SqlQueryCursor(Connection connection, string databaseName, string collectionName, SqlCollection<SqlColumn> columns) {
			this.connection = connection;
			this.columns = columns;
			this.databaseName = databaseName;
			this.collectionName = collectionName;
		}

		public bool Advance() {
			if (null == this.stream) {
				SqlSelectStatement statement = new SqlSelectStatement(null);
				statement.SetColumns(this.columns);

				DocumentRecordBuilder builder = new DocumentRecordBuilder(null, this.connection.y(), new ScriptWriter());
				builder.uX(statement);

				this.stream = new CommandFactory(connection).RunSpooledCommand(this.databaseName, this.collectionName, builder.LN(), builder.LC(), 0, 0);
			}
			// If q() and m() both report false, a get-more request is sent with the stream's k().
			// The new stream replaces the old one, and its q() gives the result.
			if (stream.q()) {
				return true;
			} else if (stream.m()) {
				return false;
			} else {
				this.stream = new CommandFactory(this.connection).SendCursorGetMore(this.databaseName, this.collectionName, 0, this.stream.k());
				return this.stream.q();
			}
		}

		public ResponseElement GetCurrentBatch() {
			ResponseElement element = this.stream.h();
			return element;
		}
	}
}
