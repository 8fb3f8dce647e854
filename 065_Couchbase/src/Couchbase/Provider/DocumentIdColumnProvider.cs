/*
 * Supplies a single extra bulk column named Document, then the PeriodsSeparator property (default
 * "."), then Id, e.g. Document.Id. The column array stays null until SetConnection builds it, so
 * GetBulkInfoColumns depends on that call coming first.
 */
using EvdeFen.Sql;

namespace Couchbase.Provider {
	internal sealed class DocumentIdColumnProvider : ColumnsBase, ISupportConnection {
		private IDataConnection connection;

		private ColumnInfo[] columns;

		public void SetConnection(IDataConnection connection)
		{
			this.connection = connection;
			string separator = StringUtils.nI(this.connection.GetConnectionProperty("PeriodsSeparator"), ".");
			string text = "Document" + separator + "Id";

			columns = new ColumnInfo[1]
			{
				new ColumnInfo(text, text, 16, 255)
			};
		}

		public IDataConnection GetConnection()
		{
			IDataConnection result = connection;

			return result;
		}

		public ColumnInfo[] GetBulkInfoColumns()
		{
			ColumnInfo[] result = columns;

			return result;
		}
	}
}
