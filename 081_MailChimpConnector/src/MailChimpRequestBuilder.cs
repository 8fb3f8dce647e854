using System;
using System.Linq;
using EvdeFen.Sql;

namespace MailChimpConnector {
  // This wrapper is used to create a valid JSON payload for most write operations.
  internal class MailChimpRequestBuilder : SqlTranslatorBase {
    /**
     * Creates a new request builder for the given table.
     *
     * @param table the table to wrap
     * @param cultureName the culture name
     * @param ignoreUnsupported true to skip OR conditions instead of failing
     */
    private string cultureName;
    private TableColumnMetadata tableMetadata = null;
    private bool ignoreUnsupportedFilters = false;
    protected internal FilterDictionary<string, FilterCondition> pendingFilters = new FilterDictionary<string, FilterCondition>();
    public MailChimpRequestBuilder(TableColumnMetadata table, string cultureName, bool ignoreUnsupported) {
      tableMetadata = table;
      this.cultureName = cultureName;
      ignoreUnsupportedFilters = ignoreUnsupported;
    }

    // Collect the filters from the statement's criteria.
    public string BuildFilter (EvdeFen.Sql.SqlParser parser) {
      // Collect the EQUAL criteria as filters
      StringAccumulator qs = new StringAccumulator();
      AddCriteriaFilters(parser.GetStatement().GetCriteria(), qs, tableMetadata);
      string result = "";
      return result;
    }

    public string BuildInsertPostData(EvdeFen.Sql.SqlParser parser) {
      string r = "";
      try {
        if (parser != null && parser.GetInsert() != null && parser.GetInsert().GetColumns() != null) {
          r = BuildPostJson(tableMetadata, parser.GetInsert().GetColumns(), parser.GetStatement().GetTableName());
        }
      }
      catch (System.Exception ex) {
        throw new MailChimpException("", ErrorFormatter.S(ex));
      }

      return r;
    }

    private void AddCriteriaFilters(EvdeFen.Sql.SqlConditionNode sqlConditionNode, StringAccumulator qs, TableColumnMetadata table) {
      if (sqlConditionNode == null) {
        return;
      }
      else if (sqlConditionNode is EvdeFen.Sql.SqlCondition) {
        EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition) sqlConditionNode;
        switch (condition.GetLogicOp()) {
          case EvdeFen.Sql.SqlLogicalOperator.And:
            break;
          case EvdeFen.Sql.SqlLogicalOperator.Or:
            if (this.ignoreUnsupportedFilters) {
              return;
            }
            throw new MailChimpException("MailChimp Exception", "OR is not supported when filtering in the MailChimp API.");
        }
        AddCriteriaFilters((EvdeFen.Sql.SqlConditionNode) condition.GetRight(), qs, table);
        AddCriteriaFilters((EvdeFen.Sql.SqlConditionNode) condition.GetLeft(), qs, table);
        return;
      }
      else if (sqlConditionNode is EvdeFen.Sql.SqlConditionNot) {
        return;
      }
      else {
        // If the sqlConditionNode is an equality on a known id column - add it to the filters
        EvdeFen.Sql.SqlCriteria crit = (EvdeFen.Sql.SqlCriteria) sqlConditionNode;
        EvdeFen.Sql.SqlColumn column;
        EvdeFen.Sql.SqlExpression expression;
        if (crit.GetLeft() is EvdeFen.Sql.SqlColumn) {
          column = (EvdeFen.Sql.SqlColumn)crit.GetLeft();
          expression = crit.GetRight();
          if (expression.IsEvaluatable() && crit.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL && GetFilterableColumns().ContainsKey(column.GetColumnName().ToLower())) {
           this.pendingFilters.G((column.GetColumnName().ToLower()), new FilterCondition(column.GetColumnName(), expression.Evaluate().GetValueAsString(""), crit.GetOperator(), tableMetadata.P(column.GetColumnName())));
          }
        }
      }
    }

