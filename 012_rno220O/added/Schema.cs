using System;
using System.Collections.Generic;
using System.Data.CData.QuickBooksOnline;
using System.Text;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace rno220O {
	/// <summary>
	/// A table of the provider: its entity (other:entityname), object type (other:objecttype) and line key
	/// (other:linekey) as extra information.
	/// </summary>
	internal class QboTableInfo : TableInfo {
		public QboTableInfo(string name, string entity, string objectType, string lineKey)
			: base("QuickBooksOnline", "QuickBooksOnline", name, "TABLE", null, null, false, new List<string> { "other:entityname", entity, "other:objecttype", objectType, "other:linekey", lineKey }) {
		}
	}

	/// <summary>
	/// Lists the tables: the QuickBooks Online entities the provider's operations name (the line items of a
	/// transaction as IPPLineItem tables keyed by Line).
	/// </summary>
	internal class TableLister {
		private static readonly string[][] Tables = {
			new[] { "Accounts", "Account", "IPPEntity", "" },
			new[] { "Bills", "Bill", "IPPTransaction", "" },
			new[] { "Class", "Class", "IPPEntity", "" },
			new[] { "CompanyInfo", "CompanyInfo", "IPPEntity", "" },
			new[] { "Customers", "Customer", "IPPEntity", "" },
			new[] { "Departments", "Department", "IPPEntity", "" },
			new[] { "Employees", "Employee", "IPPEntity", "" },
			new[] { "InvoiceLineItems", "Invoice", "IPPLineItem", "Line" },
			new[] { "Invoices", "Invoice", "IPPTransaction", "" },
			new[] { "Items", "Item", "IPPEntity", "" },
			new[] { "PaymentMethods", "PaymentMethod", "IPPEntity", "" },
			new[] { "Preferences", "Preferences", "IPPEntity", "" },
			new[] { "Vendors", "Vendor", "IPPEntity", "" }
		};

		private readonly aC connection;

		public TableLister(aC connection) {
			this.connection = connection;
		}

		public TableInfo[] W(string filter) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach(string[] table in Tables) {
				if(dK.jV(filter) || dK.Tl(filter, table[0])) {
					tables.Add(new QboTableInfo(table[0], table[1], table[2], table[3]));
				}
			}
			return tables.ToArray();
		}

		public QboTableInfo Find(string name) {
			foreach(string[] table in Tables) {
				if(dK.Tl(name, table[0])) {
					return new QboTableInfo(table[0], table[1], table[2], table[3]);
				}
			}
			throw new CodedException("500", "The table " + name + " does not exist.");
		}
	}

	/// <summary>
	/// Lists a table's columns as the service gives them: the leaves (Id, DisplayName, PrimaryEmailAddr_Address...)
	/// of the entities of a query's first page, typed by TypeOf.
	/// </summary>
	internal class ColumnLister {
		private readonly aC connection;

		public ColumnLister(aC connection) {
			this.connection = connection;
		}

		public ColumnInfo[] W(string table, string column) {
			QboTableInfo info = new TableLister(connection).Find(table);
			RequestContext context = SearchOperation.Context(connection, info, "SELECT * FROM " + info.GetExtraInfo("other:entityname") + " MAXRESULTS 1000");
			List<ColumnInfo> columns = new List<ColumnInfo>();
			if(context.Rows.Fh() > 0) {
				foreach(string name in Array.ConvertAll(RowsResultSet.Of(context.Rows, null).GetMetadata(), c => c.GetColumnName())) {
					if(dK.jV(column) || dK.Tl(column, name)) {
						columns.Add(new ColumnInfo(columns.Count + 1, "QuickBooksOnline", "QuickBooksOnline", table, name, TypeOf(name), 2000, 0, 0, false, true, false, true, false, dK.Tl(name, "Id"), false, null, null, (IList<string>)null));
					}
				}
			}
			return columns.ToArray();
		}

		/// <summary>
		/// A column's type (a DbType code) as QuickBooks' schema types its leaves: amounts, balances, prices, quantities,
		/// rates, taxes, deposits, levels, reorder points and line numbers are numbers, its flags (BillableTime too) booleans,
		/// *Date dates, *Time (MetaData_CreateTime) date-times, the rest text.
		/// </summary>
		internal static int TypeOf(string name) {
			if(Regex.IsMatch(name, "(Amt|Amount|Balance|BalanceWithJobs|BalanceWithSubAccounts|Price|Qty|QtyOnHand|Rate|Cost|Percent|Tax|LineNum|Deposit|ReorderPoint|(^|_)Level)$", RegexOptions.IgnoreCase)) {
				return (int)System.Data.DbType.Decimal;
			}
			if(Regex.IsMatch(name, "(^|_)(Active|Taxable|Job|BillWithParent|SubAccount|IsProject|TrackQtyOnHand|Sparse|Vendor1099|Organization|ApplyTaxAfterDiscount|AllowOnline[A-Za-z]+|AllowIPNPayment|SalesTaxIncluded|PurchaseTaxIncluded|BillableTime)$", RegexOptions.IgnoreCase)) {
				return (int)System.Data.DbType.Boolean;
			}
			return (int)(name.EndsWith("Date") ? System.Data.DbType.Date : name.EndsWith("Time") ? System.Data.DbType.DateTime : System.Data.DbType.String);
		}
	}

	/// <summary>
	/// The search: a SELECT becomes QuickBooks queries ("SELECT * FROM Customer WHERE DisplayName = 'A' STARTPOSITION
	/// 1 MAXRESULTS 1000", then the next pages) run by the query operation (qbippGetObject); its rows are cached for
	/// the table, and the whole statement (its WHERE again, ORDER BY, the select list with its aliases and COUNT, and
	/// OFFSET/LIMIT where the query could not take them) is applied to them, typed, by the engine's RowFilter.
	/// </summary>
	internal class SearchOperation {
		public IResultSet Run(RequestContext request) {
			aC connection = (aC)request.jh("connection");
			SqlParser query = (SqlParser)request.jh("query");
			SqlStatement select = query.GetStatement();
			QboTableInfo table = new TableLister(connection).Find(select.GetTableName());
			StringBuilder text = new StringBuilder("SELECT * FROM ").Append(table.GetExtraInfo("other:entityname"));
			StringBuilder where = new StringBuilder();
			if(select.GetCriteria() != null) {
				Where(RowFilter.Without(select.GetCriteria(), c => c.GetLeft() is SqlColumn && Array.Exists(new[] { table.GetExtraInfo("other:entityname") + "Id", "LineId" }, k => dK.Tl(k, ((SqlColumn)c.GetLeft()).GetColumnName()))), where);
				// A line's parent id (InvoiceId), as an equality every row must meet, is its entity's Id.
				string parent = dK.jV(table.GetExtraInfo("other:linekey")) ? null : Metadata.GetCriteriaValue(select.GetCriteria(), table.GetExtraInfo("other:entityname") + "Id");
				if(parent != null) {
					where.Append(where.Length > 0 ? " AND " : "").Append("Id = ").Append(Quote(parent));
				}
			}
			// The service lists only the active entities of a table with Active unless its query names Active: all are
			// asked for where no Active equality is sent.
			StringBuilder active = new StringBuilder();
			Where(RowFilter.Without(select.GetCriteria(), c => !(c.GetLeft() is SqlColumn && dK.Tl(((SqlColumn)c.GetLeft()).GetColumnName(), "Active"))), active);
			if(active.Length == 0 && Array.IndexOf(new[] { "Account", "Class", "Customer", "Department", "Employee", "Item", "PaymentMethod", "Vendor" }, table.GetExtraInfo("other:entityname")) >= 0) {
				where.Append(where.Length > 0 ? " AND " : "").Append("Active IN (true, false)");
			}
			if(where.Length > 0) {
				text.Append(" WHERE ").Append(where);
			}
			// The service gives a query at most 1000 entities: its pages are read by STARTPOSITION (from the OFFSET on)
			// until one comes back short or the LIMIT is reached. Rows to be filtered, sorted or counted, and lines (a page
			// counts entities), are all read, from the first; so are rows made DISTINCT before the LIMIT.
			SqlQueryStatement rest = (SqlQueryStatement)select.Clone();
			bool whole = rest.GetCriteria() != null || !dK.jV(table.GetExtraInfo("other:linekey")) || rest.GetOrderBy() != null && rest.GetOrderBy().Count > 0 || new List<SqlColumn>(select.GetColumns()).Exists(c => c is SqlFormulaColumn) || rest.IsDistinct();
			if(!whole) {
				rest.SetOffsetExpr(null);
				rest.SetLimitExpr(null);
			}
			int limit = whole ? -1 : ((SqlQueryStatement)select).GetLimit();
			List<NamedValueSet> rows = new List<NamedValueSet>();
			for(int start = (whole ? 0 : Math.Max(((SqlQueryStatement)select).GetOffset(), 0)) + 1, size = 0; limit < 0 || rows.Count < limit; start += size) {
				size = limit < 0 ? 1000 : Math.Min(1000, limit - rows.Count);
				RequestContext context = Context(connection, table, text + " STARTPOSITION " + start + " MAXRESULTS " + size);
				rows.AddRange(context.Rows);
				if(context.Rows.Fh() < size) {
					break;
				}
			}
			List<string> names = null;
			if(!((SqlQueryStatement)select).IsAsteriskQuery()) {
				names = new List<string>();
				foreach(SqlColumn column in select.GetColumns()) {
					names.Add(column.GetColumnName());
				}
			}
			RowsResultSet result = RowsResultSet.Of(rows, names == null ? null : names.ToArray());
			List<string> cachedColumns = new List<string>();
			foreach(ColumnInfo column in result.GetMetadata()) {
				cachedColumns.Add(column.GetColumnName());
			}
			connection.My().Put(select.GetTableName(), cachedColumns.ToArray(), rows);
			// The rows hold the columns the service gave them and, as null, those the statement (its select list, and the
			// WHERE and ORDER BY of the rows read) names that none holds (a field left out where empty) but the table's
			// columns (ColumnLister) list, or all it names where the table has no entity; another is refused by RowFilter.
			List<string> columns = new List<string>(Array.ConvertAll(RowsResultSet.Of(rows, null).GetMetadata(), c => c.GetColumnName()));
			ColumnInfo[] known = null;
			List<string> named = new List<SqlColumn>(select.GetColumns()).FindAll(c => c.GetExpr() == c && !(c is SqlFormulaColumn) && !(c is SqlWildcardColumn)).ConvertAll(c => c.GetColumnName());
			Func<string, object> name = n => { named.Add(n); return null; };
			if(rows.Count > 0 && select.GetCriteria() != null) {
				RowFilter.Matches(select.GetCriteria(), name);
			}
			foreach(SqlOrderSpec spec in rows.Count > 0 && rest.GetOrderBy() != null ? rest.GetOrderBy() : new SqlCollection<SqlOrderSpec>()) {
				RowFilter.Evaluate(spec.GetExpr(), name);
			}
			foreach(string column in named) {
				if(!columns.Exists(c => dK.Tl(c, column)) && ((known = known ?? new ColumnLister(connection).W(table.GetTableName(), null)).Length == 0 || Array.Exists(known, c => dK.Tl(c.GetColumnName(), column)))) {
					columns.Add(column);
				}
			}
			return RowFilter.Apply(RowsResultSet.Of(rows, columns.ToArray()), rest);
		}

		/// <summary>
		/// Runs a QuickBooks query on the connection and returns the context holding its rows.
		/// </summary>
		internal static RequestContext Context(aC connection, QboTableInfo table, string query) {
			NameValues inputs = new NameValues();
			ConnectionSettings.Apply(inputs, connection);
			inputs.Fj("entityname", table.GetExtraInfo("other:entityname"));
			inputs.Fj("query", query);
			if(!dK.jV(table.GetExtraInfo("other:linekey"))) {
				// A line-item table's rows are the lines (the element its line key names) of the entity's query.
				inputs.Fj("xpath", "/IntuitResponse/QueryResponse/" + table.GetExtraInfo("other:entityname") + "/" + table.GetExtraInfo("other:linekey"));
			}
			RequestContext context = new RequestContext(inputs);
			context.SetObject("connection", connection);
			new GetObjectHandler().br(context);
			return context;
		}

		/// <summary>
		/// The WHERE clause in QuickBooks' query language: the AND-joined comparisons (=, &lt;, &gt;, &lt;=, &gt;=, LIKE
		/// on text without _) of an entity's own field with a value that every row must meet; values are quoted, a quote
		/// escaped with a backslash, but a boolean's (= true or = false only); a date's only as yyyy-MM-dd. The rest (OR,
		/// NOT, IN, IS NULL, &lt;&gt;, nested fields) is left to the rows (RowFilter).
		/// </summary>
		private static void Where(SqlConditionNode criteria, StringBuilder text) {
			SqlCondition condition = criteria as SqlCondition;
			if(condition != null) {
				if(condition.GetLogicOp() != SqlLogicalOperator.And) {
					return;
				}
				Where(condition.GetLeft(), text);
				Where(condition.GetRight(), text);
				return;
			}
			SqlCriteria leaf = criteria as SqlCriteria;
			if(leaf == null || !(leaf.GetLeft() is SqlColumn) || !(leaf.GetRight() is SqlValueExpression) || Array.IndexOf(new[] { ComparisonType.EQUAL, ComparisonType.BIGGER, ComparisonType.BIGGER_EQUAL, ComparisonType.SMALLER, ComparisonType.SMALLER_EQUAL, ComparisonType.LIKE }, leaf.GetOperator()) < 0) {
				return;
			}
			StringValue name = new StringValue();
			StringValue value = new StringValue();
			Metadata.ParseCriteria(leaf, name, value, null, leaf.GetOperator(), null);
			if(name.Value == null || value.Value == null || name.Value.Contains("_") || leaf.GetOperator() == ComparisonType.LIKE && (value.Value.Contains("_") || leaf.GetEscape() != null || ColumnLister.TypeOf(name.Value) != (int)System.Data.DbType.String)
				|| ColumnLister.TypeOf(name.Value) == (int)System.Data.DbType.Boolean && (leaf.GetOperator() != ComparisonType.EQUAL || !Regex.IsMatch(value.Value, "^(true|false)$", RegexOptions.IgnoreCase))
				|| ColumnLister.TypeOf(name.Value) == (int)System.Data.DbType.Date && !Regex.IsMatch(value.Value, "^\\d{4}-\\d{2}-\\d{2}$")) {
				return;
			}
			text.Append(text.Length > 0 ? " AND " : "").Append(name.Value).Append(' ').Append(SqlCriteria.GetOperatorAsString(leaf.GetOperator())).Append(' ')
				.Append(ColumnLister.TypeOf(name.Value) == (int)System.Data.DbType.Boolean ? value.Value.ToLowerInvariant() : Quote(value.Value));
		}

		/// <summary>A text value as a quoted literal of the service's query, its backslashes and quotes escaped.</summary>
		private static string Quote(string value) {
			return "'" + value.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
		}
	}

	/// <summary>
	/// The connection test: a query of the company's information, which fails without a working company and token.
	/// </summary>
	internal class TestConnectionHandler : IRequestHandler {
		public void br(OperationContext context) {
			aC connection = (aC)context.jh("connection");
			if(dK.jV(connection.GetConnectionProperty("CompanyId"))) {
				throw new CodedException("500", "The CompanyID must be specified in order to communicate with QuickBooks Online.");
			}
			SearchOperation.Context(connection, new TableLister(connection).Find("CompanyInfo"), "SELECT * FROM CompanyInfo");
		}

		public string bt() {
			return "";
		}
	}

	/// <summary>
	/// The authorization URL a user opens to grant the app access (no request is sent).
	/// </summary>
	internal class AuthorizationUrlHandler : IRequestHandler {
		public void br(OperationContext context) {
			string clientId = dK.xl(context.jd("client_id"), "OAuth Client ID must be specified.");
			string url = "https://appcenter.intuit.com/connect/oauth2?client_id=" + dK.jd(clientId) + "&scope=" + dK.jd(dK.TB(context.jd("scope"), "com.intuit.quickbooks.accounting")) + "&redirect_uri=" + dK.jd(context.jd("callbackurl")) + "&response_type=code&state=" + dK.jd(context.jd("state"));
			context.qh("URL", url);
			context.jP();
		}

		public string bt() {
			return "";
		}
	}

	/// <summary>
	/// Sends an invoice by e-mail: POST /v3/company/{realmId}/invoice/{id}/send (sendTo when given).
	/// </summary>
	internal class SendInvoiceHandler : ServiceOperationBase, IRequestHandler {
		public void br(OperationContext context) {
			U = context;
			H(true);
			string baseUrl = dK.jV(U.jd("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : U.jd("CustomBaseURL");
			string id = dK.xl(U.jd("InvoiceId"), "InvoiceId is required for this operation.");
			NamedValueMap parameters = new NamedValueMap();
			if(!dK.jV(U.jd("SendTo"))) {
				parameters.B("sendTo", dK.jd(U.jd("SendTo")));
			}
			parameters.B("minorversion", dK.TB(U.jd("minorversion"), "8"));
			ServiceOperationBase.HttpExchange request = new ServiceOperationBase.HttpExchange(U.jj());
			request.p.hF("application/octet-stream");
			string response = u(request, "POST", baseUrl + "/v3/company/" + dK.jd(U.jd("realmid")) + "/invoice/" + dK.jd(id) + "/send", parameters, U.jd("qbedition"), "", I);
			new ChangeResponseReader(U).J("/IntuitResponse", "Invoice", response);
		}

		public string bt() {
			return "";
		}
	}

	/// <summary>
	/// The capabilities a table reports (TableCapabilities).
	/// </summary>
	internal interface ITableCapabilities {
		string[] rW(string catalog, string schema, string tableName);
	}

	// The operation types ProviderRegistry registers by name and nothing here looks up again: where a named operation of the
	// same role exists they are that one.
	internal class VuC : DeleteOperation { }
	internal class Vuo : ReportOperation { }
	internal class Vul : OAuthOperation { }
	internal class Vuq : PassThroughOperation { }
	internal class Vud : OperationBase { }
	internal class Vuh : OperationBase { }
	internal class Vuu : OperationBase { }
	internal class VuV : OperationBase { }
	internal class Vum { }
	internal class VuK { }
}
