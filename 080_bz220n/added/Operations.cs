using EvdeFen.Sql;

namespace bz220n
{
	/// <summary>
	/// The base of the listing, query and update operations (ListTablesOperation, ListColumnsOperation, SelectOperation, UpdateOperation, TestConnectionOperation): the part's XBase under the
	/// names these files call. d is XBase.initialize; c the context, E the request settings, x the connection, B the
	/// table's name, R the statement, Q and cta the table's columns and table, p the statement's request builder
	/// (RequestBuilder), T the page size, k the store code, V the service's URL, csz the schema's URL, g its reader, csy the
	/// values of the criteria that rows carry back; S names a table, q() gives key columns, q(name) whether a table
	/// is left out, L() the tables read without paging, n joins a name's parts.
	/// </summary>
	internal abstract class OperationBase : XBase
	{
		protected internal OperationContext c { get { return view; } }
		protected internal NamedValues E { get { return myProps; } }
		protected internal IDataConnection x { get { return dataConn; } }
		protected internal string B { get { return tableName; } }
		protected internal SqlParser R { get { return stmt; } }
		protected internal TableColumns Q { get { return tableInfo; } }
		protected internal TableInfo cta { get { return sqlTableInfo; } set { sqlTableInfo = value; } }
		protected internal RequestBuilder p { get { return nativeCachedTable; } }
		protected internal int T { get { return pagesize; } }
		protected internal string k { get { return build; } }
		protected internal static string V { get { return url; } }
		protected internal string csz { get { return schemaurl; } }
		protected internal SwaggerReader g { get { return tokenwstore; } }
		protected internal Xqp<string[]> csy { get { return urls; } }

		protected internal void d(OperationContext context) {
			initialize(context);
		}

		protected internal string S(string apiEndpoint, string endpoint, OperationMethod type) {
			return getTableName(apiEndpoint, endpoint, type);
		}

		protected internal aZm<string, string> q() {
			return getManagementIdColumns();
		}

		protected internal bool q(string table) {
			return shouldSkipTable(table);
		}

		protected internal aZm<string, string> L() {
			return getNoPaginationTables();
		}

		protected internal string n(string name) {
			return getSingularTableName(name);
		}
	}

	/// <summary>The INSERT operation the provider registers (MAGENTO2ADOOPS.INSERT): the part's EvdeFenInserter.</summary>
	internal class InsertOperation : EvdeFenInserter
	{
	}

	/// <summary>The DELETE operation the provider registers: the part's EvdeFenSelector (which deletes).</summary>
	internal class DeleteOperation : EvdeFenSelector
	{
	}

	/// <summary>The EXECUTEOPERATION operation the provider registers: the part's EvdeFenExecuter.</summary>
	internal class ExecuteOperation : EvdeFenExecuter
	{
	}

	/// <summary>
	/// The shared CREATESCHEMA operation (COREOPS.CREATESCHEMA), which writes a table's schema file by running the
	/// provider's schema scripts; no part holds the script runner, so it refuses.
	/// </summary>
	internal class CreateSchemaOperation : IOperation
	{
		public void lz(OperationContext context) {
			throw new mo("500", "CREATESCHEMA needs the schema script runner, which this build does not hold.");
		}

		public string tR() {
			return null;
		}
	}
}