    /**
     * Constructs a JSON object with all the column data set at each column's jsonpath.
     */
    private string BuildPostJson(TableColumnMetadata metadata, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, string table) {
      // Create the JSON holder, add any required properties first
      JsonBuilder json = new JsonBuilder();
      ValidateInsertColumns(json, metadata, columns, table);

      foreach (var column in columns){
        if (column is EvdeFen.Sql.SqlFormulaColumn) {
          continue;
        }
        string name = column.GetColumnName();
        EvdeFen.Sql.ColumnInfo info = metadata.P(name);
        bool includeInPostdata = StringUtil.YY(info.GetExtraInfo("other:includeInPostdata"), true);
        if (includeInPostdata) {
          // Get the jsonpath
          string jsonPath = info.GetExtraInfo("other:jsonpath");
          if (StringUtil.oN(jsonPath)) {
            continue;
          }
          // Get the value from the expression
          EvdeFen.Sql.SqlValue sqlValue = column.GetValueExpr().Evaluate();
          string val = sqlValue.GetValueAsString("");
          if (StringUtil.oN(val) || sqlValue.GetValueType() == EvdeFen.Sql.SqlValueType.NULL) {
            continue;
          }
          if (StringUtil.Yb(table, "ListMemberTags")){
            json.t("/json/tags[0]/name", val, JsonFields<JsonValueKind>.L);
            json.t("/json/tags[0]/status", "active", JsonFields<JsonValueKind>.L);
          }
          else {
            // Add the value to the JSON object
            SetJsonValue(val, jsonPath, json, info);
          }
        }
      }
      return json.ToString();
    }

    /**
     * If the mapping is for an array, the value is parsed as a csv and added at the index.
     * Else, a "true" or "false" value is added as a boolean, and if the column is an aggregate,
     * the value is added as a number type.
     * Otherwise, the value is typed based on the column datatype.
     */

    private void SetJsonValue(string val, string jsonpath, JsonBuilder json, EvdeFen.Sql.ColumnInfo info) {
      bool isAggregate = StringUtil.YY(info.GetExtraInfo("other:aggregate"), false);
      bool isArray = StringUtil.YY(info.GetExtraInfo("other:array"), false);
      int datatype = JsonFields<JsonValueKind>.L;
      if (isArray) {
          AddJsonArray(val, jsonpath, json);
          return;
      }
      if (StringUtil.Yb(val, "true") || StringUtil.Yb(val, "false")) {
        datatype = JsonFields<JsonValueKind>.ajl;
      }
      else if (isAggregate) {
        datatype = JsonFields<JsonValueKind>.ajj;
      }
      else {
        datatype = GetJsonType(info.GetDataType());
      }
      json.t("/json/" + jsonpath, FormatValue(val, info.GetDataType()), datatype);
    }

      private void ValidateInsertColumns(JsonBuilder json, TableColumnMetadata metadata, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, string tableName) {
  
    UniqueList<string> list = new UniqueList<string>();
    UniqueList<string> build = new UniqueList<string>();
    // Check for required
    for (int i = 0; i < metadata.l(); i++) {
      EvdeFen.Sql.ColumnInfo info = metadata.w(i);
      string name = info.GetColumnName();
      bool isReadonly = info.GetIsReadonly();
      bool required = StringUtil.YY(info.GetExtraInfo("other:insertRequired"), false);
      if (isReadonly) {
        // Check if any of the columns are readonly and error if they do
        foreach (var item in columns) {
          if (StringUtil.Yb(item.GetColumnName(),name)) {
            list.Add(name);
            break;
          }
        }
      }
      else if (list.oM() == 0 && required) {
        bool hasName = false;
        foreach (var item in columns) {
          if (StringUtil.Yb(item.GetColumnName(), name)) {
            hasName = true;
            break;
          }
        }
        if (!hasName) {
          String defaultValue = info.GetExtraInfo("other:defaultValue");
          if (StringUtil.oN(defaultValue)) {
            // No default value - report the column as missing
            build.Add(name);
          }
          else {
            // Otherwise set the default value
            // Get the jsonpath
            String jsonPath = info.GetExtraInfo("other:jsonpath");
            if (!StringUtil.oN(jsonPath)) {
              SetJsonValue(defaultValue, jsonPath, json, info);
            }
          }
        }
      }
    }
    // If there are readonly columns, throw
    if (list.oM() > 0) {
      StringAccumulator message = new StringAccumulator();
      StringEnumerator<string> readonlyNames = list.j();
      try {
        while (readonlyNames.MoveNext()) {
          message.JT(readonlyNames.Current).JT(", ");
        }
      }
      finally {
        if (readonlyNames != null) {
          ((IDisposable)readonlyNames).Dispose();
        }
      }
      string unableString = message.ToString();
      unableString = StringHelper.j(unableString, 0, unableString.Length - 2);
      throw new MailChimpException("500", "The following columns are read-only in " + tableName + " table: " +  unableString + ".");
    }
    // If there are columns missing that are required, throw
    if (build.oM() > 0) {
      StringAccumulator message = new StringAccumulator();
      StringEnumerator<string> requiredNames = build.j();
      try {
        while (requiredNames.MoveNext()) {
          message.JT(requiredNames.Current).JT(", ");
        }
      }
      finally {
        if (requiredNames != null) {
          ((IDisposable)requiredNames).Dispose();
        }
      }
      string requiredString = message.ToString();
      requiredString = StringHelper.j(requiredString, 0, requiredString.Length - 2);
      throw new MailChimpException("500", "The following columns are required for inserting into " + tableName + " table: " + requiredString + ".");
    }
      }

