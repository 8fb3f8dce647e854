/*
 * Turns a statement's WHERE, ORDER BY and formula columns into a request URL for the search
 * service and records what the rows must still do. BuildSelectClause loads the table's attribute
 * map and resets state. HelperFunction then walks the criteria with ApplyExpression, which makes a
 * SearchFilter for each comparison on a mapped column and notes its logic operator in conditions.
 * BuildUrl rewrites and merges those filters by the related-attribute rules before appending them,
 * ApplyOrderBy adds the sort parameter, and Check reads the formula columns last. The static
 * RowConditions, IsFilter and Inputs work on the WHERE part that is left to the rows.
 */
namespace App.Sorting {
  using System;
  using System.ComponentModel.Design;

  using EvdeFen.Sql;  
  
  internal class SearchQueryBuilder : QueryBuilderBase {
    /// <summary>
    /// Set together with countAlias by Check when a totalresults formula column is selected; the
    /// select command then emits one row holding the total instead of the result rows.
    /// </summary>
    public bool hasCountColumn = false;
    public string countAlias;
    private SqlStatement statement = null;
    private SearchTable table = null;
    /// <summary>
    /// Text of the last AND/OR operator met while walking the criteria; emptied at each build, so
    /// the first leaf of a WHERE records an empty operator.
    /// </summary>
    private string logicOperator = "";
    private string tableName = "";
    private FeedEntry entry = null;
    private ItemList<SearchFilter> filters;
    /// <summary>
    /// One pair per filter added by ApplyExpression: the filter's index in filters as text, and the
    /// logicOperator in effect. Filters added elsewhere, such as the image search type, get no
    /// pair.
    /// </summary>
    private ItemList<string[]> conditions;
    private StringMap<string, StringMap<string, string>> attributes;
    private bool filterById = false;
    private bool allColumnsSupported = true;
    /// <summary>
    /// True while ApplyExpression is inside an OR or NOT; it is saved and restored around each
    /// subtree, so it covers only that subtree.
    /// </summary>
    private bool underOr = false;
    /// <summary>
    /// Starts true but is replaced by ApplyExpression's result, and Check may set it back to true.
    /// </summary>
    public bool countOnly = true;

    public bool HasIdFilter() {
      return filterById;
    }

    public SearchQueryBuilder(SqlStatement stmt, SearchTable tableInfo, FeedEntry feedEntry) {
      table = tableInfo;
      statement = stmt;
      entry = feedEntry;
    }

    public SearchQueryBuilder(SqlStatement stmt, SearchTable tableInfo) {
      table = tableInfo;
      statement = stmt;
    }
    
    /// <summary>
    /// ApplyExpression depends on this having run, because its filter check calls
    /// attributes.ContainsKey directly.
    /// </summary>
    public void LoadMetadata() {
      tableName = statement.GetTableName().ToLower();
      SearchAttributeMap.Initialize();
      attributes = SearchAttributeMap.TableAttributeMap.F(tableName);
    }

    public string BuildSelectClause() {
      LoadMetadata();
      logicOperator = "";
      filters = new ItemList<SearchFilter>();
      conditions = new ItemList<string[]>();
      // Replaces the lower-cased name set by LoadMetadata with the name as written in the
      // statement.
      tableName = statement.GetTableName();

      return HelperFunction();
    }

    /// <summary>
    /// Runs after the URL is built and after ApplyExpression has set countOnly. "count" is counted
    /// on the rows that come back (the engine's row filter); "totalresults" is always accepted and forces countOnly
    /// back to true. Any other formula column clears allColumnsSupported.
    /// </summary>
    private void Check() {
      foreach (SqlColumn column in statement.GetColumns()) {
        if (column is SqlFormulaColumn) {
          SqlFormulaColumn formulaColumn = (SqlFormulaColumn) column;
          if(FeatureChecker.gS(formulaColumn.GetColumnName(), "count")) {
            continue;
          } else if(FeatureChecker.gS(formulaColumn.GetColumnName(), "totalresults")) {
            countOnly = true;
            hasCountColumn = true;
            countAlias = formulaColumn.GetAlias() ?? formulaColumn.GetColumnName();
          } else {
            allColumnsSupported = false;
          }
        }
      }      
    }

