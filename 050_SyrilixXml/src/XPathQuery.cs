/*
 * Answers SQL-style select statements against one XML document. The FROM part is an XPath that
 * picks record elements, and each field is an XPath relative to a record. The constructor strips
 * default namespaces from the document in place and builds the namespace manager that every XPath
 * evaluation uses. Select turns each record into a name-value dictionary, adds columns as new
 * names appear, and returns a DataTable whose default view carries the statement's filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Syrilix.Common;
using Syrilix.Diagnostics;
using System.Linq.Expressions;
using Syrilix.Data;
using static Syrilix.Common.ErrorHandling;

namespace Syrilix.Xml
{
    internal class XPathQuery
    {
        private readonly XmlNamespaceManager _namespaceManager;
        private readonly XDocument _sourceDocument;

        /// <summary>
        /// RemoveDefaultNamespace must run first: it renames elements and removes plain xmlns
        /// attributes, so the manager built afterwards sees only prefixed declarations.
        /// </summary>
        public XPathQuery (XDocument sourceDocument)
        {
            RemoveDefaultNamespace (sourceDocument);
            _namespaceManager = CreateNamespaceManager (sourceDocument);
            _sourceDocument = sourceDocument;
        }

        public DataTable Select (string query)
        {
            CheckForNull(nameof(query), query);
            var sqlSelectStatement = SqlSelectStatement.Parse(query, parsePrefixes: false);
            var recordNodes = SelectRecordNodes (sqlSelectStatement);
            var result = new DataTable();

            if (!recordNodes.Any())
                return result;

            var firstNode = recordNodes.First();
            // The key column is named after the first record's local name. For example, records
            // <book> give a book_id column numbered 0, 1, 2 as rows are added.
            CreatePrimaryKey(result, firstNode.Name.LocalName);
            var rows = recordNodes.Select (x => GetRow (x, sqlSelectStatement, _namespaceManager));
            foreach (var row in rows)
                AddRow (result, row);

            // The filter applies only through DefaultView, so Rows still holds every record.
            result.DefaultView.RowFilter = sqlSelectStatement.Filter;

            return result;
        }

        private static void CreatePrimaryKey(DataTable table, string name)
        {
            var columnName = name + "_id";
            var column = table.Columns.Add(columnName, typeof(int));
            column.AutoIncrement = true;
            column.AutoIncrementSeed = 0;
            column.AutoIncrementStep = 1;
            table.PrimaryKey = new[]{column};
        }

        private XElement[] SelectRecordNodes (SqlSelectStatement selectStatement)
        {
            // Only the first table in the FROM part is used. Its name is evaluated as an XPath
            // over the whole document, and zero matches only log a warning.
            var tableSelection = selectStatement.Tables.FirstOrDefault();
            if (tableSelection == null)
                throw CreateException ("Invalid query: Could not find a record-select in the FROM-part of the query!");

            var nodeFilter = tableSelection.Name;
            var nodes = _sourceDocument.XPathSelectElements (nodeFilter, _namespaceManager).ToArray();

            if (!nodes.Any())
                Logger.Write(LoggingLevel.Warning, "Could not find any nodes with XPath-expression '{0}'!", nodeFilter);

            return nodes;
        }

        private static XmlNamespaceManager CreateNamespaceManager (XDocument document)
        {
            var namespaces = ExtractNamespaces (document);
            var manager = new XmlNamespaceManager (new NameTable());

            foreach (var xmlNamespace in namespaces)
                manager.AddNamespace (xmlNamespace.Key, xmlNamespace.Value);

            return manager;
        }

        private static Dictionary<string, string> ExtractNamespaces (XDocument document)
        {
            if (document.Root == null)
                throw new ArgumentException ("The document does not have a root-element!");

            // Prefixed declarations are keyed by their prefix and a plain xmlns by "default". When
            // one prefix is declared with several URIs, the first declaration in document order
            // wins.
            var namespaces = document.Root.DescendantsAndSelf().Attributes()
                .Where (x => x.IsNamespaceDeclaration)
                .GroupBy (x => x.Name.Namespace == XNamespace.None ? string.Empty : x.Name.LocalName, x => XNamespace.Get (x.Value))
                .ToDictionary (x => string.IsNullOrEmpty (x.Key) ? "default" : x.Key, x => x.First().NamespaceName);

            return namespaces;
        }

        /// <summary>
        /// XPath matches an unprefixed name only in no namespace, so elements in a default
        /// namespace would be unreachable by plain names. After this, &lt;root
        /// xmlns="urn:a"&gt;&lt;item/&gt;&lt;/root&gt; lets "/root/item" match. Elements whose URI
        /// equals any declared default namespace are renamed, and every plain xmlns attribute is
        /// dropped.
        /// </summary>
        private static void RemoveDefaultNamespace (XDocument document)
        {
            if (document.Root == null)
                throw new ArgumentException ("The document does not have a root-element!");

            var definedDefaultNamespaces = document.Root.DescendantsAndSelf().Attributes()
                .Where (IsDefaultNamespace).Select(a => a.Value).ToArray();

            foreach (var element in document.Root.DescendantsAndSelf())
            {
                if (element.Name.Namespace != XNamespace.None && definedDefaultNamespaces.Contains (element.Name.NamespaceName))
                    element.Name = XNamespace.None.GetName(element.Name.LocalName); // drop default namespace:

                if(element.Attributes().Any(IsDefaultNamespace))
                    element.ReplaceAttributes (element.Attributes().Select (x => IsDefaultNamespace (x) ? null : x));
            }
        }

        private static void AddRow (DataTable table, IDictionary<string, string> rowData)
        {
            // Columns are created as names appear, so records with differing fields widen the
            // table, and earlier rows hold DBNull in the newer columns.
            foreach (var newColumn in rowData.Where (x => !table.Columns.Contains (x.Key.Trim ())))
                table.Columns.Add (newColumn.Key.Trim());

            var newRow = table.Rows.Add();
            foreach (var column in rowData)
                newRow[column.Key] = column.Value;
        }

        /// <summary>
        /// Returns field values keyed by alias, or by the field name as written when there is no
        /// alias. Fields that select nothing are left out rather than stored as empty.
        /// </summary>
        private static IDictionary<string, string> GetRow (
            XElement rowNode, SqlSelectStatement sqlSelectStatement, IXmlNamespaceResolver namespaceResolver)
        {
            var columnValues = new Dictionary<string, string>();
            var fields = sqlSelectStatement.Fields;

            fields = ResolveDefaultFields (rowNode, fields);

            var navigator = rowNode.CreateNavigator();

            foreach (var field in fields)
            {
                // A leading slash is stripped so the path is evaluated relative to the record; for
                // example, "/title" selects the record's own title child.
                var nodeName = field.Name.TrimStart ('/');
                var valueNode = navigator.SelectSingleNode (nodeName, namespaceResolver);
                if (valueNode != null)
                {
                    var propertyName = string.IsNullOrEmpty (field.Alias) ? field.Name : field.Alias;
                    // Attributes and empty elements have no children, so their value is used
                    // directly. Any element with children, text included, goes through
                    // GetConcatenatedSubNodes.
                    if (!valueNode.HasChildren)
                        columnValues[propertyName] = valueNode.Value;
                    else
                        columnValues[propertyName] = GetConcatenatedSubNodes (valueNode);
                }
            }

            return columnValues;
        }

        /// <summary>
        /// With element children, the result reproduces them as markup inside the parent's tags.
        /// For example, &lt;a&gt;&lt;b&gt;1&lt;/b&gt;&lt;c&gt;2&lt;/c&gt;&lt;/a&gt; gives
        /// "&lt;a&gt;", "&lt;b&gt;1&lt;/b&gt;", "  &lt;c&gt;2&lt;/c&gt;" and "&lt;/a&gt;" on
        /// separate lines. Otherwise the element's text children are joined by newlines.
        /// </summary>
        private static string GetConcatenatedSubNodes (XPathNavigator navigator)
        {
            var subNodes = navigator.SelectChildren (XPathNodeType.Element).Cast <XPathNavigator>().ToArray();

            if (subNodes.Any())
                return $"<{navigator.Name}>{Environment.NewLine}"
                    + string.Join (Environment.NewLine + "  ", subNodes.Select (x => x.OuterXml)) + $"{Environment.NewLine}</{navigator.Name}>";

            subNodes = navigator.SelectChildren (XPathNodeType.Text).Cast<XPathNavigator>().ToArray();
            return string.Join (Environment.NewLine, subNodes.Select (x => x.Value));
        }

        /// <summary>
        /// Expands each "*" in place into the record's default fields and passes the other fields
        /// through in order. The expansion is lazy and happens per record.
        /// </summary>
        private static IEnumerable<SqlIdentifier> ResolveDefaultFields (XElement rowNode, IEnumerable<SqlIdentifier> fields)
        {
            foreach (var field in fields)
            {
                if (field.Name == "*")
                {
                    var newFields = GetDefaultFields (rowNode);
                    foreach (var newField in newFields)
                    {
                        yield return newField;
                    }
                }
                else
                    yield return field;
            }
        }

        private static IEnumerable<SqlIdentifier> GetDefaultFields (XElement rowNode)
        {
            foreach (var attribute in rowNode.Attributes())
            {
                var name = attribute.Name.LocalName;
                yield return new SqlIdentifier($"@{name}", name);
            }

            foreach (var element in rowNode.Elements().Where(x => !x.Elements().Any()))
                yield return new SqlIdentifier (element.Name.LocalName);
        }

        private static bool IsDefaultNamespace (XAttribute a)
        {
            return a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None;
        }
    }
}
