/*
 * Parse fills the parts of a SELECT in clause order, and ToString reassembles them, so callers can
 * change Top, Skip, Filter, fields or tables in between. Text the parser does not model is kept
 * verbatim in private fields and written back in place: what comes before SELECT, after the table
 * list and after the filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Syrilix.Common;


namespace Syrilix.Data
{
	/// <summary>
	/// Parses a SQL statement and allows easy assembly of modified statements afterwards,
	/// for example by replacing its WHERE clause
	/// </summary>
	public class SqlSelectStatement : SqlStatement
	{
		public int Top { get; set; }
		public string Filter { get; set; }
		public int Skip { get; set; }
		public IEnumerable<SqlIdentifier> Fields => _fields;
		public IEnumerable<SqlIdentifier> Tables => _tables;

		private string _beforeSelect;
		private string _afterTableList;
		private string _afterFilter;
		private bool _distinct;


		/// <summary>
		/// Prefix parsing is on by default.
		/// </summary>
		public static SqlSelectStatement Parse(string statement) => Parse(statement, true);
		public static SqlSelectStatement Parse(string statement, bool parsePrefixes) => Parse<SqlSelectStatement>(statement, parsePrefixes);
		public static bool TryParse(string statement, out SqlSelectStatement selectStatement) => TryParse(statement, true, out selectStatement);

		public void ClearFields() => _fields.Clear();

		/// <summary>
		/// Removes all occurences of a given field. Even aliased versions of this field will be removed.
		/// </summary>
		public void RemoveField(string fieldName)
		{
			// Matches by Name, so aliased copies go too. The matches are copied to an array first
			// because removing from _fields while enumerating it would fail.
			foreach (var field in _fields.Where(x => x.Name == fieldName).ToArray())
			{
				_fields.Remove(field);
			}
		}

		/// <summary>
		/// Needs at least one field. SKIP is written before TOP, and zero counts are left out. With
		/// Top 10 and Filter "x = 1" the text reads "SELECT TOP 10 &lt;fields&gt; FROM
		/// &lt;tables&gt; WHERE x = 1", plus any verbatim parts in their places.
		/// </summary>
		public override string ToString()
		{
			if (!Fields.Any())
			{
				throw new InvalidSqlQueryException("The query must contain at least one field!");
			}

			var builder = new StringBuilder();
			builder.IfNotEmpty(_beforeSelect).Append(_beforeSelect);
			builder.Append("SELECT ");
            builder.If(_distinct).Append("DISTINCT ");
			builder.If(Skip > 0).Append($"SKIP {Skip} ");
			builder.If(Top > 0).Append($"TOP {Top} ");
            builder.AppendList(Fields);
			builder.IfNotEmpty(Tables).Append(" FROM ").AppendList(Tables);
			builder.IfNotEmpty(_afterTableList).Append(" ").Append(_afterTableList?.TrimEnd());
			builder.IfNotEmpty(Filter).Append(" WHERE ").Append(Filter);
			builder.IfNotEmpty(_afterFilter).Append(" ").Append(_afterFilter);
			return builder.ToString();
		}

		protected override string Description => "select statement";

		/// <summary>
		/// The call order must follow the clause order, since each Match method reads on from where
		/// the previous one stopped.
		/// </summary>
		internal override void Parse(SqlParser parser)
		{
			_tables.Clear();
			_fields.Clear();
			_beforeSelect = parser.MatchSelect();
			_distinct = parser.MatchDistinct();
			var limits = parser.MatchLimits();
			Top = limits.Top;
			Skip = limits.Skip;
			_fields = new List<SqlIdentifier>(parser.MatchFieldList());
			_tables = new List<SqlIdentifier>(parser.MatchFrom());
			_afterTableList = parser.MatchAfterTableList();
			Filter = parser.MatchFilter();
			_afterFilter = parser.MatchEnd();
		}

		/// <summary>
		/// Relies on a conversion from string to SqlIdentifier; no alias is set.
		/// </summary>
		public void AddTable(string table) => _tables.Add(table);

		public void AddField(string field) => _fields.Add(field);

		public void AddTable(string table, string alias) => _tables.Add(new SqlIdentifier(table, alias));

		public void AddField(string field, string alias) => _fields.Add(new SqlIdentifier(field, alias));

		private IList<SqlIdentifier> _fields = new List<SqlIdentifier>();
		private IList<SqlIdentifier> _tables = new List<SqlIdentifier>();
	}
}