    private string HelperFunction() {

      // Without a WHERE the statement is refused at once with the SearchTerms error, before any
      // URL is built.
      if (statement.GetCriteria() != null) {
        countOnly = ApplyExpression((SqlExpression)statement.GetCriteria());
      } else {
        throw SearchErrors.h("500", "Column {0} is required", new object[] { "SearchTerms" });
      }

      // Added after the criteria walk and without a conditions pair, so FillArgs never rewrites
      // it; the name is lower-cased first, so ImageSearch matches too.
      if(statement.GetTableName().ToLower().Equals("imagesearch")) {
        filters.Add(new SearchFilter("searchType", "image", "=")); 
      }
      string queryString = BuildUrl();
      string[] urlParams = FeatureChecker.gL(e(statement, false), ",");
      queryString = ApplyOrderBy(queryString, urlParams);
      // Runs last so that a totalresults column sets countOnly to true whatever the criteria walk
      // returned.
      Check();

      return queryString;
    }

    /// <summary>
    /// Walks the WHERE tree left to right; true when every leaf went to the service. A search filter
    /// under OR or NOT can't be sent, so it is refused; other leaves are applied to the rows.
    /// </summary>
    public bool ApplyExpression(SqlExpression o) {
      if (o is SqlCondition) {
        SqlCondition conditionNode = (SqlCondition)o;
        bool outerOr = underOr;
        underOr |= conditionNode.GetLogicOp() == SqlLogicalOperator.Or;
        // The left side is walked before logicOperator is set, so its leaves record the operator
        // that came before this condition: for a AND b, a records an empty text and b records And.
        bool leftTaken = ApplyExpression(conditionNode.GetLeft());
        if (conditionNode.GetLogicOp() != SqlLogicalOperator.And && conditionNode.GetLogicOp() != SqlLogicalOperator.Or) {
          throw ErrorFactory.h("500", "'{0}' is not supported for column '{1}' in ProviderGoogle.", new object[] { conditionNode.GetLogicOp() });
        }
        logicOperator = conditionNode.GetLogicOp() + "";
        // The right call comes first in the &&, so the right subtree is always walked and its
        // filters collected, even when the left side was not taken.
        bool taken = ApplyExpression(conditionNode.GetRight()) && leftTaken;
        underOr = outerOr;
        return taken;
      } else if (o is SqlConditionNot) {
        bool outerOr = underOr;
        // Forcing underOr makes any mapped search filter inside NOT throw; this branch then falls
        // through to return false, so a NOT always marks the walk as not fully sent.
        underOr = true;
        ApplyExpression(((SqlConditionNot)o).GetCondition());
        underOr = outerOr;

      } else if( o is SqlCriteria ) {
        string text = null; string value = null; 
        ColumnInfo columnInfo = null; ComparisonOperand gc1 = new ComparisonOperand(); ComparisonOperand gc2 = new ComparisonOperand();
        SqlCriteria criteria = (SqlCriteria)o; ComparisonType opType = criteria.GetOperator(); 
        try {
          if (criteria.GetLeft() is SqlGeneralColumn) {
            gc1 = (ComparisonOperand)DataTypeMapper.t((SqlGeneralColumn)criteria.GetLeft(), gc1, table, "other:internalcolumnname");
          } else if (criteria.GetLeft() is SqlValueExpression) {
            gc1 = (ComparisonOperand)DataTypeMapper.z((SqlValueExpression)criteria.GetLeft(), gc1);
          }
          if (criteria.GetRight() is SqlGeneralColumn) {
            gc2 = (ComparisonOperand)DataTypeMapper.t((SqlGeneralColumn)criteria.GetRight(), gc2, table, "other:internalcolumnname");
          } else if (criteria.GetRight() is SqlValueExpression) {
            gc2 = (ComparisonOperand)DataTypeMapper.z((SqlValueExpression)criteria.GetRight(), gc2);
          }
        } catch (GoogleSheetsException e) {
          throw e;
        }
        // Exactly one side must be of kind USER: columnInfo and text come from that side and value
        // from the other; with two such sides or none the comparison is left to the rows.
        if (gc1.k == DataTypeMapper.OperandKind.USER) {
          if(gc2.k == DataTypeMapper.OperandKind.USER) {
            return false;
          }
          columnInfo = gc1.E;
          value = gc2.d;
          text = gc1.d;
        } else if (gc2.k == DataTypeMapper.OperandKind.USER) {
          columnInfo = gc2.E;
          text = gc2.d;
          value = gc1.d;
        } else {
          return false;
        }

        string opStr = criteria.GetOperatorAsString();
        bool isDate = false;

        if(FeatureChecker.gS("id", text)) filterById = true;

        // When the column carries a supportedoperators list, opStr has to match one of its
        // space-separated entries or the walk throws; a column without the list takes any
        // operator.
        if (!FeatureChecker.tG(GetColumnAttribute(columnInfo, "other:supportedoperators"))) {
          bool isSupported = false;
          foreach (string oper in FeatureChecker.gL(GetColumnAttribute(columnInfo, "other:supportedoperators"), " ")) {
            if (FeatureChecker.gS(oper, opStr)) {
              isSupported = true;
            }
          }
          if (!isSupported) {
            throw new GoogleSheetsException("500", "The column " + text + " Does not support the '" + opType + "' operator.");
          }
        }

        // isDate marks the value for DateToPast, which is applied later only for operators other
        // than '='.
        if (!FeatureChecker.tG(GetColumnAttribute(columnInfo, "other:converttopastdates"))) {
          if (FeatureChecker.gS(GetColumnAttribute(columnInfo, "other:converttopastdates"), "true")) {
            isDate = true;
          }
        }
        
        // For integerboolean columns the values 'true' and 'false' become '1' and '0' before
        // reaching the URL; any other value passes unchanged.
        if (!FeatureChecker.tG(GetColumnAttribute(columnInfo, "other:integerboolean"))) {
          if (FeatureChecker.gS(GetColumnAttribute(columnInfo, "other:integerboolean"), "true")) { 
            if(FeatureChecker.gS(value, "false")) value = "0";
            if(FeatureChecker.gS(value, "true")) value = "1";
          }
        }

        // Only column texts that key the table's attribute map become filters; other comparisons
        // fall through to return false and stay with the rows.
        if (attributes.ContainsKey(text)) {
          // The OR/NOT check sits inside the mapped-column test, so a comparison under OR or NOT
          // on an unmapped column is still allowed, as a row condition.
          if (underOr) throw new GoogleSheetsException("500", "The search filter " + text + " can not be sent under OR or NOT; join its = by AND.");
          // The filter is named by the column's urlname when one is set, otherwise by the column
          // text.
          if (!FeatureChecker.tG(GetColumnAttribute(columnInfo, "other:urlname"))) {
            text = GetColumnAttribute(columnInfo, "other:urlname");
          }

          if (isDate && !FeatureChecker.gS(opStr, "=")) value = DateToPast(value);
          if (FeatureChecker.tG(logicOperator)) logicOperator = "";
          // The pair is stored before the filter is added; ProccessItems later reads its first
          // element back as an index into filters.
          conditions.Add(new string[] { filters.P() + "", logicOperator });
          filters.Add(new SearchFilter(text, value, opStr));
          return true;
        }
      }
      // Reached by NOT, by comparisons on unmapped columns and by any other node type, all of
      // which leave work for the rows.
      return false;
    }

