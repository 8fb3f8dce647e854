using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace dno220X
{
    /// <summary>The context's way to run an operation over other input (its rows to a handler, or returned).</summary>
    internal interface qAy
    {
        qKl[] Xm(IProviderOperation operation, qKl input);

        /// <summary>Runs an operation over the input; its rows go to the handler.</summary>
        void YH(IProviderOperation operation, qKl input, IRowReceiver handler);
    }

    /// <summary>The state a statement keeps between its pages (its named items).</summary>
    internal class zr
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public object LI(string name) { object value; return items.TryGetValue(name, out value) ? value : null; }
        public void Yk(string name, object value) { items[name] = value; }
        public void Lw(string name) { items.Remove(name); }
    }

    /// <summary>The error the service gives when the account's concurrent sessions are used up or the request is blocked.</summary>
    internal class xo : Ew
    {
        public xo(Ew inner) : base(inner.x(), inner.Message, inner) { }
    }

    /// <summary>The settings of the data connection the option sets read.</summary>
    internal interface JT
    {
        bool tI(string name, bool fallback);
    }

    /// <summary>A row of a result with the key it is sorted by.</summary>
    internal class Bqy : Bqn
    {
        private string key;

        /// <summary>The row.</summary>
        public readonly qKl C;

        public Bqy(string key, qKl row)
        {
            this.key = key;
            C = row;
        }

        public string GV() { return key; }
        public void GR(string name) { key = name; }
    }

    /// <summary>
    /// The record models of the API versions, read from the service's XML schemas (*.xsd) that ship beside the
    /// assembly (NetSuiteMetadata: the simple types a SELECT reads) and those of the metadata folder (which add or replace):
    /// each complex type is a ComplexTypeModel (S: its base type, A: its elements, M: its attributes; each element with M/D its
    /// type's name, H its type's prefix and S its type's model), each simple type with values a SimpleTypeModel (M: the values);
    /// a type's A is its namespace and v the schema's prefix of it. e applies the connection's settings to a call.
    /// </summary>
    internal class RecordModelCatalog
    {
        private const string Xs = "http://www.w3.org/2001/XMLSchema";
        private static readonly Dictionary<string, fzv<string, TypeModel>> models = new Dictionary<string, fzv<string, TypeModel>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The models of the version (null until they are read).</summary>
        public static fzv<string, TypeModel> M(string version)
        {
            lock (models)
            {
                fzv<string, TypeModel> found;
                return models.TryGetValue(version ?? "", out found) ? found : null;
            }
        }

        /// <summary>Reads the models of the version from the shipped schemas, then from those of the folder.</summary>
        public static fzv<string, TypeModel> Load(string version, string folder)
        {
            var found = new fzv<string, TypeModel>();
            var types = new Dictionary<string, string>();
            foreach (string place in Array.FindAll(new[] { Path.Combine(Path.GetDirectoryName(new Uri(typeof(RecordModelCatalog).Assembly.CodeBase).LocalPath), "NetSuiteMetadata"), folder }, p => !string.IsNullOrEmpty(p) && Directory.Exists(p)))
            {
                foreach (string file in Directory.GetFiles(place, "*.xsd"))
                {
                    var document = new System.Xml.XmlDocument();
                    document.Load(file);
                    foreach (System.Xml.XmlNode node in document.DocumentElement.ChildNodes)
                    {
                        var type = node as System.Xml.XmlElement;
                        if (type == null || type.NamespaceURI != Xs || type.GetAttribute("name").Length == 0) continue;
                        TypeModel model = type.LocalName == "simpleType" ? Simple(type) : type.LocalName == "complexType" ? Complex(type, types) : null;
                        if (model == null) continue;
                        model.A = model.cxu = document.DocumentElement.GetAttribute("targetNamespace");
                        model.v = document.DocumentElement.GetPrefixOfNamespace(model.A);
                        // The elements of a record are in its namespace.
                        for (int i = 0; model is ComplexTypeModel && i < ((ComplexTypeModel)model).A.M(); i++) { ((ComplexTypeModel)model).A.K(i).v = model.v; ((ComplexTypeModel)model).A.K(i).cxu = model.cxu; }
                        found.d(model.e, model);
                    }
                }
            }
            // Each element's (and base's) model is the type of its name.
            qTC keys = found.K();
            while (keys.sG())
            {
                var record = found.p((string)keys.sN()) as ComplexTypeModel;
                if (record == null) continue;
                if (record.S != null && found.ContainsKey((object)record.S.e)) record.S = found.p(record.S.e);
                for (int i = 0; i < record.A.M(); i++)
                {
                    TypeModel field = record.A.K(i);
                    if (!xG.AI(field.M) && found.ContainsKey((object)field.M)) field.S = found.p(field.M);
                }
            }
            lock (models)
            {
                models[version ?? ""] = found;
            }
            return found;
        }

        private static string Local(string name) { return name.Substring(name.IndexOf(':') + 1); }

        private static TypeModel Simple(System.Xml.XmlElement type)
        {
            var values = new SimpleTypeModel { e = type.GetAttribute("name") };
            foreach (System.Xml.XmlElement value in type.GetElementsByTagName("enumeration", Xs)) values.M.Add(value.GetAttribute("value"));
            return values;
        }

        private static TypeModel Complex(System.Xml.XmlElement type, Dictionary<string, string> types)
        {
            var record = new ComplexTypeModel { e = type.GetAttribute("name") };
            foreach (System.Xml.XmlElement extension in type.GetElementsByTagName("extension", Xs))
            {
                record.S = new TypeModel { e = Local(extension.GetAttribute("base")) };
            }
            foreach (System.Xml.XmlElement element in type.GetElementsByTagName("element", Xs))
            {
                string fieldType = element.GetAttribute("type");
                record.A.Add(new TypeModel { e = element.GetAttribute("name"), M = Local(fieldType), D = Local(fieldType), H = fieldType.IndexOf(':') > 0 ? fieldType.Substring(0, fieldType.IndexOf(':')) : "" });
            }
            foreach (System.Xml.XmlElement attribute in type.GetElementsByTagName("attribute", Xs))
            {
                record.M.Add(new TypeModel { e = attribute.GetAttribute("name"), M = Local(attribute.GetAttribute("type")) });
            }
            return record;
        }

        /// <summary>The time-out (seconds) of the SOAP calls whose settings give none (0: the web request's own).</summary>
        internal static int Timeout;

        /// <summary>Applies the time-out of the call's settings (seconds) to the SOAP calls.</summary>
        public void e(qAx props)
        {
            Timeout = xG.RX(props.Do("timeout"), 0);
        }
    }

    /// <summary>The kinds of a JSON value.</summary>
    internal enum qG { e, n, b }

    /// <summary>A JSON document with one value at a path ("/json/q" gives {"q": value}).</summary>
    internal class Bo
    {
        private readonly string path;
        private readonly string value;
        private readonly qG kind;
        private readonly bool raw;

        public Bo(string path, string value, qG kind, bool raw)
        {
            this.path = path;
            this.value = value;
            this.kind = kind;
            this.raw = raw;
        }

        public override string ToString()
        {
            string[] parts = path.Trim('/').Split('/');
            string text = raw || kind != qG.e ? value : xG.uJ(value);
            for (int i = parts.Length - 1; i >= 1; i--)
            {
                text = "{" + xG.uJ(parts[i]) + ":" + text + "}";
            }
            return text;
        }
    }

    /// <summary>The OAuth 1.0 Authorization header of a request.</summary>
    internal static class BfJ
    {
        public static string e(OAuthRequest oauth, string method, string url)
        {
            return oauth.Header(method, url);
        }
    }

    /// <summary>The SuiteQL request helpers under the names the test-connection routine calls.</summary>
    internal class BxK : SuiteQLRequestHelper
    {
        public static void p(qKl request, IDataConnection connection, string postData) { ConfigureRequest(request, connection, postData); }
        public static string l(string accountId, int limit, int offset) { return BuildQueryUrl(accountId, limit, offset); }
    }

    /// <summary>The paging mode of the provider: page after page by the next page token.</summary>
    internal static class fBl
    {
        public const string M = "rows@next";
    }

    /// <summary>The log files.</summary>
    internal class Ex
    {
        private readonly string file;

        private Ex(string file) { this.file = file; }

        /// <summary>The log of a file (nothing is written for an empty name).</summary>
        public static Ex F(string file) { return new Ex(file); }

        /// <summary>Writes a line at a level.</summary>
        public void g(int level, string message)
        {
            if (string.IsNullOrEmpty(file)) return;
            lock (typeof(Ex))
            {
                File.AppendAllText(file, DateTime.Now.ToString("s", System.Globalization.CultureInfo.InvariantCulture) + " [" + level + "] " + message + Environment.NewLine);
            }
        }
    }

    /// <summary>The clock.</summary>
    internal static class qTr
    {
        /// <summary>Milliseconds since 1970 (UTC).</summary>
        public static long e() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }
    }

    /// <summary>Writes schema files.</summary>
    internal static class su
    {
        /// <summary>Writes the schema text to the file.</summary>
        public static void F(qAx context, string text, string location, int level, bool append)
        {
            string folder = Path.GetDirectoryName(location);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            if (append) File.AppendAllText(location, text);
            else File.WriteAllText(location, text);
        }
    }

    /// <summary>The result of a query evaluation: how much of the query the service runs.</summary>
    internal class pw : IQueryEvaluationResult
    {
        private ResultInfo info;

        public pw(ResultInfo info) { this.info = info; }

        public void n(ResultInfo value) { info = value; }
        public ResultInfo GetResultInfo() { return info; }
        public SQLQuery GetExecutableQuery() { return null; }
        public ItemList<object> GetUnsupportedElements() { return new ItemList<object>(); }
        public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return new KeyValueMap<OperationRank, ItemList<object>>(); }
        public KeyValueMap<object, object> GetExecutionTips() { return new KeyValueMap<object, object>(); }
    }

    /// <summary>The functions of a SuiteQL query that the service evaluates: none is sent, the engine evaluates them.</summary>
    internal class pB
    {
        private readonly JT connection;

        public pB(JT connection) { this.connection = connection; }

        public bool IsServerSideFunction(SqlTable table, SqlFormulaColumn formula) { return false; }
    }

    /// <summary>The query evaluation of the SuiteQL schema (DbOptions.QueryEvaluation).</summary>
    internal class BxT : SuiteQLQueryEvaluator
    {
    }

    /// <summary>The temporary tables of a connection (name#TEMP): their columns and rows.</summary>
    internal class ro
    {
        /// <summary>The table the write results go to.</summary>
        public static readonly string O = "WriteResults#TEMP";

        private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<object[]>> rows = new Dictionary<string, List<object[]>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Makes (or empties) a table with its columns.</summary>
        public void C(string table, ColumnInfo[] tableColumns)
        {
            columns[Name(table)] = tableColumns;
            rows[Name(table)] = new List<object[]>();
        }

        /// <summary>The columns of a table.</summary>
        public ColumnInfo[] A(string catalog, string schema, string table)
        {
            ColumnInfo[] found;
            if (!columns.TryGetValue(Name(table), out found)) throw BnT.O("500", "The temporary table {0} does not exist.", table);
            return found;
        }

        /// <summary>Adds a row to a table (the table is made on its first row).</summary>
        public void T(string table, IList values)
        {
            List<object[]> list;
            if (!rows.TryGetValue(Name(table), out list))
            {
                list = new List<object[]>();
                rows[Name(table)] = list;
                if (!columns.ContainsKey(Name(table))) columns[Name(table)] = new ColumnInfo[0];
            }
            var row = new object[values.Count];
            values.CopyTo(row, 0);
            list.Add(row);
        }

        /// <summary>A reader of the rows of a table.</summary>
        public uC S(SqlTable table)
        {
            List<object[]> list;
            if (!rows.TryGetValue(Name(table.GetName()), out list)) throw BnT.O("500", "The temporary table {0} does not exist.", table.GetName());
            return new uC(A(null, null, table.GetName()), list);
        }

        private static string Name(string table)
        {
            return table != null && table.EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase) ? table.Substring(0, table.Length - 5) : table ?? "";
        }
    }

    /// <summary>Reads the rows of a temporary table.</summary>
    internal class uC
    {
        private readonly ColumnInfo[] columns;
        private readonly List<object[]> rows;
        private int at = -1;

        public uC(ColumnInfo[] columns, List<object[]> rows)
        {
            this.columns = columns;
            this.rows = rows;
        }

        /// <summary>The number of rows.</summary>
        public int fH() { return rows.Count; }

        /// <summary>Moves to the next row.</summary>
        public bool fL() { return ++at < rows.Count; }

        /// <summary>The position of a column, or -1.</summary>
        public int Yo(string name)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                if (string.Equals(columns[i].GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        /// <summary>The value at a position as text (null when there is none).</summary>
        public string YB(int index)
        {
            object[] row = rows[at];
            return index < 0 || index >= row.Length || row[index] == null ? null : Convert.ToString(row[index], System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
