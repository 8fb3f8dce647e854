/*
 * Gives short-named aliases to the query helpers and lists: each static field copies another
 * static member, and each method only forwards its arguments to a descriptively named helper and
 * returns that helper's result. V(TableInfo) is the only method that chains two helpers. The
 * nested ReadColumns visitor walks a statement's WHERE criteria and ORDER BY expressions and
 * gathers the column names it meets.
 */
using EvdeFen.Sql;

namespace HubSpotConnector {
	/// <summary>The short names by which the part's other files call the queries' helpers and lists.</summary>
	internal partial class HubSpotQueries {
		/// <summary>
		/// The fields dpb and p hold the same value, as do r and PipelineTable. Each field is set
		/// once, when the class initializes, so a later assignment to one changes neither its twin
		/// nor the source member.
		/// </summary>
		public static string dpb = ContactsTable;
		public static string p = ContactsTable;
		public static string r = LeadsTable;
		public static string PipelineTable = LeadsTable;
		public static string M = EnumerationDataType;
		public static string J = NumberDataType;
		public static string[] T = DataTypes;
		public static string[] x = FieldTypes;
		public static string[] N = ObjectTableNames;
		public static string[] P = MetadataTableTypes;
		public static string[] dpc = SpecialTables;
		/// <summary>The default property terms taken out of custom tables' display names; the part names none.</summary>
		public static string[] DefaultProperties = new string[0];

		/// <summary>
		/// This overload of t and GetUrl take the same arguments and return the same endpoint. The
		/// other t overload, which takes two bools, returns the base URL instead.
		/// </summary>
		public static string t(string tableName, string[] extraInfo, StatementType type, string schemaName) {
			return GetEndpoint(tableName, extraInfo, type, schemaName);
		}

		public static string GetUrl(string tableName, string[] extraInfo, StatementType type, string schemaName) {
			return GetEndpoint(tableName, extraInfo, type, schemaName);
		}

		public static string t(bool useRootUrl, bool useV4) {
			return GetBaseUrl(useRootUrl, useV4);
		}

		public static string k(string tableName) {
			return GetRecordUrlFormat(tableName);
		}

		internal static string E(HubSpotQueryBuilder builder, TableInfo table, LookupDictionary<string, FilterEntry> filters, bool usePost, bool useRootUrl, int pageSize, string nextPage, bool archived, SqlStatement statement, PropertyGroup mapper, bool useV4) {
			return BuildSelectUrl(builder, table, filters, usePost, useRootUrl, pageSize, nextPage, archived, statement, mapper, useV4);
		}

		/// <summary>
		/// Resolves the table to its object type first and then maps that type to an id. The string
		/// overload skips the first step.
		/// </summary>
		public static string V(TableInfo table) {
			return GetObjectTypeId(GetObjectType(table));
		}

		public static string V(string objectType) {
			return GetObjectTypeId(objectType);
		}

		internal static string W(HubSpotQueryBuilder builder, bool useRootUrl, TableInfo table, StatementType type, bool useTableAssociations, bool useV4) {
			return GetBatchUrl(builder, useRootUrl, table, type, useTableAssociations, useV4);
		}

		internal static string V(TableInfo table, LookupDictionary<string, FilterEntry> filters, bool useRootUrl, bool useV4) {
			return GetUpdateUrl(table, filters, useRootUrl, useV4);
		}

		internal static string j(HubSpotQueryBuilder builder, bool useRootUrl, bool useV4) {
			return GetSelectUrl(builder, useRootUrl, useV4);
		}

		/// <summary>
		/// The two E overloads differ by parameter list. This one, with a StatementType and no
		/// paging arguments, builds the write URL, while the longer one builds the select URL.
		/// </summary>
		internal static string E(HubSpotQueryBuilder builder, TableInfo table, LookupDictionary<string, FilterEntry> filters, StatementType type, bool useRootUrl, bool useTableAssociations, bool useV4) {
			return GetWriteUrl(builder, table, filters, type, useRootUrl, useTableAssociations, useV4);
		}

		internal static ColumnInfo o(PropertyGroup mapper, string tableAlias, string columnName) {
			return FindColumn(mapper, tableAlias, columnName);
		}

		public static string g(PropertyGroup mapper, SqlCollection<string> columnNames, string infoName) {
			return GetColumnExtraInfo(mapper, columnNames, infoName);
		}

		internal static void B(ActionContext context, MetadataItem item) {
			AddOAuthScopes(context, item);
		}

		/// <summary>The names of the columns a statement's WHERE and ORDER BY read.</summary>
		internal sealed class ReadColumns : SqlModifier {
			private readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

			/// <summary>
			/// Names from WHERE come before names from ORDER BY, and duplicates are kept, so a
			/// column that is both filtered and sorted on appears twice. A statement with neither
			/// clause yields an empty list.
			/// </summary>
			internal static System.Collections.Generic.List<string> Of(SqlStatement statement) {
				ReadColumns reader = new ReadColumns();
				// A statement with no WHERE has null criteria, so the criteria are visited only
				// when present.
				if (statement.GetCriteria() != null) {
					reader.Visit(statement.GetCriteria());
				}
				if (statement is SqlQueryStatement) {
					foreach (SqlOrderSpec order in ((SqlQueryStatement)statement).GetOrderBy()) {
						reader.Visit(order.GetExpr());
					}
				}
				return reader.names;
			}

			protected override SqlColumn Visit(SqlColumn column) {
				// Records the name, then hands off to the base visit, which supplies the node that
				// is returned.
				names.Add(column.GetColumnName());
				return base.Visit(column);
			}
		}
	}
}
