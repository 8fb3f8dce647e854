/*
 * Query rewriter for association objects. It creates an enabled AssociationRequestBuilder. Before
 * a DELETE on an association table is allowed, it checks that the statement's criteria name the
 * required columns. With the ExpandAssociations connection property set, the one required column
 * is built from the object type and "id" and lowercased; otherwise the required columns are id and
 * type.
 */
using System;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class ObjectAssociationQuery : HubSpotQueryRewriter
	{
		protected internal override HubSpotQueryBuilder CreateRequest()
		{
			AssociationRequestBuilder builder = new AssociationRequestBuilder();
			builder.SetEnabled(true);
			return builder;
		}

		public override IQueryEvaluationResult CanExecuteCUD(SQLQuery query)
		{
			SqlStatement statement = query.GetQuery().GetStatement();
			bool isDelete = query.GetQuery().GetStatementType() == StatementType.DELETE;
			TableInfo table = ColumnLookup.r(this.brd, statement.GetTableName(), false);

			if (AssociationTable.IsAssociationTable(table) && isDelete)
			{
				ItemList<string> requiredColumns = this.GetRequiredColumns(table.GetExtraInfo("other:objecttype"));
				ValidateRequiredColumns(statement, requiredColumns);
			}

			return base.CanExecuteCUD(query);
		}

		private ItemList<string> GetRequiredColumns(string objectType)
		{
			bool expandAssociations = StringHelper.oh(this.brd.GetConnectionProperty("ExpandAssociations"), false);
			ItemList<string> requiredColumns = new ItemList<string>();

			if (expandAssociations)
			{
				requiredColumns.Add(StringHelper.Sk("{0}id", objectType).ToLower());
			}
			else
			{
				requiredColumns.Add("id");
				requiredColumns.Add("type");
			}

			return requiredColumns;
		}

		/// <summary>
		/// Column names are compared in lower case, and a repeated reference is counted once. So
		/// two conditions on id with none on type still fall short of the required count.
		/// </summary>
		private void ValidateRequiredColumns(SqlStatement statement, ItemList<string> requiredColumns)
		{
			ItemList<SqlColumn> columns = new ItemList<SqlColumn>();
			SqlUtilities.CollectColumns(statement.GetCriteria(), columns);
			ItemList<string> foundColumns = new ItemList<string>();

			using (ItemEnumerator<SqlColumn> columnEnumerator = columns.Y())
			{
				while (columnEnumerator.MoveNext())
				{
					string columnName = columnEnumerator.Current.GetColumnName().ToLower();

					if (requiredColumns.Contains(columnName) && !foundColumns.Contains(columnName))
					{
						foundColumns.Add(columnName);
					}
				}
			}

			if (foundColumns.Eh() < requiredColumns.Eh())
			{
				// The error lists every required column joined with " and ", not only the missing
				// ones.
				throw ErrorFactory2.CreateRequiredColumnsError(StringHelper.mq(" and ", requiredColumns));
			}
		}

		protected internal override bool EvaluateColumn(SqlColumn column, IFunctionResolver resolver)
		{
			bool canFetch = CanFetchColumn(column, resolver);

			return canFetch;
		}
	}
}
