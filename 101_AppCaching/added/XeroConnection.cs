using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace App.Caching
{
	/// <summary>
	/// A view of the provider: the Xero service it belongs to, its properties (Resource, RepeatElement,
	/// SubRepeatElement, SupportsWhere, History, ...) and its columns (extra info "other:xPath", "other:xeroId",
	/// "other:isarray", "Required", ...).
	/// </summary>
	internal class XeroView
	{
		public readonly string Name;
		public readonly RequestBase.Oy Service;
		public readonly KeyValueMap<string, string> Properties;
		public readonly ColumnInfo[] Columns;

		public XeroView(string name, RequestBase.Oy service, KeyValueMap<string, string> properties, ColumnInfo[] columns)
		{
			Name = name;
			Service = service;
			Properties = properties;
			Columns = columns;
		}
	}

	/// <summary>
	/// The connection the request executor runs on: its properties (URL of the service, default
	/// https://api.xero.com; OAuthAccessToken; Timeout in seconds, default 60), its views, and IZ(), which makes the
	/// commands that run SQL through the executor.
	/// </summary>
	internal class XeroConnection : IDataConnection
	{
		private const string Catalog = "Xero";
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly KeyValueMap<string, XeroView> views = new KeyValueMap<string, XeroView>(StringComparer.OrdinalIgnoreCase);

		public XeroConnection(IEnumerable<XeroView> views)
		{
			foreach (XeroView view in views)
			{
				this.views.Put(view.Name, view);
			}
		}

		public string Url
		{
			get { return StringHelper.hv(GetConnectionProperty("URL"), "https://api.xero.com"); }
		}

		public int Timeout
		{
			get { return StringHelper.hQ(GetConnectionProperty("Timeout"), 60); }
		}

		public XeroView GetView(string name)
		{
			XeroView view = views.Get(name);
			if (view == null)
			{
				throw new XeroException("Xero", "The table '" + name + "' does not exist.");
			}
			return view;
		}

		/// <summary>The factory of the commands that run SQL on this connection.</summary>
		public CommandFactory IZ()
		{
			return new CommandFactory();
		}

		public string GetCatalogName()
		{
			return Catalog;
		}

		public string GetSchemaName()
		{
			return null;
		}

		public ItemList<string> ListConnectionPropertyNames()
		{
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name)
		{
			return properties.Get(name);
		}

		public void SetConnectionProperty(string name, string value)
		{
			properties.Put(name, value);
		}

		public CatalogInfo[] GetCatalogs()
		{
			return new CatalogInfo[0];
		}

		public SchemaInfo[] GetSchemas(string catalog)
		{
			return new SchemaInfo[0];
		}

		/// <summary>The views (all, or the one named table), each in the schema of its service.</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table)
		{
			List<TableInfo> rc = new List<TableInfo>();
			foreach (XeroView view in views.Values)
			{
				if ((table == null || StringHelper.hs(view.Name, table)) && (schema == null || StringHelper.hs(view.Service.ToString(), schema)))
				{
					rc.Add(new TableInfo(Catalog, view.Service.ToString(), view.Name, "VIEW", null, null, false, null));
				}
			}
			return rc.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view)
		{
			return GetTables(catalog, schema, view);
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table)
		{
			return GetView(table).Columns;
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure)
		{
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
		{
			return new SpParameterInfo[0];
		}

		public object GetDbOption(DbOptions option)
		{
			return null;
		}

		public void RegisterFunction(IFunction function)
		{
			throw new NotSupportedException("The Xero views take no user functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement)
		{
			return null;
		}

		public ILogger GetLogger()
		{
			return null;
		}
	}

	internal class CommandFactory
	{
		/// <summary>A command that runs sql (kind 1: a query, the only kind the executor asks for) on connection.</summary>
		public SqlCommandWrapper LX(XeroConnection connection, int kind, string sql)
		{
			return new SqlCommandWrapper(connection, sql);
		}
	}

	/// <summary>
	/// A SQL statement on a connection: PX parses it, runs it through the request executor (once more for each next
	/// page the rows of a query offer) and gives back the rows, with what the service did not take of a query applied
	/// to them.
	/// </summary>
	internal class SqlCommandWrapper
	{
		private readonly XeroConnection connection;
		private readonly string sql;

		public SqlCommandWrapper(XeroConnection connection, string sql)
		{
			this.connection = connection;
			this.sql = sql;
		}

		/// <summary>Runs the statement; each service call may take timeout seconds (0: no limit).</summary>
		public IResultSet PX(int timeout)
		{
			SqlParser query = SqlParser.Parse(sql);
			RequestRunner runner = new RequestRunner(connection, query);
			runner.Timeout = timeout;
			SqlQueryStatement select = query.GetStatement() as SqlQueryStatement;
			XeroRequestExecutor executor;
			int read = 0;
			do
			{
				executor = new XeroRequestExecutor();
				executor.ExecuteRequest(new RequestContext(connection, query, runner, null, null));
				// The rows of a page carry the token of the service's next page ("rows@next"); an asset list reads each
				// status in turn, so any status with a next page reads them all once more.
				runner.Next = select != null ? runner.Rows.Skip(read).Select(r => r.BF("rows@next")).LastOrDefault(n => !StringHelper.yu(n)) : null;
				read = runner.Rows.Count;
			}
			while (!StringHelper.yu(runner.Next));
			RowResultSet rows = new RowResultSet(connection.GetView(query.GetStatement().GetTable().GetName()).Columns, runner.Rows);
			if (select == null)
			{
				return rows;
			}
			select = (SqlQueryStatement) select.Clone();
			select.SetCriteria(null);
			foreach (SqlConditionNode condition in executor.n.Rest(!StringHelper.yu(executor.M.BF("where"))))
			{
				select.AddCondition(condition);
			}
			return RowFilter.Apply(rows, select);
		}
	}

	/// <summary>
	/// The rows a statement put out, read by the view's columns (each value in its column's type; text that does not
	/// read as that type stays text); a row that carries only "@affectedrows" adds to the affected rows and is not
	/// read as data.
	/// </summary>
	internal class RowResultSet : IResultSet
	{
		private readonly ColumnInfo[] columns;
		private readonly List<IRequestMessage> rows = new List<IRequestMessage>();
		private readonly int affected;
		private int position = -1;

		public RowResultSet(ColumnInfo[] columns, List<IRequestMessage> output)
		{
			this.columns = columns;
			foreach (IRequestMessage row in output)
			{
				// The executor puts out a row holding only "@affectedrows" for each write; the rows read back after
				// it keep the value beside their columns.
				if (row.Bt().Length == 1 && row.BF("@affectedrows") != null)
				{
					affected += StringHelper.hQ(row.BF("@affectedrows"), 0);
				}
				else
				{
					rows.Add(row);
				}
			}
		}

		public bool Previous()
		{
			return Absolute(position - 1);
		}

		public bool Next()
		{
			return Absolute(position + 1);
		}

		public bool Absolute(int row)
		{
			position = Math.Max(-1, Math.Min(row, rows.Count));
			return position >= 0 && position < rows.Count;
		}

		public void Close()
		{
			rows.Clear();
		}

		public ColumnInfo[] GetMetadata()
		{
			return columns;
		}

		public object GetValue(int colIndex)
		{
			return RowFilter.Typed(rows[position].BF(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType)
		{
			return GetValue(colIndex);
		}

		public int GetColumnCount()
		{
			return columns.Length;
		}

		public int GetRowsAffected()
		{
			return affected;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
			// The rows are all read before the result set is made, so there is no next page to watch.
		}
	}
}
