/*
 * Splits a SQL statement's select list into two ColumnSelector arrays, MainColumns and
 * JoinColumns, and records on each selector its position in that list. Create runs SplitColumns
 * once over the statement's columns and turns both lists into the readonly arrays.
 */
using System;

namespace MongoSqlBridge
{
	internal sealed class ColumnMapping {
		public readonly ColumnSelector[] MainColumns;
		public readonly ColumnSelector[] JoinColumns;

		private ColumnMapping(ColumnSelector[] main, ColumnSelector[] join) {
			this.MainColumns = main;
			this.JoinColumns = join;
		}

		public static ColumnMapping Create(EvdeFen.Sql.SqlStatement statement, CommandContext context) {
			EvdeFen.Sql.SqlTable table = statement.GetTable();
			ItemList<ColumnSelector> mainList =  new ItemList<ColumnSelector>();
			ItemList<ColumnSelector> joinList =  new ItemList<ColumnSelector>();

			SplitColumns(statement.GetColumns(), table, mainList, joinList, context);
			ColumnMapping mapping =  new ColumnMapping(mainList.v(), joinList.v());
			return mapping;
		}

		/// <summary>
		/// pk is filled into MainColumns and rk into JoinColumns. Each selector's X is the column's
		/// index i in the select list, so values can be placed back in statement order.
		/// </summary>
		private static void SplitColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, EvdeFen.Sql.SqlTable t, ItemList<ColumnSelector> pk, ItemList<ColumnSelector> rk, CommandContext context) {
			int i = 0;
			while (i < columns.Size()) {
				EvdeFen.Sql.SqlColumn column = columns.Get(i);
				// A column equal to context.kb goes to rk with kb as both names. One equal to
				// context.kF is read from "_id" and goes to pk.
				if (column.Equals(context.kb)) {
					ColumnSelector info = ColumnSelector.r(new[] {context.kb}, new[] {context.kb});
					info.X = i;

					rk.Add(info);
				} else if (column.Equals(context.kF)) {
					ColumnSelector info = ColumnSelector.r(new[] {"_id"}, new[] {"_id"});
					info.X = i;
					pk.Add(info);
				} else {
					ColumnSelector info;

					// Formula columns have no source column, so the alias is used for both names.
					// Plain columns map their column name to their alias.
					if (column is EvdeFen.Sql.SqlFormulaColumn) {
						info = ColumnSelector.r(new[] {column.GetAlias()}, new[] {column.GetAlias()});
					} else {
						info = ColumnSelector.r(new[] {column.GetColumnName()}, new[] {column.GetAlias()});
					}

					info.X = i;

					// A column with a table goes to rk when lH matches its table alias to t's
					// alias, and to pk otherwise. A column with no table goes to rk.
					if (column.GetTable() != null) {
						EvdeFen.Sql.SqlTable columnTable = column.GetTable();
						if (StringHelper.lH(columnTable.GetAlias(), t.GetAlias())) {
							rk.Add(info);
						}
						else {
							pk.Add(info);
						}
					}
					else {
						rk.Add(info);
					}
				}
				i ++;
			}
		}
	}
}
