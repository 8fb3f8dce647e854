using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace bp220M
{
    /// <summary>
    /// Reads a JSON response into rows: each element at the repeat path ("/json/..."; an array gives a row per
    /// element), its values under their paths in lower case joined with "_", handed one by one to the callback as
    /// the context's current item.
    /// </summary>
    internal sealed class JsonResponseParser
    {
        private readonly OperationContext context;
        private IRowHandler callback;
        private bool flatten;
        private bool paging;
        private OrderedMap aggregates = new OrderedMap();
        private OrderedMap pagingPaths = new OrderedMap();
        private vbm<string> subRepeats = new vbm<string>();
        private string repeatPath = "/json";
        private readonly StringBuilder buffer = new StringBuilder();
        private vbm<ScriptItem> rows = new vbm<ScriptItem>();

        public JsonResponseParser(OperationContext context)
        {
            this.context = context;
        }

        public void g(IRowHandler callback)
        {
            this.callback = callback;
        }

        /// <summary>With true, nested objects are read too (else only the top values of a row).</summary>
        public void t(bool value)
        {
            flatten = value;
        }

        /// <summary>Paths (relative to a row) whose JSON is kept as it is, under a name.</summary>
        public void h(OrderedMap paths)
        {
            aggregates = paths;
        }

        /// <summary>With true, the paging values (M) and the href of the response's "next" link (as __next_link__) are put on each row.</summary>
        public void c(bool value)
        {
            paging = value;
        }

        /// <summary>Arrays (relative to a row) that give a row per element, each with its row's values.</summary>
        public void O(vbm<string> paths)
        {
            subRepeats = paths;
        }

        /// <summary>The paging values (absolute path to name) and the repeat path.</summary>
        public void M(OrderedMap paths, string repeat, bool value)
        {
            pagingPaths = paths;
            repeatPath = repeat;
        }

        /// <summary>The response's content type (the body is read as JSON whatever it says).</summary>
        public void M(string contentType)
        {
        }

        /// <summary>Adds a piece of the response.</summary>
        public void U(string text)
        {
            buffer.Append(text);
        }

        /// <summary>Reads the pieces added.</summary>
        public void d()
        {
            Q(buffer.ToString(), repeatPath);
        }

        /// <summary>Reads the whole text as one row.</summary>
        public void S(string text)
        {
            Q(text, "/json");
        }

        /// <summary>The rows of the last read.</summary>
        public vbm<ScriptItem> J()
        {
            return rows;
        }

        public void Q(string text, string path)
        {
            rows = new vbm<ScriptItem>();
            if (Ad.dw(text) || text.Trim().Length == 0) return;
            JToken root;
            using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(text)) { DateParseHandling = DateParseHandling.None })
                root = JToken.ReadFrom(reader);
            JToken node = At(root, path);
            if (node is JArray)
            {
                foreach (JToken element in node) Add(root, element);
            }
            else if (node != null)
            {
                Add(root, node);
            }
            foreach (ScriptItem row in rows)
            {
                context.HJ(row);
                callback.B(context);
            }
        }

        private void Add(JToken root, JToken element)
        {
            foreach (string sub in subRepeats)
            {
                JArray items = At(element, sub) as JArray;
                if (items == null) continue;
                string prefix = Key(sub.Substring("/json/".Length)) + "_";
                foreach (JToken item in items)
                {
                    ScriptItem row = Row(root, element);
                    Read(item, prefix, row);
                    rows.Add(row);
                }
                return;
            }
            rows.Add(Row(root, element));
        }

        private ScriptItem Row(JToken root, JToken element)
        {
            ScriptItem row = new ScriptItem();
            Read(element, "", row);
            mHF names = aggregates.c();
            while (names.Do())
            {
                JToken value = At(element, "/json/" + (string)names.DI());
                if (value != null) row.mH((string)aggregates.S(names.DI()), value.ToString(Newtonsoft.Json.Formatting.None));
            }
            if (paging)
            {
                names = pagingPaths.c();
                while (names.Do())
                {
                    JToken value = At(root, (string)names.DI());
                    if (value != null) row.mH((string)pagingPaths.S(names.DI()), value.ToString());
                }
                foreach (JToken link in At(root, "/json/links") as JArray ?? new JArray())
                    if (link is JObject && (string)link["rel"] == "next") row.mH("__next_link__", (string)link["href"]);
            }
            return row;
        }

        private void Read(JToken token, string prefix, ScriptItem row)
        {
            if (token is JObject)
            {
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    if (prefix.Length > 0 && !flatten) continue;
                    Read(property.Value, prefix + Key(property.Name) + "_", row);
                }
            }
            else if (token is JArray)
            {
                JArray array = (JArray)token;
                if (array.Count > 0 && array[0] is JObject) Read(array[0], prefix, row);
                else if (prefix.Length > 0) row.mH(prefix.TrimEnd('_'), string.Join(",", array));
            }
            else if (prefix.Length > 0 && token.Type != JTokenType.Null)
            {
                row.mH(prefix.TrimEnd('_'), ((JValue)token).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>The node at path ("/json/a/b"); null when there is none.</summary>
        private static JToken At(JToken root, string path)
        {
            JToken node = root;
            string[] names = path.Trim('/').Split('/');
            for (int index = 1; index < names.Length && node != null; index++)
            {
                if (names[index].Length == 0) continue;
                node = node is JObject ? ((JObject)node)[names[index]] : null;
            }
            return node;
        }

        private static string Key(string path)
        {
            return path.ToLowerInvariant().Trim('/').Replace("/", "_");
        }
    }

    /// <summary>
    /// Reads an XML (SOAP) response into rows: each element at one of the repeat paths (local names from the root,
    /// "/Envelope/Body/..."), its descendants' texts under their paths in lower case joined with "_", its own attributes
    /// under "_@name" and, where it has no child elements, its own text under "_" (a Balance row), handed one by
    /// one to the callback as the context's current item.
    /// </summary>
    internal sealed class XmlResponseParser
    {
        private readonly OperationContext context;
        private IRowHandler callback;
        private vbm<string> repeatPaths = new vbm<string>();
        private readonly StringBuilder buffer = new StringBuilder();

        public XmlResponseParser(OperationContext context)
        {
            this.context = context;
        }

        /// <summary>(Names are always read without their namespace prefix.)</summary>
        public void N(bool value)
        {
        }

        public void g(IRowHandler callback)
        {
            this.callback = callback;
        }

        public void t(string namespaces, vbm<string> paths, bool value)
        {
            repeatPaths = paths;
        }

        /// <summary>The response's content type (the body is read as XML whatever it says).</summary>
        public void i(string contentType)
        {
        }

        public void v(string text)
        {
            buffer.Append(text);
        }

        public void b()
        {
            k(buffer.ToString(), null, repeatPaths, true);
        }

        public void k(string text, string namespaces, vbm<string> paths, bool value)
        {
            if (Ad.dw(text) || text.Trim().Length == 0) return;
            XmlDocument document = new XmlDocument();
            document.LoadXml(text);
            Visit(document.DocumentElement, "", paths);
        }

        private void Visit(XmlElement element, string parentPath, vbm<string> paths)
        {
            string path = parentPath + "/" + element.LocalName;
            foreach (string repeat in paths)
            {
                if (!Ad.su(repeat.TrimEnd('/'), path)) continue;
                ScriptItem row = new ScriptItem();
                foreach (XmlAttribute attribute in element.Attributes) row.mH("_@" + attribute.LocalName.ToLowerInvariant(), attribute.Value);
                Read(element, "", row);
                context.HJ(row);
                callback.B(context);
                return;
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement) Visit((XmlElement)child, path, paths);
            }
        }

        private static void Read(XmlElement element, string prefix, ScriptItem row)
        {
            bool leaf = true;
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                {
                    leaf = false;
                    Read((XmlElement)child, prefix + child.LocalName.ToLowerInvariant() + "_", row);
                }
            }
            if (leaf) row.mH(prefix.Length > 0 ? prefix.TrimEnd('_') : "_", element.InnerText);
        }
    }
}
