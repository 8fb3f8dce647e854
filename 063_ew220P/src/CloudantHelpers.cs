/*
 * Static helpers used by the operations and metadata code. They turn parsed column values into
 * JSON request bodies and report discovered columns as metadata rows, with _id and _rev given
 * special places. They also derive a partition key from a document id, build request URLs from
 * path segments and an optional query, and map SQL column names to the internal names kept in
 * column extra info.
 */
using System;
using EvdeFen.Sql;

namespace ew220P
{
	internal class CloudantHelpers	{
		public static readonly string ckt = "other:inetrnaltablename";
		/// <summary>
		/// QueryEvaluator reads this table extra-info key, and one test on its value decides both
		/// its WHERE answer and its ORDER BY answer.
		/// </summary>
		public static readonly string R = "other:internalviewpath";

		/// <summary>
		/// StatementParser.ParseColumns applies this format to DateTime column values before they
		/// are written.
		/// </summary>
		public static readonly string C = "yyyy-MM-dd'T'HH:mm:ssZ";

		public static readonly int Q = 50;

		public static readonly int cku = 1000;

		public static int ckv = 200;

		/// <summary>
		/// Each column is written at /json/&lt;name&gt; with a JSON kind code. Values wrapped in {}
		/// or [] are test-parsed, columns without metadata get a type found by scanning their text,
		/// and known columns use their declared type.
		/// </summary>
		public static string t(ObjectMap columns) {

			JsonPathBuilder json = new JsonPathBuilder();

			G jsonBody = new G();

			KeySnapshotIterator it = columns.r();
			while (it.yo()) {

				FieldValue val = (FieldValue) columns.l((string) it.yG());
				int dt;

				// For example "[1,2]" qualifies but "{a" does not. jsonBody only shows whether
				// parsing throws, and a failed parse takes the same kind MetadataLookups.hd
				// defaults to.
				if (val.C != null && (val.C.StartsWith("{") && val.C.EndsWith("}") ||
						val.C.StartsWith("[") && val.C.EndsWith("]"))) {
					try {
						jsonBody.G();
						jsonBody.V(val.C);
						dt = JsonValueKindCodes<JsonValueKinds>.c;
					} catch (Exception) {
						dt = JsonValueKindCodes<JsonValueKinds>.a;
					}
				} else if (val.l == null) {
					ScannedColumn fg = new ScannedColumn("");
					fg.C(val.C);
					dt = MetadataLookups.hd(DataTypes.I(fg.O()), JsonValueKindCodes<JsonValueKinds>.a);
				} else {
					dt = MetadataLookups.hd(val.l.GetDataType(), JsonValueKindCodes<JsonValueKinds>.a);
				}
				json.t("/json/" + val.J, val.C, dt);
			}
			return json.ToString();	
		}
		
		/// <summary>
		/// In RowScan mode each value goes to the result set for type detection, and in any other
		/// mode every column is recorded as "string".
		/// </summary>
		public static void r(NamedValues row, ScannedColumns resultSet, MetadataLookups.ColumnTypeDetection scheme) {

		    KeySnapshotIterator it = ColumnMapHelpers.lT((ObjectMap) row.Rs());
			while (it.yo()) {
				String columnName = (String)it.yG();
				if (scheme == MetadataLookups.ColumnTypeDetection.RowScan) {
					resultSet.P(columnName, row.Rj(columnName));
				} else {
					resultSet.S(columnName, "string");
				}
			}
		}
		
		public static void E(OperationContext mData, ScannedColumns result,
			String tableName, bool is_schema) {

		    fZA<string, ScannedColumn> columns = result.k();
			ProviderDataConnection conn = (ProviderDataConnection) mData.RL("connection");

			SortableList<string> it = l(columns.l());

			foreach (string keyIn in it) {
				ScannedColumn column = columns.k(keyIn);

				String key = column.S();

				mData.hK("BaseCatalogName", conn.GetCatalogName());
				mData.hK("BaseSchemaName", conn.GetSchemaName());
				mData.hK("ColumnName", key);
				mData.hK("DataTypeName", column.O());
				mData.hK("TableName", tableName);
				// Concatenating a bool gives "True" or "False", so only the column named exactly
				// _id is marked as a key.
				mData.hK("IsKey", "" + key.Equals("_id"));
				mData.hK("other:internalname", key);

				if (is_schema) {
					mData.hK("@isschema", "true");
				}

				mData.RW();
			}
		}
		
		public static SortableList<string> l(KeySnapshotIterator keys) {

		    SortableList<string> sorted = new SortableList<string>();
		    while (keys.yo()) {
                sorted.Add((string)keys.yG());
            }

			sorted.Sort(new OrdinalIgnoreCaseComparer());
			if (sorted.r("_id")) {
				sorted.l(0, "_id");
			}
			if (sorted.r("_rev")) {
				sorted.l(1, "_rev");
			}

			return sorted;
		}
		
		public static void a(NamedValues row) {
			String id = row.Rj("_id");
			if (!vm.ec(id) && id.IndexOf(":") > -1)
			{
				// For id "sales:42" the colon is at index 5, so PartitionKey becomes "sales"; an
				// id without a colon sets nothing.
				String partitionKey = SubstringHelpers.C(id, 0, id.IndexOf(":"));
				row.pR("PartitionKey", partitionKey);
			}
		}

		public static string f(string baseUrl, string[] segments, string query) {

			TextBuilder sb = new TextBuilder(baseUrl);
			foreach (string path in segments) {
				sb.yy("/").yy(vm.ew(path));
			}

			if (!vm.ec(query)) {
				sb.yy("?").yy(query);
			}

			return sb.ToString();
		}
		
		public static string r(string baseUrl, string[] segments) {

			return f(baseUrl, segments, null);
		}
		
		/// <summary>
		/// Any exception from the lookup falls back to the given name, as does an internal name
		/// that vm.ec rejects.
		/// </summary>
		public static string S(string name, TableColumns meta) {

			try {
				ColumnInfo ci = meta.Y(name);
				String re = ci.GetExtraInfo("other:internalname");
				if (!vm.ec(re)) {
					return re;
				}

			} catch (Exception) {
			}

			return name;
		}
	}}
