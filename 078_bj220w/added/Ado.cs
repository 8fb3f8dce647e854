using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace EvdeFen.ADO.UsingJIRA {
    /// <summary>A list of the request framework, on the engine's ItemList.</summary>
    internal class ValueList<T> : ItemList<T> {
    }

    /// <summary>Rows of the request framework, on the engine's ItemList.</summary>
    internal class RowCollection<T> : ItemList<T> {
    }

    /// <summary>A map that keeps its entries in the order they were put, on the engine's KeyValueMap.</summary>
    internal class OrderedMap<TKey, TValue> : KeyValueMap<TKey, TValue> {
    }

    /// <summary>The URL, method and answer path of one request.</summary>
    internal sealed class OperationSettings {
        internal string Url { get; private set; }
        internal string Method { get; private set; }
        internal string XPath { get; private set; }

        internal void SetUrl(string value) { Url = value; }
        internal void SetMethod(string value) { Method = value; }
        internal void SetXPath(string value) { XPath = value; }
    }

    /// <summary>A JSON request body built by paths ("/a/b" puts b inside a); addValue puts a value of a JSON kind.</summary>
    internal sealed class JSONObject {
        private readonly JObject root = new JObject();

        internal void addValue(string path, object value, object jsonType) {
            string[] parts = path.Trim('/').Split('/');
            JObject target = root;
            for (int i = 0; i < parts.Length - 1; i++) {
                JObject child = target[parts[i]] as JObject;
                if (child == null) {
                    child = new JObject();
                    target[parts[i]] = child;
                }
                target = child;
            }
            int kind = jsonType is int ? (int)jsonType : JSONType.String;
            string text = value == null ? null : value.ToString();
            target[parts[parts.Length - 1]] = text == null ? JValue.CreateNull() : kind == JSONType.Raw || kind == JSONType.Object ? JToken.Parse(text) : kind == JSONType.Number ? (JToken)decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : new JValue(text);
        }

        public override string ToString() {
            return root.ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    /// <summary>The request of a table (the row processors its callers add are not run: they are empty here).</summary>
    internal sealed class JSONRequester {
        internal void AddProcessor(Type type, RequestProcessor.Stage stage) {
        }
    }

    /// <summary>Checks that a text is JSON (a DataError when it is not).</summary>
    internal sealed class JSONParser {
        private readonly ServerConnection connection;

        public JSONParser(ServerConnection connection) {
            this.connection = connection;
        }

        internal void Parse(string value) {
            try {
                JToken.Parse(value ?? "");
            } catch (Newtonsoft.Json.JsonException ex) {
                throw new DataError("JSONParser", ex.Message);
            }
        }
    }

    /// <summary>Reads the rows of a result: Next moves on, GetOrdinal finds a column, GetString reads one.</summary>
    internal sealed class ResultReader {
        private readonly IResultSet result;

        public ResultReader(IResultSet result) {
            this.result = result;
        }

        internal bool Next() {
            return result.Next();
        }

        internal int GetOrdinal(string name) {
            ColumnInfo[] columns = result.GetMetadata();
            for (int i = 0; i < columns.Length; i++) {
                if (string.Equals(columns[i].GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
                    return i;
                }
            }
            return -1;
        }

        internal string GetString(int ordinal) {
            object value = result.GetValue(ordinal);
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal bool HasValue(object ordinal) {
            return result.GetValue(Convert.ToInt32(ordinal)) != null;
        }
    }

    /// <summary>Runs SELECT * on a table through the connection's data access.</summary>
    internal sealed class SqlExecutor {
        private readonly IDataAccess access;

        public SqlExecutor(IDataAccess access) {
            this.access = access;
        }

        /// <summary>How many rows a DELETE ... SELECT removed.</summary>
        internal int Deleted { get; set; }

        internal ResultReader Select(SqlTable table) {
            SqlParser parser = SqlParser.Parse("SELECT * FROM [" + table.GetName().Replace("]", "]]") + "]");
            return new ResultReader(access.ExecuteQuery(access.CreateStatement(new SQLQuery(parser, 1)), null, 0));
        }
    }

    /// <summary>
    /// The connection of the request framework: its settings (the data connection's properties), the objects a
    /// command leaves on it (OpSettings, RowsAffected), and ExecuteRequest, which sends the request that the
    /// OpSettings object describes and reads the JSON answer at its path into rows.
    /// </summary>
    internal sealed class ServerConnection {
        private readonly IDataConnection connection;
        private readonly IDataAccess access;
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private int rowsAffected;

        public ServerConnection(IDataConnection connection, IDataAccess access) {
            this.connection = connection;
            this.access = access;
        }

        internal int RowsAffected {
            get { return rowsAffected; }
        }

        /// <summary>The tables of a name that the data connection lists.</summary>
        internal TableInfo[] Tables(string name) {
            return connection.GetTables(null, null, name);
        }

        internal SqlExecutor CreateExecutor() {
            return new SqlExecutor(access);
        }

        internal PropertyBag CreatePropertyBag() {
            return new PropertyBag();
        }

        internal string GetConnectionSetting(string name) {
            return connection.GetConnectionProperty(name);
        }

        internal void IncrementRowsAffected() {
            rowsAffected++;
        }

        internal void SetObject(string name, object value) {
            objects[name] = value;
        }

        internal object GetObject(string name) {
            object value;
            return objects.TryGetValue(name, out value) ? value : null;
        }

        internal PropertyBag[] ExecuteRequest(JSONRequester requester, PropertyBag settings) {
            OperationSettings operation = (OperationSettings)GetObject("OpSettings");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(operation.Url);
            request.Method = (operation.Method ?? "GET").ToUpperInvariant();
            request.Accept = "application/json";
            string apiKey = settings.Get("api_key");
            if (!string.IsNullOrEmpty(apiKey)) {
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + apiKey;
            }
            string body = settings.Get("postdata");
            if (body != null && request.Method != "GET") {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream()) {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            string answer;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
                answer = reader.ReadToEnd();
            }
            return Rows(answer, operation.XPath);
        }

        /// <summary>The rows at a path of a JSON answer ("/json" is the answer itself; an array gives a row per item).</summary>
        private static PropertyBag[] Rows(string answer, string path) {
            JToken token = string.IsNullOrWhiteSpace(answer) ? new JObject() : JToken.Parse(answer);
            foreach (string part in (path ?? "/json").Trim('/').Split('/')) {
                if (part.Length > 0 && part != "json" && token != null) {
                    token = token[part];
                }
            }
            List<PropertyBag> rows = new List<PropertyBag>();
            foreach (JToken item in token is JArray ? (IEnumerable<JToken>)token : new[] { token }) {
                PropertyBag row = new PropertyBag();
                JObject fields = item as JObject;
                if (fields != null) {
                    foreach (JProperty property in fields.Properties()) {
                        row.Set(property.Name, property.Value.Type == JTokenType.Null ? null : property.Value is JValue ? property.Value.ToString() : property.Value.ToString(Newtonsoft.Json.Formatting.None));
                    }
                }
                rows.Add(row);
            }
            return rows.ToArray();
        }
    }

    /// <summary>Values kept for a connection's settings (the JIRA instance's time zone), by the connection's address.</summary>
    internal static class ConnectionCache {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal static string Get(ServerConnection connection, string name) {
            string value;
            lock (values) {
                return values.TryGetValue(connection.GetConnectionSetting("URL") + "|" + name, out value) ? value : null;
            }
        }

        internal static void Set(ServerConnection connection, string name, string value) {
            lock (values) {
                values[connection.GetConnectionSetting("URL") + "|" + name] = value;
            }
        }
    }

    /// <summary>The cloud id of the JIRA site an OAuth token reaches (from the token's accessible resources).</summary>
    internal static class OAuthHelper {
        internal static string GetCloudId(ServerConnection connection, PropertyBag settings, string token) {
            string cached = ConnectionCache.Get(connection, "CloudId");
            if (cached != null) {
                return cached;
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://api.atlassian.com/oauth/token/accessible-resources");
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
                JArray sites = JArray.Parse(reader.ReadToEnd());
                string id = sites.Count == 0 ? null : (string)sites[0]["id"];
                ConnectionCache.Set(connection, "CloudId", id);
                return id;
            }
        }
    }
}
