using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace rxo240o {
	/// <summary>
	/// The connection of the provider (InternalProviderFactory.CreateConnection): its connection string names the workbook ("Excel File"
	/// or URI) and the read and write settings. Open makes the data connection (DataConnectionBase) the commands run on; the workbooks
	/// it opens stay open (and are written back) until Close.
	/// </summary>
	internal class CCA : DbConnection {
		private string connectionString = "";
		private ConnectionState state = ConnectionState.Closed;
		private DataConnectionBase dataConnection;

		public CCA() {
		}

		public override string ConnectionString {
			get { return connectionString; }
			set {
				if(state != ConnectionState.Closed) {
					throw new InvalidOperationException("The connection string can't be changed while the connection is open.");
				}
				connectionString = value ?? "";
			}
		}

		public override string Database {
			get { return "Excel"; }
		}

		/// <summary>The workbook or folder the connection names.</summary>
		public override string DataSource {
			get {
				Dictionary<string, string> settings = Settings(connectionString);
				string value;
				return settings.TryGetValue("URI", out value) || settings.TryGetValue("ExcelFile", out value) ? value : "";
			}
		}

		public override string ServerVersion {
			get { return typeof(CCA).Assembly.GetName().Version.ToString(); }
		}

		public override ConnectionState State {
			get { return state; }
		}

		/// <summary>The data connection of the open connection.</summary>
		internal DataConnectionBase DataConnection {
			get {
				if(state != ConnectionState.Open) {
					throw new InvalidOperationException("The connection is not open.");
				}
				return dataConnection;
			}
		}

		public override void Open() {
			if(state == ConnectionState.Open) {
				throw new InvalidOperationException("The connection is already open.");
			}
			DataConnectionBase connection = new ExcelDataConnection(Settings(connectionString), null);
			if(PY.FM(connection.GetConnectionProperty("URI")) && PY.FM(connection.GetConnectionProperty("ExcelFile"))) {
				throw new hU("ExcelFileManager", "You must specify an Excel file or folder: Set the URI property to an .xlsx file or .xlsm file or a folder.");
			}
			dataConnection = connection;
			state = ConnectionState.Open;
			OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
		}

		/// <summary>Closes the workbooks the connection opened (writing back what the commands changed).</summary>
		public override void Close() {
			if(state == ConnectionState.Closed) {
				return;
			}
			try {
				dataConnection.Close();
			} finally {
				dataConnection = null;
				state = ConnectionState.Closed;
				OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
			}
		}

		public override void ChangeDatabase(string databaseName) {
			throw new NotSupportedException("An Excel connection has one database; name another workbook in the connection string instead.");
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			throw new NotSupportedException("Excel workbooks do not support transactions.");
		}

		protected override DbCommand CreateDbCommand() {
			InternalCommand command = new InternalCommand();
			command.Connection = this;
			return command;
		}

		protected override void Dispose(bool disposing) {
			if(disposing) {
				Close();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The settings of a connection string, by name without spaces ("Excel File" is read as ExcelFile), without
		/// regard to case.
		/// </summary>
		private static Dictionary<string, string> Settings(string text) {
			Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			ConnectionStringReader reader = new ConnectionStringReader(text);
			for(ConnectionStringPair pair = reader.F(); pair != null; pair = reader.F()) {
				if(!PY.FM(pair.C)) {
					settings[pair.C.Replace(" ", "")] = pair.P == null ? null : pair.P.ToString();
				}
			}
			return settings;
		}
	}
}
