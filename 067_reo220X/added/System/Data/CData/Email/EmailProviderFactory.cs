namespace System.Data.CData.Email {
	using System.Data.Common;

	/// <summary>
	/// The Email provider's ADO.NET factory (invariant name System.Data.CData.Email).
	/// </summary>
	public sealed class EmailProviderFactory : DbProviderFactory {
		public static readonly EmailProviderFactory Instance = new EmailProviderFactory();

		public override DbConnection CreateConnection() {
			return new EmailConnection();
		}

		public override DbCommand CreateCommand() {
			return new EmailCommand();
		}

		public override DbParameter CreateParameter() {
			return new EmailParameter();
		}

		public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
			return new EmailConnectionStringBuilder();
		}
	}

	/// <summary>
	/// A transaction on an EmailConnection. The mail source has none of its own (DbOptions.SupportTransaction is not
	/// set), so without an isolation level it only marks the statements between begin and end (sync mode).
	/// </summary>
	public sealed class EmailTransaction : DbTransaction {
		private readonly EmailConnection connection;
		private readonly IsolationLevel isolationLevel;

		internal EmailTransaction(EmailConnection connection) : this(connection, IsolationLevel.Unspecified) {
		}

		internal EmailTransaction(EmailConnection connection, IsolationLevel isolationLevel) {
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
	/// A schema definition a caller gives the connection (EmailConnection.SetSchemaDefinition): the schema names
	/// it lists (an HjB of names) and a schema's text.
	/// </summary>
	public interface ISchemaDefinition {
		object ListSchemas();
		string GetSchema(string schema);
	}

	/// <summary>
	/// A schema or row transformation the connection reports (EmailConnection.SyncTransformSchema/Row).
	/// </summary>
	public delegate void SyncTransformEventHandler(object sender, EvdeFen.Sql.TransformEventArgs e);
}
