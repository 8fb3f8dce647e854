using System.Data;
using System.Data.Common;

namespace rxo240o {
	/// <summary>
	/// The data source enumerator of the provider (InternalProviderFactory.CreateDataSourceEnumerator): workbooks are files named by the
	/// connection string, not servers on the network, so the table of sources it gives has the standard columns and
	/// no rows (InternalProviderFactory.CanCreateDataSourceEnumerator reports false).
	/// </summary>
	internal class InternalDataSourceEnumerator : DbDataSourceEnumerator {
		public override DataTable GetDataSources() {
			DataTable table = new DataTable("DataSources");
			table.Locale = System.Globalization.CultureInfo.InvariantCulture;
			table.Columns.Add("ServerName", typeof(string));
			table.Columns.Add("InstanceName", typeof(string));
			table.Columns.Add("IsClustered", typeof(bool));
			table.Columns.Add("Version", typeof(string));
			return table;
		}
	}
}
