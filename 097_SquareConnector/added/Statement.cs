namespace SquareConnector {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;

	using EvdeFen.Sql;

	/// <summary>
	/// Makes the commands' statements (a stored procedure's for CommandType.StoredProcedure); gm is CreateStatement.
	/// </summary>
	internal class StatementFactory {
		public ActiveStatement CreateStatement(ConnectionWrapper connection, int commandType, string commandText) {
			if (commandType == (int)CommandType.StoredProcedure) {
				return new StoredProcedureStatement(connection, commandType, commandText);
			}
			return new ActiveStatement(connection, commandType, commandText);
		}

		public ActiveStatement gm(ConnectionWrapper connection, int commandType, string commandText) {
			return CreateStatement(connection, commandType, commandText);
		}
	}

	/// <summary>
	/// A command's statement: its SQL parsed once and run through the data connection's data-access chain (y: the
	/// chain's statement). GetRecoveryAction (nJ): 2, the connection is opened to run it; 4, a transaction is begun
	/// (SquareCommand) and the licence checked (SquareBatchCommand) before it runs. The part's files name several
	/// members twice (a/SetTimeout, Qe/Close, f/GetSqlParser, O/GetDriver, V/SetDriver, q/SetContextVariables).
	/// </summary>
	internal class ActiveStatement {
		protected ConnectionWrapper connection;
		protected readonly int commandType;
		private SqlParser parser;
		private Hashtable variables = new Hashtable();
		private object managers;
		private int timeout;
		private int behavior;
		internal IDataStatement y;

		public ActiveStatement(ConnectionWrapper connection, int commandType, string commandText) {
			this.connection = connection;
			this.commandType = commandType;
			parser = new SqlParser(commandText ?? "");
		}

		public void SetTimeout(int timeout) {
			this.timeout = timeout;
		}

		public void a(int timeout) {
			SetTimeout(timeout);
		}

		public void SetBehavior(int behavior) {
			this.behavior = behavior;
		}

		public int GetRecoveryAction() {
			return 2 | 4;
		}

		public int nJ() {
			return GetRecoveryAction();
		}

		public SqlParser GetSqlParser() {
			return parser;
		}

		public SqlParser f() {
			return parser;
		}

		public void SetSqlParser(SqlParser parser) {
			this.parser = parser;
		}

		public ConnectionWrapper GetDriver() {
			return connection;
		}

		public ConnectionWrapper O() {
			return connection;
		}

		public void SetDriver(ConnectionWrapper connection) {
			this.connection = connection;
		}

		public void V(ConnectionWrapper connection) {
			SetDriver(connection);
		}

		public void SetContextVariables(Hashtable variables) {
			this.variables = variables;
		}

		public void q(Hashtable variables) {
			SetContextVariables(variables);
		}

		public object GetManagers() {
			return managers;
		}

		public void SetManagers(object managers) {
			this.managers = managers;
		}

		/// <summary>Forgets the chain's statement made before the connection was (re)opened.</summary>
		public void SetPreparedStatements() {
			y = null;
		}

		/// <summary>The statement's table (its alias names the reader's table); null when the SQL did not parse.</summary>
		public SqlTable GetTable() {
			return parser.GetStatement() == null ? null : parser.GetStatement().GetTable();
		}

		public bool IsStoredProcedure() {
			return parser.IsStoredProcedure();
		}

		/// <summary>A result still to be read from the statement: its results are read as a whole, so none.</summary>
		public IResultSet GetPendingResult() {
			return null;
		}

		/// <summary>Checks the SQL parsed.</summary>
		public void Prepare() {
			if (parser.GetFailedParseException() != null) {
				throw ExceptionFactory.V(parser.GetFailedParseException());
			}
		}

		public virtual IResultSet Execute(QueryParameterCollection parameters) {
			Prepare();
			IDataAccess chain = connection.Access;
			y = chain.CreateStatement(new SQLQuery(parser, commandType));
			y.SetTimeout(timeout);
			foreach (DictionaryEntry variable in variables) {
				y.SetContextVariable(Convert.ToString(variable.Key), Convert.ToString(variable.Value));
			}
			return chain.ExecuteQuery(y, parameters, behavior);
		}

		public void Cancel() {
			if (y != null && connection.W()) {
				connection.Access.CancelQuery(y);
			}
		}

		public void Close() {
			if (y != null) {
				y.Close();
				y = null;
			}
		}

		public void Qe() {
			Close();
		}
	}

	/// <summary>
	/// A stored procedure's statement: the command text names the procedure (run as EXEC); its parameters come from
	/// the data connection's procedures.
	/// </summary>
	internal class StoredProcedureStatement : ActiveStatement {
		private readonly string procedure;

		public StoredProcedureStatement(ConnectionWrapper connection, int commandType, string procedure) : base(connection, commandType, "EXEC " + procedure) {
			this.procedure = procedure;
		}

		public StoredProcedureInfo GetStoredProcInfo() {
			return new StoredProcedureInfo(connection.W() ? connection.GetProcedureParameters(null, null, procedure) : new SpParameterInfo[0]);
		}
	}

	/// <summary>
	/// A stored procedure's parameters (its signature: the count and each parameter).
	/// </summary>
	internal class StoredProcedureInfo {
		private readonly SpParameterInfo[] parameters;

		public StoredProcedureInfo(SpParameterInfo[] parameters) {
			this.parameters = parameters;
		}

		public StoredProcedureInfo GetSignature() {
			return this;
		}

		public int GetParameterCount() {
			return parameters.Length;
		}

		public SpParameterInfo GetItem(int index) {
			return parameters[index];
		}
	}

	/// <summary>
	/// Collects the parameters (@name) a statement names, with their values.
	/// </summary>
	internal static class SqlUtilities {
		public static void CollectParameters(SqlStatement statement, List<QueryParameter> parameters) {
			foreach (SqlValueExpression parameter in statement.GetParameterList()) {
				parameters.Add(new QueryParameter(parameter.GetParameterName(), parameter.IsEvaluatable() ? parameter.GetParameterValueAsString() : null));
			}
		}
	}

	/// <summary>
	/// The table name a reader gets when the statement names none.
	/// </summary>
	internal static class ResultConstants {
		public const string DefaultTableName = "Table";
	}

	/// <summary>
	/// Runs a batch: each set of parameters runs the statement once through the connection's chain; C tells whether
	/// the group is the first of the batch.
	/// </summary>
	internal class BatchOperationAdapter : IBatchOperationMgr {
		private readonly ConnectionWrapper connection;
		private readonly List<KeyValuePair<IDataStatement, QueryParameterCollection>> batch = new List<KeyValuePair<IDataStatement, QueryParameterCollection>>();
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private int[] counts = new int[0];
		private Exception[] errors = new Exception[0];
		private bool first = true;

		public BatchOperationAdapter(ConnectionWrapper connection) {
			this.connection = connection;
		}

		public void C(bool first) {
			this.first = first;
		}

		public void AddBatch(IDataStatement dataStatement, SqlParser query) {
			AddBatch(dataStatement, query, null);
		}

		public void AddBatch(IDataStatement dataStatement, SqlParser query, QueryParameterCollection parameters) {
			IDataStatement statement = dataStatement ?? connection.Access.CreateStatement(new SQLQuery(query, (int)CommandType.Text));
			batch.Add(new KeyValuePair<IDataStatement, QueryParameterCollection>(statement, parameters));
		}

		public void ClearBatch() {
			batch.Clear();
		}

		/// <summary>Runs each set; a set's error is kept (GetBatchError) and the others still run.</summary>
		public int[] ExecuteBatch() {
			counts = new int[batch.Count];
			errors = new Exception[batch.Count];
			for (int i = 0; i < batch.Count; i++) {
				try {
					foreach (KeyValuePair<string, string> variable in variables) {
						batch[i].Key.SetContextVariable(variable.Key, variable.Value);
					}
					IResultSet result = connection.Access.ExecuteQuery(batch[i].Key, batch[i].Value, 0);
					counts[i] = result == null ? 0 : result.GetRowsAffected();
				} catch (Exception ex) {
					errors[i] = ex;
					counts[i] = -1;
				}
			}
			return counts;
		}

		public int GetBatchAffectedRows(int index) {
			return counts[index];
		}

		public Exception GetBatchError(int index) {
			return errors[index];
		}

		public int GetBatchCount() {
			return batch.Count;
		}

		public void SetContextVariable(string variableName, string variableValue) {
			variables[variableName] = variableValue;
		}
	}
}