    /// <summary>
    /// Makes a relative value: the difference of the rs() values of now and the date is divided by
    /// 86400 and prefixed with d, so 172800 gives d2, 100000 gives d1 as the remainder is dropped,
    /// and under 86400 gives d0. A date after now always gives d1, and text that cannot be read
    /// throws naming it.
    /// </summary>
    private string DateToPast(string from) {
      string toReturn = "0";

      DateTimeValue myDateTime = DateTimeValue.h();
      DateTimeValue DateResult = null;

      try {
        DateResult = DateTimeValue.e(from, false, true);
      } catch {
        throw new GoogleSheetsException("500", from + " is not a valid date.");
      }

      if (myDateTime.rs() < DateResult.rs()) {
        toReturn = "1";
      } else {
        toReturn = (((myDateTime.rs() - DateResult.rs()) / 86400L)) + "";
      }
      
      return "d" + toReturn; 
    }

    private string BuildUrl() {
      // Order matters: ProccessItems remaps conditions to the new filter positions before FillArgs
      // reads them, and excludeTerms is merged after FillArgs may have appended filters.
      filters = ProccessItems(filters);
      FillArgs();

      JoinValues(filters, "excludeTerms", ",", true);
      String newURL = "https://www.googleapis.com/customsearch/v1/";
      bool q_provided = false;
      for (int i = 0; i < filters.P(); i++) {
        // The quote count comes from urlparamneedsquotes, under 'attrs' or under the filter's own
        // name; a value int.Parse cannot read throws a FormatException.
        int quotes = FeatureChecker.tG(GetAttribute2(filters.bW(i).f, "other:urlparamneedsquotes")) ? 0 : int.Parse(GetAttribute2(filters.bW(i).f, "other:urlparamneedsquotes"));
        newURL = SearchOperationBase.k(newURL, filters.bW(i).f, filters.bW(i).M, quotes);
        if (FeatureChecker.gS(filters.bW(i).f, "q")) {
          q_provided = true;
        }
      }
      // After all rewrites one filter must be named q, otherwise the build fails with the
      // SearchTerms error.
      if (!q_provided) {
        throw SearchErrors.h("500", "The criteria should include a '=' operator for the '{0}' column.", new object[] { "SearchTerms" });
      }
      return newURL;
    }

