using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using EvdeFen.Sql;

namespace dno220X
{
    /// <summary>
    /// Reads the schema files (name.rsd: an api:script whose api:info gives the table's settings as other:*
    /// attributes and its columns as attr elements) in the connection's schema folder ("location").
    /// </summary>
    internal static class SchemaFileReader
    {
        /// <summary>The schema files of the folder, by table name.</summary>
        public static SortedDictionary<string, string> Files(string folder)
        {
            var files = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.rsd"))
                {
                    files[Path.GetFileNameWithoutExtension(file)] = file;
                }
            }
            return files;
        }

        /// <summary>The api:info element of a schema file.</summary>
        public static XmlElement Info(string file)
        {
            var names = new XmlNamespaceManager(new NameTable());
            names.AddNamespace("api", "http://apiscript.com/ns?v1");
            names.AddNamespace("xs", "http://apiscript.com/ns?v1#xs");
            names.AddNamespace("other", "http://apiscript.com/ns?v1#other");
            var document = new XmlDocument(names.NameTable);
            using (XmlReader reader = XmlReader.Create(new StringReader(File.ReadAllText(file)), new XmlReaderSettings(), new XmlParserContext(names.NameTable, names, null, XmlSpace.None)))
            {
                document.Load(reader);
            }
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node is XmlElement && node.LocalName == "info") return (XmlElement)node;
            }
            throw BnT.O("500", "The schema file {0} has no api:info.", file);
        }

        /// <summary>The table of a schema file: its other:* settings are its extra information.</summary>
        public static TableInfo Table(IDataConnection connection, string name, string file)
        {
            XmlElement info = Info(file);
            var extra = new List<string>();
            foreach (XmlAttribute attribute in info.Attributes)
            {
                if (attribute.Prefix == "other")
                {
                    extra.Add(attribute.Name.ToLowerInvariant());
                    extra.Add(attribute.Value);
                }
            }
            extra.Add("schemafile");
            extra.Add(file);
            return new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), name, "TABLE", null, info.GetAttribute("description"), false, extra);
        }

        /// <summary>The columns of a schema file: each attr element (its other:* attributes are its extra information).</summary>
        public static ColumnInfo[] Columns(IDataConnection connection, string table, string file)
        {
            var columns = new List<ColumnInfo>();
            foreach (XmlNode node in Info(file).ChildNodes)
            {
                var attr = node as XmlElement;
                if (attr == null || attr.LocalName != "attr") continue;
                var extra = new List<string>();
                foreach (XmlAttribute attribute in attr.Attributes)
                {
                    if (attribute.Prefix == "other")
                    {
                        extra.Add(attribute.Name.ToLowerInvariant());
                        extra.Add(attribute.Value);
                    }
                }
                columns.Add(new ColumnInfo(columns.Count, connection.GetCatalogName(), connection.GetSchemaName(), table, attr.GetAttribute("name"),
                    fqT.U(attr.GetAttributeNode("type", "http://apiscript.com/ns?v1#xs") != null ? attr.GetAttribute("type", "http://apiscript.com/ns?v1#xs") : "string"),
                    xG.RX(attr.GetAttribute("columnsize"), 0), xG.RX(attr.GetAttribute("precision"), 0), xG.RX(attr.GetAttribute("scale"), 0),
                    false, false, false, !xG.Rt(attr.GetAttribute("key"), false), xG.Rt(attr.GetAttribute("readonly"), false), xG.Rt(attr.GetAttribute("key"), false),
                    false, attr.GetAttribute("desc"), null, extra));
            }
            return columns.ToArray();
        }
    }

    /// <summary>netsuiteDescribeNativeLists: a row per table of the schema folder ("tablename" limits it to one).</summary>
    internal class DescribeNativeListsOperation : IProviderOperation
    {
        public string fI() { return ""; }

        public void ft(qAx context)
        {
            GA connection = (GA)context.DI("connection");
            string wanted = context.Do("tablename");
            foreach (KeyValuePair<string, string> file in SchemaFileReader.Files(connection.dH()))
            {
                if (!xG.AI(wanted) && !string.Equals(wanted, file.Key, StringComparison.OrdinalIgnoreCase)) continue;
                var row = context.Da();
                row.HD("tablename", file.Key);
                row.HD("schemafile", file.Value);
                foreach (XmlAttribute attribute in SchemaFileReader.Info(file.Value).Attributes)
                {
                    if (attribute.Prefix == "other") row.HD(attribute.LocalName.ToLowerInvariant(), attribute.Value);
                }
                context.Push(row);
            }
        }
    }

    /// <summary>LISTCOLUMNS: a row per column of the table "tablename".</summary>
    internal class ListColumnsProcedure : IProviderOperation
    {
        private static readonly Dictionary<string, ColumnInfo[]> cache = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Forgets the columns kept for an account (all when it is empty).</summary>
        public static void S(string account)
        {
            lock (cache)
            {
                if (xG.AI(account))
                {
                    cache.Clear();
                    return;
                }
                foreach (string key in new List<string>(cache.Keys))
                {
                    if (key.StartsWith(account + "|", StringComparison.OrdinalIgnoreCase)) cache.Remove(key);
                }
            }
        }

        /// <summary>The columns of a table of the connection's schema folder (kept once read).</summary>
        public static ColumnInfo[] Columns(GA connection, string table)
        {
            string file;
            if (table == null || !SchemaFileReader.Files(connection.dH()).TryGetValue(table, out file)) return new ColumnInfo[0];
            string key = connection.GetConnectionProperty(Bnw.c) + "|" + file;
            lock (cache)
            {
                ColumnInfo[] columns;
                if (!cache.TryGetValue(key, out columns))
                {
                    columns = SchemaFileReader.Columns(connection, table, file);
                    cache[key] = columns;
                }
                return columns;
            }
        }

        public string fI() { return ""; }

        public void ft(qAx context)
        {
            GA connection = (GA)context.DI("connection");
            uA.M(connection, context.Do("tablename"), true);
            foreach (ColumnInfo column in Columns(connection, context.Do("tablename")))
            {
                var row = context.Da();
                row.HD("columnname", column.GetColumnName());
                row.HD("datatype", fqT.e(column.GetDataType()));
                row.HD("columnsize", column.GetColumnSize().ToString(System.Globalization.CultureInfo.InvariantCulture));
                row.HD("iskey", column.GetIsKey() ? "true" : "false");
                row.HD("isreadonly", column.GetIsReadonly() ? "true" : "false");
                row.HD("description", column.GetDescription());
                context.Push(row);
            }
        }
    }

    /// <summary>netsuiteListSimpleTypeValues: the values of the enumeration "type" of the record models.</summary>
    internal class ListSimpleTypeValuesOperation : IProviderOperation
    {
        public string fI() { return ""; }

        public void ft(qAx context)
        {
            GA connection = (GA)context.DI("connection");
            fzv<string, TypeModel> models = RecordModelCatalog.M(OperationBase.aR(connection)) ?? RecordModelCatalog.Load(OperationBase.aR(connection), context.Do("netsuitemetadatafolder"));
            SimpleTypeModel values = null;
            qTC keys = models.K();
            while (keys.sG())
            {
                TypeModel model = models.p((string)keys.sN());
                if (model is SimpleTypeModel && xG.RA(model.e, context.Do("type"))) values = (SimpleTypeModel)model;
            }
            if (values == null) return;
            for (int i = 0; i < values.M.M(); i++)
            {
                var row = context.Da();
                row.HD("value", values.M.K(i));
                context.Push(row);
            }
        }
    }
}
