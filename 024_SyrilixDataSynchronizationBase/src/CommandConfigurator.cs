/*
 * Builds the text of one parameterized UPDATE command in a string builder and adds one input
 * parameter for each placeholder to a command created once from the factory. Callers append the
 * UPDATE statement first, then the WHERE clause. Both calls share a running counter, so the
 * placeholders @p0, @p1 and so on stay distinct across them. Reading Command copies the text built
 * so far into the command. SetToNoop replaces the whole text with a PRINT statement but keeps any
 * parameters already added.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace Syrilix.Data.Synchronization.Base
{
    internal class CommandConfigurator
    {
        private readonly StringBuilder _stringBuilder = new StringBuilder();
        private readonly ICommandFactory _commandFactory;
        private readonly DbCommand _command;
        /// <summary>
        /// Number of the next parameter. It only goes up, so no name repeats within one command.
        /// </summary>
        private int _currentParameterIndex;

        public CommandConfigurator(ICommandFactory commandFactory)
        {
            _commandFactory = commandFactory;
            _command = commandFactory.CreateCommand();
        }

        public DbCommand Command
        {
            get
            {
                // The text is copied on every read, so anything appended after an earlier read
                // appears the next time Command is read.
                _command.CommandText = _stringBuilder.ToString();
                return _command;
            }
        }

        public void Append(string text)
        {
            _stringBuilder.Append(text);
        }

        public void SetToNoop()
        {
            _stringBuilder.Clear();
            _stringBuilder.Append("PRINT 'No significant changes found!'");
        }

        public void AddUpdateStatement(string tableName, IReadOnlyCollection<string> fields)
        {
            Append("UPDATE [" + tableName + "] SET ");

            foreach (var field in fields)
            {
                Append($"[{field}] = @p{_currentParameterIndex}, ");
                AddParameter(field);
            }

            // With fields A and B starting at index 0, the text ends "[A] = @p0, [B] = @p1, ", and
            // removing two characters leaves "[A] = @p0, [B] = @p1". This assumes fields is not
            // empty.
            var deletedCharacterCount = ", ".Length;
            _stringBuilder.Remove(_stringBuilder.Length - deletedCharacterCount, deletedCharacterCount);
        }

        public void AddWhereClause(IReadOnlyCollection<string> primaryKeys, string filter)
        {
            Append(" WHERE ");

            // The select filter is copied into the WHERE clause in parentheses, ahead of the key
            // conditions.
            if (!string.IsNullOrEmpty(filter))
            {
                Append("(");
                Append(filter);
                Append(") AND ");
            }

            foreach (var primaryKey in primaryKeys)
            {
                Append($"[{primaryKey}] = @p{_currentParameterIndex} AND ");
                AddParameter(primaryKey);
            }

            // After two fields, keys Id and Ver give " WHERE [Id] = @p2 AND [Ver] = @p3". With a
            // filter and no keys, this strips the " AND " after the parenthesised filter.
            var deletedCharacterCount = " AND ".Length;
            _stringBuilder.Remove(_stringBuilder.Length - deletedCharacterCount, deletedCharacterCount);
        }

        private void AddParameter(string columnName)
        {
            _command.Parameters.Add(CreateParameter(columnName, _currentParameterIndex));
            _currentParameterIndex++;
        }

        private DbParameter CreateParameter(string columnName, int parameterIndex)
        {
            var result = _commandFactory.CreateParameter();
            result.Direction = ParameterDirection.Input;
            // SourceColumn ties the parameter to the column of that name, so a data adapter can
            // take its value from each row.
            result.SourceColumn = columnName;
            // The name has no "@", while the text uses "@p{n}". The text reads the index before
            // AddParameter increments it, so each placeholder matches its parameter.
            result.ParameterName = "p" + parameterIndex;
            return result;
        }
    }
}
