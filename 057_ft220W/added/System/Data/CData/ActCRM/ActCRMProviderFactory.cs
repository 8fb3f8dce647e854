namespace System.Data.CData.ActCRM {
	using System.Data.Common;
	using EvdeFen.Sql;

	/// <summary>The Act! CRM provider's ADO.NET factory (invariant name System.Data.CData.ActCRM).</summary>
	public sealed class ActCRMProviderFactory : DbProviderFactory {
		public static readonly ActCRMProviderFactory Instance = new ActCRMProviderFactory();

		public override DbConnection CreateConnection() {
			return new ActCRMConnection();
		}

		public override DbCommand CreateCommand() {
			return new ActCRMCommand();
		}

		public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
			return new ActCRMConnectionStringBuilder();
		}
	}

	/// <summary>
	/// A transaction on an ActCRMConnection (BeginTransaction makes it after the data connection took the isolation
	/// level); Commit and Rollback end it.
	/// </summary>
	public sealed class ActCRMTransaction : DbTransaction {
		private readonly ActCRMConnection connection;
		private readonly IsolationLevel isolationLevel;

		internal ActCRMTransaction(ActCRMConnection connection) : this(connection, IsolationLevel.Unspecified) {
		}

		internal ActCRMTransaction(ActCRMConnection connection, IsolationLevel isolationLevel) {
			this.connection = connection;
			this.isolationLevel = isolationLevel;
		}

		protected override DbConnection DbConnection {
			get { return connection; }
		}

		public override IsolationLevel IsolationLevel {
			get { return isolationLevel; }
		}

		public override void Commit() {
			connection.DataConnection.EndTransaction();
		}

		public override void Rollback() {
			connection.DataConnection.EndTransaction();
		}
	}

	/// <summary>
	/// A statement on an ActCRMConnection: its text runs through the data connection's data-access chain, and the
	/// rows come back in a reader.
	/// </summary>
	public sealed class ActCRMCommand : DbCommand {
		private ActCRMConnection connection;
		private readonly ActCRMParameters parameters = new ActCRMParameters();

		public ActCRMCommand() {
		}

		public ActCRMCommand(string commandText, ActCRMConnection connection) {
			CommandText = commandText;
			this.connection = connection;
		}

		public override string CommandText { get; set; }

		public override int CommandTimeout { get; set; }

		public override CommandType CommandType { get; set; } = CommandType.Text;

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource { get; set; }

		protected override DbConnection DbConnection {
			get { return connection; }
			set { connection = (ActCRMConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection {
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction { get; set; }

		public override void Cancel() {
		}

		public override void Prepare() {
		}

		protected override DbParameter CreateDbParameter() {
			return new ActCRMParameter();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			return new ActCRMDataReader(Execute());
		}

		public override int ExecuteNonQuery() {
			return Execute().GetRowsAffected();
		}

		public override object ExecuteScalar() {
			IResultSet result = Execute();
			return result.Next() ? result.GetValue(0) : null;
		}

		private IResultSet Execute() {
			if (connection == null) {
				throw ft220W.ProviderMessages.L(240);
			}
			if (connection.State != ConnectionState.Open) {
				throw ft220W.ProviderMessages.L(201);
			}
			QueryParameterCollection values = new QueryParameterCollection();
			foreach (ActCRMParameter parameter in parameters) {
				values.Add(new QueryParameter(parameter.ParameterName, 0, 1, parameter.Value));
			}
			return connection.DataConnection.Execute(CommandText, values);
		}
	}
}
