namespace System.Data.CData.YouTube {
	using System.Data.Common;
	using System.Diagnostics;
	using cg190q;
	using EvdeFen.Sql;
	using YouTubeProvider;

	/// <summary>
	/// The YouTube ADO.NET connection that the part's wrapper (YouTubeConnection.cs) derives from. Open checks the
	/// product's licence (JDg, with the runtime key RTK when one is given; no licence or key comes with the project, so
	/// it refuses) before it opens the data connection (cg190q.YouTubeDataConnection) and its data-access chain. The part holds no command
	/// class: statements run through the data-access chain.
	/// </summary>
	public class YouTubeConnection : DbConnection {
		private string connectionString = "";
		private ConnectionState state = ConnectionState.Closed;
		private YouTubeDataConnection data;
		private readonly ResourceId tableId = new ResourceId();
		private readonly ResourceId resultsetId = new ResourceId();

		public YouTubeConnection() {
		}

		public YouTubeConnection(string connectionString) {
			this.connectionString = connectionString ?? "";
		}

		public override string ConnectionString {
			get { return connectionString; }
			set { connectionString = value ?? ""; }
		}

		public override string Database { get { return YouTubeDataConnection.Schema; } }
		public override string DataSource { get { return "YouTube"; } }
		public override string ServerVersion { get { return JDh.b("Version"); } }
		public override ConnectionState State { get { return state; } }

		public override void Open() {
			YouTubeDataConnection connection = new YouTubeDataConnection(connectionString);
			int daysLeft = -1;
			JDg.u(13, GetType(), connection.GetConnectionProperty("RTK"), ref daysLeft);
			connection.VC().Connect();
			data = connection;
			state = ConnectionState.Open;
		}

		public override void Close() {
			if(data != null) {
				data.VC().Disconnect();
				data = null;
			}
			state = ConnectionState.Closed;
		}

		public override void ChangeDatabase(string databaseName) {
			throw new NotSupportedException("YouTube has one database.");
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			throw new NotSupportedException("YouTube does not support transactions.");
		}

		protected override DbCommand CreateDbCommand() {
			throw new NotSupportedException("The YouTube provider part holds no command class; statements run through its data-access chain.");
		}

		/// <summary>Writes a message to the trace, after its prefix.</summary>
		public void LogMessage(string message, LogLevel level, string prefix) {
			Trace.WriteLine(prefix + message, level.ToString());
		}

		/// <summary>A provider option as text (its default when not set).</summary>
		public string GetProp(DbOptions option, string defaultValue) {
			return ProviderRegistry.f.GetConfigAsString(option, defaultValue);
		}

		internal ResourceId GetTableId() { return tableId; }
		internal ResourceId GetResultsetId() { return resultsetId; }

		/// <summary>The functions of the open data connection (none when it is not open).</summary>
		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return data == null ? null : data.GetFunctionResolver(statement);
		}

		/// <summary>The ticket function lookups run under: the open data connection.</summary>
		public object GetTicket() { return data; }
	}

	/// <summary>The levels of the connection's log messages.</summary>
	public enum LogLevel {
		Information
	}

	/// <summary>The YouTube connection string's properties.</summary>
	public class YouTubeConnectionStringBuilder : System.Data.CData.Common.CDataConnectionStringBuilder {
	}
}
