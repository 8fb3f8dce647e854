using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;

using EvdeFen.Sql;

namespace bj220w {
	// sys_sqlinfo: Returns the SQL capabilities of the EvdeFen ADO.NET Provider.
	// Columns:
	// NAME (string) [KEY] Indexed The name of the SQL capabilities property.
	// VALUE (string) The value of the SQL cabilities property.
	internal sealed class Jira_SQLInfo : InternalTable {
		/// <summary>
		/// Exposed as sys_sqlinfo: name and value pairs describing the SQL the connection supports.
		/// </summary>
		public Jira_SQLInfo() : base("sys_sqlinfo") {
		}

		public override void init()
		{
			ColumnCount = 2;

			this.con = new InternalTable.ConDef[0];

			this.columns = new ColumnInfo[ColumnCount + this.con.Length];

			this.columns[Name] = createColumnString(Name, "NAME", 255);
			this.columns[Value] = createColumnString(Value, "VALUE", 2000);

			base.init();
		}

		/// <summary>
		/// All rows are built first, then narrowed by a single simple condition; compound criteria
		/// are not applied here and return every row.
		/// </summary>
		public override List<IRow> select(IDataAccess da, SqlQueryStatement query, QueryParameterCollection parms)
		{
			Jira connection = (Jira)((JIRADataSource)da).GetConnection();
			List<IRow> s = GetSQLInfo(connection);

			// Get criteria.
			SqlConditionNode criteria = query.GetCriteria();
			if(criteria is SqlCriteria) {
				SqlCriteria criterion = (SqlCriteria)criteria;
				if((criterion.GetLeft() is SqlGeneralColumn) && (criterion.GetOperatorAsString() != null) && (criterion.GetRight() != null))
				{
					try {
						// Example: NAME = 'GROUP_BY' keeps only that row; the right side is
						// evaluated to a string before matching.
						return Filter(criterion.GetResolvedLeftName(), criterion.GetOperatorAsString(), criterion.GetRight().Evaluate().GetValueAsString(null), s);
					}catch (Exception e) {
						// Any failure while filtering surfaces as a SqlException wrapping the
						// original error.
						throw new SqlException("", Global.ConvertThrow(e), e);
					}
				}
			}

			return s;
		}

		
		/// <summary>
		/// Row order is fixed by the sequence of Add calls below.
		/// </summary>
		private List<IRow> GetSQLInfo(Jira c)
		{
			List<IRow> res = new List<IRow>();

			// Add aggregate functions.
			if(c.HasSQLCapability("aggs")) {
				res.Add(createRow("AGGREGATE_FUNCTIONS", "AVG, COUNT, MAX, MIN, SUM, DISTINCT, COUNTDISTINCT"));
			}
			else {
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// AggregateNames and AggregateValues are parallel arrays: entry i of one names the
				// capability, of the other the text shown. They must stay the same length and
				// order.
				for(int i = 0; i < AggregateNames.Length; i++) {
					if(c.HasSQLCapability(AggregateNames[i])) {
						if(sb.Length > 0) sb.Append(", ");
						sb.Append(AggregateValues[i]);
					}
				}
				// With no aggregate capability this row holds an empty string, not "NO".
				res.Add(createRow("AGGREGATE_FUNCTIONS", sb.ToString()));
			}

			res.Add(createRow("COUNT", c.HasSQLCapability("count") ? "YES" : "NO"));
			res.Add(createRow("CREATE_TABLE", (c.HasSQLCapability("create")) ? "CREATE_TABLE" : "NO"));
			res.Add(createRow("IDENTIFIER_QUOTE_OPEN_CHAR", c.GetDbOptionString(DbOptions.IdentifierOpenQuote, "[")));
			res.Add(createRow("IDENTIFIER_QUOTE_CLOSE_CHAR", c.GetDbOptionString(DbOptions.IdentifierCloseQuote, "]")));

			// Add supported operators.	
			StringBuilder operators = new StringBuilder();
			// GetOperators is called twice; a null result gives an empty operator list.
			if(getOperators() != null) {
				foreach(string o in getOperators()) {
	                if (operators.Length > 0) operators.Append(", ");
	                    operators.Append(o);
	            }
			}
			res.Add(createRow("SUPPORTED_OPERATORS", operators.ToString()));
			
			string groupby = "NO";
			if(c.HasSQLCapability("groupby")) {
				// Example: groupby plus groupbycollate without groupbynorelation gives
				// "EQUALS_SELECT, SQL_GB_COLLATE".
				groupby = "";
				if(c.HasSQLCapability("groupbynorelation")) {
					groupby = "NO_RELATION";
				}else{
					groupby = "EQUALS_SELECT";
				}
				if(c.HasSQLCapability("groupbycollate")) {
					groupby = groupby + ", SQL_GB_COLLATE";
				}
			}
			res.Add(createRow("GROUP_BY", groupby));

			// Add outer joins.
			string oj = "";
			// "joins" wins when both join capabilities are set.
			if(c.HasSQLCapability("joins")) {
				oj = "LEFT, RIGHT, FULL, INNER";
			}else if(c.HasSQLCapability("joinsfull")) {
				oj = "NESTED, LEFT, RIGHT, INNER, NOT_ORDERED, ALL_COMPARISON_OPS";
			}

			res.Add(createRow("OJ_CAPABILITIES", c.HasSQLCapability("joins") || c.HasSQLCapability("joinsfull") ? oj : "NO"));
			res.Add(createRow("OUTER_JOINS", c.HasSQLCapability("joins") || c.HasSQLCapability("joinsfull") ? "YES" : "NO"));

			string subqueries = "";

			// "subqueriesfull" takes precedence over "subqueries".
			if(c.HasSQLCapability("subqueriesfull")) {
				subqueries = "COMPARISON, EXISTS, IN, CORRELATED_SUBQUERIES, QUANTIFIED";
			}else if(c.HasSQLCapability("subqueries")) {
				subqueries = "COMPARISON, EXISTS, IN";
			}

			res.Add(createRow("SUBQUERIES", Global.IsNullOrEmpty(subqueries) ? "NO" : subqueries));

			// Add string functions.
			res.Add(createRow("STRING_FUNCTIONS", processStringFunctions(c.GetDbOptionString(DbOptions.StringFunctions))));
			res.Add(createRow("NUMERIC_FUNCTIONS", processNumericFunctions(c.GetDbOptionString(DbOptions.NumericFunctions))));
			res.Add(createRow("TIMEDATE_FUNCTIONS", processTimeDateFunctions(c.GetDbOptionString(DbOptions.TimeDateFunctions))));

			res.Add(createRow("REPLICATION_SKIP_TABLES", c.GetDbOptionString(DbOptions.ReplicationSkipTables, null)));
			res.Add(createRow("REPLICATION_TIMECHECK_COLUMNS", c.GetDbOptionString(DbOptions.ReplicationTimeCheckColumns, null)));
			res.Add(createRow("IDENTIFIER_PATTERN", c.GetDbOptionString(DbOptions.IdentifierPattern, null)));

			res.Add(createRow("SUPPORT_TRANSACTION", (c.GetDbOptionBoolean(DbOptions.SupportTransaction, false)) ? "YES" : "NO"));
			object dialectVal = c.GetDbOptionObject(DbOptions.Dialect);
			// DIALECT is listed only when the option holds a non-Dialect value, which is then cast
			// to string; a null or Dialect value omits the row.
			if(!(dialectVal == null || dialectVal is Dialect))
	            res.Add(createRow("DIALECT", (String)dialectVal));

		    res.Add(createRow("KEY_PROPERTIES", c.GetDbOptionString(DbOptions.KeyProperties, null)));

			res.Add(createRow("SUPPORTS_MULTIPLE_SCHEMAS", (c.GetDbOptionBoolean(DbOptions.SupportsMultipleSchemas, false)) ? "YES" : "NO"));

		    res.Add(createRow("SUPPORTS_MULTIPLE_CATALOGS", (c.GetDbOptionBoolean(DbOptions.SupportsMultipleCatalogs, false)) ? "YES" : "NO"));

		    res.Add(createRow("DataSyncVersion".ToUpper(), JIRAConnectionProperties.GetInfo("DataSyncVersion")));
		    res.Add(createRow("DataSyncCategory".ToUpper(), JIRAConnectionProperties.GetInfo("DataSyncCategory")));

		    res.Add(createRow("SUPPORTSENHANCEDSQL", isEnhanced(c) ? "true" : "false"));
		    res.Add(createRow("SUPPORTS_BATCH_OPERATIONS", c.HasSQLCapability("bulkinsert") || c.HasSQLCapability("bulkupdate") || c.HasSQLCapability("bulkdelete") ? "YES" : "NO"));
		    res.Add(createRow("SQL_CAP", getSqlCap()));

		    // The direct cast requires the option to be a string or null.
		    res.Add(createRow("PREFERRED_CACHE_OPTIONS", ((string)c.GetDbOption(DbOptions.PreferredCacheOptions))));
            res.Add(createRow("ENABLE_EF_ADVANCED_QUERY", (c.GetDbOptionBoolean(DbOptions.EnableEFAdvancedQuery, false)) ? "YES" : "NO"));

		    res.Add(createRow("PSEUDO_COLUMNS", c.GetDbOptionString(DbOptions.PseudoColumns, null)));
		    res.Add(createRow("MERGE_ALWAYS", (c.GetDbOptionBoolean(DbOptions.MergeAlways, false)) ? "true" : "false"));

		    res.Add(createRow("REPLICATION_MIN_DATE_QUERY", c.GetDbOptionString(DbOptions.ReplicationMinDateQuery, null)));
		    res.Add(createRow("REPLICATION_MIN_FUNCTION", c.GetDbOptionString(DbOptions.ReplicationMinFunction, null)));
		    res.Add(createRow("REPLICATION_START_DATE", c.GetDbOptionString(DbOptions.ReplicationStartDate, null)));
		    res.Add(createRow("REPLICATION_MAX_DATE_QUERY", c.GetDbOptionString(DbOptions.ReplicationMaxDateQuery, null)));
		    res.Add(createRow("REPLICATION_MAX_FUNCTION", c.GetDbOptionString(DbOptions.ReplicationMaxFunction, null)));
		    res.Add(createRow("IGNORE_INTERVALS_ON_INITIAL_REPLICATE", c.GetDbOptionString(DbOptions.IgnoreIntervalsOnInitialReplicate, null)));
            res.Add(createRow("CHECKCACHE_USE_PARENTID", c.GetDbOptionBoolean(DbOptions.CheckCacheUseParentId, false) ? "true" : "false"));

			string[] csp = c.GetDbOptionStrings(DbOptions.CreateSchemaProcedures, null);
			// An unset option gives an empty string rather than null.
			res.Add(createRow("CREATE_SCHEMA_PROCEDURES", csp != null ? Global.Join(",", csp) : ""));
			res.Add(createRow("ALLOW_MULTIPLE_SCHEMAS", (c.GetDbOptionBoolean(DbOptions.AllowMultipleSchemas, false)) ? "YES" : "NO"));

			return res;
		}

