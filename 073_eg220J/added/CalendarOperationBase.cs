using EvdeFen.Objects;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace eg220J {
	/// <summary>
	/// The base of the statement operations: N reads the context (k), the connection (V), the parsed statement
	/// (cfl), its table (F) and columns (T), builds the request (X) from the statement and starts the request's
	/// input item (v).
	/// </summary>
	internal abstract class CalendarOperationBase {
		protected OperationContext k;
		protected LWL v;
		protected CalendarConnection V;
		protected SqlParser cfl;
		protected TableInfo F;
		protected GV T;
		protected CalendarRequestBuilder X;

		protected void N(OperationContext context) {
			k = context;
			V = (CalendarConnection)context.Ky("connection");
			v = new LWL();
		}

		protected void N(OperationContext context, StatementType statementType) {
			N(context);
			cfl = (SqlParser)context.Ky("query");
			string tableName = cfl.GetStatement().GetTableName();
			F = V.Table(tableName);
			T = new GV(V.GetColumns(null, null, F.GetTableName()));
			X = new CalendarRequestBuilder();
			X.set_Table(F);
			X.set_ColumnsInfo(T);
			X.Build_SqlStatemet(cfl.GetStatement(), statementType);
			// The conditions the service does not take, which the chain (CalendarDataAccess) applies to the rows that come back.
			context.Put("criteriaNotSupported", X.Get_CriteriaNotSupported());
		}

		/// <summary>Refuses a statement that sets an unknown or read-only column.</summary>
		protected void G(SqlCollection<SqlColumn> columns) {
			foreach(SqlColumn column in columns) {
				ColumnInfo info = T.v(column.GetColumnName());
				if(info.GetIsReadonly()) {
					throw new ProviderException("500", IC.Ce("The column {1} is read-only in the [{0}] table.", new string[] { F.GetTableName(), info.GetColumnName() }));
				}
			}
		}

		/// <summary>
		/// The JSON body of the values: each under its internal name, where '_' goes one object down
		/// (start_dateTime gives {"start":{"dateTime":...}}); booleans and numbers as such.
		/// </summary>
		protected string f(yfH<CalendarRequestBuilder.SqlParam> parameters) {
			JObject body = new JObject();
			foreach(CalendarRequestBuilder.SqlParam parameter in parameters) {
				string internalName = parameter.ColumnInfo.GetExtraInfo("other:internalcolumnname");
				string[] path = (IC.Ui(internalName) ? parameter.ColumnName : internalName).Split('_');
				JObject parent = body;
				for(int i = 0; i < path.Length - 1; i++) {
					JObject child = parent[path[i]] as JObject;
					if(child == null) {
						child = new JObject();
						parent[path[i]] = child;
					}
					parent = child;
				}
				parent[path[path.Length - 1]] = ValueOf(parameter.Value, parameter.ColumnInfo.GetDataType());
			}
			return body.ToString(Newtonsoft.Json.Formatting.None);
		}

		/// <summary>Asks the reader for a column's values as a comma-separated list.</summary>
		protected void f(ColumnInfo column, string repeatXPath) {
			v.gd("commaseparatedxpaths#", CM.XPathOf(column, "other:internalcolumnname", repeatXPath));
			v.gd("commaseparatednames#", column.GetColumnName());
		}

		private static JToken ValueOf(string value, int dataType) {
			if(value == null) {
				return JValue.CreateNull();
			}
			long number;
			if(dataType == 3) {
				return new JValue(IC.Z(value, false));
			}
			if((dataType == 10 || dataType == 11 || dataType == 12) && long.TryParse(value, out number)) {
				return new JValue(number);
			}
			return new JValue(value);
		}
	}

	/// <summary>The operations' names for the request builder's members.</summary>
	internal static class CalendarRequestBuilderMembers {
		public static void N(this CalendarRequestBuilder request, RequestParameter parameter) {
			request.set_services(parameter);
		}

		public static string t(this CalendarRequestBuilder request) {
			return request.get_ServiceRequest();
		}

		public static bool k(this CalendarRequestBuilder request) {
			return request.get_CollectionRequest();
		}

		public static string A(this CalendarRequestBuilder request) {
			return request.Get_Allday();
		}

		public static yfH<CalendarRequestBuilder.SqlParam> O(this CalendarRequestBuilder request, SqlCollection<SqlColumn> columns) {
			return request.Get_SqlParams(columns);
		}
	}
}
