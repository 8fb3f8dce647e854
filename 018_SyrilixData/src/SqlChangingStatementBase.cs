/*
 * Shared base for INSERT and UPDATE statements: it holds the target table, the field/value pairs
 * and the OUTPUT fields. The static Parse tries UPDATE first and then INSERT. Derived statements
 * fill the lists through the protected helpers while parsing. MatchOutputFields replaces the
 * output list with whatever the parser reads after OUTPUT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using static Syrilix.Common.Fluent;


namespace Syrilix.Data
{
	public abstract class SqlChangingStatementBase : SqlStatement
	{
		private const string INSERTED_PREFIX = "inserted";


		public SqlIdentifier Table { get; set; } = SqlIdentifier.Empty;
		public IEnumerable<KeyValuePair<SqlIdentifier, string>> FieldValues => _fieldValues;

		protected IList<SqlIdentifier> SqlOutputFields { get; private set; } = new List<SqlIdentifier>();

		/// <summary>
		/// The first grammar that parses wins. A failed UPDATE attempt only falls through to INSERT
		/// because TryParse returns false instead of throwing.
		/// </summary>
		public static SqlChangingStatementBase Parse(string statement)
		{
			if (SqlUpdateStatement.TryParse(statement, out var updateStatement))
			{
				return updateStatement;
			}
			if (SqlInsertStatement.TryParse(statement, out var insertStatement))
			{
				return insertStatement;
			}

			throw ErrorHandling.CreateException<InvalidSqlQueryException>($"The statement '{statement}' could neither be parsed as an INSERT nor as an UPDATE statement!");
		}

		/// <summary>
		/// Turns the InvalidSqlQueryException thrown by Parse into false and leaves statement null.
		/// </summary>
		public static bool TryParse(string query, out SqlChangingStatementBase statement)
		{
			statement = null;

			try
			{
				statement = Parse(query);
				return true;
			}
			catch (InvalidSqlQueryException)
			{
				// null just means that the statement can neither be parsed as Insert nor as Update
				return false;
			}
		}

		/// <summary>
		/// Keeps only output fields whose first prefix is "inserted", ignoring case. A field
		/// without prefixes has no first prefix and is excluded. So "INSERTED.Id" is kept, but
		/// "deleted.Id" and "Id" are not.
		/// </summary>
		public IEnumerable<SqlIdentifier> InsertedOutputFields => SqlOutputFields.Where(x => x.Prefixes.FirstOrDefault()?.EqualsIgnoreCase(INSERTED_PREFIX) ?? false);

		public void AddFieldValue(string field, string value) => _fieldValues.Add(new KeyValuePair<SqlIdentifier, string>(new SqlIdentifier(field), value));

		public void AddInsertedOutputField(string name) => SqlOutputFields.Add(new SqlIdentifier(new[] { INSERTED_PREFIX }, name));

		public void AddInsertedOutputField(string name, string alias) => SqlOutputFields.Add(new SqlIdentifier(new[] { INSERTED_PREFIX }, name, alias));

		/// <summary>
		/// Resets both lists so a reused instance starts empty; it reads no tokens itself.
		/// </summary>
		internal override void Parse(SqlParser parser)
		{
			_fieldValues.Clear();
			SqlOutputFields.Clear();
		}

		/// <summary>
		/// Assigns a new list, so output fields added earlier are dropped rather than merged.
		/// </summary>
		internal void MatchOutputFields(SqlParser parser) => SqlOutputFields = parser.MatchOutputFields().ToList();

		/// <summary>
		/// Only checks that a table name is set, then returns an empty string.
		/// </summary>
		public override string ToString()
		{
			if (Table is null || String.IsNullOrWhiteSpace(Table.Name))
			{
				throw new InvalidSqlQueryException("The table name cannot be empty!");
			}

			return "";
		}

		private IList<KeyValuePair<SqlIdentifier, string>> _fieldValues = new List<KeyValuePair<SqlIdentifier, string>>();

		protected SqlChangingStatementBase() { }

		protected void AddSqlFieldValue(SqlIdentifier fieldName, string fieldValue) => _fieldValues.Add(new KeyValuePair<SqlIdentifier, string>(fieldName, fieldValue));

		protected void AddSqlOutputField(SqlIdentifier field) => SqlOutputFields.Add(field);
	}
}
