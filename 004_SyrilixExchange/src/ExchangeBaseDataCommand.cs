/*
 * Base for data commands that treat CommandText as a SQL SELECT over an exchange folder. The
 * parsed statement is cached together with the text it came from, and an Aliaser built from it is
 * cached beside them, so a change to CommandText triggers a reparse and a fresh Aliaser. The
 * single table named in the statement is resolved to a folder through the connection.
 * ExecuteNonQuery fetches one item by its Id parameter and hands it to the Execute hook. Update
 * pushes changed parameter values into an item, saves it, and copies the item's values back into
 * the DataRow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Exchange;

namespace Syrilix.Exchange
{
    [DesignerCategory(Constants.CodeCategory)]
    public abstract class ExchangeBaseDataCommand : BaseDataCommand
    {
        #region Attributes

        private SqlSelectStatement _selectStatement;
        private string _parsedCommandText;
        private Aliaser _aliaser;

        /// <summary>
        /// Alias tables keyed by naming scheme and item type; the constructor registers only
        /// SharePoint entries.
        /// </summary>
        private readonly TwoKeysDictionary<NamingScheme, ItemType, IDictionary<string, string>> _namingSchemes =
            new TwoKeysDictionary<NamingScheme, ItemType, IDictionary<string, string>>();

        #endregion

        protected ExchangeBaseDataCommand()
        {
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Mail,
                Constants.FieldAliasesForSharePointCompatibilityMail);
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Contact,
                Constants.FieldAliasesForSharePointCompatibilityContact);
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Calendar,
                Constants.FieldAliasesForSharePointCompatibilityAppointment);
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Task,
                Constants.FieldAliasesForSharePointCompatibilityTask);
            _namingSchemes.Add(NamingScheme.SharePoint, ItemType.Note,
                Constants.FieldAliasesForSharePointCompatibilityNote);
        }

        protected override bool SupportsCommandText => true;

        protected ExchangeFolder Folder
        {
            get
            {
                var tables = SqlSelectStatement.Tables.ToArray();
                // More than one table is rejected here; with no table, ElementAt(0) below throws
                // instead.
                if (tables.Count() > 1)
                {
                    throw new InvalidOperationException(
                        string.Format(Syrilix_Exchange_Provider_Texts.MultipleFoldersErrorMessage,
                            tables.ToHumanReadable()));
                }

                return ((DataConnection) Connection).GetFolder(((SqlName) tables.ElementAt(0)).Name);
            }
        }

        /// <summary>
        /// Built once per command text and cached, so it reflects the connection's naming scheme at
        /// first use and the select fields of the current text.
        /// </summary>
        protected Aliaser Aliaser
        {
            get
            {
                // Reuses the cached Aliaser only if the statement was parsed from the current
                // CommandText.
                if (_aliaser != null && _selectStatement != null && _parsedCommandText == CommandText)
                {
                    return _aliaser;
                }

                var connection = (DataConnection) Connection;
                // Reading SqlSelectStatement may reparse and null _aliaser, which is why it runs
                // before the assignment below.
                var aliases = SqlSelectStatement.Fields;
                _aliaser = CreateAliaser(connection.NamingScheme, Folder.ItemType, aliases);

                return _aliaser;
            }
        }

        /// <summary>
        /// Parsed lazily and cached until CommandText changes.
        /// </summary>
        protected SqlSelectStatement SqlSelectStatement
        {
            get
            {
                if (_selectStatement != null && _parsedCommandText == CommandText)
                {
                    return _selectStatement;
                }

                var commandText = CommandText;
                var selectStatement = SqlSelectStatement.Parse(commandText);
                _selectStatement = selectStatement;
                _parsedCommandText = commandText;
                // Clearing the Aliaser forces it to be rebuilt from the new statement's fields.
                _aliaser = null;

                return _selectStatement;
            }
        }

        private Aliaser CreateAliaser(NamingScheme namingScheme, ItemType itemType, IEnumerable<SqlIdentifier> aliases)
        {
            var aliaser = new Aliaser();

            // A scheme/type pair that was not registered contributes no aliases, leaving only the
            // select-field aliases.
            if (_namingSchemes.Contains(namingScheme, itemType))
            {
                aliaser.Add(_namingSchemes[namingScheme, itemType]);
            }

            // Keyed by field name, so a select list that names the same field twice makes
            // ToDictionary throw; these aliases are added after the scheme aliases.
            aliaser.Add(aliases.ToDictionary(k => ((SqlName) k).Name, v => v.Alias));

            return aliaser;
        }

        public override int ExecuteNonQuery()
        {
            // Returns 1 whether or not Execute changes anything; the Id parameter must hold a
            // string.
            var id = (string) Parameters[Constants.IdFieldName].Value;
            var exchangeItem = Folder.GetItem(id, GetFieldNames());

            Execute(exchangeItem);

            return 1;
        }

        protected string[] GetFieldNames()
        {
            // Maps each selected field through the Aliaser back to the name used on the item.
            var result = SqlSelectStatement.Fields.Select(x => Aliaser.GetName(((SqlName) x).Name)).ToArray();

            // A query like "SELECT * FROM Foo" requests no specific fields.
            if (result.Contains("*"))
            {
                // An empty list is passed on when any entry is "*".
                result = new string[] { };
            }

            return result;
        }

        /// <summary>
        /// Does nothing by default, so ExecuteNonQuery then only fetches the item.
        /// </summary>
        virtual protected void Execute(IExchangeItem item)
        {
        }

        protected void Update(IExchangeItem item, IEnumerable<string> fields)
        {
            var row = (DataRow) Parameters[Constants.RowParameterName].Value;

            // First pass: only parameters whose field the connection reports as changed are
            // written before Save.
            foreach (DataParameter parameter in Parameters)
            {
                if (!NeedsUpdate(parameter, row))
                {
                    continue;
                }

                item.SetValue(Aliaser.GetName(parameter.SourceColumn), parameter.Value);
            }

            item.Save(fields);

            // Second pass, after Save: every updatable parameter, changed or not, is refreshed
            // from the item, so the row reflects values as saved, with null stored as
            // DBNull.Value.
            foreach (DataParameter parameter in Parameters)
            {
                if (!CanBeUpdated(parameter, row))
                {
                    continue;
                }

                row[parameter.SourceColumn] = item.GetValue(Aliaser.GetName(parameter.SourceColumn)) ?? DBNull.Value;
            }
        }

        #region Helpers

        private bool NeedsUpdate(DataParameter parameter, DataRow row)
        {
            if (!CanBeUpdated(parameter, row))
            {
                return false;
            }

            if (!((DataConnection) Connection).FieldNeedsToBeUpdated(row, parameter))
            {
                return false;
            }

            return true;
        }

        private static bool CanBeUpdated(IDataParameter parameter, DataRow row)
        {
            // The parameter that carries the DataRow itself is never written to the item or the
            // row.
            if (parameter.ParameterName == Constants.RowParameterName)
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
            // Each parameter's SourceColumn must name a column in the row's table.
            return row.Table.Columns[parameter.SourceColumn].ReadOnly;
        }

        #endregion
    }
}
