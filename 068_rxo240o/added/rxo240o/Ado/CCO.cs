using System.Data;
using System.Data.Common;

namespace rxo240o {
	/// <summary>
	/// The data adapter of the provider (CCg.CreateDataAdapter): fills a DataSet through its select command and writes
	/// changed rows back through its insert, update and delete commands (which CCR can make; the command refuses
	/// INSERT, UPDATE and DELETE in this build, so an update fails); RowUpdating reports each row before it is written
	/// (CCR hooks it).
	/// </summary>
	internal class CCO : DbDataAdapter {
		public event System.EventHandler<RowUpdatingEventArgs> RowUpdating;

		protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			System.EventHandler<RowUpdatingEventArgs> handler = RowUpdating;
			if(handler != null) {
				handler(this, value);
			}
		}
	}
}