      /**
     * Adds a properly typed array at the specified JSON path in the request.
     */
    private static void AddJsonArray(string val, string jsonPath, JsonBuilder json) {
      string[] array = StringUtil.Yi(val, ",");
      for (int i = 0; i < array.Length; i++) {
        string curr = array[i];
        if (StringUtil.oN(curr)) {
          curr = null;
        }
        json.t("/json/" + jsonPath + "[" + i + "]", curr, JsonFields<JsonValueKind>.L);
      }
    }
    
    /**
     * Converts from the SQL data-type to the JSON value type used in the request.
     *
     * @param datatype the sql type to convert from
     * @return the JSON value type
     */
    private static int GetJsonType(int dataype) {
      switch (dataype) {
        case 1:
        case 5:
        case 6:
        case 16:
        case 17:
          return JsonFields<JsonValueKind>.L;
        case 21:
        case 7:
        case 8:
        case 2:
        case 10:
        case 11:
        case 12:
        case 15:
          return JsonFields<JsonValueKind>.U;
        case 3:
          return JsonFields<JsonValueKind>.ajl;
        default:
          return JsonFields<JsonValueKind>.ajk;
      }
    }

    private string FormatValue(string val, int datatype) {
      string result = val;
      switch (datatype) {
        case 6:
        case 5:
          // Parse the date
          try {
            DateParser date = DateParser.c(result, false, true);
            result = date.S("", false);
          }
          catch (System.Exception ex) {
            throw new MailChimpException("Error", "Failed parsing date value [" + val + "]");
          }
          break;
        case 8:
          if (!StringUtil.oN(this.cultureName)) {
            // This parses a decimal based on the culture or locale.
            result = double.Parse(result, System.Globalization.CultureInfo.GetCultureInfo(this.cultureName)).ToString(System.Globalization.CultureInfo.InvariantCulture);
          }
          else {
            result = double.Parse(result, System.Globalization.CultureInfo.CurrentCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
          }
          break;
        case 3:
          // Parse the boolean
          try {
            bool b = StringUtil.YY(val, false);
            result = (b) ? "true" : "false";
          }
          catch (System.Exception ex) {
            throw new MailChimpException("Error", "Failed parsing boolean value [" + val + "]");
          }
          break;
        default:
          break;
      }
      return result;
    }

    private static ColumnValueMap GetFilterableColumns() {
            ColumnValueMap columns = new ColumnValueMap();
            columns.e("id", true);
            columns.e("listid", true);
            columns.e("emailid", true);
            columns.e("campaignid", true);
            columns.e("workflowid", true);
            columns.e("conversationid", true);
            columns.e("folderid", true);
            columns.e("categoryid", true);
            columns.e("urlid", true);
            columns.e("memberid", true);
            columns.e("listmemberid", true);
            columns.e("segmentid", true);
            columns.e("datefrom", true);
            columns.e("dateto", true);
            return columns;
    }

    protected internal FilterDictionary<string, FilterCondition> GetFilters() {
     return this.pendingFilters;
    }

    public void CollectUpdateValues (EvdeFen.Sql.SqlParser select) {
        // Only need to send columns in posted
        foreach (EvdeFen.Sql.SqlColumn column in select.GetStatement().GetColumns()) {
          ValueHolder valuecol = new ValueHolder();
          CriteriaHelper.N((EvdeFen.Sql.SqlValueExpression) column.GetValueExpr(), valuecol);
          if (valuecol.x != null){
           FilterCondition patchCol = new FilterCondition();
           var col2 = tableMetadata.P(column.GetColumnName());
           patchCol.x(col2.GetColumnName());
           patchCol.y(col2);
           patchCol.I(valuecol.x);
           this.pendingFilters.G((col2.GetColumnName()), patchCol);
          }
        }   
    }
  }
}
