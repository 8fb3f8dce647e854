namespace System.Data.CData.ExcelOnline {
	using System.Data.Common;

	/// <summary>
	/// The ExcelOnline provider's ADO.NET factory (invariant name System.Data.CData.ExcelOnline).
	/// </summary>
	public sealed class ExcelOnlineProviderFactory : DbProviderFactory {
		public static readonly ExcelOnlineProviderFactory Instance = new ExcelOnlineProviderFactory();

		public override DbConnection CreateConnection() {
			return new ExcelOnlineConnection();
		}

		public override DbCommand CreateCommand() {
			return new ExcelOnlineCommand();
		}

		public override DbParameter CreateParameter() {
			return new ExcelOnlineParameter();
		}

		public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
			return new ExcelOnlineConnectionStringBuilder();
		}
	}

	/// <summary>
	/// A transaction on an ExcelOnlineConnection. The mail source has none of its own (DbOptions.SupportTransaction is not
	/// set), so without an isolation level it only marks the statements between begin and end (sync mode).
	/// </summary>
	public sealed class ExcelOnlineTransaction : DbTransaction {
		private readonly ExcelOnlineConnection connection;
		private readonly IsolationLevel isolationLevel;

		internal ExcelOnlineTransaction(ExcelOnlineConnection connection) : this(connection, IsolationLevel.Unspecified) {
		}

		internal ExcelOnlineTransaction(ExcelOnlineConnection connection, IsolationLevel isolationLevel) {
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
		}

		public override void Rollback() {
		}
	}

	/// <summary>
	/// A schema definition a caller gives the connection (ExcelOnlineConnection.SetSchemaDefinition): the schema names
	/// it lists (an HjB of names) and a schema's text.
	/// </summary>
	public interface ISchemaDefinition {
		object ListSchemas();
		string GetSchema(string schema);
	}

	/// <summary>
	/// A schema or row transformation the connection reports (ExcelOnlineConnection.SyncTransformSchema/Row).
	/// </summary>
	public delegate void SyncTransformEventHandler(object sender, EvdeFen.Sql.TransformEventArgs e);
}
