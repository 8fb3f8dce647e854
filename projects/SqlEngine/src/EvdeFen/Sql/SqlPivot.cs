namespace EvdeFen.Sql {
	/// <summary>The PIVOT part of a table.</summary>
	public class SqlPivot {
		private readonly PIVOTType _type;
		private readonly SqlColumn _valueColumn;
		private readonly SqlColumn _pivotColumn;
		private readonly SqlExpression[] _columnList;

		public SqlPivot() {
		}

		/// <summary>A PIVOT or UNPIVOT: the value column, the pivot column and the list of columns.</summary>
		public SqlPivot(PIVOTType type, SqlColumn valueColumn, SqlColumn pivotColumn, SqlExpression[] columnList) {
			_type = type;
			_valueColumn = valueColumn;
			_pivotColumn = pivotColumn;
			_columnList = columnList;
		}

		public new PIVOTType GetType() { return _type; }
		public SqlColumn GetValueColumn() { return _valueColumn; }
		public SqlColumn GetPivotColumn() { return _pivotColumn; }
		public SqlExpression[] GetColumnList() { return _columnList; }
	}
}
