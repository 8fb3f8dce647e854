using System;
using EvdeFen.Sql;

namespace ew220P
{
	internal class CloudantHelpers	{
		public static readonly string ckt = "other:inetrnaltablename";
		public static readonly string R = "other:internalviewpath";

		public static readonly string C = "yyyy-MM-dd'T'HH:mm:ssZ";

		public static readonly int Q = 50;

		public static readonly int cku = 1000;

		public static int ckv = 200;

		/// <summary>
		/// Builds the insert body. Values that look like JSON objects or arrays are first parsed,
		/// and are typed as JSON only if the parse succeeds.
		/// </summary>
		public static string t(Nmw columns) {

			JsonPathBuilder json = new JsonPathBuilder();

			G jsonBody = new G();

			Nmp it = columns.r();
			while (it.yo()) {

				FieldValue val = (FieldValue) columns.l((string) it.yG());
				int dt;

				if (val.C != null && (val.C.StartsWith("{") && val.C.EndsWith("}") ||
						val.C.StartsWith("[") && val.C.EndsWith("]"))) {
					try {
						jsonBody.G();
						jsonBody.V(val.C);
						dt = Ne<Nq>.c;
					} catch (Exception) {
						dt = Ne<Nq>.a;
					}
				} else if (val.l == null) {
					Oe fg = new Oe("");
					fg.C(val.C);
					dt = ep.hd(fNN.I(fg.O()), Ne<Nq>.a);
				} else {
					dt = ep.hd(val.l.GetDataType(), Ne<Nq>.a);
				}
				json.t("/json/" + val.J, val.C, dt);
			}
			string w = json.ToString();
			return w;	
		}
		
		public static void r(NamedValues row, Om resultSet, ep.Hu scheme) {

		    Nmp it = NOi.lT((Nmw) row.Rs());
			while (it.yo()) {
				String columnName = (String)it.yG();
				if (scheme == ep.Hu.RowScan) {
					resultSet.P(columnName, row.Rj(columnName));
				} else {
					resultSet.S(columnName, "string");
				}
			}
		}
		
		public static void E(OperationContext mData, Om result,
			String tableName, bool is_schema) {

		    fZA<string, Oe> columns = result.k();
			jv conn = (jv) mData.RL("connection");

			NmU<string> it = l(columns.l());

			foreach (string keyIn in it) {
				Oe column = columns.k(keyIn);

				String key = column.S();

				mData.hK("BaseCatalogName", conn.GetCatalogName());
				mData.hK("BaseSchemaName", conn.GetSchemaName());
				mData.hK("ColumnName", key);
				mData.hK("DataTypeName", column.O());
				mData.hK("TableName", tableName);
				mData.hK("IsKey", "" + key.Equals("_id"));
				mData.hK("other:internalname", key);

				if (is_schema) {
					mData.hK("@isschema", "true");
				}

				mData.RW();
			}
		}
		
		/// <summary>
		/// Sorted without regard to case, then _id and _rev are forced to positions 0 and 1. If _id
		/// is absent, _rev still goes to index 1.
		/// </summary>
		public static NmU<string> l(Nmp keys) {

		    NmU<string> sorted = new NmU<string>();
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
			// An id such as "p1:doc" gets PartitionKey "p1", the text before the first colon.
			if (!vm.ec(id) && id.IndexOf(":") > -1)
			{
				String partitionKey = NmB.C(id, 0, id.IndexOf(":"));
				row.pR("PartitionKey", partitionKey);
			}
		}

		/// <summary>
		/// Every segment is passed through vm.ew before it is joined with "/". The query is
		/// appended only when it is non-empty.
		/// </summary>
		public static string f(string baseUrl, string[] segments, string query) {

			Nmi sb = new Nmi(baseUrl);
			foreach (string path in segments) {
				sb.yy("/").yy(vm.ew(path));
			}

			if (!vm.ec(query)) {
				sb.yy("?").yy(query);
			}

			return sb.ToString();
		}
		
		public static string r(string baseUrl, string[] segments) {

			String url = f(baseUrl, segments, null);
			return url;
		}
		
		/// <summary>
		/// Returns the internal name when the metadata has one. On a lookup failure or an empty
		/// name it falls back to the given name.
		/// </summary>
		public static string S(string name, hq meta) {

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
