/*
 * Supplies insert, update and delete commands by asking an underlying builder first. If that
 * builder throws an InvalidOperationException whose Source is System.Data, update and delete SQL
 * is generated from the parsed select statement and the table's primary key instead. Insert always
 * comes from the underlying builder. A generated update sets only writable, non-key, non-internal
 * columns that the select lists or covers with "*" and that need writing; if none qualify, the
 * command becomes a PRINT no-op. Without select text, the fallback is an empty command.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
    internal class FallbackCommandBuilder : ICommandBuilder
    {
        private readonly string _selectStatement;
        private readonly ICommandFactory _commandFactory;
        private readonly DataTable _table;
        private readonly ICommandBuilder _originalCommandBuilder;

        public FallbackCommandBuilder(
            string selectStatement,
            ICommandFactory commandFactory,
            ICommandBuilder originalCommandBuilder,
            DataTable table)
        {
            _selectStatement = selectStatement;
            _commandFactory = commandFactory;
            _originalCommandBuilder = originalCommandBuilder;
            _table = table;
        }

        public DbCommand GetInsertCommand()
        {
            return _originalCommandBuilder.GetInsertCommand();
        }
        
        public DbCommand GetUpdateCommand()
        {
            return CreateCommand(
                _originalCommandBuilder.GetUpdateCommand,
                (configurator, parser) =>
                {
                    // Only modified rows are examined. When no row is modified, GetChanges returns
                    // null and the whole table is used.
                    var changes = _table.GetChanges(DataRowState.Modified) ?? _table;
                    var columns = changes.Columns.Cast<DataColumn>()
                        .Where(x => !x.ReadOnly)
                        .Where(x => !x.IsInternal())
                        .Where(x => !changes.PrimaryKey.Contains(x))
                        .Where(x => ContainsField(parser, "*") || ContainsField(parser, x.ColumnName))
                        .Where(x => DoesColumnNeedUpdate(changes, x))
                        .ToArray();

                    // With nothing to set, the statement is replaced by a harmless PRINT rather
                    // than an UPDATE with an empty SET list.
                    if (!columns.Any())
                    {
                        configurator.SetToNoop();
                        return;
                    }

                    var fields = columns.Select(x => x.ColumnName).ToArray();
                    var primaryKeys = GetPrimaryKeyNames();

                    // The table name comes from the first FROM entry. SET parameters are numbered
                    // first and key parameters follow, for example @p0 and @p1 for fields and @p2
                    // for the key.
                    configurator.AddUpdateStatement(((SqlName)parser.Tables.First()).Name, fields);
                    configurator.AddWhereClause(primaryKeys, parser.Filter);
                });
        }

        /// <summary>
        /// A column is written when no row has original values, meaning every row is new. Otherwise
        /// it is written when some row has an original value and either no row is in Modified state
        /// or at least one row's current value differs from its original. For example, modified
        /// rows with X going 5→5 and 7→8 give true.
        /// </summary>
        private static bool DoesColumnNeedUpdate(DataTable changes, DataColumn column)
        {
            var rowsWithOriginalValues = changes.Rows.Cast<DataRow>().Where(x => x.HasVersion(DataRowVersion.Original))
                .ToArray();

            if (!rowsWithOriginalValues.Any())
                return true; //all added

            return IsOriginalColumn(column, rowsWithOriginalValues)
                   &&
                   (rowsWithOriginalValues.All(x => x.RowState != DataRowState.Modified) ||
                    HasColumnChanged(column, rowsWithOriginalValues));
        }

        private static bool HasColumnChanged(DataColumn column, DataRow[] rows)
        {
            // Static object.Equals compares boxed values by content and treats two DBNull values
            // as equal.
            return rows.Any(row => !Equals(row[column], row[column, DataRowVersion.Original]));
        }

        private static bool IsOriginalColumn(DataColumn column, DataRow[] rows)
        {
            return rows.Any(x => x[column, DataRowVersion.Original] != null);
        }

        private bool ContainsField(SqlSelectStatement selectStatement, string fieldName)
        {
            // Field names are compared exactly and case-sensitively, and each field is cast to
            // SqlName.
            return selectStatement.Fields.Any(field => ((SqlName)field).Name == fieldName);
        }

        public DbCommand GetDeleteCommand()
        {
            return CreateCommand(
                _originalCommandBuilder.GetDeleteCommand,
                (configurator, parser) =>
                {
                    // Here the first table entry is formatted through its string form inside
                    // brackets.
                    configurator.Append("DELETE FROM " + $"[{parser.Tables.First()}]");
                    var primaryKeys = GetPrimaryKeyNames();
                    configurator.AddWhereClause(primaryKeys, parser.Filter);
                });
        }

        private string[] GetPrimaryKeyNames()
        {
            // Generated UPDATE and DELETE statements identify rows only by key, so a keyless table
            // cannot be handled.
            if (!_table.PrimaryKey.Any())
            {
                throw ErrorHandling.CreateException(
                    "Cannot generate update / delete statements, because the table '" + _table.TableName +
                    "' has no primary key defined!");
            }

            return _table.PrimaryKey.Select(x => x.ColumnName).ToArray();
        }

        private DbCommand CreateCommand(
            Func<DbCommand> getDefaultCommand,
            Action<CommandConfigurator, SqlSelectStatement> configureCommand)
        {
            try
            {
                // On the normal path, the underlying builder's command is returned as is.
                return getDefaultCommand();
            }
            catch (InvalidOperationException ex)
            {
                // Only errors raised by System.Data switch to the fallback; all others propagate.
                if (ex.Source != "System.Data")
                    throw;

                Logger.Write(LoggingLevel.Debug,
                    $"The provider returned an error on default {nameof(DbCommand)} creation: '{ex.Message}'. Fallback commands will be created by the Syrilix Synchronization.");
            }

            // With no select text there is nothing to parse, so a blank command from the factory
            // is returned.
            if (string.IsNullOrEmpty(_selectStatement))
                return _commandFactory.CreateCommand();

            var parser = SqlSelectStatement.Parse(_selectStatement);

            // A fresh configurator is used for each call, so parameter numbering restarts at p0.
            var configurator = new CommandConfigurator(_commandFactory);
            configureCommand(configurator, parser);
            return configurator.Command;
        }
    }
}
