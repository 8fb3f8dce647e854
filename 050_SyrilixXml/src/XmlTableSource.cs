/*
 * Loads either one XML file or URL, or the files listed under a folder, and runs each query across
 * all loaded documents. Each document is queried separately through XPathQuery. Unless the root is
 * a single .xml path, each result also gets a FilePath column. The per-document tables are then
 * merged into one whose primary key depends on how many files and rows took part. Load must be
 * called before ExecuteQuery.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Syrilix.CloudConnector.Common;
using System.Collections.Generic;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Diagnostics;
using Syrilix.Web;
using StringExtensions = Syrilix.Common.StringExtender;

namespace Syrilix.Xml
{
    internal class XmlTableSource
    {
        private const string ID_COLUMN_NAME = "L2CC_ID";
        private const string FILEPATH_COLUMN_NAME = "FilePath";

        private readonly IHttpWebRequestAuthentication _authentication;
        private readonly IDocumentLoader _documentLoader;
        private readonly IFileSystem _fileSystem;

        private IDictionary<string, XDocument> _loadedDocuments;
        private string _rootPath;

        public XmlTableSource (IHttpWebRequestAuthentication authentication, IDocumentLoader documentLoader, IFileSystem fileSystem)
        {
            _authentication = authentication;
            _documentLoader = documentLoader;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Only local paths are checked for existence; URLs are fetched directly. The root path is
        /// stored only after every document has loaded.
        /// </summary>
        public void Load (string filePath)
        {
            if (!IsUrl(filePath) && !_fileSystem.Exists (filePath))
                throw new FileNotFoundException (String.Format ("The folder or file at path '{0}' could not be found!", filePath));

            _loadedDocuments = LoadDocuments (filePath);
            _rootPath = filePath;
        }

        public DataTable ExecuteQuery (string query)
        {
            return _loadedDocuments
                .Select (x => CreateTable (query, x.Key, x.Value))
                .ToArray ()
                .Then (MergeTables);
        }

        /// <summary>
        /// SetPrimaryKey still reads the source tables' row counts, so they are disposed only after
        /// it.
        /// </summary>
        private DataTable MergeTables (DataTable[] tables)
        {
            var mergedTable = new DataTableMerger().Merge (tables);

            SetPrimaryKey (tables, mergedTable);

            tables.ForAll(x => x.Dispose());
            return mergedTable;
        }

        private DataTable CreateTable (string query, string filePath, XDocument document)
        {
            return new XPathQuery(document).Select (query).Then (x => IsXml(_rootPath) ? x : AddFilePath (x, _rootPath, filePath));
        }

        private IDictionary<string, XDocument> LoadDocuments (string filePath)
        {
            var documents = new Dictionary<string, XDocument>();
            LoadDocuments (documents, filePath);
            return documents;
        }

        /// <summary>
        /// A URL or a path ending in .xml is loaded as one document. Anything else is listed
        /// through the file system, and each entry is loaded with throwOnError false. So inside a
        /// folder an unreadable file is logged and skipped, while a failing root file or URL
        /// throws.
        /// </summary>
        private void LoadDocuments (IDictionary<string, XDocument> documents, string filePath, bool throwOnError = true)
        {
            if (IsUrl (filePath) || IsXml (filePath))
            {
                try
                {
                    documents.Add (filePath, LoadDocument (filePath));
                }
                catch (Exception exception)
                {
                    if (throwOnError)
                        throw;

                    Logger.Write(LoggingLevel.Warning, exception.Message);
                }
            }
            else
            {
                _fileSystem.GetFilenames (filePath).ForAll(x => LoadDocuments(documents, x, throwOnError: false));
            }
        }

        private static bool IsXml (string filePath)
        {
            return filePath.EndsWith (".xml", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Any path starting with "http" in any letter case counts, so https paths do too.
        /// </summary>
        private static bool IsUrl (string filePath)
        {
            return filePath.StartsWith ("http", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Only XmlException is wrapped, adding the path to the message; other loader errors pass
        /// through unchanged.
        /// </summary>
        private XDocument LoadDocument (string filePath)
        {
            try
            {
                return _documentLoader.Load (filePath, _authentication);
            }
            catch (XmlException exception)
            {
                throw ErrorHandling.CreateException (exception, $"Could not read XML file '{filePath}': {exception}");
            }
        }

        private static DataTable AddFilePath (DataTable table, string rootPath, string filePath)
        {
            // An existing FilePath column, matched case-insensitively, is left untouched.
            // Otherwise every row gets the path that RemoveSubPathFromStart derives from the root
            // and document paths.
            var containsColumn = table.Columns.Cast<DataColumn>().Any (x => x.ColumnName.EqualsIgnoreCase(FILEPATH_COLUMN_NAME));
            if (containsColumn)
                return table;

            table.Columns.Add (FILEPATH_COLUMN_NAME, typeof (string));

            var baseUri = PathUtility.Url.RemoveSubPathFromStart (rootPath, filePath);
            foreach (DataRow row in table.Rows)
                row[FILEPATH_COLUMN_NAME] = baseUri;

            return table;
        }

        /// <summary>
        /// With one document the merged key stays as it is. With several, if every source table has
        /// fewer than two rows, as with three files of 1, 0 and 1 rows, FilePath alone becomes the
        /// key and any L2CC_ID column is dropped. Otherwise FilePath and L2CC_ID form the key
        /// together.
        /// </summary>
        private static void SetPrimaryKey (DataTable[] originalTables, DataTable mergedTable)
        {
            var idColumn = mergedTable.Columns[ID_COLUMN_NAME];
            var filePathColumn = mergedTable.Columns[FILEPATH_COLUMN_NAME];
            var singleFile = originalTables.Length == 1;

            if (singleFile)
                return;

            var atMostOneIdPerFile = originalTables.All (x => x.Rows.Count < 2);
            if (atMostOneIdPerFile)
            {
                mergedTable.PrimaryKey = new[] { filePathColumn };
                if (idColumn != null)
                    mergedTable.Columns.Remove (idColumn);
            }
            else
                mergedTable.PrimaryKey = new[] { filePathColumn, idColumn };
        }
    }
}
