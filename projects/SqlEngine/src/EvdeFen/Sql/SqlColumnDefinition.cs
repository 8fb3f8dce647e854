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

		/// <summary>Whether the column's constraints make it the primary key.</summary>
		public bool IsKey {
			get { return Constraints != null && Constraints.IndexOf("PRIMARY KEY", global::System.StringComparison.OrdinalIgnoreCase) >= 0; }
		}

		/// <summary>Whether the column's constraints make it unique.</summary>
		public bool IsUnique {
			get { return Constraints != null && Constraints.IndexOf("UNIQUE", global::System.StringComparison.OrdinalIgnoreCase) >= 0; }
		}

		public bool IsNullable {
			get { return Nullable; }
		}

		/// <summary>The scale of a size given as (precision, scale); null when none is given.</summary>
		public string Scale {
			get { int comma = ColumnSize == null ? -1 : ColumnSize.IndexOf(','); return comma < 0 ? null : ColumnSize.Substring(comma + 1); }
		}

		public SqlColumnDefinition(string name, string dataType, string columnSize) {
			_name = name;
			DataType = dataType;
			ColumnSize = columnSize;
		}

		/// <summary>The column's DEFAULT value as written, or null.</summary>
		public string DefaultValue;

		/// <summary>Whether the column is AUTO_INCREMENT (IDENTITY).</summary>
		public bool AutoIncrement;
	}
}
