/*
 * Holds the settings of a file system connection and the state derived from the current SELECT
 * statement. ConfigureConnection reads the connection string; InitializeFileSystemAccess must then
 * run before reading or writing, as it parses the statement (field list, filter and an optional
 * FROM directory), connects to the root path with the configured credentials and creates the
 * element retriever. The adapter later asks it which rows pass the WHERE filter and which columns
 * to keep.
 */
using Syrilix.Common;
using Syrilix.Common.Interfaces;
using Syrilix.Common.PathUtility;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Security.Authentication;

namespace Syrilix.FileSystem
{
    class DataConnection : BaseDataConnection, IProvidesMandatoryColumns
    {
        private string _userName;
        private string _password;
        private bool _includeFolders;
        private string _fileNameFilter;
        private ElementGetMode _elementGetMode;
        private IncludedElements _includedElements;
        private FileSystemAuthentication _authentication;
        private IEnumerable<SqlElement> _fields;
        private string _filter;
        private string _rootPath;

        private FieldNames _fieldNames = new FieldNames(new SqlElement[0]);
        private readonly SqlTableFilter _sqlTableFilter = new SqlTableFilter(CultureInfo.CurrentCulture, false);

        public override string Database => RootPath;

        public override string DataSource => RootPath;

        public override string ServerVersion => string.Empty;

        /// <summary>
        /// A new list on each call, naming the path, folder-flag and content columns under the
        /// current field names.
        /// </summary>
        public List<string> MandatoryColumns => new List<string> { _fieldNames.ColumnNameFilePath, _fieldNames.ColumnNameIsFolder, _fieldNames.ColumnNameFileContent };

        public string RootPath
        {
            get { return _rootPath; }
            private set { _rootPath = SanitizePath(value); }
        }

        /// <summary>
        /// Every RootPath assignment passes through here: the prefix is kept and empty path
        /// segments are dropped before the parts are recombined.
        /// </summary>
        private string SanitizePath(string value)
        {
            var directory = Common.PathUtility.FilePath.GetPrefix(value);

            var pathWithoutDirectory = Common.PathUtility.FilePath.GetPathSegments(value);
            var pathWithoutEmptySegments = pathWithoutDirectory.Where(x => !string.IsNullOrEmpty(x));
            var checkedFolderPath = new[] { directory }.Concat(pathWithoutEmptySegments);
            return Common.PathUtility.FilePath.Combine(checkedFolderPath.ToArray());
        }

        public FileSystemElementRetriever FileSystemElementRetriever { get; private set; }

        public bool IncludeDirectorySize { get; private set; }

        internal FieldNames FieldNames => _fieldNames;

        public bool IncludeExtendedAttributes { get; private set; }

        public bool IncludeOwner { get; private set; }

        protected override void ConfigureConnection(ConnectionStringParser parser)
        {
            // Defaults apply for missing keys; bool.Parse throws on values other than 'true' or
            // 'false' (case-insensitive), and enum names are parsed ignoring case and throw if
            // unknown.
            RootPath = parser.GetValue("Directory", string.Empty);
            _userName = parser.GetValue("User", string.Empty);
            _password = parser.GetValue("Password", string.Empty);
            IncludeDirectorySize = bool.Parse(parser.GetValue("IncludeDirectorySize", "false"));
            IncludeExtendedAttributes = bool.Parse(parser.GetValue("IncludeExtendedAttributes", "false"));
            IncludeOwner = bool.Parse(parser.GetValue("IncludeOwner", "false"));
            _includeFolders = bool.Parse(parser.GetValue("IncludeFolders", "true"));
            _fileNameFilter = parser.GetValue("FilenameFilter", "*");
            _elementGetMode = (ElementGetMode)Enum.Parse(typeof(ElementGetMode), parser.GetValue("FileGetMode", "Recursive"), true);
            _includedElements = (IncludedElements)Enum.Parse(typeof(IncludedElements), parser.GetValue("FilesToInclude", "Visible"), true);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateCommandInternal()
        {
            return new ReadCommand();
        }

        /// <summary>
        /// Relies on FileSystemElementRetriever, which exists only after
        /// InitializeFileSystemAccess.
        /// </summary>
        public bool HasMoreThan(int maxItems)
        {
            return FileSystemElementRetriever.HasMoreThan(maxItems);
        }

        /// <summary>
        /// Order matters: parsing may replace RootPath with the FROM directory, so authentication
        /// and the empty-path check use the final path. A connect failure is reported before a
        /// missing path. Each call builds a new retriever.
        /// </summary>
        public void InitializeFileSystemAccess(string selectStatement)
        {
            ParseSelectStatement(selectStatement);

            _authentication = new FileSystemAuthentication(RootPath, _userName, _password);
            var errorMessage = _authentication.ConnectToRemote();
            if (errorMessage != null)
            {
                throw new AuthenticationException(errorMessage);
            }
            if (string.IsNullOrEmpty(RootPath))
            {
                throw ErrorHandling.CreateException("No path was configured! Please configure the source path by either specifying the 'Directory'-setting in the connection-string or by providing the path in the 'FROM' part of the select-statement!");
            }
            FileSystemElementRetriever = new FileSystemElementRetriever(RootPath, _fileNameFilter, _elementGetMode, _includedElements, _includeFolders, IncludeDirectorySize);
        }

        private void ParseSelectStatement(string selectStatement)
        {
            // Without text, every field is selected and no filter applies; the field names from an
            // earlier parse are kept.
            if (string.IsNullOrEmpty(selectStatement))
            {
                _fields = new List<SqlElement> { new SqlElement("*") };
                _filter = string.Empty;
                return;
            }

            var parser = new SqlParser();
            parser.Parse(selectStatement);
            // Only the first table in FROM is used, as the root path.
            string selectStatementRootPath = parser.Tables.Any() ? parser.Tables.First().Name : string.Empty;
            HandleSelectStatementRootPath(selectStatementRootPath);

            _fields = parser.Fields;
            _filter = parser.Filter;
            _fieldNames = new FieldNames(_fields);
        }

        private void HandleSelectStatementRootPath(string selectStatementRootPath)
        {
            if (string.IsNullOrEmpty(selectStatementRootPath))
            {
                return;
            }

            // The statement's directory wins; a warning is logged only when both are set and
            // differ ignoring case.
            if (!string.IsNullOrEmpty(RootPath) && !string.Equals(RootPath, selectStatementRootPath, StringComparison.CurrentCultureIgnoreCase))
            {
                Logger.Write(LoggingLevel.Warning, "Both the connection string '{0}' and the select statement '{1}' have a directory set and the values differ. Using the select statement value.", RootPath, selectStatementRootPath);
            }
            RootPath = selectStatementRootPath;
        }

        public bool IsRowInFilter(DataRow row)
        {
            // No WHERE clause means every row passes.
            if (string.IsNullOrEmpty(_filter))
            {
                return true;
            }

            return _sqlTableFilter.IsRowInFilter(row, _filter);
        }

        public void SelectFields(DataTable table)
        {
            // A '*' anywhere in the field list keeps all columns; otherwise columns are kept by
            // alias, or by name when there is no alias.
            if (_fields.Any(x => x.Name == "*"))
            {
                return;
            }

            SqlTableFilter.SelectColumns(table, _fields.Select(x => string.IsNullOrEmpty(x.Alias) ? x.Name : x.Alias));
        }
    }
}
