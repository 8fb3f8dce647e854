using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// This class guarantees that two or more indirection tables reference the parent table.
	/// </summary>
	internal sealed class BsonPathModifier : SqlModifier {
		private readonly string databaseName;
		private readonly string defaultSchema;
		private readonly ColumnCatalog catalog;

		/// <summary>
		/// The main constructor.
		/// </summary>
		/// <param name="catalog">The connection</param>
		/// <param name="databaseName">The database name</param>
		/// <param name="defaultSchema">The default schema name</param>
		public BsonPathModifier(ColumnCatalog catalog, string databaseName, string defaultSchema) {
			this.databaseName = databaseName;
			this.catalog = catalog;
			this.defaultSchema = defaultSchema;
		}

		/// <summary>
		/// The column indentifier.
		/// </summary>
		/// <param name="column">The original column to be visited</param>
		/// <returns>The modified column</returns>
		protected override SqlColumn Visit(SqlColumn column) {
			if (column is SqlFormulaColumn) {
				return base.Visit(column);
			}
			else if (column is SqlWildcardColumn) {
				// A wildcard with no table, such as a bare *, is left as it is.
				if (null != column.GetTable()) {
					SqlTable table = this.Visit(column.GetTable());
					SqlColumn result = new SqlWildcardColumn(table);
					result.SetMetadata(column.GetMetadata());
					return base.Visit(result);
				}
				else {
					return base.Visit(column);
				}
			} else if (null != this.catalog.c(column.GetColumnName()).GetExtraInfo("other:bsonpath")) {
				string bsonPath = this.catalog.c(column.GetColumnName()).GetExtraInfo("other:bsonpath");
				string path = BsonPathModifier.ToSqlPath(bsonPath);
				SqlColumn result;
				if (null != column.GetValueExpr()) {
					result = new SqlGeneralColumn(path, column.GetValueExpr());
				} else {
					result = new SqlGeneralColumn(path, column.GetAlias());
				}
				SqlColumnMeta meta = new SqlColumnMeta(catalog.c(column.GetColumnName()));
				result.SetMetadata(meta);
				return result;
			} else if (null != column.GetTable()) {
				SqlTable table = this.Visit(column.GetTable());
				SqlColumn result = new SqlGeneralColumn(table, column.GetColumnName(), column.GetAlias(), column.GetValueExpr(), column.HasAlias());
				result.SetMetadata(column.GetMetadata());
				return base.Visit(result);
			}
			else {
				return base.Visit(column);
			}
		}

		/// <summary>
		/// The table identifier.
		/// </summary>
		/// <param name="table">The original table</param>
		/// <returns>The indentified tabled</returns>
		protected override SqlTable Visit(SqlTable table) {
			SqlModifierStatus status = base._statuses.a();
			// Tables inside a nested query are not renamed.
			if (null != status && status.Clause == CLAUSE_TYPE.NESTED_QUERY) {
				return table;
			}
			else {
				// A table keeps its own schema if it has one and falls back to the default only
				// when it has none.
				SqlTable result = new SqlTable(table.GetCatalog(), (null != table.GetSchema() ? table.GetSchema() : this.defaultSchema), this.databaseName, table.GetName());
				return result;
			}
		}

		/// <summary>
		/// This routine changes the bson path to be SQL acceptable.
		/// </summary>
		/// <param name="bsonPath">The bson path</param>
		/// <returns>The fixed bson path</returns>
		private static string ToSqlPath(string bsonPath) {
			// If splitting fails the result is an empty path instead of an exception.
			object[] parts = new object[] { };
			try {
				parts = StringHelper.rP(bsonPath, '.');
			}
			catch (System.Exception) {
			}
			ScriptWriter writer = new ScriptWriter();
			for (int i = 0x00; i < parts.Length; i++) {
				// The "$" segments are dropped, so "items.$.name" becomes "items.name".
				if (parts[i].Equals("$")) {
					continue;
				} else if (0x00 < writer.v()) {
					writer.gZ(".");
				}
				writer.gZ(parts[i]);
			}
			return writer.ToString();
		}
	}
}
