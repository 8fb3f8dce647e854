using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>Makes the commands' statements.</summary>
	internal class StatementFactory {
		public AdoStatement qH(NativeDataConnection connection, int commandType, string commandText) {
			return new AdoStatement(connection, commandType, commandText);
		}
	}

	/// <summary>
	/// A command's statement: its SQL parsed once (h), run through the data connection's data-access chain (bjg is
	/// the data-access statement of the last run); sq tells what it needs: 4, a licence check before a batch runs.
	/// </summary>
	internal class AdoStatement {
		private NativeDataConnection connection;
		private readonly int commandType;
		private readonly SqlParser parser;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private int timeout;
		internal IDataStatement bjg;

		public AdoStatement(NativeDataConnection connection, int commandType, string commandText) {
			this.connection = connection;
			this.commandType = commandType;
			parser = new SqlParser(commandText ?? "");
		}

		/// <summary>Sets the timeout in seconds.</summary>
		public void k(int seconds) {
			timeout = seconds;
		}

		/// <summary>The parsed SQL.</summary>
		public SqlParser h() {
			return parser;
		}

		/// <summary>The data connection.</summary>
		public NativeDataConnection Y() {
			return connection;
		}

		public void r(NativeDataConnection value) {
			connection = value;
		}

		/// <summary>Sets the context variables the statement carries.</summary>
		public void S(LookupTable<string, string> values) {
			variables.Clear();
			foreach (KeyValuePair<string, string> pair in values) {
				variables[pair.Key] = pair.Value;
			}
		}

		public int sq() {
			return 4;
		}

		/// <summary>Closes the data-access statement of the last run.</summary>
		public void sy() {
			if (bjg != null) {
				bjg.Close();
				bjg = null;
			}
		}

		/// <summary>Puts the parameter values into the statement, runs it and gives its rows.</summary>
		public IResultSet ExecuteReader(QueryParameterCollection parameters) {
			if (parser.GetFailedParseException() != null) {
				throw ErrorFactory.ToServiceNowException(parser.GetFailedParseException());
			}
			if (parameters != null && parser.GetStatement() != null) {
				foreach (SqlValueExpression parameter in parser.GetStatement().GetParameterList()) {
					QueryParameter value = parameters.Get(parameter.GetParameterName());
					if (value != null) {
						parameter.SetParameterValue(value.GetOriginalValue());
					}
				}
			}
			IDataAccess chain = connection.Access;
			bjg = chain.CreateStatement(new SQLQuery(parser, commandType));
			bjg.SetTimeout(timeout);
			foreach (KeyValuePair<string, string> pair in variables) {
				bjg.SetContextVariable(pair.Key, pair.Value);
			}
			return chain.ExecuteQuery(bjg, parameters, 0);
		}
	}

	/// <summary>
	/// Runs a batch: each row's statement with its parameter values, one after the other, keeping each row's count
	/// of affected rows and error. Each run stands alone, so whether it is the first of a batch command (v) changes
	/// nothing.
	/// </summary>
	internal class BatchController : IBatchOperationMgr {
		private readonly NativeDataConnection connection;
		private readonly List<KeyValuePair<SqlParser, QueryParameterCollection>> rows = new List<KeyValuePair<SqlParser, QueryParameterCollection>>();
		private readonly List<int> counts = new List<int>();
		private readonly List<Exception> errors = new List<Exception>();
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();

		public BatchController(NativeDataConnection connection) {
			this.connection = connection;
		}

		public void v(bool value) {
		}

		public void AddBatch(IDataStatement dataStatement, SqlParser query) {
			AddBatch(dataStatement, query, new QueryParameterCollection());
		}

		public void AddBatch(IDataStatement dataStatement, SqlParser query, QueryParameterCollection parameters) {
			rows.Add(new KeyValuePair<SqlParser, QueryParameterCollection>(query, parameters));
		}

		public void ClearBatch() {
			rows.Clear();
		}

		public int[] ExecuteBatch() {
			counts.Clear();
			errors.Clear();
			IDataAccess chain = connection.Access;
			foreach (KeyValuePair<SqlParser, QueryParameterCollection> row in rows) {
				try {
					IDataStatement statement = chain.CreateStatement(new SQLQuery(row.Key, 1));
					foreach (KeyValuePair<string, string> pair in variables) {
						statement.SetContextVariable(pair.Key, pair.Value);
					}
					IResultSet result = chain.ExecuteQuery(statement, row.Value, 0);
					counts.Add(result.GetRowsAffected());
					result.Close();
					errors.Add(null);
				} catch (Exception e) {
					counts.Add(-1);
					errors.Add(e);
				}
			}
			return counts.ToArray();
		}

		public int GetBatchAffectedRows(int index) {
			return counts[index];
		}

		public Exception GetBatchError(int index) {
			return errors[index];
		}

		public int GetBatchCount() {
			return rows.Count;
		}

		public void SetContextVariable(string variableName, string variableValue) {
			variables[variableName] = variableValue;
		}
	}
}
