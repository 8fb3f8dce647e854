/*
 * Describes a mail table's columns by reading the column definitions in the MessagesInternal.rsd
 * script. It emits one row per data or input column, under the requested table name. Any failure
 * while reading is swallowed, so the list may end up empty or cut short.
 */
using EvdeFen.Sql;
using dlo220J;

namespace dlo220J {
	class MessageColumnsList: IGmailApiOperation {
		public void SS(GmailConnection connection, SqlParser parser, ApiOperationQuery query) {
			string tableName = query.l().Ba("tablename");
			try {
				ScriptReader schemaReader = new ScriptReader(connection, null);
				QDH<NamedValueItem> columns = schemaReader.r(schemaReader.P("MessagesInternal.rsd"));

				foreach (NamedValueItem column in columns) {
					string type = column.hv("info:type");
					// A type is kept when PfL.m matches it against data or input. Input columns
					// are then reported as pseudo columns.
					if ((type != null) && (PfL.m(type, "data") || PfL.m(type, "input"))) {
						query.l().FS("BaseSchemaName", connection.GetSchemaName());
						query.l().FS("BaseCatalogName", connection.GetCatalogName());
						query.l().FS("TableName", tableName);
						query.l().FS("ColumnName", column.hv("info:name"));
						writeColumn(query.l(), column);
					}
				}
			}
			catch (System.Exception) {
			}
		}

		private void writeColumn(OperationContext result, NamedValueItem column) {
			result.FS("IsKey", column.hv("info:iskey"));
			result.FS("DataTypeName", column.hv("info:datatype"));
			result.FS("Description", column.hv("info:description"));
			result.FS("other:filterable", column.hv("info:filterable"));
			result.FS("IsReadOnly", column.hv("info:isreadonly"));
			result.FS("IsPseudoColumn", (TextHelpers.Lr(column.hv("info:type"), "input").ToString()));
			result.FS("other:internalname", column.hv("other:internalname"));
			string name;
			// Every other:* attribute of the column is also copied under its own name.
			string[] extraNames = column.hF("other:*");
			foreach (string name_loopVariable in extraNames) {
				name = name_loopVariable;
				result.FS(name, column.hv(name));
			}

			result.BX();
		}

		public void Uh(PushedData data, ApiOperationQuery query) {
		}

		public bool My(ApiOperationQuery query) {
			return false;
		}
	}
}
