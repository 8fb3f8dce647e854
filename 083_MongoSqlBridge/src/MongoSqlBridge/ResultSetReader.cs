/*
 * Forward-only reader over a ResultSource. Next moves a position from -1 through Rows, so it must
 * be called before GetValue. GetValue reads the current row's field for the column and converts
 * the text to the requested data type. Previous and Absolute always return false.
 */
using EvdeFen.Sql;

namespace MongoSqlBridge {
	internal sealed class ResultSetReader : IResultSet {
		public static readonly string IndexColumn = "index";
		public static readonly string CodeColumn = "code";
		public static readonly string ErrorMessageColumn = "errmsg";

		private readonly ResultSource source;
		private int rowCount = 0x00, position = -0x01;
		private bool unknownCount = false;

		public ResultSetReader(ResultSource source) : this(source, false) { }

		public ResultSetReader(ResultSource source, bool unknownCount) {
			this.source = source;
			// The row count is captured once, so rows added later affect Next but not
			// GetRowsAffected.
			this.rowCount = source.Rows.AK();
			this.unknownCount = unknownCount;
		}

		public bool Previous() {
			bool result = false;
			return result;
		}

		public bool Next() {
			// With 3 rows, Next returns true three times (positions 0, 1, 2) and then false,
			// leaving the position at 2.
			bool result = (this.position + 0x01) < this.source.Rows.AK();
			if (result) {
				this.position++;
			}
			return result;
		}

		public bool Absolute(int i) {
			bool result = false;
			return result;
		}

		public void Close() { }

		public ColumnInfo[] GetMetadata() {
			ColumnInfo[] result = this.source.Columns;
			return result;
		}

		public object GetValue(int i) {
			ColumnInfo column = this.source.Columns[i];
			object result = GetValue(i, column.GetDataType());
			return result;
		}

		public object GetValue(int i, int dataType) {
			Document row = this.source.Rows.EE(this.position);
			ColumnInfo column = this.source.Columns[i];
			string key = StringHelper.fr(column.GetColumnName());
			string text = row.gE(key);
			object result = ValueConverter.c.n(text, dataType, 255);
			return result;
		}

		public int GetColumnCount() {
			int result = this.source.Columns.Length;
			return result;
		}

		public int GetRowsAffected() {
			int result;
			// When unknownCount is set, -1 is reported instead of the stored count.
			if (unknownCount)
				result = -1;
			else
				result = this.rowCount;
			return result;
		}

		public void AddNextPageWatcher(INextPageWatcher inpw) { }
	}
}
