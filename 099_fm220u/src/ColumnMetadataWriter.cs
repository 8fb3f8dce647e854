/*
 * Builds column descriptions from the entries of a schema script and publishes one column's
 * metadata as named values on an operation context. k runs AddColumns with keepDescriptions false,
 * so the list receives the value of l() on each builder and not the builder itself. AddColumns
 * reads the script named by schemaName through ScriptReader and keeps only entries whose info:type
 * matches "data" or "input". It fills a NNX.LX builder from the entry's info: and other: fields,
 * plus the table argument and the connection's schema and catalog names. V writes a fixed set of
 * keys and then the column's extra key/value pairs, and calls jT once at the end.
 */
namespace fm220u
{
	internal class ColumnMetadataWriter
	{
		public static void k(string table, string schemaName, ItemCollection<NNX> columns, SurveyMonkeyConnection connection)
		{
			AddColumns(table, schemaName, columns, connection, false);
		}

		public static void V(NNX column, OperationContext context)
		{
			// The context must hold an object under "connection" that casts to
			// SurveyMonkeyConnection, or this cast throws.
			SurveyMonkeyConnection connection = (SurveyMonkeyConnection) context.jn("connection");
			context.FM("TableName", column.l());
			context.FM("BaseCatalogName", MP.BN(column.c(), connection.GetCatalogName()));
			context.FM("BaseSchemaName", MP.BN(column.s(), connection.GetSchemaName()));
			context.FM("IsKey", column.N().ToString());
			context.FM("IsReadOnly", column.E().ToString());
			context.FM("IsRequired", column.J().ToString());
			context.FM("IsHidden", column.u().ToString());
			context.FM("ColumnName", column.W());
			context.FM("DataTypeName", column.h());
			context.FM("IsPseudoColumn", column.d().ToString());
			context.FM("other:internalname", column.t());
			context.FM("other:filterable", column.m().ToString());
			context.FM("other:filtername", column.P());
			context.FM("other:aggregate", column.Q());
			context.FM("Description", column.r());
			context.FM("Values", column.aN());
			context.FM("default", column.aE());
			context.FM("References", column.aJ());
			context.FM("NumericPrecision", column.ad());
			context.FM("NumericScale", column.au());
			// ColumnSize is written only for sizes above -1, so a size of -1 or lower leaves the
			// key out entirely.
			if ((column.@as() > -1)) {
				context.FM("ColumnSize", column.@as().ToString());
			}
			{
				string key;
				// The column's extra pairs are passed to FM after the fixed keys above. A key that
				// repeats one of them, such as "other:filtername", is therefore set a second time,
				// with the extra value last.
				KeyIterator keys = column.ac().d();
				while (keys.vq()) {
					key = (string) keys.vM();
					context.FM(key, (string) column.ac().f(key));
				}
			}
			// jT is reached only after every value for this column has been passed to FM.
			context.jT();
		}

		private static void AddColumns(string table, string schemaName, System.Collections.IList columns, SurveyMonkeyConnection connection, bool keepDescriptions)
		{
			ScriptReader reader;
			ItemCollection<Record> entries;
			Record entry;
			string type;
			NNX.LX description;
			TextBuilder values;
			int valueIndex;
			int valueCount;
			string key;
			if (MP.bU(schemaName) == false) {
				// Any exception inside this block is caught and discarded. A failing read or entry
				// leaves columns holding only the descriptions added before the failure.
				try {
					reader = new ScriptReader(connection, null);
					entries = reader.A(reader.N(schemaName));
					ListEnumerator<Record> entryEnum = entries.Q();
					try {
						while (entryEnum.MoveNext()) {
							entry = entryEnum.get_Current();
							type = entry.je("info:type");
							if (type != null && (TextHelpers.V(type, "data") || TextHelpers.V(type, "input"))) {
								// Each builder call takes one entry field paired with a fallback
								// argument. For example, info:datatype is paired with "string" and
								// info:columnsize with -1, which is the value V treats as having
								// no ColumnSize.
								description = new NNX.LX().KP(entry.je("info:name")).B(table).h(connection.GetSchemaName()).t(connection.GetCatalogName()).P(MP.BD(entry.je("info:iskey"), false)).KK(MP.BN(entry.je("info:datatype"), "string")).Ki(MP.BN(entry.je("info:description"), "")).KM(MP.BD(entry.je("info:filterable"), false)).KC(MP.BN(entry.je("other:internalname"), "")).Kv(MP.BN(entry.je("other:filtername"), "")).Ka(MP.BN(entry.je("other:aggregate"), "")).Ks(MP.h(entry.je("info:columnsize"), -1)).i(MP.BD(entry.je("info:isreadonly"), false)).s(MP.BD(entry.je("info:required"), false)).KO(MP.BN(entry.je("info:references"), "")).KD(MP.BN(entry.je("info:values"), "")).Kn(MP.BN(entry.je("info:default"), "")).u(MP.Bg(entry.je("info:type"), "input")).KR(MP.BN(entry.je("info:precision"), "")).Kw(MP.BN(entry.je("info:scale"), ""));
								values = new TextBuilder();
								valueIndex = 0;
								// Every info:value occurrence is appended with a trailing comma.
								// For example, values "a" and "b" build "a,b,".
								valueCount = entry.jC("info:value");
								for (; (valueIndex < valueCount); valueIndex += 1) {
									values.vR(entry.Ov("info:value", valueIndex)).vR(",");
								}
								// When anything was appended, the last character (the trailing
								// comma) is cut, so "a,b," becomes "a,b". That joined text is then
								// passed to KD after the info:values field passed earlier.
								if (values.k() > 0) {
									description.KD(TextHelpers.l(values, 0, values.k() - 1));
								}
								{
									key = null;
									// Every key matching other:* is copied to the builder under
									// its full name, and V later writes these pairs back to the
									// context.
									string[] otherKeys = entry.jT("other:*");
									for (int i = 0; (i < otherKeys.Length); i++) {
										key = otherKeys[i];
										description.h(key, entry.je(key));
									}
								}
								// keepDescriptions true stores the builder itself; false stores
								// the value of its l().
								if (keepDescriptions == true) {
									columns.Add(description);
								} else {
									columns.Add(description.l());
								}
							}
						}
					} finally { if (entryEnum != null) { ((System.IDisposable) entryEnum).Dispose(); } }
				} catch (System.Exception) {
				}
			}
		}
	}
}
