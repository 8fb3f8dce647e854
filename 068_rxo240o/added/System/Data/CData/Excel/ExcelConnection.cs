/*
 * Wraps the internal connection CCA as the public ADO.NET connection. Settings, state and database
 * calls pass straight through, and Inner's state changes are raised again from this object. Open
 * runs the licence check on the connection string before opening Inner, and commands it creates
 * are bound to this wrapper rather than to Inner.
 */
using System.Data.Common;
using rxo240o;

namespace System.Data.CData.Excel {
	/// <summary>
	/// The provider's public connection (ExcelProviderFactory.CreateConnection): Open runs the provider's licence check
	/// (ExcelLicense), then opens the workbook connection (CCA) its commands run on.
	/// </summary>
	public class ExcelConnection : DbConnection {
		internal readonly CCA Inner = new CCA();

		public ExcelConnection() {
			// Forwarding keeps StateChange handlers attached to this object informed whenever
			// Inner opens or closes.
			Inner.StateChange += (sender, e) => OnStateChange(e);
		}

		public override string ConnectionString {
			get { return Inner.ConnectionString; }
			set { Inner.ConnectionString = value; }
		}

		public override string Database {
			get { return Inner.Database; }
		}

		public override string DataSource {
			get { return Inner.DataSource; }
		}

		public override string ServerVersion {
			get { return ChR.E("Version"); }
		}

		public override ConnectionState State {
			get { return Inner.State; }
		}

		public override void Open() {
			if(State == ConnectionState.Open) {
				throw new InvalidOperationException("The connection is already open.");
			}
			// The check runs before Inner.Open, so if it throws, nothing is opened; the connection
			// string is parsed again on every Open.
			ExcelLicense.Verify(new ExcelConnectionStringBuilder(ConnectionString).RTK);
			Inner.Open();
		}

		public override void Close() {
			Inner.Close();
		}

		public override void ChangeDatabase(string databaseName) {
			Inner.ChangeDatabase(databaseName);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			throw new NotSupportedException("Excel workbooks do not support transactions.");
		}

		protected override DbCommand CreateDbCommand() {
			ExcelCommand command = new ExcelCommand();
			command.Connection = this;
			return command;
		}

		protected override void Dispose(bool disposing) {
			if(disposing) {
				Inner.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
