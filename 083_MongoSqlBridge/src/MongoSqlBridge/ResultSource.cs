/*
 * Pairs a fixed column array with a growable list of row documents that ResultSetReader reads.
 */
using EvdeFen.Sql;

namespace MongoSqlBridge {
	internal sealed class ResultSource {
		public readonly ColumnInfo[] Columns;
		public ItemList<Document> Rows = new ItemList<Document>();

		protected internal ResultSource(ColumnInfo[] columns) {
			this.Columns = columns;
		}
	}
}
