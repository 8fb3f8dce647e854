/*
 * Holds the connection settings for one directory tree and turns a select statement into the root
 * path, fields and filter used when reading. ConfigureConnection reads the directory and the
 * extended-attribute and owner flags from the connection string. InitializeFileSystemAccess must
 * run before FileSystem is used. It parses the statement first, because the statement's table name
 * can replace the root path, and then creates the FileSystem from that path. The adapter applies
 * IsRowInFilter and SelectFields to the filled table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    public class DataConnection : BaseDataConnection, IProvidesMandatoryColumns
    {
        /// <summary>
        /// Starts with no identifiers and is replaced only when a non-empty select statement is
        /// parsed.
        /// </summary>
        private FieldNames _fieldNames = new FieldNames(new SqlIdentifier[0]);
        private IEnumerable<SqlIdentifier> _fields;
        private string _filter;
        private ConnectionStringParser _parser;
        
        private readonly SqlTableFilter _sqlTableFilter = new SqlTableFilter(System.Globalization.CultureInfo.CurrentCulture, false);
        public SystemType SystemType { get; set; }
        public override string Database => RootPath;
        public override string DataSource => RootPath;
        public override string ServerVersion => string.Empty;

        /// <summary>
        /// A new list is built on each call from the current field names.
        /// </summary>
        public List<string> MandatoryColumns => new List<string>
                                                {
                                                    _fieldNames.ColumnNameFilePath, 
                                                    _fieldNames.ColumnNameIsFolder, 
                                                    _fieldNames.ColumnNameFileContent
                                                };

        public string RootPath { get; private set; }

        public FileSystem FileSystem { get; private set; }

        internal FieldNames FieldNames => _fieldNames;
        
        public bool IncludeExtendedAttributes { get; private set; }
        public bool IncludeOwner { get; private set; }

        protected override void ConfigureConnection(ConnectionStringParser parser)
        {
            RootPath = parser.GetValue("Directory", string.Empty);
            // bool.Parse accepts only true or false, ignoring case, and throws FormatException for
            // any other value.
            IncludeExtendedAttributes = bool.Parse(parser.GetValue("IncludeExtendedAttributes", "false"));
            IncludeOwner = bool.Parse(parser.GetValue("IncludeOwner", "false"));
            _parser = parser;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override System.Data.Common.DbCommand CreateCommandInternal()
        {
            return new ReadCommand();
        }
        
        public bool HasMoreThan(int maxItems)
        {
            return FileSystem.HasMoreThan(maxItems);
        }

        public void InitializeFileSystemAccess(string selectStatement)
        {
            ParseSelectStatement(selectStatement);

            InitializeElementRetrieverAndOperations();
        }

        private void InitializeElementRetrieverAndOperations()
        {
            // Each call creates a new FileSystem and registers it with AddResource.
            FileSystem = FileSystemFactory.Get(SystemType, RootPath, _parser);
            AddResource(FileSystem);
        }

        private void ParseSelectStatement(string selectStatement)
        {
            if (string.IsNullOrEmpty(selectStatement))
            {
                // An empty statement selects every field with no filter and keeps the current root
                // path and field names.
                _fields = new List<SqlIdentifier> {new SqlIdentifier("*")};
                _filter = string.Empty;
            }
            else
            {
                var statement = SqlSelectStatement.Parse(selectStatement);
                // The first table named in the statement is taken as the root directory.
                var rootPath = statement.Tables.Any() ? statement.Tables.First().Name : string.Empty;

                HandleSelectStatementRootPath(rootPath);

                _fields = statement.Fields;
                _filter = statement.Filter;
                _fieldNames = new FieldNames(_fields);
            }
        }

        private void HandleSelectStatementRootPath(string selectStatementRootPath)
        {
            if (string.IsNullOrEmpty(selectStatementRootPath))
            {
                // we are done, when there is not root path in the select statement, as we already have the root path 
                return;
            }

            // The select statement's directory wins. A warning is logged only when both values are
            // set and differ, ignoring case.
            if (!string.IsNullOrEmpty(RootPath) && !string.Equals(RootPath, selectStatementRootPath, StringComparison.CurrentCultureIgnoreCase))
            {
                Logger.Write(LoggingLevel.Warning, "Both the connection string '{0}' and the select statement '{1}' have a directory set and the values differ. Using the select statement value.", RootPath, selectStatementRootPath);
            }

            RootPath = selectStatementRootPath;
        }

        public bool IsRowInFilter(DataRow row)
        {
            // An empty filter admits every row.
            return string.IsNullOrEmpty(_filter) || _sqlTableFilter.IsRowInFilter(row, _filter);
        }

        public void SelectFields(DataTable table)
        {
            if (_fields.Any(x => x.Name == "*"))
            {
                //all fields are selected anyway
                return;
            }

            // Columns are kept by each field's alias where one is given, otherwise by its name.
            SqlTableFilter.SelectColumns(table, _fields.Select(x => string.IsNullOrEmpty(x.Alias) ? x.Name : x.Alias));
        }
    }
}
