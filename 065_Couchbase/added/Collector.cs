namespace Couchbase.Provider {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using EvdeFen.Sql;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// The query operation: sends the statement in "query" to the query (or analytics) service and reads the response's
	/// rows (JsonResultParser). Each row is flattened into columns (nested objects as parent.child when FlattenObjects is
	/// on, the first FlattenArrays items of arrays as parent.0, ...; anything else as its JSON text), and each column
	/// gets a type from its values when "typedetection" is on. The "mode" says what it pushes: "schema" one row per
	/// column (ColumnName, DataTypeName, other:Field, other:PathSpec, @isschema), "data" the rows (into the row buffer of
	/// the state store, with one row marking the page, when "userowbuffer" is on), "child_tables" one row per array path
	/// of the documents (other:ChildPath, other:PathSpec, other:IsArray: an array of plain values). Column names are cut
	/// to "truncatecolumnnames" characters (when it is set) as the column lists cut them.
	/// </summary>
	internal sealed class ResultCollector : ClusterCommandBase, IResultHandler, IResultTarget {
		private sealed class Column {
			public string Name;
			public string Field;
			public string PathSpec;
			public string Type;
		}

		private readonly List<Column> columns = new List<Column>();
		private readonly Dictionary<string, Column> byName = new Dictionary<string, Column>(StringComparer.OrdinalIgnoreCase);
		private readonly List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		private readonly List<string[]> childTables = new List<string[]>();
		private readonly Utf8Decoder decoder = new Utf8Decoder();
		private JsonResultParser parser;
		private string periods;
		private string childSeparator;
		private bool flattenObjects;
		private int flattenArrays;
		private bool typeDetection;
		private int maxNameSize;

		public void Run(QueryConnection conn) {
			SetContext(conn);
			periods = StringUtils.DefaultIfEmpty(conn.Qu("PeriodsSeparator"), ".");
			childSeparator = StringUtils.DefaultIfEmpty(conn.Qu("ChildSeparator"), "_");
			flattenObjects = StringUtils.nR(conn.Qu("FlattenObjects"), true);
			flattenArrays = StringUtils.ns(conn.Qu("FlattenArrays"), 0);
			typeDetection = StringUtils.nR(conn.Qu("typedetection"), true);
			maxNameSize = StringUtils.ns(conn.Qu("truncatecolumnnames"), -1);
			List<string> mode = StringUtils.nI(conn.Qu("mode"), "data").ToLowerInvariant().Split(',').Select(m => m.Trim()).ToList();
			parser = new JsonResultParser(this, StringUtils.Oj(conn.Qu("documentattribute")) ? null : conn.Qu("documentattribute"), null);
			SendQuery(conn.Qu("query"), this);
			parser.ThrowIfFailed();
			OrderColumns(conn);
			if (mode.Contains("schema")) {
				foreach (Column column in columns) {
					conn.TQ("ColumnName", column.Name);
					conn.TQ("DataTypeName", typeDetection ? column.Type ?? "string" : "string");
					conn.TQ(CouchbaseContext.FieldKey, column.Field);
					conn.TQ(CouchbaseContext.PathSpecKey, column.PathSpec);
					conn.TQ("@isschema", "true");
					conn.Qz();
				}
			}
			if (mode.Contains("child_tables")) {
				foreach (string[] child in childTables) {
					conn.TQ(CouchbaseContext.ChildPathKey, child[0]);
					conn.TQ(CouchbaseContext.PathSpecKey, child[1]);
					conn.TQ(CouchbaseContext.IsArrayKey, child[2]);
					conn.Qz();
				}
			}
			if (mode.Contains("data") && !StringUtils.nR(conn.Qu("schemaonly"), false)) {
				WriteData(conn);
			}
			if (StringUtils.nR(conn.Qu("pushsuccess"), false) && rows.Count == 0) {
				conn.TQ("Success", "true");
				conn.Qz();
			}
		}

		private void WriteData(QueryConnection conn) {
			RowBuffer buffer = StringUtils.nR(conn.Qu("userowbuffer"), false) ? (RowBuffer)((StateStore)conn.GetObject("statestore")).Get("rowbuffer") : null;
			if (buffer != null) {
				buffer.SetColumns(columns.Select(c => c.Name).ToList());
				foreach (Dictionary<string, string> row in rows) {
					object[] values = new object[columns.Count];
					for (int i = 0; i < columns.Count; i++) {
						string value;
						values[i] = row.TryGetValue(columns[i].Name, out value) ? value : null;
					}
					buffer.Add(values);
				}
				if (rows.Count > 0) {
					conn.TQ("@page", "1");
					conn.Qz();
				}
				return;
			}
			foreach (Dictionary<string, string> row in rows) {
				foreach (Column column in columns) {
					string value;
					row.TryGetValue(column.Name, out value);
					conn.TQ(column.Name, value);
				}
				conn.Qz();
			}
		}

		/// <summary>
		/// The columns of the select list first (columnorder#i, typed by typeoverride#i; also where no row holds them),
		/// then the others.
		/// </summary>
		private void OrderColumns(QueryConnection conn) {
			List<Column> ordered = new List<Column>();
			for (int i = 0; conn.Qu("columnorder#" + i) != null; i++) {
				Note(conn.Qu("columnorder#" + i), conn.Qu("columnorder#" + i), "", null);
				Column column;
				if (byName.TryGetValue(conn.Qu("columnorder#" + i), out column) && !ordered.Contains(column)) {
					int type = StringUtils.ns(conn.Qu("typeoverride#" + i), -99);
					if (type != -99 && type != 16) {
						column.Type = TypeCodeMapper.NameOf(type);
					}
					ordered.Add(column);
				}
			}
			ordered.AddRange(columns.Where(c => !ordered.Contains(c)));
			columns.Clear();
			columns.AddRange(ordered);
		}

		/// <summary>Takes one row of the response (the names, their positions, the values, whether each was a string).</summary>
		public void s(KeyedDictionary<string, string> originalNames, Hashtable columnIndexes, ArrayList row, bool[] valueFlags) {
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (DictionaryEntry entry in columnIndexes.Cast<DictionaryEntry>().OrderBy(e => (int)e.Value)) {
				int index = (int)entry.Value;
				if (index >= row.Count) {
					continue;
				}
				string name = originalNames.L((string)entry.Key) ?? (string)entry.Key;
				string value = (string)row[index];
				bool isString = valueFlags != null && index < valueFlags.Length && valueFlags[index];
				JToken token = Container(value);
				if (token != null) {
					FindChildTables(token, name, "");
					Add(values, name, name, "", token);
				} else {
					Note(name, name, "", value == null ? null : isString ? "string" : TypeOf(value));
					values[TruncateKey(name, maxNameSize)] = value;
				}
			}
			rows.Add(values);
		}

		/// <summary>
		/// The object or array a value holds (its JSON text, as the parser hands nested values on), else null. The parser's
		/// string flag is not asked: for a nested value it still tells about the value read before it.
		/// </summary>
		private static JToken Container(string value) {
			if (value == null || !(value.StartsWith("{") || value.StartsWith("["))) {
				return null;
			}
			try {
				return JToken.Parse(value);
			} catch (Newtonsoft.Json.JsonException) {
				return null;
			}
		}

		private void Add(Dictionary<string, string> values, string name, string field, string pathSpec, JToken token) {
			if (token is JObject && flattenObjects && ((JObject)token).Count > 0) {
				foreach (JProperty property in ((JObject)token).Properties()) {
					Add(values, name + periods + property.Name, field + periods + property.Name, pathSpec + "{", property.Value);
				}
				return;
			}
			if (token is JArray && flattenArrays > 0) {
				JArray array = (JArray)token;
				for (int i = 0; i < Math.Min(flattenArrays, array.Count); i++) {
					Add(values, name + periods + i, field + periods + i, pathSpec + "[", array[i]);
				}
				return;
			}
			string text = ExpressionWalker.TextOf(token);
			string type;
			switch (token.Type) {
				case JTokenType.Null: type = null; break;
				case JTokenType.String: type = "string"; break;
				case JTokenType.Boolean: type = "bool"; break;
				case JTokenType.Integer: type = TypeOf(text); break;
				case JTokenType.Float: type = "double"; break;
				default: type = "string"; break;
			}
			Note(name, field, pathSpec, type);
			values[TruncateKey(name, maxNameSize)] = text;
		}

		/// <summary>Records a column (or widens its type: values of two types make it a string).</summary>
		private void Note(string name, string field, string pathSpec, string type) {
			name = TruncateKey(name, maxNameSize);
			Column column;
			if (!byName.TryGetValue(name, out column)) {
				column = new Column { Name = name, Field = field, PathSpec = pathSpec };
				byName[name] = column;
				columns.Add(column);
			}
			if (type == null || column.Type == type) {
				return;
			}
			if (column.Type == null) {
				column.Type = type;
			} else if ((column.Type == "int" && type == "long") || (column.Type == "long" && type == "int")) {
				column.Type = "long";
			} else if ((column.Type == "int" || column.Type == "long" || column.Type == "double") && (type == "int" || type == "long" || type == "double")) {
				column.Type = "double";
			} else {
				column.Type = "string";
			}
		}

		/// <summary>Records the array paths of a value (and of the objects in its arrays).</summary>
		private void FindChildTables(JToken token, string path, string markers) {
			if (token is JObject) {
				foreach (JProperty property in ((JObject)token).Properties()) {
					FindChildTables(property.Value, path + childSeparator + property.Name, markers + "{");
				}
			} else if (token is JArray) {
				JArray array = (JArray)token;
				bool plain = array.All(item => !(item is JObject) && !(item is JArray));
				if (!childTables.Any(c => StringUtils.nY(c[0], path))) {
					childTables.Add(new[] { path, markers + "[", plain ? "true" : "false" });
				}
				foreach (JToken item in array.Where(item => item is JObject)) {
					foreach (JProperty property in ((JObject)item).Properties()) {
						FindChildTables(property.Value, path + childSeparator + property.Name, markers + "[{");
					}
				}
			}
		}

		private static string TypeOf(string number) {
			long value;
			if (!long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
				double real;
				return double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real) ? "double" : number == "true" || number == "false" ? "bool" : "string";
			}
			return value >= int.MinValue && value <= int.MaxValue ? "int" : "long";
		}

		public void OnData(byte[] data, int count) {
			decoder.N(data);
			string text = decoder.e();
			parser.Feed(text.ToCharArray(), 0, text.Length);
		}

		public void OnEnd(int status, string statusText) {
			if (status >= 400) {
				try {
					parser.ThrowIfFailed();
				} catch (CouchbaseException ex) {
					LastError = ex;
					return;
				}
				LastError = new CouchbaseException(status.ToString(CultureInfo.InvariantCulture), "The server answered " + status + " " + statusText);
			}
		}
	}

	/// <summary>
	/// The schema inference operation: runs INFER on the keyspace of "bucket", "scope" and "collection" (sample size,
	/// sample values and similarity from the Infer* settings) and pushes, for each flavor of documents it finds (other:
	/// FlavorExpr, the flavor's filter URL-encoded; other:FlavorValue, its value), one schema row per field (mode
	/// "schema") and one row per array path (mode "child_tables").
	/// </summary>
	internal sealed class ChildTableRowSource : ClusterCommandBase, IResultHandler {
		public void Run(QueryConnection conn) {
			SetContext(conn);
			string keyspace = CouchbaseContext.Quote(conn.Qu("bucket"));
			if (!StringUtils.Oj(conn.Qu("scope"))) {
				keyspace += "." + CouchbaseContext.Quote(conn.Qu("scope"));
			}
			if (!StringUtils.Oj(conn.Qu("collection"))) {
				keyspace += "." + CouchbaseContext.Quote(conn.Qu("collection"));
			}
			string options = "{\"sample_size\": " + StringUtils.ns(conn.Qu("InferSampleSize"), 100)
				+ ", \"num_sample_values\": " + StringUtils.ns(conn.Qu("InferNumSampleValues"), 10)
				+ ", \"similarity_metric\": " + StringUtils.nn(conn.Qu("InferSimilarityMetric"), 0.7).ToString(CultureInfo.InvariantCulture) + "}";
			QueryOptions request = conn.QC();
			request.MK(conn.GetOptions());
			request.Rf("query", "INFER " + keyspace + " WITH " + options);
			request.Rf("mode", "data");
			request.Rf("FlattenObjects", "false");
			QueryOptions[] results = conn.Tv(new ResultCollector(), request);
			List<string> mode = StringUtils.nI(conn.Qu("mode"), "schema").ToLowerInvariant().Split(',').ToList();
			string periods = StringUtils.DefaultIfEmpty(conn.Qu("PeriodsSeparator"), ".");
			string childSeparator = StringUtils.DefaultIfEmpty(conn.Qu("ChildSeparator"), "_");
			foreach (QueryOptions flavor in results) {
				string expression = flavor.MI("Flavor") ?? "";
				int equals = expression.IndexOf('=');
				string value = equals < 0 ? "" : StringUtils.MM(expression.Substring(equals + 1).Trim(), true);
				string encoded = ClusterCommandBase.UrlEncode(expression);
				JObject properties = StringUtils.Oj(flavor.MI("properties")) ? null : JToken.Parse(flavor.MI("properties")) as JObject;
				if (mode.Contains("schema")) {
					Fields(conn, properties, "", "", periods, encoded, value);
				}
				if (mode.Contains("child_tables")) {
					Children(conn, properties, "", "", childSeparator, encoded, value);
				}
			}
		}

		private static void Fields(QueryConnection conn, JObject properties, string path, string markers, string periods, string flavorExpr, string flavorValue) {
			if (properties == null) {
				return;
			}
			foreach (JProperty property in properties.Properties()) {
				JObject schema = property.Value as JObject;
				string field = path.Length == 0 ? property.Name : path + periods + property.Name;
				string type = schema == null ? "string" : TypeOf(schema["type"]);
				if (type == "object" && schema["properties"] is JObject) {
					Fields(conn, (JObject)schema["properties"], field, path.Length == 0 ? "" : markers + "{", periods, flavorExpr, flavorValue);
					continue;
				}
				conn.TQ("ColumnName", field);
				conn.TQ("DataTypeName", type == "object" || type == "array" ? "string" : type);
				conn.TQ(CouchbaseContext.FieldKey, field);
				conn.TQ(CouchbaseContext.PathSpecKey, path.Length == 0 ? "" : markers + "{");
				conn.TQ(CouchbaseContext.FlavorExprKey, flavorExpr);
				conn.TQ(CouchbaseContext.FlavorValueKey, flavorValue);
				conn.TQ("@isschema", "true");
				conn.Qz();
			}
		}

		private static void Children(QueryConnection conn, JObject properties, string path, string markers, string separator, string flavorExpr, string flavorValue) {
			if (properties == null) {
				return;
			}
			foreach (JProperty property in properties.Properties()) {
				JObject schema = property.Value as JObject;
				string child = path.Length == 0 ? property.Name : path + separator + property.Name;
				string type = schema == null ? "" : TypeOf(schema["type"]);
				if (type == "object") {
					Children(conn, schema["properties"] as JObject, child, markers + "{", separator, flavorExpr, flavorValue);
				} else if (type == "array") {
					JObject items = schema["items"] as JObject;
					bool plain = items == null || TypeOf(items["type"]) != "object";
					conn.TQ(CouchbaseContext.ChildPathKey, child);
					conn.TQ(CouchbaseContext.PathSpecKey, (path.Length == 0 ? "" : markers + "{") + "[");
					conn.TQ(CouchbaseContext.IsArrayKey, plain ? "true" : "false");
					conn.TQ(CouchbaseContext.FlavorExprKey, flavorExpr);
					conn.TQ(CouchbaseContext.FlavorValueKey, flavorValue);
					conn.Qz();
				}
			}
		}

		/// <summary>The column type of an inferred field type (a list of types: the one that is not null).</summary>
		private static string TypeOf(JToken type) {
			string name = type is JArray ? ((JArray)type).Select(t => (string)t).FirstOrDefault(t => t != "null") : (string)type;
			switch (name) {
				case "number": return "double";
				case "boolean": return "bool";
				case "object": return "object";
				case "array": return "array";
				default: return "string";
			}
		}
	}

	/// <summary>Deletes the scope "name" of the bucket "bucket" through the web console.</summary>
	internal sealed class ScopeDropCommand : ClusterCommandBase, IResultHandler {
		public void Run(QueryConnection conn) {
			SetContext(conn);
			RequireSetting("DeleteScope", "bucket");
			RequireSetting("DeleteScope", "name");
			SendRequest("DELETE", "/pools/default/buckets/" + UrlEncode(conn.Qu("bucket")) + "/scopes/" + UrlEncode(conn.Qu("name")), null, null, new ResponseHandler(conn));
			conn.TQ("success", "true");
			conn.Qz();
		}
	}

	/// <summary>Deletes the collection "name" of the scope "scope" of the bucket "bucket" through the web console.</summary>
	internal sealed class CollectionDropCommand : ClusterCommandBase, IResultHandler {
		public void Run(QueryConnection conn) {
			SetContext(conn);
			RequireSetting("DeleteCollection", "bucket");
			RequireSetting("DeleteCollection", "scope");
			RequireSetting("DeleteCollection", "name");
			SendRequest("DELETE", "/pools/default/buckets/" + UrlEncode(conn.Qu("bucket")) + "/scopes/" + UrlEncode(conn.Qu("scope")) + "/collections/" + UrlEncode(conn.Qu("name")), null, null, new ResponseHandler(conn));
			conn.TQ("success", "true");
			conn.Qz();
		}
	}

	/// <summary>Removes every document of the bucket "name" through the web console.</summary>
	internal sealed class BucketFlushedResult : ClusterCommandBase, IResultHandler {
		public void Run(QueryConnection conn) {
			SetContext(conn);
			RequireSetting("FlushBucket", "name");
			SendRequest("POST", "/pools/default/buckets/" + UrlEncode(conn.Qu("name")) + "/controller/doFlush", null, null, new ResponseHandler(conn));
			conn.TQ("success", "true");
			conn.Qz();
		}
	}

	/// <summary>
	/// Writes the schema file of the table "TableName" to "FileName": a script with the table's keyspace and one
	/// attribute per column (its type, key flag, field and path).
	/// </summary>
	internal sealed class SchemaCreateTask : IResultHandler {
		public void Run(QueryConnection conn) {
			NativeConnection connection = (NativeConnection)conn.GetObject("connection");
			string tableName = conn.Qu("TableName");
			TableInfo table = ConnectionCapabilities.q(connection, connection.GetCatalogName(), connection.GetSchemaName(), tableName, true, true);
			System.Text.StringBuilder script = new System.Text.StringBuilder();
			script.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">\n");
			script.Append("  <api:info title=\"").Append(Escape(tableName)).Append("\"");
			foreach (string name in table.ListExtraInfoNames()) {
				script.Append(' ').Append(name.ToLowerInvariant()).Append("=\"").Append(Escape(table.GetExtraInfo(name))).Append('"');
			}
			script.Append(">\n");
			foreach (ColumnInfo column in connection.GetColumns(connection.GetCatalogName(), connection.GetSchemaName(), tableName)) {
				script.Append("    <attr name=\"").Append(Escape(column.GetColumnName())).Append("\" xs:type=\"").Append(TypeCodeMapper.NameOf(column.GetDataType())).Append('"');
				if (column.GetIsKey()) {
					script.Append(" key=\"true\"");
				}
				foreach (string name in column.ListExtraInfoNames()) {
					script.Append(' ').Append(name.ToLowerInvariant()).Append("=\"").Append(Escape(column.GetExtraInfo(name))).Append('"');
				}
				script.Append(" />\n");
			}
			script.Append("  </api:info>\n  <api:push op=\"couchbaseadoExecuteRequest\" input=\"_input\" />\n</api:script>\n");
			System.IO.File.WriteAllText(conn.Qu("FileName"), script.ToString());
			conn.TQ("result", "Success");
			conn.Qz();
		}

		private static string Escape(string text) {
			return System.Security.SecurityElement.Escape(text ?? "");
		}
	}
}