		/// <summary>
		/// LIKE here is a case-insensitive whole-value comparison with no wildcard matching; any
		/// other operator than LIKE or = matches nothing. Rows whose column is null never match.
		/// </summary>
		private static List<IRow> Filter(string col, string c, string f, List<IRow> r) {
	        List<IRow> m = new List<IRow>();

			foreach (IRow n in r) {
            // Get column value we are filtering on.
	            String nv = n.GetString(col);
            
	            if (nv == null) continue;
            
	            bool res = false;
	            if (Global._In(c, "LIKE")) {
	                res = nv.ToUpper().Equals(f.ToUpper());
	            }else if (c.Equals("=")) {
	                res = Global._Equals(nv, f);
	            }
            
	            if (res)
	                m.Add(n);
	        }
		    return m;
		}

		private IRow createRow(String name, String val)
		{
	        Table row = new Table(columns.Length);
	        row.Resize(columns.Length);
	        row[Name] = name;
	        row[Value] = val;
	        return new PropRow(new Prop("", new BaseRow(false, TableDef, row, null)), true);
		}

		private static String[] getOperators() {
	        return JIRAConnectionProperties.GetOperators();
	    }

		/// <summary>
		/// Entries are trimmed and upper-cased, e.g. " concat, left" becomes "CONCAT,LEFT"; null or
		/// empty falls back to the default list.
		/// </summary>
		private static String processStringFunctions(String str) {
			if (!Global.IsNullOrEmpty(str)) {
	            StringBuilder sb = new StringBuilder();
	            String[] s = Global.Split(str, ',');
	            foreach (String ss2 in s) {
	                String ss = ss2.Trim();
	                if (sb.Length > 0) sb.Append(",");
	                sb.Append(ss.ToUpper());
	            }
	            return sb.ToString();
	            
	        }else{
	            // Default.
	            return "ASCII,CHAR,CONCAT,LEFT,LTRIM,REPLACE,RIGHT,RTRIM,SOUNDEX,SPACE,SUBSTRING";
	        }
	    }
	    private static String processNumericFunctions(String num) {
	        if (!Global.IsNullOrEmpty(num)) {
	            StringBuilder sb = new StringBuilder();
	            String[] n = Global.Split(num, ',');
	            foreach (String nn2 in n) {
	                String nn = nn2.Trim();
	                if (sb.Length > 0) sb.Append(",");
	                sb.Append(nn.ToUpper());
	            }
	            return sb.ToString();
	            
	        }else{
	            // Defaults.
	            return "ABS,ACOS,ASIN,ATAN,CEILING,COS,COT,DEGREES,EXP,FLOOR,LOG,LOG10,PI,POWER,RADIANS,RAND,ROUND,SIGN,SIN,SQRT,TAN";
	        }
	    }
	    private static String processTimeDateFunctions(String td) {
	        if (!Global.IsNullOrEmpty(td)) {
	            StringBuilder sb = new StringBuilder();
	            String[] t = Global.Split(td, ',');
	            foreach (String tt2 in t) {
	                String tt = tt2.Trim();
	                if (sb.Length > 0) sb.Append(",");
	                sb.Append(tt.ToUpper());
	            }
	            return sb.ToString();
	        }
	        return "CURRENT_DATE,CURRENT_TIMESTAMP,MONTH,YEAR";
	    }

	    /// <summary>
	    /// Walks the whole data-access chain; true if any link is an EnhancedDataAccess.
	    /// </summary>
	    private static bool isEnhanced(Jira c) {
	        bool e = false;
	        EvdeFen.Sql.IDataAccess x = c.GetDataAccess();
	        while (x != null) {
	            if (x is EnhancedDataAccess) {
	                e = true;
	            }
	            try {
	                // A throwing GetNext ends the walk at the current link.
	                x = x.GetNext();
	            } catch(Exception) { x = null; }
	        }
	        return e;
	    }
	    
	    private static String getSqlCap() {
	        return JIRAConnectionProperties.GetSqlCap();
	    }

		public static readonly string[] AggregateNames = {
	        "avg", "count", "max", "min", "sum", "distinct", "countdistinct"
	    };
	    public static readonly string[] AggregateValues = {
	        "AVG", "COUNT", "MAX", "MIN", "SUM", "DISTINCT", "COUNTDISTINCT"
	    };
		public static readonly int Name = 0;
		public static readonly int Value = 1;
	}
};