    /// <summary>
    /// Applies the relatedattrs and relatedattrsstaticval rules: a filter that a rule matches is
    /// replaced by the filters the rules yield. Replacements come first in the result and untouched
    /// filters follow in their old order, which is why conditions must be remapped.
    /// </summary>
    private ItemList<SearchFilter> ProccessItems(ItemList<SearchFilter> items) {
      ItemList<SearchFilter> toReturn = new ItemList<SearchFilter>();
      ItemList<int> toDel = new ItemList<int>();
      for (int i = 0; i < items.P(); i++) {
        SearchFilter item = items.bW(i);
        setAttrsByUrlName(item, i, "relatedattrs", false, toReturn, toDel);
        setAttrsByUrlName(item, i, "relatedattrsstaticval", true, toReturn, toDel);
      }
      for (int i = 0; i < items.P(); i++) {
        bool addItem = false;
        for (int j = 0; j < toDel.P(); j++) {
          if (toDel.bW(j) == i) {
            // addItem is true when the index was marked by a rule, and marked filters are left
            // out.
            addItem = true;
          }
        }
        if (!addItem) {
          toReturn.Add(items.bW(i));
        }

      }
      // Points each condition at its filter's new position, or -1 when the filter was replaced.
      for (int c = 0; c < conditions.P(); c++) {
        string[] cond = conditions.bW(c);
        SearchFilter original = items.bW(int.Parse(cond[0]));
        int newIndex = -1;
        for (int k = 0; k < toReturn.P(); k++) {
          if (toReturn.bW(k) == original) newIndex = k;
        }
        cond[0] = newIndex + "";
      }
      return toReturn;
    }

    /// <summary>
    /// Reads rules named relatedAttrName1, relatedAttrName2 and so on until GetAttribute gives
    /// nothing usable. A rule reads as '&lt;from&gt; &lt;to&gt;|&lt;op&gt; &lt;op&gt; ...': a
    /// filter whose f matches from and whose b, through ToOperator, matches a listed op yields a
    /// filter named to, with the same M and that op label, e.g. rule 'a b|eq' turns an '=' filter
    /// on a into one on b with 'eq'. The static form reads to as 'col=value' and uses that fixed
    /// pair. Each match marks the source filter, so several rules can replace one filter with
    /// several.
    /// </summary>
    private void setAttrsByUrlName(SearchFilter item, int itemNumber, string relatedAttrName, bool isStaticValue, ItemList<SearchFilter> toReturn, ItemList<int> toDel) {
      int index = 1;
      while (!FeatureChecker.tG(GetAttribute(relatedAttrName + index))) {
        string relatedAttr = GetAttribute(relatedAttrName + index);
        index++;
        string[] urlNames = FeatureChecker.gL(relatedAttr, "|");
        string[] urlName = FeatureChecker.gL(urlNames[0], " ");
        if (FeatureChecker.gS(item.f, urlName[0])) {
          string[] options = FeatureChecker.gL(urlNames[1], " ");
          bool oppFound = false; string oper = "";
          foreach (string opp in options) {
            if (FeatureChecker.gS(ToOperator(item.b), opp)) {
              oppFound = true; oper = opp;
            }
          }
          if (oppFound) {
            if (isStaticValue == false) {
              toReturn.Add(new SearchFilter(urlName[1], item.M, oper));
            } else {
              string[] colAndStaticValue = FeatureChecker.gL(urlName[1], "=");
              toReturn.Add(new SearchFilter(colAndStaticValue[0], colAndStaticValue[1], oper));
            }
            toDel.Add(itemNumber);
          }
        }
      }
    }

