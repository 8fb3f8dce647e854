/*
 * Reads and writes SQL INSERT statements on top of SqlChangingStatementBase. Parse matches, in
 * this order, the target table with its field list, any OUTPUT fields, the VALUES list and the
 * text that follows, pairing fields with values by position. ToString builds the statement again
 * from Table, FieldValues, SqlOutputFields and that trailing text.
 */
using System.Linq;
using System.Text;

using Syrilix.Common;


namespace Syrilix.Data
{
    public class SqlInsertStatement : SqlChangingStatementBase
    {
        /// <summary>
        /// Holds whatever follows the VALUES list; it stays empty unless Parse fills it, and then
        /// nothing is appended.
        /// </summary>
        private string _afterStatement = "";

        public static SqlInsertStatement Parse(string statement)
        {
            return Parse<SqlInsertStatement>(statement, true);
        }

        public static bool TryParse(string statement, out SqlInsertStatement insertStatement)
        {
            return TryParse<SqlInsertStatement>(statement, true, out insertStatement);
        }

        #region Overrides

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            var fields = FieldValues.Select(x => string.Format("{0}", x.Key)).ToArray();
            // A null value is written as empty text in the VALUES list.
            var values = FieldValues.Select(x => x.Value == null ? "" : x.Value).ToArray();

            sb.Append("INSERT INTO ");
            sb.Append(Table);
            sb.IfNotEmpty(fields).Append("(").AppendList(fields).Append(")");
            sb.IfNotEmpty(SqlOutputFields).Append(" OUTPUT ").AppendList(SqlOutputFields);
            sb.IfNotEmpty(values).Append(" VALUES (").AppendList(values).Append(")");
            sb.IfNotEmpty(_afterStatement).Append(" ").Append(_afterStatement);

            return sb.ToString();
        }

        protected override string Description
        {
            get { return "insert statement"; }
        }

        /// <summary>
        /// The matches must run in the order the parts appear in the text, after base.Parse has
        /// consumed its own part.
        /// </summary>
        internal override void Parse(SqlParser parser)
        {
            base.Parse(parser);

            var ti = parser.MatchInsertInto();
            var fields = ti.FieldNames.ToArray();
            MatchOutputFields(parser);
            var values = parser.MatchValues().ToArray();

            Table = ti.Table;
            // Fields and values pair by position, so the counts must agree: "INSERT INTO T(a,b)
            // VALUES (1)" has 2 fields and 1 value and throws, after Table has already been set.
            if (fields.Length != values.Length)
            {
                throw new InvalidSqlQueryException(string.Format("Argument mismatch: There are {0} fields, but {1} values!", fields.Length, values.Length));
            }

            for (int i = 0; i < fields.Length; i++)
            {
                AddSqlFieldValue(fields[i], values[i]);
            }

            _afterStatement = parser.MatchEnd();
        }

        #endregion
    }
}
