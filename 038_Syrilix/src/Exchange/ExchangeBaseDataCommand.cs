/*
 * Base for Exchange commands that parse their command text as SQL and act on items of a single
 * Exchange folder. The parser and the field aliaser are cached, and both are rebuilt once
 * `CommandText` changes. `ExecuteNonQuery` loads the item named by the `ID` parameter with the
 * selected fields and passes it to the `Execute` hook. `Update` lets subclasses write the
 * parameters into an item, save it, and then copy the stored values back into the `DataRow`.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Common;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Base class for commands for accessing Exchange resources.
    /// </summary>
    [DesignerCategory("Code")]
    internal abstract class ExchangeBaseDataCommand : BaseDataCommand
    {
        #region Fields

        /// <summary>
        /// Cached parse result, valid only while `_parsedCommandText` equals `CommandText`.
        /// </summary>
        private SqlParser _parser;
        private string _parsedCommandText;
        /// <summary>
        /// Fixed field-name mappings, one per naming scheme and item type, filled in the
        /// constructor.
        /// </summary>
        private readonly TwoKeysDictionary<NamingScheme, ItemType, System.Collections.Generic.IDictionary<string, string>> _namingSchemes = new TwoKeysDictionary<NamingScheme, ItemType, System.Collections.Generic.IDictionary<string, string>>();
        private Aliaser _aliaser;

        #endregion //Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeBaseDataCommand"/> class.
        /// </summary>
        protected ExchangeBaseDataCommand()
        {
            // Only the SharePoint scheme is registered; `CreateAliaser` skips the mapping step for
            // any other scheme.
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Mail, Constants.FieldAliasesForSharePointCompatibilityMail);
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Contact, Constants.FieldAliasesForSharePointCompatibilityContact);
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Calendar, Constants.FieldAliasesForSharePointCompatibilityAppointment);
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Task, Constants.FieldAliasesForSharePointCompatibilityTask);
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Note, Constants.FieldAliasesForSharePointCompatibilityNote);
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Gets if the command supports commandText.
        /// </summary>
        protected override bool SupportsCommandText
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the <see cref="ExchangeFolder"/> to the current resource.
        /// </summary>
        protected ExchangeFolder Folder
        {
            get
            {
                // Only one folder per command is allowed: a query naming two or more tables
                // throws, listing them.
                var tables = SqlParser.Tables.ToArray();
                if (tables.Count() > 1)
                {
                    throw new InvalidOperationException(string.Format(Syrilix_Exchange_Provider_Texts.MultipleFoldersErrorMessage, tables.ToHumanReadable()));
                }
                // The connection is cast through `object` to `DataConnection`, which resolves the
                // table name to a folder.
                return ((DataConnection)(object)Connection).GetFolder(tables.ElementAt(0).Name);
            }
        }

        /// <summary>
        /// Gets the <see cref="Aliaser"/> for this command.
        /// </summary>
        protected Aliaser Aliaser
        {
            get
            {
                // A changed command text also fails this test. `SqlParser` then reparses and
                // clears `_aliaser`, so a stale aliaser is never returned.
                if (_aliaser != null && _parser != null && _parsedCommandText == CommandText)
                {
                    return _aliaser;
                }
                var con = (DataConnection)(object)Connection;
                var fields = SqlParser.Fields;
                _aliaser = CreateAliaser(con.NamingScheme, Folder.ItemType, fields);
                return _aliaser;
            }
        }

        /// <summary>
        /// Gets the SQL-<see cref="SqlParser"/> for the current command-text.
        /// </summary>
        protected SqlParser SqlParser
        {
            get
            {
                if (_parser != null && _parsedCommandText == CommandText)
                {
                    return _parser;
                }
                var commandText = CommandText;
                var parser = new SqlParser();
                parser.Parse(commandText);
                _parser = parser;
                _parsedCommandText = commandText;
                // The old aliaser was built from the previous fields, so it is dropped together
                // with them.
                _aliaser = null;
                return _parser;
            }
        }

        #endregion Propteries

        #region Methods

        private Aliaser CreateAliaser(NamingScheme namingScheme, ItemType itemType, IEnumerable<SqlElement> aliases)
        {
            Aliaser aliaser = new Aliaser();

            // The scheme's mapping goes in first and the query's own aliases after it.
            if (_namingSchemes.Contains(namingScheme, itemType))
            {
                aliaser.Add(_namingSchemes[namingScheme, itemType]);
            }

            // `ToDictionary` throws when the same field name appears twice in the query.
            aliaser.Add(aliases.ToDictionary(k => k.Name, v => v.Alias));
            return aliaser;
        }

        /// <summary>
        /// Executes a SQL-statement against the data-source.
        /// </summary>
        /// <returns>The number of rows, that have been processed.</returns>
        public override int ExecuteNonQuery()
        {
            // `ExecuteNonQuery` always reports one row, because it works on exactly the item whose
            // id is in the `ID` parameter.
            var id = (string)Parameters["ID"].Value;
            var exchangeItem = Folder.GetItem(id, GetFieldNames());
            Execute(exchangeItem);
            return 1;
        }

        /// <summary>
        /// Gets the names of the affected fields.
        /// </summary>
        protected string[] GetFieldNames()
        {
            // Each selected field is translated from its alias to its Exchange name.
            var fieldNames = SqlParser.Fields.Select(x => Aliaser.GetName(x.Name)).ToArray();
            if (fieldNames.Contains("*"))
            {
                // When a `*` appears among the fields, as in `SELECT *`, an empty list is returned
                // instead of any names.
                fieldNames = new string[] { };
            }
            return fieldNames;
        }

        /// <summary>
        /// Executes the command against a specified exchangeItem.
        /// </summary>
        /// <param name="item">The exchangeItem to execute the command against.</param>
        protected virtual void Execute(IExchangeItem item)
        {
        }

        /// <summary>
        /// Updates the specified exchangeItem.
        /// </summary>
        /// <param name="item">The exchangeItem to update.</param>
        protected void Update(IExchangeItem item)
        {
            var dataRow = (DataRow)Parameters["Row"].Value;

            foreach (DataParameter parameter in Parameters)
            {
                // Only changed, writable columns are written before the save.
                if (NeedsUpdate(parameter, dataRow))
                {
                    item.SetValue(Aliaser.GetName(parameter.SourceColumn), parameter.Value);
                }
            }

            item.Save();

            // After the save, every writable column is read back from the item, so values the item
            // now holds reach the row; null becomes `DBNull.Value`.
            foreach (DataParameter parameter in Parameters)
            {
                if (CanBeUpdated(parameter, dataRow))
                {
                    dataRow[parameter.SourceColumn] = item.GetValue(Aliaser.GetName(parameter.SourceColumn)) ?? DBNull.Value;
                }
            }
        }

        private bool NeedsUpdate(DataParameter parameter, DataRow row)
        {
            if (!CanBeUpdated(parameter, row))
            {
                return false;
            }
            // The connection decides from the row whether the value really changed.
            if (!((DataConnection)(object)Connection).FieldNeedsToBeUpdated(row, parameter))
            {
                return false;
            }
            return true;
        }

        private static bool CanBeUpdated(IDataParameter parameter, DataRow row)
        {
            // The `Row` parameter only carries the `DataRow` itself and maps to no field.
            if (parameter.ParameterName == "Row")
            {
                return false;
            }

            if (IsReadOnly(parameter, row))
            {
                return false;
            }
            return true;
        }

        private static bool IsReadOnly(IDataParameter parameter, DataRow row)
        {
            // Read-only status comes from the `DataTable` column named by the parameter's source
            // column.
            return row.Table.Columns[parameter.SourceColumn].ReadOnly;
        }

        #endregion //Methods
    }
}