    private static string ToOperator(string opp) {
      return GetOperAlias(opp, false);
    }

    /// <summary>
    /// With evdefenOrigin false, each check that passes sets the label: '=' gives eq, '!=' and
    /// '&lt;&gt;' give ne, '&gt;' lt, '&lt;' st, '&gt;=' lte and '&lt;=' ste; when none passes the
    /// operator comes back unchanged. With true the labels map back, and ne ends as '&lt;&gt;'
    /// because its second check runs later.
    /// </summary>
    private static string GetOperAlias(string oper, bool evdefenOrigin) {
      string label = oper;
      if (evdefenOrigin == true) {
        if (FeatureChecker.gS(oper, "eq")) {
          label = "=";
        }
        if (FeatureChecker.gS(oper, "ne")) {
          label = "!=";
        }
        if (FeatureChecker.gS(oper, "ne")) {
          label = "<>";
        }
        if (FeatureChecker.gS(oper, "lt")) {
          label = ">";
        }
        if (FeatureChecker.gS(oper, "st")) {
          label = "<";
        }
        if (FeatureChecker.gS(oper, "lte")) {
          label = ">=";
        }
        if (FeatureChecker.gS(oper, "ste")) {
          label = "<=";
        }
      } else {
        if (FeatureChecker.gS(oper, "=")) {
          label = "eq";
        }
        if (FeatureChecker.gS(oper, "!=")) {
          label = "ne";
        }
        if (FeatureChecker.gS(oper, "<>")) {
          label = "ne";
        }
        if (FeatureChecker.gS(oper, ">")) {
          label = "lt";
        }
        if (FeatureChecker.gS(oper, "<")) {
          label = "st";
        }
        if (FeatureChecker.gS(oper, ">=")) {
          label = "lte";
        }
        if (FeatureChecker.gS(oper, "<=")) {
          label = "ste";
        }
      }
      return label;
    }

    /// <summary>
    /// Applies relatedattrswithconditionals rules '&lt;from&gt; &lt;to&gt;|&lt;logic op&gt; ...':
    /// an '=' filter on from whose recorded logic operator is listed yields a new '=' filter on to
    /// with the same value. The first source for each target stays, later sources are marked for
    /// removal, and all new filters for one target are merged into one by JoinValues.
    /// </summary>
    private void FillArgs() {
      ItemList<SearchFilter> localItems = new ItemList<SearchFilter>();
      ItemList<string> localArgs = new ItemList<string>();
      ItemList<int> toDel = new ItemList<int>();
      int counter = 0;
      while (counter < conditions.P()) {
        int indexArgNumb = int.Parse(conditions.bW(counter)[0]);
        string indexArgName = conditions.bW(counter)[1];
        // Conditions whose filter ProccessItems replaced hold -1 and are skipped.
        if (indexArgNumb < 0) {
          counter++;
          continue;
        }
        int index = 1;
        while (!FeatureChecker.tG(GetAttribute("relatedattrswithconditionals" + index))) {
          string relatedAttr = GetAttribute("relatedattrswithconditionals" + index);
          index++;
          string[] urlNames = FeatureChecker.gL(relatedAttr, "|");
          string[] urlName = FeatureChecker.gL(urlNames[0], " ");
          bool argFound = false;
          if (FeatureChecker.gS(filters.bW(indexArgNumb).f, urlName[0]) && FeatureChecker.gS(filters.bW(indexArgNumb).b, "=")) {
            string[] args = FeatureChecker.gL(urlNames[1], " ");
            foreach (string arg in args) {
              if (FeatureChecker.gS(indexArgName, arg)) {
                argFound = true;
              }
            }
            if (argFound) {
              localItems.Add(new SearchFilter(urlName[1], filters.bW(indexArgNumb).M, "="));
              if (!localArgs.Contains(urlName[1])) {
                localArgs.Add(urlName[1]);
              } else {
                toDel.Add(indexArgNumb);
              }
            }
          }
        }
        counter++;
      }
      foreach (string localArg in localArgs) {
        JoinValues(localItems, localArg, ",", true);
      }
      // Removals happen before the new filters are appended, so the appended filters are never
      // among those removed.
      for (int i = toDel.P() - 1; i >= 0; i--) {
        filters.bR(toDel.bW(i));
      }
      for (int i = 0; i < localItems.P(); i++) {
        filters.Add(localItems.bW(i));
      }
    }

