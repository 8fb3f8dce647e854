using System.Data;
using System.Data.Common;

namespace System.Data.CData.Excel {
	/// <summary>
	/// The data adapter of the provider (ExcelProviderFactory.CreateDataAdapter, InternalProviderFactory.CreateDataAdapter): fills a
	/// DataSet through its select command and writes changed rows back through its insert, update and delete commands
	/// (which ExcelCommandBuilder can make); RowUpdating reports each row before it is written (ExcelCommandBuilder
	/// hooks it).
	/// </summary>
	public class ExcelDataAdapter : DbDataAdapter {
		public event System.EventHandler<RowUpdatingEventArgs> RowUpdating;

		protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			System.EventHandler<RowUpdatingEventArgs> handler = RowUpdating;
			if(handler != null) {
				handler(this, value);
			}
		}
	}
}
