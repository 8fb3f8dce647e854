/*
 * Models a SQL UPDATE statement that can be parsed from text or built in code and rendered back as
 * "UPDATE table SET name = value OUTPUT fields WHERE filter". Parsing reads those parts in text
 * order and then demands the end of input. Output fields whose first prefix is "deleted" are
 * exposed separately, and AddDeletedOutputField adds such fields while avoiding duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Syrilix.Common;

namespace Syrilix.Data
{
    public class SqlUpdateStatement : SqlChangingStatementBase
    {
        public string Filter { get; set; }

        /// <summary>
        /// Compares only the first prefix, ignoring case; fields with no prefix are left out.
        /// </summary>
        public IEnumerable<SqlIdentifier> DeletedOutputFields => SqlOutputFields.Where(x => x.Prefixes.FirstOrDefault()?.EqualsIgnoreCase(DELETED_PREFIX) == true);

        private const string DELETED_PREFIX = "deleted";

        public static SqlUpdateStatement Parse(string statement) => SqlStatement.Parse<SqlUpdateStatement>(statement, true);
        public static bool TryParse(string statement, out SqlUpdateStatement updateStatement)
        {
            return SqlStatement.TryParse(statement, true, out updateStatement);
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder(base.ToString());

            // Rendering throws when no field values exist, since an UPDATE with an empty SET list
            // is not valid.
            if (!FieldValues.Any())
            {
                throw new InvalidSqlQueryException("An update statement must have at least one field value!");
            }

            string[] nameValuePairs = FieldValues.Select(x => $"{x.Key} = {x.Value}").ToArray();

            result.Append("UPDATE ").Append(Table).Append(" SET ").AppendList(nameValuePairs);
            result.IfNotEmpty(SqlOutputFields).Append(" OUTPUT ").AppendList(SqlOutputFields);
            // The OUTPUT and WHERE parts are appended only when there are output fields or a
            // filter.
            result.IfNotEmpty(Filter).Append(" WHERE ").Append(Filter);

            return result.ToString();
        }

        public void AddDeletedOutputField(string name) => AddDistinctOutputField(DELETED_PREFIX, name, string.Empty);
        public void AddDeletedOutputField(string name, string alias) => AddDistinctOutputField(DELETED_PREFIX, name, alias);

        protected override string Description => "update statement";

        internal override void Parse(SqlParser parser)
        {
            // The base parse runs first, then the UPDATE parts are matched in the order they
            // appear in the text; any trailing input makes ExpectEnd fail.
            base.Parse(parser);

            Table = parser.MatchUpdate();
            parser.MatchSet().ForAll(x => AddSqlFieldValue(x.Key, x.Value));
            parser.MatchOutputFields().ForAll(AddSqlOutputField);
            Filter = parser.MatchFilter();
            parser.ExpectEnd();
        }

        private void AddDistinctOutputField(string prefix, string name, string alias)
        {
            // An existing field with this prefix and exactly this name blocks the add, unless the
            // new alias is non-blank and differs from that field's alias; so adding "Id" twice
            // keeps one entry, while "Id" with alias "OldId" next to a plain "Id" is added.
            if (SqlOutputFields.All(x => !(x.Prefixes.Contains(prefix) && x.Name == name) || (!string.IsNullOrWhiteSpace(alias) && x.Alias != alias)))
            {
                SqlOutputFields.Add(new SqlIdentifier(new[] { prefix }, name, alias));
            }
        }
    }
}
