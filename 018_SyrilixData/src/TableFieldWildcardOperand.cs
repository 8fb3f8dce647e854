/*
 * Wildcard operand whose value is read from a named column of the row being tested; that value is
 * always matched literally.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace Syrilix.Data
{
    internal class TableFieldWildcardOperand : IWildcardOperand
    {
        private readonly string _fieldName;

        public TableFieldWildcardOperand(string fieldName) { _fieldName = fieldName; }

        public bool ContainsWildcards { get { return false; } }

        public string GetValue(DataRow row)
        {
            if (!row.Table.Columns.Contains(_fieldName))
            {
                throw Syrilix.Common.ErrorHandling.CreateException("The field '{0}' could not be found!", _fieldName);
            }

            // DBNull.Value turns into an empty string through ToString.
            return (row[_fieldName] ?? string.Empty).ToString();
        }

        public Regex CreateRegex(DataRow row, bool isCaseSensitive)
        {
            var value = GetValue(row);
            // The field value is fully escaped and anchored, so "a.b" matches only the exact text
            // a.b.
            var escaped = Regex.Escape(value);
            var options = RegexOptions.IgnoreCase;
            if (isCaseSensitive)
            {
                options = RegexOptions.None;
            }
            return new Regex("^" + escaped + "$", RegexOptions.Compiled | options);
        }
    }
}
