namespace EvdeFen.Sql {
	/// <summary>
	/// A column of CREATE TABLE / ALTER TABLE ADD: name, data type name, size text ("10" or "10,2"), nullability.
	/// </summary>
	public class SqlColumnDefinition : SqlColumn {
		public string DataType;
		public string ColumnSize;
		public bool Nullable = true;

		/// <summary>
		/// The column's other constraints as written (PRIMARY KEY, DEFAULT 0, ...), or null.
		/// </summary>
		public string Constraints;

		/// <summary>The defined column's name.</summary>
		public string ColumnName {
			get { return GetColumnName(); }
		}

		public SqlColumnDefinition(string name, string dataType, string columnSize) {
			_name = name;
			DataType = dataType;
			ColumnSize = columnSize;
		}
	}
}