    /// <summary>
    /// Every entry whose f matches s gets one shared value, the M values joined by delim in list
    /// order; with cleanUpMultiple only the first such entry is kept, so excludeTerms 'a' and 'b'
    /// become one entry 'a,b'.
    /// </summary>
    private static string JoinValues(ItemList<SearchFilter> list, string s, string delim, bool cleanUpMultiple) {
      string label = "";
      ItemList<int> markToDel = new ItemList<int>();
      ItemList<string> added = new ItemList<string>();
      for (int i = 0; i < list.P(); i++) {
        SearchFilter item = list.bW(i);
        if (FeatureChecker.gS(s, item.f)) {
          label += (item.M + delim);
          if (added.Contains(s)) {
            markToDel.Add(i);
          } else {
            added.Add(s);
          }
        }
      }
      if (cleanUpMultiple == true) {
        // markToDel grows in ascending order, so removing from its end keeps the earlier indices
        // valid.
        for (int i = markToDel.P() - 1; i >= 0; i--) {
          list.bR(markToDel.bW(i));
        }
      }
      // Drops the trailing delimiter; with no match the label stays empty.
      if (label.Length > 0) {
        label = label.Substring(0, label.Length - delim.Length);
      }
      for (int i = 0; i < list.P(); i++) {
        if (FeatureChecker.gS(s, list.bW(i).f)) {
          list.bW(i).M = label;
        }
      }
      return label;
    }

    /// <summary>
    /// An entry naming a table column whose orderbysupported is 'true' adds a sort parameter
    /// '&lt;col&gt;-s&lt;col&gt;', plus ':a' when its second part equals the name of SortOrder.Asc,
    /// e.g. 'Date Asc' gives 'date-sdate:a'. 'false' throws, and any other value leaves the order
    /// to the rows.
    /// </summary>
    private string ApplyOrderBy(string url, string[] orders) {
      for (int i = 0; i < orders.Length; i++) {
        if (FeatureChecker.tG(orders[i])) {
          continue;
        }
        string[] orderParts = FeatureChecker.gL(orders[i], " ");
        ColumnInfo column = Array.Find(table.I(), c => FeatureChecker.gS(c.GetColumnName(), orderParts[0]));
        if (column == null) continue; // an alias or position: ordered on the rows
        if (FeatureChecker.gS(orderParts[0], column.GetColumnName()) && !FeatureChecker.tG(GetColumnAttribute(column, "other:orderbysupported")) && FeatureChecker.gS(GetColumnAttribute(column, "other:orderbysupported"), "true")) {
          url = SearchOperationBase.k(url, "sort", orderParts[0].ToLower() + "-s" + orderParts[0].ToLower() + ((orderParts[1] == SortOrder.Asc.ToString()) ? ":a" : ""), 0);
        }
        if (FeatureChecker.gS(orderParts[0], column.GetColumnName()) && !FeatureChecker.tG(GetColumnAttribute(column, "other:orderbysupported")) && FeatureChecker.gS(GetColumnAttribute(column, "other:orderbysupported"), "false")) {
          throw new GoogleSheetsException("500", "The column {0} does not support ordering.", orderParts[0]);
        }
      }
      return url;
    }

    /// <summary>
    /// Table-wide 'attrs' values come first, then the feed entry given to the three-argument
    /// constructor; null otherwise, which ends the rule loops.
    /// </summary>
    private string GetAttribute(string name) {
      if (attributes != null
          && attributes.ContainsKey("attrs")
          && attributes.F("attrs").ContainsKey(name)) {

        return attributes.F("attrs").F(name);
      } else if (entry != null && !FeatureChecker.tG(entry.EG(name))) {

        return entry.EG(name);
      } else {

        return null;
      }
    }

