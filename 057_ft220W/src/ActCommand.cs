/*
 * Base for the SQL commands: it loads connection settings, turns the parsed statement into a
 * configured ActQueryParser, and writes column values into a JSON request body. dT must run first,
 * because it fills currentContext, connection, settings, pageSize and apiUrl, which the other
 * members and the subclasses read. PrepareStatement calls dT itself before it reads the query.
 */
using EvdeFen.Sql;

namespace ft220W {
	internal class ActCommand : Eas {
		protected internal ENQ currentContext;
		protected internal oXN connection;
		protected internal ENI settings;
		protected internal osa tableInfo;
		protected internal ActQueryParser parser;
		protected internal SqlParser sqlParser;
		protected internal int pageSize;
		/// <summary>
		/// Must run before any member that reads settings, connection or apiUrl.
		/// CommonUtils.ApplySettings checks the required connection properties and sets the token.
		/// apiUrl is the url setting followed by '/api/'.
		/// </summary>
		public override void dT(ENQ context) {
			currentContext = context;
			connection = (oXN)currentContext.aK("connection");
			settings = currentContext.dS();
			oCm.RJ(settings, errorMessagePaths, errorTypePaths);
			oCm.Rl(context.dh(), settings, true);
			CommonUtils.ApplySettings(context, settings);
			pageSize = oCm.bC(settings.hr("PageSize"), 5000);
			apiUrl = settings.hr("url") + "/api/";
		}
		/// <summary>
		/// A parser is configured only for SELECT, INSERT, UPDATE and DELETE. It receives the
		/// statement type, statement, tableInfo and tableName in that order. A missing query raises
		/// error 500, and any other statement type raises 'SQL Operation not supported'.
		/// </summary>
		public void PrepareStatement(ENQ context) {
			this.dT(context);
			sqlParser = (SqlParser)context.aK("query");
			if (sqlParser == null) {
				throw ScriptErrors.E("500", "The SQL statement must not be empty.", new object[0]);
			}
			StatementType statementType = sqlParser.GetStatementType();
			switch (statementType) {
			case StatementType.SELECT:
			case StatementType.INSERT:
			case StatementType.UPDATE:
			case StatementType.DELETE:
				SqlStatement statement = sqlParser.GetStatement();
				string tableName = statement.GetTableName();
				tableInfo = oYo.H(currentContext, tableName);
				this.parser = new ActQueryParser();
				this.parser.z(statementType);
				this.parser.t(statement);
				this.parser.j(tableInfo);
				this.parser.D(tableName);
				break;
			default:
				throw ScriptErrors.E("", "SQL Operation not supported", new object[]{oYo.Ed(statementType)});
			}
		}
		/// <summary>
		/// For UPDATE, the id column goes to /json/id and other key columns are left out of the
		/// body. Columns that have OTHER:AGGREGATE become id arrays. hasRequired starts from
		/// oCm.Ah(requiredColumn) and turns true once a column name matches requiredColumn; if it
		/// is still false after the loop, 'Column {0} is required' is thrown.
		/// </summary>
		public override string Tp(object values, string path) {
			ovF json = new ovF();
			string requiredColumn = null;
			if (b != null) {
				requiredColumn = b.GetExtraInfo("requiredcolumn");
			}
			dQB<string, ColumnValue> items = (dQB<string, ColumnValue>)values;
			bool hasRequired = oCm.Ah(requiredColumn);
			foreach (string key in GetSortedKeys(items)) {
				ColumnValue item = items.A(key);
				if (oCm.VU(item.k().GetColumnName(), requiredColumn)) {
					hasRequired = true;
				}
				if (sqlParser.GetStatementType() == StatementType.UPDATE) {
					if (oCm.VU(item.k().GetColumnName(), "id")) {
						json.k("/json/id", item.y(), ovQ<oBz>.cvu);
						continue;
					} else if (item.k().GetIsKey()) {
						continue;
					}
				}
				string value = item.y();
				if (oCm.Ah(item.n())) {
					throw new ENT("505", item.i() + " field is read only!");
				}
				if (!oCm.Ah(item.k().GetExtraInfo("OTHER:AGGREGATE"))) {
					value = ToIdArray(value);
					json.G(item.n(), value);
				} else {
					json.k(item.n(), value, oYo.kq(item.k().GetDataType(), ovQ<oBz>.cvu));
				}
			}
			if (!hasRequired) {
				throw ScriptErrors.E("", "Column {0} is required", new object[]{requiredColumn});
			}
			return json.ToString();
		}
		/// <summary>
		/// Each part that dEU.E yields for ',' loses its single quotes and is written at /json/id,
		/// followed by a comma. The last comma found by builder.F is then replaced by ']'. Example:
		/// '7','9' gives two objects, ids 7 and 9, between brackets.
		/// </summary>
		private string ToIdArray(string value) {
			string[] ids = dEU.E(value, ",");
			dEB builder = new dEB().lT("[");
			foreach (string id in ids) {
				ovF item = new ovF();
				item.k("/json/id", id.Replace("'", ""), ovQ<oBz>.cvu);
				builder.lT(item.ToString()).lT(",");
			}
			int lastComma = builder.F(",");
			builder.i(lastComma, lastComma + 1, "]");
			return builder.ToString();
		}
		private string[] GetSortedKeys(dQB<string, ColumnValue> items) {
			string[] keys = new string[items.y()];
			dQw enumerator = items.B();
			int index = 0;
			while (enumerator.VI()) {
				keys[index] = (string)enumerator.eZ();
				index++;
			}
			return oCm.qk(keys);
		}
		protected internal string apiUrl = "";
		private static string[] errorMessagePaths = new string[]{"/json/exceptionMessage", "/json/contactid"};
		private static string[] errorTypePaths = new string[]{"/json/exceptionType"};
	}
}
