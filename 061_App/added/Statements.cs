using System;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;

namespace App.Cryptography {
	/// <summary>
	/// Makes the statements of the provider's commands (a procedure's for CommandType.StoredProcedure).
	/// </summary>
	internal class StatementFactory {
		internal static readonly StatementFactory Instance = new StatementFactory();

		internal AdoStatement GetAdoStatement(global::DataConnection info, int commandType, string commandText) {
			return commandType == (int)CommandType.StoredProcedure ? new ProcedureStatement(info, commandType, commandText) : new AdoStatement(info, commandType, commandText);
		}
	}

	/// <summary>
	/// A command's statement: its parsed text, the data connection it runs on, its timeout and behavior, and the
	/// engine statement it ran last (the CD command).
	/// </summary>
	internal class AdoStatement {
		protected global::DataConnection info;
		protected readonly int commandType;
		private SqlParser parser;
		private int timeout;
		private int behavior;
		private object commandModel;
		private IDataStatement command;

		public AdoStatement(global::DataConnection info, int commandType, string commandText) {
			this.info = info;
			this.commandType = commandType;
			parser = SqlParser.Parse(commandType == (int)CommandType.StoredProcedure ? "EXEC " + commandText : commandText);
			commandModel = parser;
		}

		internal SqlParser getSqlParser() { return parser; }
		internal global::DataConnection getInfo() { return info; }
		internal void setInfo(global::DataConnection value) { info = value; }
		internal void setStatementTimeout(int value) { timeout = value; }
		internal void setCommandBehavior(int value) { behavior = value; }
		internal object getCommandModel() { return commandModel; }
		internal void setCommandModel(object value) { commandModel = value; }
		internal void setResultSetModel(SqlParser value) { parser = value; }
		internal bool isSP() { return parser.IsStoredProcedure(); }
		internal IDataStatement getCDCommand() { return command; }

		/// <summary>
		/// The statement's table (null when it has none).
		/// </summary>
		internal SqlTable getCDTable() {
			return parser.GetStatement() == null ? null : parser.GetStatement().GetTable();
		}

		/// <summary>
		/// How a command checks its connection before it runs: 2, open it; 4, check the licence.
		/// </summary>
		internal int getCatalogCheckingMethod() { return 2 | 4; }

		/// <summary>
		/// Makes the engine statement again for the connection the statement is on (when it is open).
		/// </summary>
		internal void updatePhysicalCommand() {
			freeCDCommand();
			if (info != null && info.IsOpen()) {
				command = info.Access.CreateStatement(new SQLQuery(parser, commandType));
				command.SetTimeout(timeout);
			}
		}

		internal void checkUpdatePhysicalCommand() {
			if (command == null) {
				updatePhysicalCommand();
			}
		}

		internal void cancel() {
			if (command != null && info != null && info.IsOpen()) {
				info.Access.CancelQuery(command);
			}
		}

		internal void freeCDCommand() {
			if (command != null) {
				command.Close();
				command = null;
			}
		}

		/// <summary>
		/// Runs the statement with the parameters.
		/// </summary>
		internal IResultSet executeQuery(QueryParameterCollection parameters) {
			checkUpdatePhysicalCommand();
			if (parser.GetFailedParseException() != null) {
				throw new MirorelException("Parse", parser.GetFailedParseException().Message, parser.GetFailedParseException());
			}
			command.SetQueryParameters(parameters);
			return info.Access.ExecuteQuery(command, parameters, behavior);
		}
	}

	/// <summary>
	/// A procedure's statement: its signature (getCDStatement) from the connection's procedure parameters.
	/// </summary>
	internal class ProcedureStatement : AdoStatement {
		private readonly string procedure;

		public ProcedureStatement(global::DataConnection info, int commandType, string commandText) : base(info, commandType, commandText) {
			procedure = commandText;
		}

		internal ProcedureInfo getCDStatement() {
			return new ProcedureInfo(info.GetProcedureParameters(null, null, procedure));
		}
	}

	/// <summary>
	/// A procedure's parameters (its signature: getSignature, GetRealParametersCount, GetRealParameterInfo).
	/// </summary>
	internal class ProcedureInfo {
		private readonly SpParameterInfo[] parameters;

		public ProcedureInfo(SpParameterInfo[] parameters) {
			this.parameters = parameters;
		}

		internal ProcedureInfo getSignature() { return this; }
		internal int GetRealParametersCount() { return parameters.Length; }
		internal SpParameterInfo GetRealParameterInfo(int index) { return parameters[index]; }
	}

	/// <summary>
	/// A statement on a data connection, as the data-access chain runs it.
	/// </summary>
	internal class ConnectionCommand : IDataStatement {
		private readonly IDataConnection connection;
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private int timeout;
		private bool passThrough;

		public ConnectionCommand(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return null; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int value) { timeout = value; }
		public void SetQueryPassThrough(bool value) { passThrough = value; }
		public bool GetQueryPassThrough() { return passThrough; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery value) { query = value; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection value) { parameters = value; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string name) { string value; return variables.TryGetValue(name, out value) ? value : null; }
		public void SetContextVariable(string name, string value) { variables[name] = value; }
	}

	/// <summary>
	/// The rows of a result read as text: RowCount/dG, Read/dF (to the next row), GetOrdinal/ke (a column's
	/// position, -1 when there is none), GetValue/kh (a value of the current row).
	/// </summary>
	internal class ResultSet {
		internal readonly string[] Names;
		private readonly List<string[]> rows = new List<string[]>();
		private int position = -1;

		public ResultSet(IResultSet result) {
			ColumnInfo[] columns = result.GetMetadata();
			Names = new string[columns.Length];
			for (int n = 0; n < columns.Length; n++) {
				Names[n] = columns[n].GetColumnName();
			}
			while (result.Next()) {
				string[] row = new string[columns.Length];
				for (int n = 0; n < columns.Length; n++) {
					object value = result.GetValue(n);
					row[n] = value == null ? null : EntityBody.Text(value);
				}
				rows.Add(row);
			}
			result.Close();
		}

		public int RowCount() { return rows.Count; }

		public bool Read() {
			position++;
			return position < rows.Count;
		}

		public int GetOrdinal(string name) {
			for (int n = 0; n < Names.Length; n++) {
				if (FeatureFlags.vw(Names[n], name)) {
					return n;
				}
			}
			return -1;
		}

		public string GetValue(int ordinal) { return ordinal < 0 ? null : rows[position][ordinal]; }

		internal int dG() { return RowCount(); }
		internal bool dF() { return Read(); }
		internal int ke(string name) { return GetOrdinal(name); }
		internal string kh(int ordinal) { return GetValue(ordinal); }
	}
}