    /// <summary>
    /// A value under the table-wide 'attrs' key overrides the one under the given filter name.
    /// </summary>
    private string GetAttribute2(string name, string name2) {
      if (attributes != null
          && attributes.ContainsKey("attrs")
          && attributes.F("attrs").ContainsKey(name2)) {

        return attributes.F("attrs").F(name2);
      } else if (attributes != null
          && attributes.ContainsKey(name)
          && attributes.F(name).ContainsKey(name2)) {

        return attributes.F(name).F(name2);
      }
       else {

        return null;
      }
    }

    /// <summary>
    /// Lookup order is the table-wide 'attrs', then the column's own map, then the column's extra
    /// info, so a value under 'attrs' applies to every column, e.g. one supportedoperators list for
    /// all.
    /// </summary>
    public string GetColumnAttribute(ColumnInfo column, string name) {
      if (attributes != null
          && attributes.ContainsKey("attrs")
          && attributes.F("attrs").ContainsKey(name)) {

        return attributes.F("attrs").F(name);
      } else if (attributes != null
          && attributes.ContainsKey(column.GetColumnName())
          && attributes.F(column.GetColumnName()).ContainsKey(name)) {

        return attributes.F(column.GetColumnName()).F(name);
      } else if (!FeatureChecker.tG(column.GetExtraInfo(name))) {

        return column.GetExtraInfo(name);
      } else {

        return null;
      }
    }

    /// <summary>
    /// The WHERE without the comparisons of a search filter with a value (sent to the service; the rows do not
    /// hold them); the rest is applied to the rows by the engine's row filter.
    /// </summary>
    public static SqlConditionNode RowConditions(SqlStatement statement, SearchTable table) {
      // && binds tighter than ||, so a comparison is dropped when either side is a filter column
      // and the other a plain value; a filter compared with another column stays.
      return RowFilter.Without(statement.GetCriteria(), c => IsFilter(c.GetLeft(), table) && c.GetRight() is SqlValueExpression || IsFilter(c.GetRight(), table) && c.GetLeft() is SqlValueExpression);
    }

    public static bool IsFilter(SqlExpression side, SearchTable table) {
      // A side counts as a filter only when it is a column whose table entry, found through
      // DataTypeMapper.V, has filteronly set to 'true'.
      return side is SqlColumn && FeatureChecker.gS(DataTypeMapper.V(((SqlColumn)side).GetColumnName(), table).GetExtraInfo("other:filteronly"), "true");
    }

    /// <summary>
    /// Puts the value of each AND-joined equality of a search filter into the rows; equalities that disagree keep no row.
    /// </summary>
    public static void Inputs(SqlConditionNode node, SearchTable table, System.Collections.Generic.List<FeedEntry> rows) {
      SqlCondition and = node as SqlCondition;
      SqlCriteria c = node as SqlCriteria;
      // Only AND nodes are descended, so equalities under OR or NOT put nothing into the rows.
      if (and != null && and.GetLogicOp() == SqlLogicalOperator.And) {
        Inputs(and.GetLeft(), table, rows);
        Inputs(and.GetRight(), table, rows);
      } else if (c != null && c.GetOperator() == ComparisonType.EQUAL) {
        // The filter column may stand on either side; when neither side is one, or the other side
        // is not a value, nothing happens.
        SqlExpression column = IsFilter(c.GetLeft(), table) ? c.GetLeft() : c.GetRight();
        SqlExpression value = column == c.GetLeft() ? c.GetRight() : c.GetLeft();
        if (!IsFilter(column, table) || !(value is SqlValueExpression)) return;
        // The value is rendered with the invariant culture, so 1.5 becomes '1.5' whatever the
        // current culture.
        string name = ((SqlColumn)column).GetColumnName(), text = Convert.ToString(RowFilter.Evaluate(value, null), System.Globalization.CultureInfo.InvariantCulture);
        rows.RemoveAll(row => row.EG(name) != null && row.EG(name) != text);
        rows.ForEach(row => row.vJ(name, text));
      }
    }

    public bool IsCountQuery() {
      return countOnly;
    }

    public bool HasAllColumns() {
      return allColumnsSupported;
    }

    /// <summary>
    /// Gives the list as left by BuildUrl's rewrites, and null before BuildSelectClause has run.
    /// </summary>
    public ItemList<SearchFilter> GetFilters() {
      return filters;
    }
  }
}
