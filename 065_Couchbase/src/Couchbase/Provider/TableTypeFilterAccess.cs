/*
 * Filters and relabels table listings by service: with CouchbaseService n1ql every entry is
 * reported as TABLE, otherwise as VIEW. GetTables first rejects requests whose type list leaves
 * out that kind. It then asks the inner access for views and tables separately and merges them.
 */
using EvdeFen.Sql;
using System;

namespace Couchbase.Provider {
	internal class TableTypeFilterAccess : ProxyIDataAccess {
		private static TableInfo[] EmptyTables;

		private static string[] TableTypes;

		private static string[] ViewTypes;

		private bool useN1ql;

		public TableTypeFilterAccess(IDataConnection connection, IDataAccess inner)
			: base(connection, inner)
		{
			string value = connection.GetConnectionProperty("CouchbaseService");
			// Any other value selects the VIEW behaviour.
			useN1ql = StringUtils.nY(value, "n1ql");
		}

		static TableTypeFilterAccess()
		{
			EmptyTables = new TableInfo[0];
			TableTypes = new string[1] { "TABLE" };
			ViewTypes = new string[1] { "VIEW" };
		}

		/// <summary>
		/// A null type list means all types; otherwise true when any entry matches VIEW through
		/// StringUtils.nY.
		/// </summary>
		private bool IncludesViews(string[] tableTypes)
		{
			bool result;

			bool flag = tableTypes == null;

			if (flag)
			{
				result = true;
			}
			else
			{

				foreach (string text in tableTypes)
				{
					flag = StringUtils.nY(text, "VIEW");

					if (flag)
					{
						return true;
					}
				}

				result = false;
			}

			return result;
		}

		private bool IncludesTables(string[] tableTypes)
		{
			bool result;

			bool flag = tableTypes == null;

			if (flag)
			{
				result = true;
			}
			else
			{

				foreach (string text in tableTypes)
				{
					flag = StringUtils.nY(text, "TABLE");

					if (flag)
					{
						return true;
					}
				}

				result = false;
			}

			return result;
		}

		/// <summary>
		/// Returns the same object when the type already matches, else a copy differing only in
		/// type.
		/// </summary>
		private TableInfo WithTableType(TableInfo tableInfo, string tableType)
		{
			TableInfo result;

			bool flag = !StringUtils.nY(tableInfo.GetTableType(), tableType);

			if (flag)
			{
				result = TableInfo.CreateFrom(tableInfo, tableInfo.GetCatalogName(), tableInfo.GetSchemaName(), tableInfo.GetTableName(), tableType, tableInfo.GetProperties(), tableInfo.GetRemark(), tableInfo.GetIsHidden());
			}
			else
			{
				result = tableInfo;
			}

			return result;
		}

		/// <summary>
		/// Views are added before tables and names are compared lowercased, so the first occurrence
		/// wins; e.g. view Beers and table beers yield one entry, taken from the view list and
		/// relabeled to tableType.
		/// </summary>
		private TableInfo[] GetMergedTables(string catalog, string schema, string table, string tableType)
		{
			TableInfo[] tables = base.GetTables(catalog, schema, table, ViewTypes);
			TableInfo[] tables2 = base.GetTables(catalog, schema, table, TableTypes);
			KeyedDictionary<string, TableInfo> seen = new KeyedDictionary<string, TableInfo>();
			ItemList<TableInfo> list = new ItemList<TableInfo>();
			TableInfo[] array = tables;

			foreach (TableInfo tableInfo in array)
			{
				string key = tableInfo.GetTableName().ToLower();

				if (!seen.ContainsKey(key))
				{
					seen.L(key, tableInfo);
					list.Add(WithTableType(tableInfo, tableType));
				}
			}

			array = tables2;

			foreach (TableInfo tableInfo2 in array)
			{
				string key2 = tableInfo2.GetTableName().ToLower();

				if (!seen.ContainsKey(key2))
				{
					seen.L(key2, tableInfo2);
					list.Add(WithTableType(tableInfo2, tableType));
				}
			}

			return list.p();
		}

		/// <summary>
		/// E.g. in n1ql mode a request for {"VIEW"} returns no rows, while null or {"TABLE"}
		/// returns the merged list typed TABLE.
		/// </summary>
		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes)
		{
			bool flag = useN1ql && !IncludesTables(tableTypes);

			if (flag)
			{
				return EmptyTables;
			}

			if (!useN1ql && !IncludesViews(tableTypes))
			{
				return EmptyTables;
			}

			return (!useN1ql) ? GetMergedTables(catalog, schema, table, "VIEW") : GetMergedTables(catalog, schema, table, "TABLE");
		}
	}
}
