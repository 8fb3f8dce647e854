/*
 * Supplies the HubSpot-specific links that let a query on one table be narrowed by rows from
 * another. ApplyFilterModifiers records whether the table being filtered is Contacts and skips the
 * base filtering for a plain Vid-only Contacts select. LookupFilters reads that flag, so its
 * Contacts branch depends on ApplyFilterModifiers having run for the current table first. The
 * links it returns cover EmailSubscriptions, the form tables, Contacts filtered by associated
 * company and Enrollments, and each call returns at most one of them.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	class HubSpotRowFilterDataAccess : RowFilterDataAccess
	{
		/// <summary>
		/// Set by ApplyFilterModifiers and read by LookupFilters; it stays false until
		/// ApplyFilterModifiers has run.
		/// </summary>
		private bool isContactsTable = false;

		public HubSpotRowFilterDataAccess(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess)
		{
		}

		/// <summary>
		/// The branches are checked in order and the first match adds its one target; a table
		/// matching none gets an empty list.
		/// </summary>
		public override ItemList<FilterTarget> LookupFilters(string tableName)
		{
			ItemList<FilterTarget> filters = new ItemList<FilterTarget>();
			// EmailSubscriptions links by Email only when the contact property list allows
			// "email".
			bool skip = !StringHelper.EqualsIgnoreCase(tableName, "EmailSubscriptions") || !this.HasEmailProperty();
			if (!skip) {
				filters.Add(new FilterTarget("Email", "Contacts", "Email"));
			} else {
				string[] tables = new string[2];
				tables[0] = "FormFields";
				tables[1] = "FormSubmissions";
				skip = !StringHelper.ArrayContains(tables, tableName, true);
				if (!skip) {
					filters.Add(new FilterTarget("FormGuid", "Forms", "GUID"));
				} else {
					// Any table reaches this branch, but it only applies while the last filtered
					// table was Contacts and an "associated company id" condition exists.
					skip = !isContactsTable || !ColumnConditions.ContainsKey("associated company id");
					if (!skip) {
						filters.Add(new FilterTarget("Vid", "Contacts", "Vid", BuildCriteria("associated company id")));
					} else {
						tables = new string[1];
						tables[0] = "Enrollments";
						skip = !StringHelper.ArrayContains(tables, tableName, true);
						if (!skip) {
							filters.Add(new FilterTarget("Id", null, null, "WHERE Id IN ( SELECT VID FROM Contacts WHERE ListId IN (SELECT ContactListIdsEnrolled FROM Workflows) )"));
						}
					}
				}
			}

			return filters;
		}

		/// <summary>
		/// A null parsed set counts as having email, so leaving ContactPropertiesFile unset keeps
		/// the EmailSubscriptions link.
		/// </summary>
		public bool HasEmailProperty()
		{
			HashSet<string> properties = HubSpotBatchConnector.ParseSet(Connection.GetConnectionProperty("ContactPropertiesFile"));
			bool hasEmail = properties == null || properties.Contains("email");
			return hasEmail;
		}

		public override void ApplyFilterModifiers(SqlQueryStatement statement, SqlTable table)
		{
			isContactsTable = StringHelper.EqualsIgnoreCase(table.GetAlias(), "Contacts");
			bool apply = !isContactsTable || !this.IsVidOnlyQuery(statement);
			if (!apply) {
				return;
			}

			base.ApplyFilterModifiers(statement, table);
		}

		/// <summary>
		/// True only when the select has no ORDER BY, no joins, no GROUP BY and exactly one column,
		/// which compares equal to "Vid".
		/// </summary>
		private bool IsVidOnlyQuery(SqlQueryStatement statement)
		{
			bool result;
			bool empty = statement.GetOrderBy().Size() <= 0;
			if (!empty) {
				result = false;
			} else {
				empty = statement.GetJoins().Size() <= 0;
				if (!empty) {
					result = false;
				} else {
					empty = statement.GetGroupBy().Size() <= 0;
					if (!empty) {
						result = false;
					} else {
						SqlCollection<SqlColumn> columns = statement.GetColumns();
						result = columns.Size() == 1 && columns.Get(0).Equals("Vid");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null when the column has no condition or when an IN condition has a null value
		/// list.
		/// </summary>
		private SqlCriteria BuildCriteria(string column)
		{
			if (!ColumnConditions.ContainsKey(column)) {
				return null;
			}

			SqlCriteria criteria = null;
			ColumnCondition condition = ColumnConditions.Get(column);
			ComparisonType comparison = condition.GetOperator();
			if (comparison == ComparisonType.IN) {
				ItemList<string> values = condition.GetValues();
				if (values != null) {
					int count = values.Count();
					SqlExpression[] items = new SqlExpression[count];
					for (int index = 0; index < count; index++) {
						string value = values.Get(index);
						if (value == null) {
							// A null entry in the IN list becomes SQL NULL rather than an empty
							// string.
							items[index] = new SqlValueExpression(SqlValue.GetNullValueInstance());
						} else {
							items[index] = new SqlValueExpression(new SqlValue(SqlValueType.STRING, value));
						}
					}
					SqlExpression expression = new SqlExpressionList(items);
					criteria = new SqlCriteria(new SqlGeneralColumn(condition.GetColumnName()), comparison, expression);
				}
			} else {
				// An EQUAL comparison sends its value as an integer, and every other non-IN
				// operator sends it as a string.
				SqlValueType valueType = comparison == ComparisonType.EQUAL ? SqlValueType.INTEGER : SqlValueType.STRING;
				SqlExpression expression = new SqlValueExpression(new SqlValue(valueType, condition.GetValue()));
				criteria = new SqlCriteria(new SqlGeneralColumn(condition.GetColumnName()), comparison, expression);
			}

			return criteria;
		}
	}
}
