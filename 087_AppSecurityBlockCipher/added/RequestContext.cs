using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Security.BlockCipher
{
    /// <summary>A command the provider runs on a request context (the schema readers and the download).</summary>
    internal interface IProviderCommand
    {
        void Execute(RequestContext d);
        string GetDescription();
    }

    /// <summary>Takes each row of a response, as the request executor reads them.</summary>
    internal interface IResponseHandler
    {
        void HandleResponse(DataNode PropertyBag);
    }

    /// <summary>Sends the request that the options describe and reads its answer into rows.</summary>
    internal interface IRequestExecutor
    {
        DataNode[] sg(ResponseHandler reader, DataNode options);
        void gx(ResponseHandler reader, DataNode options, IResponseHandler handler);
    }

    /// <summary>
    /// The context a command runs in: its input (xd), its options (xk), the objects it was given (xY: "connection"),
    /// the output rows it writes (xA/Au set the current row, xC closes it), and the requests it sends through the
    /// connection (sg, gx, sL).
    /// </summary>
    internal class RequestContext : IRequestExecutor
    {
        private readonly ProviderConnection connection;
        private readonly DataNode input;
        private readonly DataNode options = new DataNode();
        private DataNode current;
        public readonly ItemList<DataNode> Rows = new ItemList<DataNode>();

        public RequestContext(ProviderConnection connection, DataNode input)
        {
            this.connection = connection;
            this.input = input ?? new DataNode();
        }

        public DataNode xk()
        {
            return options;
        }

        public DataNode xd()
        {
            return input;
        }

        public string xd(string name)
        {
            return input.xE(name);
        }

        public object xY(string name)
        {
            return StringHelper.QK(name, "connection") ? connection : null;
        }

        /// <summary>The output row being written.</summary>
        public DataNode xA()
        {
            if (current == null)
            {
                current = new DataNode();
            }
            return current;
        }

        public void Au(string name, string value)
        {
            xA().sN(name, value);
        }

        /// <summary>Closes the output row being written.</summary>
        public void xC()
        {
            Rows.Add(xA());
            current = null;
        }

        public DataNode[] sg(ResponseHandler reader, DataNode options)
        {
            int status;
            byte[] body = connection.Send(options, out status);
            return reader.Read(status, body, options);
        }

        public void gx(ResponseHandler reader, DataNode options, IResponseHandler handler)
        {
            foreach (DataNode row in sg(reader, options))
            {
                handler.HandleResponse(row);
            }
        }

        public void sL(DatabaseDownloader downloader, DataNode options)
        {
            downloader.Download(this, connection, options);
        }
    }

    /// <summary>
    /// Reads an answer of the Quandl API. JSON: the error paths of the options (ErrorMessagePath, ErrorCodePath) are
    /// looked up first and a message found there fails the request; then each element at RepeatElementXpath
    /// ("/json/dataset", "json/databases/") is a row, its plain values by name and its arrays as lists. A listing of
    /// views (listViewsCall) is CSV, zipped or not, a row per line under its header line.
    /// </summary>
    internal sealed class ResponseHandler
    {
        public DataNode[] Read(int status, byte[] body, DataNode options)
        {
            string text = Encoding.UTF8.GetString(body);
            if (status < 400 && StringHelper.QK(options.xE("listViewsCall"), "true"))
            {
                return ReadCsv(Unzip(body) ?? text);
            }
            JToken root = null;
            try
            {
                JsonTextReader json = new JsonTextReader(new StringReader(text));
                json.DateParseHandling = DateParseHandling.None;
                root = JToken.ReadFrom(json);
            }
            catch (JsonException)
            {
                if (status >= 400)
                {
                    throw new ProviderException(status.ToString(CultureInfo.InvariantCulture), "HTTP " + status + ": " + text);
                }
                throw new ProviderException("500", "The response is not JSON: " + text);
            }
            for (int i = 0; i < options.xw("ErrorMessagePath"); i++)
            {
                string message = ValueOf(Select(root, options.sb("ErrorMessagePath", i)));
                if (!StringHelper.Oj(message))
                {
                    string code = i < options.xw("ErrorCodePath") ? ValueOf(Select(root, options.sb("ErrorCodePath", i))) : null;
                    throw new ProviderException(StringHelper.Oj(code) ? status.ToString(CultureInfo.InvariantCulture) : code, message);
                }
            }
            if (status >= 400)
            {
                throw new ProviderException(status.ToString(CultureInfo.InvariantCulture), "HTTP " + status + ": " + text);
            }
            ItemList<DataNode> rows = new ItemList<DataNode>();
            JToken repeat = Select(root, options.xE("RepeatElementXpath"));
            if (repeat is JArray)
            {
                foreach (JToken element in repeat)
                {
                    rows.Add(ToNode(element as JObject));
                }
            }
            else if (repeat is JObject)
            {
                rows.Add(ToNode((JObject)repeat));
            }
            return rows.ToArray(typeof(DataNode));
        }

        /// <summary>The token at a path of names under the document ("/json/a/b"; the leading "json" is the document).</summary>
        private static JToken Select(JToken root, string path)
        {
            JToken token = root;
            string[] names = (path ?? "").Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < names.Length && token != null; i++)
            {
                if (i == 0 && names[i] == "json")
                {
                    continue;
                }
                token = token is JObject ? ((JObject)token)[names[i]] : null;
            }
            return token;
        }

        private static string ValueOf(JToken token)
        {
            JValue value = token as JValue;
            return value == null || value.Value == null ? null : Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }

        private static DataNode ToNode(JObject element)
        {
            DataNode node = new DataNode();
            if (element == null)
            {
                return node;
            }
            foreach (JProperty property in element.Properties())
            {
                if (property.Value is JArray)
                {
                    node.Put(property.Name, new ItemList<string>());
                    foreach (JToken item in property.Value)
                    {
                        node.Append(property.Name, ValueOf(item) ?? "");
                    }
                }
                else if (property.Value is JValue)
                {
                    node.sN(property.Name, ValueOf(property.Value) ?? "");
                }
            }
            return node;
        }

        /// <summary>The text of the first entry when the body is a zip archive, else null.</summary>
        private static string Unzip(byte[] body)
        {
            if (body.Length < 4 || body[0] != 'P' || body[1] != 'K')
            {
                return null;
            }
            using (ZipArchive archive = new ZipArchive(new MemoryStream(body), ZipArchiveMode.Read))
            using (StreamReader reader = new StreamReader(archive.Entries[0].Open(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static DataNode[] ReadCsv(string text)
        {
            ItemList<DataNode> rows = new ItemList<DataNode>();
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            string[] header = null;
            foreach (string line in lines)
            {
                if (line.Length == 0)
                {
                    continue;
                }
                string[] fields = SplitCsv(line);
                if (header == null)
                {
                    header = fields;
                    continue;
                }
                DataNode row = new DataNode();
                for (int i = 0; i < header.Length && i < fields.Length; i++)
                {
                    row.sN(header[i], fields[i]);
                }
                rows.Add(row);
            }
            return rows.ToArray(typeof(DataNode));
        }

        private static string[] SplitCsv(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ',' && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }
    }

    /// <summary>
    /// Downloads a whole Quandl database (its zipped CSV, databases/{code}/data) into the file that the FileLocation
    /// input names, and writes a row with Success = true.
    /// </summary>
    internal sealed class DatabaseDownloader
    {
        public void Download(RequestContext context, ProviderConnection connection, DataNode options)
        {
            string file = options.xE("FileLocation");
            if (StringHelper.Oj(file))
            {
                throw new ProviderException("400", "The FileLocation input is required to download a database.");
            }
            string apiKey = options.xE("apikey");
            string code = !StringHelper.Oj(options.xE("databasecode")) ? options.xE("databasecode") : context.xd("DatabaseCode");
            options.sN("url", options.xE("baseurl") + "databases/" + code + "/data" + (!StringHelper.Oj(apiKey) ? "?api_key=" + apiKey : ""));
            int status;
            byte[] body = connection.Send(options, out status);
            if (status >= 400)
            {
                new ResponseHandler().Read(status, body, options);
            }
            File.WriteAllBytes(file, body);
            context.Au("Success", "true");
            context.xC();
        }
    }

    /// <summary>The builder of a command's Quandl query; the engine's SQL builder does its work.</summary>
    internal sealed class QuandlQueryBuilder : EvdeFen.Sql.SqlBuilder
    {
    }
}
