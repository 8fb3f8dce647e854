using EvdeFen.Sql;
using MongoSqlBridge;

/// <summary>Chooses the executor (MongoSqlBridge.QueryExecutorBase) of a statement or shell command (uL; null when none).</summary>
internal abstract class QueryExecutorBase {
	protected readonly IDataConnection DataConnection;
	protected readonly MongoConnection Connection;
	protected readonly SqlStatement Statement;
	protected readonly ShellCommandBase Command;
	protected readonly QueryParameterCollection Parameters;

	protected QueryExecutorBase(IDataConnection dataConnection, MongoConnection connection, SqlStatement statement, ShellCommandBase command, QueryParameterCollection parameters) {
		DataConnection = dataConnection;
		Connection = connection;
		Statement = statement;
		Command = command;
		Parameters = parameters;
	}

	public abstract MongoSqlBridge.QueryExecutorBase uL();
}

namespace MongoSqlBridge {
	/// <summary>
	/// The executor of a statement on a collection: a SELECT with aggregates or GROUP BY as an aggregation, a
	/// COUNT(*) alone as a count, the DOCUMENT function as the documents, any other SELECT as a find; INSERT,
	/// UPDATE, DELETE, CREATE TABLE and DROP as their commands; a shell find as its documents.
	/// </summary>
	internal sealed class CollectionScanExecutor : global::QueryExecutorBase {
		private readonly bool streamDocuments;

		public CollectionScanExecutor(IDataConnection dataConnection, MongoConnection connection, SqlStatement statement, QueryParameterCollection parameters, bool streamDocuments) : base(dataConnection, connection, statement, null, parameters) {
			this.streamDocuments = streamDocuments;
		}

		public CollectionScanExecutor(IDataConnection dataConnection, MongoConnection connection, ShellCommandBase command, QueryParameterCollection parameters, bool streamDocuments) : base(dataConnection, connection, null, command, parameters) {
			this.streamDocuments = streamDocuments;
		}

		public override MongoSqlBridge.QueryExecutorBase uL() {
			if (Command != null) {
				return Command is FindCommand ? new DocumentListExecutor(DataConnection, Connection, Command) : null;
			}
			if (Statement is SqlSelectStatement) {
				SqlSelectStatement select = (SqlSelectStatement)Statement;
				SqlFormulaColumn count = select.GetColumns().Size() == 1 ? select.GetColumns().Get(0) as SqlFormulaColumn : null;
				if (count != null && StringHelper.lH("COUNT", count.GetColumnName()) && !count.IsDistinct() && count.GetParameters().Get(0) is SqlWildcardColumn && select.GetGroupBy().Size() == 0 && select.GetCriteria() == null) {
					return new SingleValueExecutor(DataConnection, Connection, Statement, Parameters);
				}
				if (ColumnBinder.k(select, ColumnBinder.L) || select.GetGroupBy().Size() > 0) {
					return new AggregateExecutor(DataConnection, Connection, Statement, Parameters);
				}
				if (ColumnBinder.k(select, ColumnBinder.C)) {
					return new DocumentQueryExecutor(DataConnection, Connection, Statement, Parameters, streamDocuments);
				}
				return new SelectExecutor(DataConnection, Connection, Statement);
			}
			if (Statement is SqlInsertStatement) {
				return new InsertWithIdQuery(DataConnection, Connection, Statement, Parameters);
			}
			if (Statement is SqlUpdateStatement) {
				return new UpdateCountCommand(DataConnection, Connection, Statement, Parameters);
			}
			if (Statement is SqlDeleteStatement) {
				return new RepeatedRowsCommand(DataConnection, Connection, Statement, Parameters);
			}
			if (Statement is SqlCreateTableStatement) {
				return new CreateTableCommand(DataConnection, Connection, Statement);
			}
			if (Statement is SqlDropStatement) {
				return new EmptyResultCommand(DataConnection, Connection, Statement);
			}
			return null;
		}
	}

	/// <summary>The executor of a statement on an array of a collection, or of a shell find with a path.</summary>
	internal sealed class FindExecutor : global::QueryExecutorBase {
		public FindExecutor(IDataConnection dataConnection, MongoConnection connection, SqlStatement statement, QueryParameterCollection parameters) : base(dataConnection, connection, statement, null, parameters) {
		}

		public FindExecutor(IDataConnection dataConnection, MongoConnection connection, ShellCommandBase command, QueryParameterCollection parameters) : base(dataConnection, connection, null, command, parameters) {
		}

		public override MongoSqlBridge.QueryExecutorBase uL() {
			if (Command != null) {
				return new JoinedDocumentExecutor(DataConnection, Connection, Command);
			}
			if (!(Statement is SqlSelectStatement)) {
				throw new UnsupportedException("The array table '" + Statement.GetTableName() + "' can only be read: write to its collection.");
			}
			return new FilteredExecutor(DataConnection, Connection, Statement, Parameters);
		}
	}

	/// <summary>The executor of a query that carries a table script ("@scriptinfo"): its statement as on a collection.</summary>
	internal sealed class ScriptedQueryExecutor : global::QueryExecutorBase {
		public ScriptedQueryExecutor(IDataConnection dataConnection, MongoConnection connection, SQLQuery query, QueryParameterCollection parameters) : base(dataConnection, connection, query.GetQuery().GetStatement(), null, parameters) {
		}

		public override MongoSqlBridge.QueryExecutorBase uL() {
			return new CollectionScanExecutor(DataConnection, Connection, Statement, Parameters, false).uL();
		}
	}
}
