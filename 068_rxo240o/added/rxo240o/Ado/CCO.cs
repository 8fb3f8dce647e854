using System.Data;
using System.Data.Common;

namespace rxo240o {
	/// <summary>
	/// The data adapter of the provider (CCg.CreateDataAdapter): fills a DataSet through its select command and writes
	/// changed rows back through its insert, update and delete commands (which CCR can make; the command refuses
	/// INSERT, UPDATE and DELETE in this build, so an update fails); RowUpdating and RowUpdated report each row written.
	/// </summary>
	internal class CCO : DbDataAdapter {
		public event System.EventHandler<RowUpdatingEventArgs> RowUpdating;

		public event System.EventHandler<RowUpdatedEventArgs> RowUpdated;

		public CCO() {
		}

		protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
			return new RowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
			return new RowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			System.EventHandler<RowUpdatingEventArgs> handler = RowUpdating;
			if(handler != null) {
				handler(this, value);
			}
		}

		protected override void OnRowUpdated(RowUpdatedEventArgs value) {
			System.EventHandler<RowUpdatedEventArgs> handler = RowUpdated;
			if(handler != null) {
				handler(this, value);
			}
		}
	}
}
