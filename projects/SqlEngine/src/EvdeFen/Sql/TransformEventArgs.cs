namespace EvdeFen.Sql {
	/// <summary>
	/// The arguments of a schema or row transform event (ITransformEvents.FireTransformSchema): the query and its
	/// columns, the row being read, and what a handler gives back in their place (null: nothing changed).
	/// </summary>
	public class TransformEventArgs {
		public TransformEventArgs() {
		}

		public TransformEventArgs(SqlParser query, ColumnInfo[] columns) {
			Query = query;
			Columns = columns;
		}

		public SqlParser Query;
		public ColumnInfo[] Columns;
		public TransformRow Row;
		public ColumnInfo[] TransformedColumns;
		public TransformRow[] TransformedRows;
	}

	/// <summary>A row a transform event gives: its values by column index.</summary>
	public class TransformRow {
		public object[] Values;

		public TransformRow(object[] values) {
			Values = values;
		}
	}
}
