/*
 * Translates a parsed SQL statement against a HubSpot-backed table into request text for
 * HubSpotQueries and into JSON request bodies. The translator callbacks run first and fill shared
 * state: IncludeColumn records selected columns, VisitOrderSpec keeps at most one sort, and
 * TranslateCriteria walks the WHERE tree. That walk stores pushable comparisons in Criteria and
 * filterGroups, defers association comparisons to pendingCriteria, and adds the rest to
 * UnsupportedItems. BuildOutput, BuildJsonBody and BuildPayload then read that state, so they give
 * complete results only after criteria analysis has run. The canPushDown and hasPushedFilters
 * flags, changed during analysis, decide how later comparisons are accepted.
 */
using StatementType = EvdeFen.Sql.StatementType;
using System;
using System.Data;
using EvdeFen.Sql;
using System.Collections.Generic;

namespace HubSpotConnector {
  /// <summary>
  /// The class keeps per-statement state in instance fields. A fresh instance is needed for each
  /// statement, because selected columns, filter groups, the sort count and the pushdown flags
  /// accumulate and are never reset here.
  /// </summary>
  internal class HubSpotQueryBuilder : QueryTranslator
  {
    /// <summary>
    /// These values are compared with the result of GetDataType() on column metadata to choose
    /// date, time and boolean formatting.
    /// </summary>
    private const int BooleanDataType = 3;
    private const int DateDataType = 5;
    private const int DateTimeDataType = 6;
    private const int TimeDataType = 16;
    private const int TimestampDataType = 17;

    /// <summary>
    /// Maps a lower-cased table name or alias to the distinct lower-cased column names registered
    /// for it, in first-seen order; GetTableColumns reads it back.
    /// </summary>
    private readonly LookupDictionary<String, ItemList<String>> selectedColumns = 
                new LookupDictionary<String, ItemList<String>>();

    /// <summary>
    /// Each inner list is one group of comparisons written to /json/filterGroups. AnalyzeCondition
    /// puts AND siblings in the same group and starts a new group for each OR branch.
    /// HasRoomInGroup limits the result to four groups of at most four comparisons.
    /// </summary>
    private readonly ItemList<ItemList<SqlCriteria>> filterGroups =
                new ItemList<ItemList<SqlCriteria>>();

    /// <summary>
    /// Counts the sort columns that passed the sortability check. It is used only so that a second
    /// pushable ORDER BY column is rejected.
    /// </summary>
    private int sortCount = 0;

    protected internal bool directQuery = false;

    /// <summary>
    /// Stays true while every analysed condition could be pushed. Once false, OR branches stop
    /// being pushed, filter groups stop growing, and TryAddFilter keeps only the first condition
    /// per column.
    /// </summary>
    private bool canPushDown = true;
    /// <summary>
    /// When set, TryAddFilter refuses every ordinary filter except on the Threads alias.
    /// </summary>
    private bool legacyMode;
    /// <summary>
    /// Passed to AnalyzeExpression as includeFilters, so clearing it through SetFilterEnabled keeps
    /// WHERE comparisons out of Criteria.
    /// </summary>
    private bool filterEnabled = true;
    private bool rawMode = false;
    private bool enabled = true;

    /// <summary>
    /// Options for the SELECT ORDER BY clause.
    /// </summary>
    private SqlOrderSpec orderSpec;
    protected internal bool isSubqueryMode = false;
    /// <summary>
    /// Holds EQUAL and IN comparisons met while isSubqueryMode is set, so they wait for
    /// ApplyRemainingCriteria instead of being pushed at once.
    /// </summary>
    protected internal readonly ItemList<SqlCriteria> pendingCriteria = new ItemList<SqlCriteria>();
    /// <summary>
    /// Set once a key-column equality has been captured as primaryKeyFilter. After that,
    /// AnalyzeCondition pushes only path-parameter columns, and TranslateCriteria keeps the flag
    /// only when pushdown was already off or Criteria.j() equals 1.
    /// </summary>
    private bool hasPushedFilters;
    /// <summary>
    /// Column-name and value pair captured from a SELECT equality on a key column;
    /// GetPrimaryKeyFilter returns it and it is null until such a comparison is seen.
    /// </summary>
    private StringPair primaryKeyFilter;
    /// <summary>
    /// Filled only for an Email comparison on the table named by HubSpotQueries.p.
    /// </summary>
    private StringPair emailFilter;
    /// <summary>
    /// Consulted by GetAssociationName before it falls back to names derived from table metadata;
    /// SetAssociationCache replaces it.
    /// </summary>
    private ConnectionProperties associationCache = new ConnectionProperties();
    /// <summary>
    /// Replaced in subquery mode by the map parsed from the table's customAssociationMaps.
    /// MapPropertyName translates association names through it.
    /// </summary>
    private ConnectionProperties columnMap = new ConnectionProperties();

    protected internal bool usesAssociations = false;

    protected internal string basePath;
    protected internal string singleValueFilter;
    private bool sortApplied = false;

    /// <summary>
    /// These two criteria become keys of BuildKeyMap, but only for association tables.
    /// </summary>
    protected internal SqlCriteria primaryCriteria;
    protected internal SqlCriteria secondaryCriteria;

    protected internal bool isHubApiPath = false;
    private bool sortRejected = false;
    private string aggregateProperty;
    private string upsertKey;

    /// <summary>
    /// Picks the HubSpotQueries routine from directQuery and StatementKind. directQuery wins over
    /// the statement kind, and UPSERT goes to the same routine as a direct query. An UPDATE on an
    /// association table, or a DELETE on one outside raw mode, matches no branch and reaches the
    /// final throw.
    /// </summary>
    public override string BuildOutput()
    {
      // Read from the table's other:useCustomBaseURL extra info and passed unchanged to every
      // builder.
      bool useCustomBaseUrl =
              StringHelper.ob(base.Table.GetExtraInfo("other:useCustomBaseURL"), false);
      string output;
      if (directQuery)
      {
        output = HubSpotQueries.W(this, useCustomBaseUrl, base.Table, StatementKind, usesAssociations, rawMode);
      }
      else if (StatementKind == StatementType.UPDATE && !AssociationTable.IsAssociationTable(base.Table))
      {
        output = HubSpotQueries.V(base.Table, Criteria, useCustomBaseUrl, rawMode);
      }
      else if (StatementKind == StatementType.SELECT)
      {
        // Runs before the SELECT builder, so that Separator has already lost its "|" suffix and
        // isHubApiPath is set when that builder and GetSelectXPaths use them.
        this.ResolveHubApiPath();
        output = HubSpotQueries.j(this, useCustomBaseUrl, rawMode);
      }
      else if (StatementKind == StatementType.INSERT)
      {
        output = HubSpotQueries.E(this, base.Table, Criteria, StatementType.INSERT, useCustomBaseUrl, usesAssociations, rawMode);
      }
      else if (StatementKind == StatementType.DELETE && (!AssociationTable.IsAssociationTable(base.Table) || rawMode))
      {
        output = HubSpotQueries.E(this, base.Table, Criteria, StatementType.DELETE, useCustomBaseUrl, usesAssociations, rawMode);
      }
      else if (StatementKind == StatementType.UPSERT)
      {
        output = HubSpotQueries.W(this, useCustomBaseUrl, base.Table, StatementKind, usesAssociations, rawMode);
      }
      else
      {
        // Any StatementKind without a branch, or an excluded association case, ends here as a data
        // source error.
        throw ErrorFactory2.CreateDataSourceError("Operation is not supported.", new object[0]);
      }

      return output;
    }

    /// <summary>
    /// UPSERT skips base.Dispatch entirely. It therefore gets no WHERE analysis and goes straight
    /// to BuildUpsert; every other kind follows the base flow.
    /// </summary>
    public override void Dispatch()
    {
      if (StatementKind == StatementType.UPSERT)
      {
        BuildUpsert();
      }
      else
      {
        base.Dispatch();
      }
    }

    /// <summary>
    /// Applies only to association tables whose Separator StringHelper.bt matches against "hubapi".
    /// </summary>
    protected internal void ResolveHubApiPath()
    {
      if (AssociationTable.IsAssociationTable(base.Table) && StringHelper.bt(Separator, "hubapi", true))
      {
        // Separator keeps only element 0 of the "|" split, so later paging code sees that part
        // alone. isHubApiPath makes GetSelectXPaths return the single path "/json".
        var parts = StringHelper.ml(Separator, "|");
        Separator = parts[0];
        isHubApiPath = true;
      }
    }

    /// <summary>
    /// When the table's other:supportsProjection is not set, this returns before base.VisitColumns,
    /// so the select list is not walked here.
    /// </summary>
    public override void VisitColumns(SqlCollection<SqlColumn> columns)
    {
      if (!StringHelper.ob(base.Table.GetExtraInfo("other:supportsProjection"), false))
      {
        return;
      }
      base.VisitColumns(columns);
    }

    /// <summary>
    /// Every column is accepted; the call is used only to record the column in selectedColumns.
    /// </summary>
    public override bool IncludeColumn(SqlColumn column)
    {
      RegisterColumn(column);

      return true;
    }

    /// <summary>
    /// Formula columns are not stored themselves; their column parameters are registered instead.
    /// </summary>
    public void RegisterColumn(SqlColumn column)
    {
      if (column is SqlFormulaColumn)
      {
        RegisterFormulaColumn((SqlFormulaColumn) column);
        return;
      }

      // Both names are lower-cased, so "Email" and "email" count as one column. A column with no
      // table name is filed under the alias by way of StringHelper.ov.
      string columnName = (column.GetColumnName()).ToLower();
      String tableName = StringHelper.ov(column.GetTableName(), base.Alias).ToLower();

      // A column already listed for the table is not added again, so each list holds distinct
      // names in first-seen order.
      if (selectedColumns.ContainsKey(tableName))
      {
        ItemList<String> columns = selectedColumns.C(tableName);
        if (!columns.Contains(columnName))
        {
          columns.Add(columnName);
        }
      }
      else
      {
        var columns = new ItemList<String>();
        columns.Add(columnName);
        selectedColumns.t(tableName, columns);
      }

    }

    /// <summary>
    /// COUNT, MIN and MAX formulas register none of their parameters, because the name test skips
    /// every iteration. Other formulas register each column parameter and recurse into nested
    /// formulas.
    /// </summary>
    private void RegisterFormulaColumn(SqlFormulaColumn formula)
    {
      foreach (var parameter in formula.GetParameters())
      {
        // The test depends only on the formula, not on the parameter, so for these three names the
        // loop does nothing.
        if (StringHelper.oE(formula.GetColumnName(), "count")
            || StringHelper.oE(formula.GetColumnName(), "min")
            || StringHelper.oE(formula.GetColumnName(), "max"))
        {
          continue;
        }
        if (parameter is SqlColumn)
        {
          var parameterColumn = (SqlColumn) parameter;
          if (parameterColumn is SqlFormulaColumn)
          {
            RegisterFormulaColumn((SqlFormulaColumn) parameterColumn);
            continue;
          }
          RegisterColumn(parameterColumn);
        }
      }
    }

    /// <summary>
    /// Accepts a sort only when pushdown is still allowed and the column's other:supportsSorting is
    /// set. A rejection sets sortRejected, which callers read through IsSortRejected.
    /// </summary>
    public override bool VisitOrderSpec(SqlOrderSpec spec)
    {
      var canSort = canPushDown
              &&
              StringHelper.ob(ColumnMapper.t(spec.GetResolvedColumnName()).GetExtraInfo(
                      "other:supportsSorting"), false);

      if(!canSort)
      {
        sortRejected = true;
        return false;
      }

      // The counter rises only for sortable columns. With ORDER BY A, B where both are sortable, A
      // makes the count 1 and is kept, and B makes it 2 and is rejected.
      sortCount++;

      if(sortCount > 1)
      {
        sortRejected = true;
        return false;
      }

      // A clone is kept, so AddSort later works from this copy rather than from the statement's
      // own object.
      orderSpec = (SqlOrderSpec) spec.Clone();
      return true;
    }

    /// <summary>
    /// Runs the WHERE translation, promotes a unique column, collects columns and builds the
    /// output, in that order. PromoteUniqueColumn must see the Criteria that TranslateCriteria
    /// filled, and BuildOutput must see the promoted entry.
    /// </summary>
    public override void BuildUpdate()
    {
      this.SetIgnoreEmptyValues(true);

      //Translate the WHERE clause into filter entries
      if (base.Statement.GetCriteria() != null)
      {
        var entries = new ItemList<FilterEntry>();
        // Entries reach Criteria through TryAddFilter during this call; the local list passed in
        // is not read afterwards.
        TranslateCriteria(base.Statement.GetCriteria(), entries, false);
      }
      PromoteUniqueColumn();
      CollectColumns();
      Output = BuildOutput();
    }

    /// <summary>
    /// Only the first entry found that is not a key column and has other:hasUniqueValue set is
    /// handled, because the loop breaks after it. Nothing changes when Criteria is null or
    /// Criteria.j() is 0.
    /// </summary>
    private void PromoteUniqueColumn()
    {
      if (Criteria != null && Criteria.j() != 0)
      {

        // Search for a non-key column with unique values and make it the main column
        var keys = Criteria.C();
        while (keys.SU())
        {
          string key = (string) keys.Sf();

          FilterEntry entry = Criteria.C(key);

          if (entry.GetColumn().GetIsKey()
              || !StringHelper.ob(entry.GetColumn().GetExtraInfo(
                      "other:hasUniqueValue"), false))
          {
            continue;
          }
          
          // The chosen entry is passed to Criteria.t under the fixed key idpropertycdata, and then
          // its original key is passed to Criteria.t on its own.
          Criteria.t("idpropertycdata", entry);
          Criteria.t(key);
          break;

        } //while
      } //if
    }

    /// <summary>
    /// Upsert output depends only on the collected columns and the Criteria already present, since
    /// no WHERE analysis runs for it.
    /// </summary>
    private void BuildUpsert()
    {
      CollectColumns();
      Output = BuildOutput();
    }

    /// <summary>
    /// Only non-null values on columns of DateDataType or DateTimeDataType are rewritten through
    /// DateValue; every other value is set back unchanged.
    /// </summary>
    public override void FormatValue(FilterEntry entry)
    {
      var value = entry.GetValue();
      var dataType = entry.GetColumn().GetDataType();

      if(!(value == null)
         && (dataType == DateDataType
             || dataType == DateTimeDataType))
      {
        value = DateValue.L(value, dataType == DateDataType, true).Ey("");
      }

      entry.SetValue(value);
      return;
    }

    /// <summary>
    /// Association tables turn on subquery mode, so their EQUAL and IN comparisons are deferred and
    /// then settled by ApplyRemainingCriteria once the column map is loaded.
    /// </summary>
    public override bool TranslateCriteria(SqlExpression expression, ItemList<FilterEntry> entries, bool flag)
    {
      SetSubqueryMode(AssociationTable.IsAssociationTable(base.Table));

      // filterEnabled decides whether any comparison may reach Criteria during this walk.
      bool pushed = AnalyzeExpression(expression, filterEnabled, true);

      if(isSubqueryMode)
      {
        this.SetColumnMap(HubSpotBatchConnector.ParseMap(base.Table.GetExtraInfo("customAssociationMaps")));
        ApplyRemainingCriteria();
      }

      // A primary-key capture survives only when pushdown was already off or exactly one Criteria
      // entry results (Criteria.j() equals 1).
      hasPushedFilters = hasPushedFilters && (!canPushDown || Criteria.j() == 1);
      // Pushdown stays on only when the whole expression was handled and no primary-key capture
      // survived. This affects any later criteria analysed by this instance.
      canPushDown = canPushDown && !(pushed == false) && !hasPushedFilters;

      // Success means that nothing was added to UnsupportedItems, judged by UnsupportedItems.Eh()
      // being 0.
      return base.UnsupportedItems.Eh() == 0;
    }

    /// <summary>
    /// Starts the recursive walk at depth 0 with an empty sibling list and reporting on. The result
    /// is true when the expression was handled at least in part.
    /// </summary>
    public bool AnalyzeExpression(SqlExpression expression, bool includeFilters, bool includeInGroups)
    {
      var result = AnalyzeCondition(expression, new ItemList<SqlCriteria>(), 0, includeFilters, includeInGroups, true, false);
      return result;
    }

    /// <summary>
    /// Walks a condition tree and returns whether it was handled. depth is the index of the filter
    /// group that receives comparisons; siblings collects handled AND operands. reportUnsupported
    /// decides whether failures go to UnsupportedItems, and isOrBranch marks operands of an OR.
    /// </summary>
    public bool AnalyzeCondition(SqlExpression expression, ItemList<SqlCriteria> siblings, int depth, bool includeFilters, bool includeInGroups, bool reportUnsupported, bool isOrBranch)
    {
      if (expression is SqlCondition)
      {
        var condition = (SqlCondition) expression;
        var logicOp = condition.GetLogicOp();
        var leftResult = false;
        var rightResult = false;
        var handled = false;

        // OR needs both branches handled. Each branch starts at the current group count, so a = 1
        // OR b = 2 with no groups yet puts a in group 0 and b in group 1.
        if (logicOp == SqlLogicalOperator.Or)
        {
          // This first pass does not report failures; it only tests whether both branches can be
          // pushed.
          leftResult = AnalyzeCondition(condition.GetLeft(), siblings, this.filterGroups.Eh(), includeFilters, includeInGroups, false, true);
          rightResult = AnalyzeCondition(condition.GetRight(), siblings, this.filterGroups.Eh(), includeFilters, includeInGroups, false, true);

          handled = rightResult && leftResult;

          // The second pass reports what is unsupported without adding to groups. It pushes
          // filters only when both branches succeeded, so a half-supported OR ends up wholly
          // reported.
          if (reportUnsupported)
          {
            AnalyzeCondition(condition.GetLeft(), siblings, this.filterGroups.Eh(), handled && includeFilters, false, true, true);
            AnalyzeCondition(condition.GetRight(), siblings, this.filterGroups.Eh(), handled && includeFilters, false, true, true);
          }

        }
        else if (logicOp == SqlLogicalOperator.And)
        {
          // An OR directly under an AND is analysed with filters off, so its comparisons are never
          // pushed from this position.
          var rightIsOr = condition.GetRight() is SqlCondition
                   && ((SqlCondition) condition.GetRight()).GetLogicOp() ==
                   SqlLogicalOperator.Or;
          var leftIsOr = condition.GetLeft() is SqlCondition
                   && ((SqlCondition) condition.GetLeft()).GetLogicOp() ==
                   SqlLogicalOperator.Or;

          // Both operands of an AND share the parent depth. For (a = 1 AND c = 2) OR b = 3, a and
          // c land together in group 0.
          leftResult = AnalyzeCondition(condition.GetLeft(), siblings, depth, leftIsOr ? false : includeFilters, includeInGroups, reportUnsupported, false);

          // Handled leaf comparisons become siblings, so that a later primary-key capture can
          // report them as unsupported.
          if (leftResult && condition.GetLeft() is SqlCriteria)
          {
            siblings.Add((SqlCriteria) condition.GetLeft());
          }

          rightResult = AnalyzeCondition(condition.GetRight(), siblings, depth, rightIsOr ? false : includeFilters, includeInGroups, reportUnsupported, false);

          if (rightResult && condition.GetRight() is SqlCriteria)
          {
            siblings.Add((SqlCriteria) condition.GetRight());
          }

          // An AND counts as handled when either side is, because any condition left unpushed has
          // already been reported on its own.
          handled = rightResult || leftResult;
        }
        
        if (handled)
        {
          return true;
        }
      }
      else if (expression is SqlConditionNot)
      {
        // Comparisons under NOT are analysed with filters off and reporting on, so they are
        // reported rather than pushed.
        return AnalyzeCondition(((SqlConditionNot) expression).GetCondition(), siblings, this.filterGroups.Eh(), false,
                true, true, false);
      }
      else if (expression is SqlCriteria)
      {
        var criteria = (SqlCriteria) expression;

        // IN lists and IN-subselects must first pass CanPushCriteria, which accepts everything in
        // this class but can be overridden.
        if (criteria.GetLeft() is SqlConditionInSelect ||
            criteria.GetOperator() == ComparisonType.IN)
        {
          if (!CanPushCriteria(expression))
          {
            return false;
          }
        }

        // A formula on the left side skips pushing and goes straight to column registration and
        // reporting.
        if (!(criteria.GetLeft() is SqlFormulaColumn))
        {
          var op = criteria.GetOperator();

          var leftRef = new ColumnReference();
          var rightRef = new ColumnReference();

          // In subquery mode, EQUAL and IN are set aside and reported as handled;
          // ApplyRemainingCriteria decides their fate later.
          if(isSubqueryMode && (op == ComparisonType.EQUAL || op == ComparisonType.IN))
          {
            pendingCriteria.Add(criteria);
            return true;
          }

          // Pushing needs filters enabled and a true result from ColumnLookup.p, which receives
          // the two references and the other:internalname key.
          if (includeFilters && ColumnLookup.p(criteria, leftRef, rightRef, ColumnMapper, op, "other:internalname"))
          {
            // CUSTOM operators are never pushed. Once a primary key has been captured, only
            // columns with other:isPathParameter set through StringHelper.oh still pass.
            if (op != ComparisonType.CUSTOM
                && (!this.hasPushedFilters
                    || StringHelper.oh(leftRef.t.GetExtraInfo("other:isPathParameter"), false)))
            {
              // WebAnalytics ObjectId comparisons go straight into Criteria, and a NoOpCriteria is
              // added to UnsupportedItems. The method then returns false, so the condition is
              // still reported as unhandled.
              var isWebAnalytics = StringHelper.oE(base.Alias, "WebAnalytics")
                       && StringHelper.oE(leftRef.Ub().GetColumnName(), "ObjectId");

              //If this is a Web Analytics call we do allow for other objectId's as well
              if (isWebAnalytics)
              {
                Criteria.t(leftRef.t.GetColumnName().ToLower(), new FilterEntry(leftRef.C, rightRef.C, criteria.GetOperator(), leftRef.t));
                base.UnsupportedItems.Add(new UnsupportedCondition(NoOpCriteria.S, EvdeFen.Sql.OperationRank.Where));
                return false;
              }

              // Grouping limits apply only while pushdown is on and grouping is requested;
              // otherwise the comparison goes ahead regardless of group room.
              if (!canPushDown || this.HasRoomInGroup(depth) || !includeInGroups)
              { 
                // An Archived comparison is accepted only when the table is null or
                // HubSpotBatchConnector.IsSupportedTable accepts it, and is reported as
                // unsupported otherwise. Either way the method returns here without calling
                // HandleComparison.
                if (StringHelper.oE(leftRef.C, "Archived"))
                {
                  //Checking always for Archived will throw an exception if this is a parent initiated update
                  var archivedFilter =  base.Table == null || HubSpotBatchConnector.IsSupportedTable(base.Table);
                  if (!archivedFilter)
                  {
                    base.UnsupportedItems.Add(new UnsupportedCondition(expression, OperationRank.Where));
                  }
                  return archivedFilter;
                }
                
                // HandleComparison is the base translator's path, which can lead into the
                // TryAddFilter override below.
                if (this.HandleComparison(op, leftRef, rightRef, false, criteria))
                {
                  //We cant mix since we wont know the association which is needed
                  if (!canPushDown && isOrBranch)
                  { 
                    // With pushdown off, an OR operand is reported as unhandled even though
                    // HandleComparison accepted it.
                    return false;
                  }

                  //Save for better input in case we have associations (which need to be specified)
                  if (canPushDown && includeInGroups)
                  {
                    // Grouped comparisons are what AddFilterGroups later writes as search filters.
                    this.AddToFilterGroup(criteria, depth);
                  }

                  // The primary-key and Email captures below happen only outside OR branches, in
                  // SELECT statements, and for EQUAL or an operator that passes the column's
                  // other:supportedoperators checks.
                  var supportedOperators =
                      leftRef.t.GetExtraInfo("other:supportedoperators");

                  //Do not contain equal in the column-filter in case we have an IDProperty - to avoid duplicates
                  if (!(isOrBranch
                      || StatementKind != StatementType.SELECT
                      || (criteria.GetOperator() != ComparisonType.EQUAL
                          && (StringHelper.Qj(supportedOperators)
                              || !ColumnLookup.rt(supportedOperators, criteria.GetOperator())))))
                  {
                    // Email is captured only on the table named by HubSpotQueries.p.
                    if (StringHelper.oE(base.Table.GetTableName(), HubSpotQueries.p) 
                        && StringHelper.oE("Email", leftRef.t.GetColumnName())) 
                    { 
                      emailFilter = new StringPair(StringHelper.js(leftRef.t.GetColumnName()), rightRef.US()); 
                    }
                    // A key column that passes the StringHelper.oq check against Id and Name
                    // becomes the primary-key filter and sets hasPushedFilters.
                    if (leftRef.t.GetIsKey()
                        && !StringHelper.oq(leftRef.t.GetColumnName(), new[] { "Id", "Name" }))
                    {
                      primaryKeyFilter = new StringPair(StringHelper.js(leftRef.t.GetColumnName()), rightRef.US()); 
                      hasPushedFilters = true;

                      // Siblings handled earlier in the same AND are reported as unsupported, and
                      // each one's lower-cased column name is passed to Criteria.t on its own.
                      foreach (var sibling in siblings)
                      {
                        this.ReportUnsupported(new UnsupportedCondition(sibling, OperationRank.Where), reportUnsupported);
                        Criteria.t(((SqlGeneralColumn) sibling.GetLeft()).GetColumnName().ToLower());
                      }
                    }
                  } // if

                  // Reached whenever HandleComparison accepted the comparison outside the early
                  // returns, whether or not a primary-key or Email filter was captured.
                  return true;
                } //if
              } //if
            }
          }
        }

        // Columns of an unpushed comparison are registered only when reporting is on, so the
        // columns that the condition needs are kept.
        RegisterCriteriaColumns(criteria, reportUnsupported);
      }

      // Every path that does not return earlier reports the whole expression, subject to
      // reportUnsupported, and returns false.
      this.ReportUnsupported(new UnsupportedCondition(expression, OperationRank.Where), reportUnsupported);
      return false;
    }

    /// <summary>
    /// Extension point for IN and IN-subselect comparisons; returning false here makes
    /// AnalyzeCondition report them as unhandled.
    /// </summary>
    protected internal virtual bool CanPushCriteria(SqlExpression condition)
    {
      return true;
    }

    /// <summary>
    /// In the simple case (at most one id and one Type comparison, no associations), the Type
    /// comparison is taken out of pendingCriteria and turned into singleValueFilter. EQUAL is
    /// preferred over IN. Everything still pending is reported as unsupported.
    /// </summary>
    protected internal virtual void ApplyRemainingCriteria()
    {
      var stats = CollectCriteriaStats();

      // CollectCriteriaStats has already written each resolvable pending comparison into Criteria,
      // so reported items may also appear there.
      if (stats.IdCount <= 1 && stats.TypeCount <= 1 && !usesAssociations)
      {        
        //Workaround to allow for Auto-Join resolution
        if (stats.TypeEqualCriteria != null || stats.TypeInCriteria != null)
        {
          // Names are mapped through the column map, so a Type value is replaced by its mapped
          // name when one exists.
          if (stats.TypeEqualCriteria != null)
          {
            pendingCriteria.Remove(stats.TypeEqualCriteria);
            singleValueFilter = BuildInValue(stats.TypeEqualCriteria, true);
          }
          else if (stats.TypeInCriteria != null)
          {
            pendingCriteria.Remove(stats.TypeInCriteria);
            singleValueFilter = BuildInValue(stats.TypeInCriteria, true);
          }
        }
      }

      // Deferred comparisons not consumed above are reported for handling outside the request.
      foreach (var remaining in pendingCriteria)
      {
        base.UnsupportedItems.Add(new UnsupportedCondition(remaining, OperationRank.Where));
      }
    }

    /// <summary>
    /// An existing group has room below four members; a new group may be started only at depth 3 or
    /// lower. With two groups, depth 1 checks the size of group 1, and depth 2 allows a new third
    /// group.
    /// </summary>
    private bool HasRoomInGroup(int depth)
    {
      if (depth < this.filterGroups.Eh())
      {
        var group = this.filterGroups.IQ(depth);
        return group.Eh() < 4;
      }

      // Depth 4 or more is refused, which caps the groups at four.
      return depth <= 3;
    }

    /// <summary>
    /// A depth at or beyond the current count appends a new group, whatever its exact value.
    /// Otherwise the comparison joins the existing group at that index.
    /// </summary>
    private void AddToFilterGroup(SqlCriteria criteria, int depth)
    {
      if (depth >= this.filterGroups.Eh())
      {
        var newGroup = new ItemList<SqlCriteria>();
        newGroup.Add(criteria);
        this.filterGroups.Add(newGroup);
        return;
      }

      var group = this.filterGroups.IQ(depth);
      group.Add(criteria);
    }

    /// <summary>
    /// Stores an accepted comparison in Criteria and returns true, or returns false to leave it
    /// unpushed. Write statements and URL-parameter columns follow one path, properties_history
    /// PropertyName another, and ordinary SELECT filters the rest.
    /// </summary>
    public override bool TryAddFilter(ComparisonType op, ColumnReference left, ColumnReference right, bool flag)
    {
      bool filterable = StringHelper.ob(left.t.GetExtraInfo("other:filterable"), false);
      bool supportsUrlParameters = StringHelper.ob(base.Table.GetExtraInfo("other:supportsUrlParameters"), false);
      bool isUrlParameter =
              StringHelper.ob(left.Ub().GetExtraInfo("other:isURLParameter"), false);
      string columnKey = left.t.GetColumnName().ToLower();
      int dataType = left.t.GetDataType();
      string aliasKey;

      // DateTime and Timestamp values are rewritten through DateValue before any branch stores
      // them.
      if(!StringHelper.Qj(right.C) && (dataType == DateTimeDataType || dataType == TimestampDataType))
      {
        right.C = StringHelper.ju(DateValue.q(right.C).vU());
      }

      // UPDATE, DELETE and INSERT accept filters without the filterable and operator-list checks
      // used for ordinary SELECT filters, as do URL-parameter columns on tables that support them.
      if(StatementKind == StatementType.UPDATE
         || StatementKind == StatementType.DELETE
         || StatementKind == StatementType.INSERT
         || (supportsUrlParameters && isUrlParameter))
      {
        // Equality is stored under the lower-cased column name, so a later equality on the same
        // column takes that same key.
        if (op == ComparisonType.EQUAL)
        {
          // For Folders or Files, a Name value over 20 characters is refused. A shorter one is
          // stored and a NoOpCriteria is added to UnsupportedItems.
          if (StringHelper.bY(new[] { "Folders", "Files" }, base.Alias, true)
              && StringHelper.oE(left.C, "Name"))
          {
            if (right.C.Length > 20)
            {
              return false;
            }
            base.UnsupportedItems.Add(new UnsupportedCondition(NoOpCriteria.S, EvdeFen.Sql.OperationRank.Where));
          }

          Criteria.t(left.t.GetColumnName().ToLower(), new FilterEntry(left.C, right.C, op, left.t));
          return true;
        }

        // IN is stored with the value list right.d only when the column's other:supportedoperators
        // accepts IN.
        if (op == ComparisonType.IN
            && ColumnLookup.rt(left.t.GetExtraInfo("other:supportedoperators"), op))
        {
          Criteria.t(left.t.GetColumnName().ToLower(), new FilterEntry(left.C, right.d, op, left.t));
          return true;
        }

        if (!ColumnLookup.rt(left.t.GetExtraInfo("other:supportedoperators"), op)) return false;
        // Range filters on Folders or Files CreatedAt and UpdatedAt are stored but also add a
        // NoOpCriteria to UnsupportedItems.
        if (StringHelper.bY(new[] { "Folders", "Files" }, base.Alias, true)
            && StringHelper.bY(new[] { "CreatedAt", "UpdatedAt"}, left.C, true)
            && (op == ComparisonType.BIGGER || op == ComparisonType.SMALLER))
        {
          base.UnsupportedItems.Add(new UnsupportedCondition(NoOpCriteria.S, EvdeFen.Sql.OperationRank.Where));
        }

        //We use aliases to distuingish between two attributes with the same name but a different operator
        aliasKey = StringHelper.js(left.t.GetColumnName() + "_" + op.ToString());
        Criteria.t(aliasKey, new FilterEntry(left.C, right.C, op, left.t));

        return true;
      }

      // For properties_history, only the first PropertyName condition is stored, and only for
      // EQUAL or IN. IN values are combined through StringHelper.mq with a comma, and any other
      // case returns false.
      if(StatementKind == StatementType.SELECT
         && StringHelper.oE(base.Table.GetExtraInfo("other:hubspottabletype"), "properties_history")
         && StringHelper.oE(left.t.GetColumnName(), "PropertyName"))
      {
        if (!Criteria.ContainsKey(columnKey))
        {
          if(op == ComparisonType.EQUAL)
          {
            Criteria.t(columnKey, new FilterEntry(left.C, right.C, op, left.t));
            return true;
          }

          if(op == ComparisonType.IN)
          {
            var joinedValues = StringHelper.mq(",", right.d);
            Criteria.t(columnKey, new FilterEntry(left.C, joinedValues, op, left.t));
            return true;
          }
        }
        return false;
      }

      // In legacy mode, no ordinary SELECT filter is pushed except on the Threads alias.
      if(legacyMode && !StringHelper.oE(base.Alias, "Threads"))
      {
        return false;
      }

      // Columns without other:filterable set are never pushed on the SELECT path.
      if (!filterable)
      {
        return false;
      }

      // The column's own operator list decides. The table's list is used only when StringHelper.Qj
      // holds for the column's list.
      string columnOperators = StringHelper.ov(left.t.GetExtraInfo("other:supportedoperators"), null);
      string tableOperators = StringHelper.ov(base.Table.GetExtraInfo("other:supportedoperators"), null);
      bool columnSupports = !StringHelper.Qj(columnOperators) && ColumnLookup.rt(columnOperators, op);
      bool tableSupports = !StringHelper.Qj(tableOperators) && ColumnLookup.rt(tableOperators, op);
      bool supported = columnSupports || StringHelper.Qj(columnOperators) && tableSupports;

      // While pushdown is on, IN also needs right.d.Eh() to be at most 100. With pushdown off,
      // only the first filter per column key is stored.
      var canAdd = canPushDown
          ? (op == ComparisonType.IN ? supported && right.d.Eh() <= 100 : supported)
          : supported && !Criteria.ContainsKey(columnKey);

      if (!canAdd)
      {
        return false;
      }

      // IN stores the value taken from right.UD(); other operators store the value from
      // right.US().
      if (op == ComparisonType.IN)
      {
        Criteria.t(columnKey, new FilterEntry(left.C, right.UD(), op, left.t));
      } else {
        Criteria.t(columnKey, new FilterEntry(left.C, right.US(), op, left.t));
      }
      
      // A Lists name filter is pushed and also adds a NoOpCriteria to UnsupportedItems.
      if (StringHelper.oE(base.Alias, "Lists") && StringHelper.oE(columnKey, "name"))
      {
        base.UnsupportedItems.Add(new UnsupportedCondition(NoOpCriteria.S, EvdeFen.Sql.OperationRank.Where));
      }

      return true;
    }

    /// <summary>
    /// Registers the column operands of an unpushed comparison so they are requested; nothing is
    /// registered when register is false.
    /// </summary>
    private void RegisterCriteriaColumns(SqlCriteria criteria, bool register)
    {
      if (register)
      {
        if (criteria.GetLeft() is SqlColumn)
        {
          RegisterColumn((SqlColumn) criteria.GetLeft());
        }

        if (criteria.GetRight() is SqlColumn)
        {
          RegisterColumn((SqlColumn) criteria.GetRight());
        }
      }
    }

    /// <summary>
    /// Central gate for reporting, so passes that only test whether a branch can be pushed do not
    /// fill UnsupportedItems.
    /// </summary>
    private void ReportUnsupported(UnsupportedCondition condition, bool report)
    {
      if (report)
      {
        base.UnsupportedItems.Add(condition);
      }
  }

    /// <summary>
    /// For association tables only, each set primary or secondary criterion maps to an Unlimited
    /// LimitResult with -1; other tables get an empty map.
    /// </summary>
    protected internal LookupDictionary<object, LimitResult> BuildKeyMap()
    {
      LookupDictionary<object, LimitResult> keyMap = new LookupDictionary<object, LimitResult>();

      if(AssociationTable.IsAssociationTable(base.Table))
      {
        if(primaryCriteria != null)
        {
          keyMap.t(primaryCriteria, new LimitResult(LimitResult.LimitKind.Unlimited, -1));
        }
        if(secondaryCriteria != null)
        {
          keyMap.t(secondaryCriteria, new LimitResult(LimitResult.LimitKind.Unlimited, -1));
        }
      }

      return keyMap;
    }

    /// <summary>
    /// Must be called before TranslateCriteria, which reads filterEnabled when the walk starts.
    /// </summary>
    public void SetFilterEnabled(bool value)
    {
      filterEnabled = value;
    }

    /// <summary>
    /// The name is lower-cased to match how RegisterColumn stores it; null means nothing was
    /// registered for that table.
    /// </summary>
    public ItemList<string> GetTableColumns(string tableName)
    {
      tableName = tableName.ToLower();

      if(selectedColumns.ContainsKey(tableName))
      {
        return selectedColumns.C(tableName);
      }

      return null;
    }

    /// <summary>
    /// Builds the JSON body for write requests from Criteria. Association tables send from/to ids
    /// and an association type; other tables send each entry as a property, with values converted
    /// by data type.
    /// </summary>
    public virtual string BuildJsonBody()
    {
      var body = new RequestClient();

      // Each Criteria entry is routed by its column's other:insertXPath into inputs[0], and the
      // association type is written last.
      if (AssociationTable.IsAssociationTable(base.Table))
      {
        var columnKeys = GetKeysArray(Criteria);

        foreach (var columnKey in columnKeys)
        {
          AddAssociationInput(body, columnKey, Criteria.C(columnKey).GetValue(), Criteria.C(columnKey).GetColumn().GetExtraInfo("other:insertXPath"), 0);
        }


        // HubSpot doesn't relate the From object with an object ID value, 
        // and instead refers to this value as the Association Type ID. 
        // Consequently, we have provided support for an internal AssociationTypeId 
        // column which will be used as the input when adding an association.
        string associationId = StringHelper.js(usesAssociations ? base.Table.GetExtraInfo("other:associations") : Criteria.C("type").GetValue());

        // if somebody provides us type=ContactToCompany, we try to resolve the associationtypeid for example 279
        string associationTypeId = this.MapPropertyName(associationId);
        
        // Translate Type into type
        body.C("/json/inputs[0]/type", GetAssociationName(base.Table, associationId, associationTypeId), JsonFieldTypes<RequestMethod>.K);
      }
      //If it is another table we have to specify the fields the hard way
      else
      {
        // These table-level settings apply to every entry: the CustomObjectAssociations alias
        // shortens property paths, the properties table type turns on value checks, and
        // other:insertXPath prefixes each property path.
        var weirdCustomObjectIdCase = StringHelper.oE("CustomObjectAssociations", base.Alias);
        var eventType = StringHelper.oE(base.Table.GetExtraInfo("other:hubspottabletype"), "properties");
        var insertXPath = StringHelper.ov(base.Table.GetExtraInfo("other:insertXPath"), "");

        // Keys come from GetKeysArray, so their order is whatever StringHelper.ki produces.
        var columnKeys = GetKeysArray(Criteria);

        foreach (var keyName in columnKeys)
        {
          var entry = Criteria.C(keyName);
          var associatedColumnInfo = entry.GetColumn();
          var leadAssociationId = associatedColumnInfo.GetExtraInfo("other:leadAssociationId");
          var isTypeValueFromAssociatedId = !StringHelper.Qj(leadAssociationId);

          // Columns with other:leadAssociationId are left out of INSERT bodies and make any other
          // statement kind fail.
          if(isTypeValueFromAssociatedId) {
                if (StatementKind == StatementType.INSERT) {
                  continue;
                }
                throw ErrorFactory2.CreateDataSourceError("The {0} column can be used in INSERT statements only.", new object[] { keyName });
              }

          var value = entry.GetValue();

          // On properties tables, Type and FieldType values must appear in HubSpotQueries.T and
          // HubSpotQueries.x; the error message lists the accepted values.
          if(eventType)
          {
            if(StringHelper.oE(associatedColumnInfo.GetColumnName(), "Type")
               && !StringHelper.bY(HubSpotQueries.T, value, true))
            {
              throw ErrorHelper.t(ErrorFactory2.CreateErrorBuilder(
                                                           "Please specify one of the supported types: [{0}] for the attribute {1}",
                                                           new object[] { StringHelper.mu(", ", HubSpotQueries.T), "Type" })
                                                        .WithCode(0x60004)
                                                        .WithSource(ErrorSource.SQL)
                                                        .Build());
            }

            if(StringHelper.oE(associatedColumnInfo.GetColumnName(), "FieldType") 
               && !StringHelper.bY(HubSpotQueries.x, value, true))
            {
              throw ErrorHelper.t(ErrorFactory2.CreateErrorBuilder(
                                                           "Please specify one of the supported types: [{0}] for the attribute {1}",
                                                           new object[] { StringHelper.mu(", ", HubSpotQueries.x), "FieldType" })
                                                        .WithCode(0x60004)
                                                        .WithSource(ErrorSource.SQL)
                                                        .Build());
            }
          }

          // Values that pass the StringHelper.Qj check become empty strings. Dates, timestamps and
          // booleans are converted, and other values pass through unchanged.
          var dataType = associatedColumnInfo.GetDataType();

          if(StringHelper.Qj(value))
          {
            value = "";
          }
          else if (dataType == DateTimeDataType
                   || dataType == TimestampDataType)
          {
            value = StringHelper.ju(DateValue.q(value).vU());
          }
          else if(dataType == DateDataType)
          {
            // A date value is first turned into a midnight UTC timestamp. Campaigns keeps a
            // yyyy-MM-dd string, and every other table gets the converted timestamp value.
            var dateValue = DateValue.L(value, true, true).w("yyyy-MM-dd", true);
            var expandTime = DateValue.q(dateValue + "T00:00:00+00:00");

            // Because the first two columns are required, Campaigns
            // will still insert just fine without a timestamp, but anything after will need the explicit UTC Unix Milliseconds value
            if(StringHelper.oE(base.Alias, "Campaigns"))
            {
              value = DateValue.q(value).Ey("yyyy-MM-dd");
            }
            else
            {
              value = StringHelper.ju(expandTime.vU());
            }
          }
          else if(dataType == BooleanDataType)
          {
            // Any value is written as the literal "true" or "false", decided by StringHelper.ob
            // with false as the second argument.
            value = StringHelper.ob(value, false) ? "true" : "false";
          }

          // String field type by default; aggregate columns switch to field type u below.
          var chosenObj = JsonFieldTypes<RequestMethod>.K;

          // If the column is an aggregate and we have an empty value, we send an empty array to HubSpot
          if (!StringHelper.Qj(associatedColumnInfo.GetExtraInfo("other:aggregate"))
              || StringHelper.ob(associatedColumnInfo.GetExtraInfo("other:isaggregate"), false))
          {
            if(StringHelper.Qj(value))
            {
              value = "[]";
            }

            // An aggregate column with an empty value is sent as "[]" with field type u.
            chosenObj = JsonFieldTypes<RequestMethod>.u;
          }

          // I.e. other: internalname = Properties.PropertyName
          var internalName = StringHelper.ov(associatedColumnInfo.GetExtraInfo("other:internalname"), keyName);
          
          // This allows us to specify a different, more technical column name for UPDATE statements
          if(StatementKind == StatementType.UPDATE || StatementKind == StatementType.INSERT)
          {
            internalName = StringHelper.ov(associatedColumnInfo.GetExtraInfo("other:updateName"), internalName);
          }

          // For CustomObjectAssociations, and for DisplayOrder on PipelineStages, only the text
          // after the last dot is used, so "Stage.DisplayOrder" gives "DisplayOrder" and a name
          // without a dot stays whole. Other names go through StringHelper.bR with "." and "/".
          var propertyPath =
                  weirdCustomObjectIdCase || IsPipelineStageOrder(base.Alias, keyName)
                  ? internalName.Substring(internalName.LastIndexOf(".") + 1)
                  : StringHelper.bR(internalName, ".", "/");

          // For UPSERT, the column named by upsertKey supplies idProperty and id, ExternalIdColumn
          // is left out, and every other column goes under properties.
          if(StatementKind == StatementType.UPSERT)
          {
            if (StringHelper.oE(upsertKey, keyName))
            {
              body.C("/json/inputs[0]/idProperty", internalName, JsonFieldTypes<RequestMethod>.K);
              body.C("/json/inputs[0]/id", value, chosenObj);
            }
            else if (StringHelper.oE(keyName, "ExternalIdColumn")) {
             //duplicate - but just ignore
            }
            else
            {
              body.C("/json/inputs[0]/properties/" + propertyPath, value, chosenObj);
            }
          }
          else
          {
            // ListMemberships ObjectId values form the root array element /json[0] instead of a
            // property path.
            if(StringHelper.oE(base.Alias, "ListMemberships") && StringHelper.oE(keyName, "ObjectId"))
            {
              body.C("/json[0]", value, JsonFieldTypes<RequestMethod>.K);
            }
            else
            {
              body.C(insertXPath + propertyPath, value, chosenObj);
            }
          }

        }
      }

      // The body is rendered only after all entries have been written.
      return body.ToString();
    }

    /// <summary>
    /// StringHelper.bq checks the alias against PipelineStages, and the column must be
    /// DisplayOrder.
    /// </summary>
    private bool IsPipelineStageOrder(string tableName, string columnName)
    {
      return (StringHelper.bq(tableName, "PipelineStages", true) && StringHelper.oE("DisplayOrder", columnName));
    }


    /// <summary>
    /// Lists requests use their own body shape; every other table gets a search body.
    /// </summary>
    internal string BuildPayload(SqlParser parser, CountMode mode)
    {
      //Lists has a different JSON structure than the rest
      if (StringHelper.oE(parser.GetSelect().GetTable().GetName(), "Lists"))
      {
        return BuildListsPayload(parser);
      }
      return BuildSearchPayload(parser, mode);
    }

    /// <summary>
    /// Priority supplies the count and Separator the offset, followed by Lists filter values and
    /// additionalProperties.
    /// </summary>
    private string BuildListsPayload(SqlParser parser)
    {
      var body = new RequestClient();
      body.C("/json/count", StringHelper.jm(Priority), JsonFieldTypes<RequestMethod>.r);
      body.C("/json/offset", StringHelper.jz(Separator), JsonFieldTypes<RequestMethod>.r);
      AddQueryParameters(body);
      AddAdditionalProperties(body, parser);
      return body.ToString();
    }

    /// <summary>
    /// Columns whose internal name begins with additionalProperties contribute the part after the
    /// first dot, so "additionalProperties.size" writes "size". Entries are numbered from 0 in
    /// select order, skipping repeats and any column named count.
    /// </summary>
    public void AddAdditionalProperties(RequestClient body, SqlParser parser)
    {
      var index = 0;
      var seen = new HashSet<string>();
      var columns = parser.GetSelect().GetColumns();
      foreach (var column in columns)
      {
        var columnName = (column.GetColumnName()).ToLower();
        if (seen.Contains(columnName) || columnName.Equals("count")){
          continue;
        }
        var columnInfo = ColumnMapper.t(column.GetColumnName());
        var internalName = columnInfo.GetExtraInfo("other:internalname");
        if(!StringHelper.Qj(internalName) && internalName.StartsWith("additionalProperties"))
        {
          // Element 1 of the dot split is read, so the internal name needs a dot after the prefix.
          var propertyName = internalName.Split(new [] {'.'})[1];
          body.C("/json/additionalProperties[" + index + "]", propertyName, JsonFieldTypes<RequestMethod>.K);
          index++;
        }
        seen.Add(columnName);
      }
    }

    /// <summary>
    /// Filters on processingtype and id become the processingTypes and listIds arrays, and a name
    /// filter becomes /json/query.
    /// </summary>
    public void AddQueryParameters(RequestClient body)
    {
      AddListValues(body, "processingtype", "processingTypes", JsonFieldTypes<RequestMethod>.K);
      AddListValues(body, "id", "listIds", JsonFieldTypes<RequestMethod>.r);

      var nameEntry = Criteria.C("name");
      if(nameEntry != null)
      {
        body.C("/json/query", nameEntry.GetValue(), JsonFieldTypes<RequestMethod>.K);
      }
    }

    /// <summary>
    /// A list of values fills jsonName[0], jsonName[1] and so on. A lone value fills only [0], and
    /// a missing entry writes nothing.
    /// </summary>
    private void AddListValues(RequestClient body, string key, string jsonName, int fieldType)
    {
      var entry = Criteria.C(key);
      if (entry == null)
        return;

      var values = entry.GetValues();
      if (values != null && values.Eh() > 0)
      {
        for (var i = 0; i < values.Eh(); i++)
        {
          body.C("/json/" + jsonName + "[" + i + "]", values.IQ(i), fieldType);
        }
      }
      else
      {
        var value = entry.GetValue();
        if (!StringHelper.Qj(value))
        {
          body.C("/json/" + jsonName + "[0]", value, fieldType);
        }
      }
    }

    /// <summary>
    /// ClampLimit runs before paging is written, so limit plus offset stays within 10000. The sort,
    /// filter groups and properties follow.
    /// </summary>
    private string BuildSearchPayload(SqlParser parser, CountMode mode)
    {
      var body = new RequestClient();

      ClampLimit();
      AddPaging(body, Priority, Separator);
      AddSort(body, orderSpec);
      AddFilterGroups(body, this.filterGroups);
      AddProperties(body, parser.GetSelect(), mode);

      return body.ToString();
    }

    /// <summary>
    /// Both values go in with the field type r, not the string type.
    /// </summary>
    private void AddPaging(RequestClient body, int limit, string after)
    {
      body.C("/json/limit", StringHelper.jm(limit), JsonFieldTypes<RequestMethod>.r);
      body.C("/json/after", StringHelper.jz(after), JsonFieldTypes<RequestMethod>.r);
    }

    /// <summary>
    /// Writes at most one sort, from the spec VisitOrderSpec kept. Order 0 means ASCENDING and any
    /// other value DESCENDING.
    /// </summary>
    private void AddSort(RequestClient body, SqlOrderSpec spec)
    {
      if(spec != null)
      {
        var direction = spec.GetOrder() == 0 ? "ASCENDING" : "DESCENDING";
        var column = ColumnMapper.t(spec.GetResolvedColumnName());

        // sorts[0] is created with field type o before its two members are written.
        body.C("/json/sorts[0]", null, JsonFieldTypes<RequestMethod>.o);

        const string searchNameKey = "other:searchpropertyname";
        const string internalNameKey = "other:internalname";

        // other:searchpropertyname is offered first to StringHelper.ov, with other:internalname as
        // the second choice.
        var propertyName = StringHelper.ov(column.GetExtraInfo(searchNameKey), column.GetExtraInfo(internalNameKey));
        
        body.C("/json/sorts[0]/propertyName", propertyName, JsonFieldTypes<RequestMethod>.K);
        body.C("/json/sorts[0]/direction", direction, JsonFieldTypes<RequestMethod>.K);
      }
    }

    /// <summary>
    /// Groups and filters are written in list order with matching indexes, and each loop stops at
    /// the first null item.
    /// </summary>
    private void AddFilterGroups(RequestClient body, ItemList<ItemList<SqlCriteria>> groups)
    {
      for (var groupIndex = 0; groupIndex < groups.Eh() && groups.IQ(groupIndex) != null; groupIndex++)
      {
        var group = groups.IQ(groupIndex);
        for (var filterIndex = 0; filterIndex < group.Eh() && group.IQ(filterIndex) != null; filterIndex++)
        {
          AddFilter(body, group.IQ(filterIndex), groupIndex, filterIndex);
        }
      }
    }

    /// <summary>
    /// Writes one search filter from a comparison. When the resolved left name fails
    /// StringHelper.Qj, the column is on the right, as in 5 = Amount, so the values come from the
    /// left side.
    /// </summary>
    private void AddFilter(RequestClient body, SqlCriteria criteria, int groupIndex, int filterIndex)
    {
      var leftName = criteria.GetResolvedLeftName();
      string[] values;
      if (!StringHelper.Qj(leftName))
      {
        values = ToValueArray(criteria.GetRight());
      }
      else
      {
        values = ToValueArray(criteria.GetLeft());
        leftName = criteria.GetResolvedRightName();
      }

      // The property name comes from the column's search or internal name, the same way as for
      // sorting.
      var column = ColumnLookup.X(base.Alias, leftName, ColumnMapper);
      const string searchNameKey = "other:searchpropertyname";
      const string internalNameKey = "other:internalname";
      var propertyName = StringHelper.ov(column.GetExtraInfo(searchNameKey), column.GetExtraInfo(internalNameKey));
      var filterOperator = ToFilterOperator(criteria.GetOperator());
      var dataType = column.GetDataType();
      // IN formats every value and writes a values array; other operators use only the first value
      // and write a single value.
      if (criteria.GetOperator() == ComparisonType.IN)
      {
        for (var i = 0; i < values.Length; i++)
        {
          values[i] = FormatFilterValue(values[i], dataType, true);
        }
      }
      else
      {
        values[0] = FormatFilterValue(values[0], dataType, false);
      }

      // Paths carry both indexes, so the second filter of the first group is written under
      // filterGroups[0]/filters[1].
      body.C("/json/filterGroups[" + groupIndex + "]/filters[" + filterIndex + "]/propertyName", propertyName, JsonFieldTypes<RequestMethod>.K);
      body.C("/json/filterGroups[" + groupIndex + "]/filters[" + filterIndex + "]/operator", filterOperator, JsonFieldTypes<RequestMethod>.K);
      if (criteria.GetOperator() == ComparisonType.IN)
      {
        for (var i = 0; i < values.Length; i++)
        {
          body.C("/json/filterGroups[" + groupIndex + "]/filters[" + filterIndex + "]/values[" + i + "]", values[i], JsonFieldTypes<RequestMethod>.K);
        }
      }
      else
      {
        body.C("/json/filterGroups[" + groupIndex + "]/filters[" + filterIndex + "]/value", values[0], JsonFieldTypes<RequestMethod>.K);
      }
    }

    // The properties are the columns the statement reads: its select list (every column for "*"), WHERE and ORDER BY,
    // so that the conditions the search does not take can be applied to the rows that come back.
    private void AddProperties(RequestClient body, SqlQueryStatement select, CountMode mode)
    {
      // Unless only properties are wanted, the aggregate helper writes the properties instead of
      // the column list.
      if (mode != CountMode.ResolvePropertiesOnly)
      {
        AddAggregateProperty(body, select.GetColumns(), mode);
      }
      else
      {
        // Names are compared lower-cased, so a column listed in the select list, in WHERE and
        // again through "*" is written once.
        var seen = new ItemList<string>();
        var index = 0;
        var columnNames = select.GetColumnNames();
        foreach (var name in HubSpotQueries.ReadColumns.Of(select)) columnNames.Add(name);
        // For "*", every column from ColumnMapper.j() is added.
        if (select.IsAsteriskQuery()) foreach (var column in ColumnMapper.j()) columnNames.Add(column.GetColumnName());
        foreach (var columnName in columnNames)
        {
          // Only columns found in ColumnMapper that have other:internalname are written, and the
          // index advances only for those.
          if (seen.Contains(columnName.ToLower())) continue;
          var columnInfo = ColumnMapper.t(columnName);
          if (columnInfo != null && !StringHelper.Qj(columnInfo.GetExtraInfo("other:internalname")))
          {
            body.C("/json/properties[" + index + "]", columnInfo.GetExtraInfo("other:internalname"), JsonFieldTypes<RequestMethod>.K);
            index++;
          }
          seen.Add(columnName.ToLower());
        }
      }
    }

    /// <summary>
    /// IDOnly asks for just the id property. Otherwise the aggregate column, when it has a name,
    /// becomes the only property and also the sort key.
    /// </summary>
    private void AddAggregateProperty(RequestClient body, SqlCollection<SqlColumn> columns, CountMode mode)
    {
      if(mode == CountMode.IDOnly)
      {
        body.C("/json/properties[0]", "id", JsonFieldTypes<RequestMethod>.K);
      }
      else
      {
        var propertyName = GetAggregatePropertyName(columns);
        if(!(StringHelper.Qj(propertyName)))
        {
          body.C("/json/properties[0]", propertyName, JsonFieldTypes<RequestMethod>.K);
          // These are the same /json/sorts[0] paths that AddSort wrote earlier in
          // BuildSearchPayload. Only AllAscendWithPropertiesSpecified sorts ascending.
          body.C("/json/sorts[0]/propertyName", propertyName, JsonFieldTypes<RequestMethod>.K);
          body.C("/json/sorts[0]/direction",
               mode == CountMode.AllAscendWithPropertiesSpecified ? "ASCENDING" : "DESCENDING", JsonFieldTypes<RequestMethod>.K);
        }
      }
    }

    /// <summary>
    /// Only a first select column that is a formula whose first parameter is a plain column is
    /// looked at. Its search or internal name is cached in aggregateProperty, and null is returned
    /// otherwise.
    /// </summary>
    private string GetAggregatePropertyName(SqlCollection<SqlColumn> columns)
    {
      if(columns.Size() > 0 && columns.Get(0) is SqlFormulaColumn)
      {
        var formula = (SqlFormulaColumn) columns.Get(0);
        if (formula.GetParameters().Size() > 0 &&
            formula.GetParameters().Get(0) is SqlGeneralColumn)
        {
          var parameterColumn = (SqlGeneralColumn) formula.GetParameters().Get(0);
          var columnInfo = ColumnMapper.t(parameterColumn.GetColumnName());
          const string searchNameKey = "other:searchpropertyname";
          const string internalNameKey = "other:internalname";
          // COUNT(*) names no column.
          var propertyName = columnInfo == null ? null : StringHelper.ov(columnInfo.GetExtraInfo(searchNameKey), columnInfo.GetExtraInfo(internalNameKey));
          if (!StringHelper.Qj(propertyName))
          {
            // The cached value is what GetMapper returns later.
            return aggregateProperty = propertyName;
          }
        }
      }

      return null;
    }
    
    /// <summary>
    /// The column's insertXPath chooses from/id or to/id, and a column named type sets the input
    /// type; other columns add nothing.
    /// </summary>
    public virtual void AddAssociationInput(RequestClient body, string columnName, string value, string insertXPath, int index)
    {
      if (StringHelper.oE(insertXPath, "/from/id"))
      {
        body.C("/json/inputs[" + index + "]/from/id", value, JsonFieldTypes<RequestMethod>.K);
      }
      else if (StringHelper.oE(insertXPath, "/to/id"))
      {
        body.C("/json/inputs[" + index + "]/to/id", value, JsonFieldTypes<RequestMethod>.K);
      }
      else if (StringHelper.oE(columnName, "type"))
      {
        body.C("/json/inputs[" + index + "]/type", value, JsonFieldTypes<RequestMethod>.K);
      }
    }

    protected internal SqlStatement GetStatement()
    {
      return this.Statement;
    }

    /// <summary>
    /// Separator also serves as the paging cursor: BuildSearchPayload sends it as after and
    /// ClampLimit reads an offset from it.
    /// </summary>
    protected internal string GetAfterCursor()
    {
      return this.Separator;
    }

    /// <summary>
    /// Returns Priority, the row limit that ClampLimit may lower and paging sends as limit or
    /// count.
    /// </summary>
    protected internal new int GetCriteria()
    {
      return this.Priority;
    }

    protected internal bool IsLegacyMode()
    {
      return this.legacyMode;
    }

    protected internal void SetDirectQuery(bool value)
    {
      directQuery = value;
    }

    public bool CanPushDown()
    {
      return canPushDown;
    }

    public void SetCanPushDown(bool value)
    {
      canPushDown = value;
    }

    public void SetLegacyMode(bool value)
    {
      legacyMode = value;
    }

    /// <summary>
    /// Returns the aggregate property cached by GetAggregatePropertyName, which stays null until a
    /// named aggregate column has been seen.
    /// </summary>
    public new string GetMapper()
    {
      return aggregateProperty;
    }

    public void SetAssociationCache(ConnectionProperties cache)
    {
      associationCache = cache;
    }

    public void SetColumnMap(ConnectionProperties map)
    {
      columnMap = map;
    }

    public ConnectionProperties GetColumnMap()
    {
      return columnMap;
    }

    public bool HasPushedFilters()
    {
      return this.hasPushedFilters;
    }

    public StringPair GetPrimaryKeyFilter()
    {
      return primaryKeyFilter;
    }

    public StringPair GetEmailFilter()
    {
      return emailFilter;
    }

    public TableInfo GetTableInfo()
    {
      return base.Table;
    }

    public bool IsRawMode()
    {
      return this.rawMode;
    }

    public void SetRawMode(bool value)
    {
      this.rawMode = value;
    }

    public bool IsEnabled()
    {
      return this.enabled;
    }

    public void SetEnabled(bool value)
    {
      this.enabled = value;
    }

    public void SetUpsertKey(string key)
    {
      this.upsertKey = key;
    }

    public string GetUpsertKey()
    {
      return this.upsertKey;
    }

    public void SetSubqueryMode(bool value)
    {
      this.isSubqueryMode = value;
    }

    protected internal bool IsUsingAssociations()
    {
      return this.usesAssociations;
    }

    public void SetUsingAssociations(bool value)
    {
      this.usesAssociations = value;
    }

    protected internal bool IsSortApplied()
    {
      return this.sortApplied;
    }

    protected internal void SetSortApplied(bool value)
    {
      this.sortApplied = value;
    }

    protected internal string GetBasePath()
    {
      return this.basePath;
    }

    protected internal string GetSingleValueFilter()
    {
      return this.singleValueFilter;
    }

    /// <summary>
    /// Resolves each pending comparison. Id comparisons are the column named id without
    /// associations, or the column whose insertXPath is /from/id with associations; Type
    /// comparisons count only without associations. For each kind it counts all operators and keeps
    /// the last EQUAL and the last list IN.
    /// </summary>
    protected internal virtual CriteriaStats CollectCriteriaStats()
    {
      var idCount = 0;
      var typeCount = 0;

      SqlCriteria typeEqual = null;
      SqlCriteria idEqual = null;
      SqlCriteria idIn = null;
      SqlCriteria typeIn = null;

      foreach (var criteria in pendingCriteria)
      {
        var leftRef = new ColumnReference();
        var op = criteria.GetOperator();
        var rightRef = new ColumnReference();

        if (ColumnLookup.p(criteria, leftRef, rightRef, ColumnMapper, op, "other:internalname"))
        {
          if (criteria.GetLeft() is SqlGeneralColumn)
          {
            var column = ColumnMapper.t(leftRef.Ub().GetColumnName());

            // Id recognition depends on association mode, so the same column can count as id in
            // one mode and not the other.
            if ((!this.usesAssociations && StringHelper.oE(column.GetColumnName(), "id"))
                || (this.usesAssociations && StringHelper.oE(column.GetExtraInfo("other:insertXPath"), "/from/id"))) 
            {
                // IN is remembered only when the right side is an SqlExpressionList, but the
                // comparison is counted whatever its operator.
                if (op == ComparisonType.IN && criteria.GetRight() is SqlExpressionList)
                {
                  idIn = criteria;
                }
                else if(op == ComparisonType.EQUAL)
                {
                  idEqual = criteria;
                }

                // The count includes operators other than EQUAL and IN, so two id comparisons of
                // any kind leave the simple case in ApplyRemainingCriteria.
                idCount++;
            } else if (!this.usesAssociations && (StringHelper.oE(column.GetColumnName(), "Type")))
            {

              if (op == ComparisonType.IN && criteria.GetRight() is SqlExpressionList)
              {
                typeIn = criteria;
              }
              else if (op == ComparisonType.EQUAL)
              {
                typeEqual = criteria;
              }

              typeCount++;
            }

            // This is a workaround to allow for conditions on Type to be resolved
            // as a different resolution than the normal r/id condition.
            // This is a rather unclean way of going to define how the object
            // resolution to a parent object has to work, but is the easiest way
            // to serve covered the different use cases via HubSpot APIs.
            Criteria.t(leftRef.t.GetColumnName().ToLower(), new FilterEntry(leftRef.C, rightRef.C, op, leftRef.t));

          }
        }
      }

      // When several comparisons of a kind exist, the slots hold the last matching one seen.
      return new CriteriaStats(idCount, typeCount, idEqual, typeEqual, idIn, typeIn);
    }

    /// <summary>
    /// Lowers Priority so that offset plus limit stays within 10000. An offset of 9950 from the
    /// cursor and a Priority of 100 give a Priority of 50.
    /// </summary>
    private void ClampLimit()
    {
      var offset = StringHelper.ok(this.GetAfterCursor(), 0);
      if(10000-offset < Priority)
      {
        Priority = 10000 - offset;
      }
    }

    /// <summary>
    /// Gives the single resolved value or, for a list, the values combined through StringHelper.mq
    /// with a comma, mapping names when mapNames is set. It returns null when lookup fails, or when
    /// only a list is present but mapNames is off.
    /// </summary>
    protected internal string BuildInValue(SqlCriteria criteria, bool mapNames)
    {
      var right = new ColumnReference();

      if (!ColumnLookup.p(criteria, new ColumnReference(), right, ColumnMapper, ComparisonType.IN, "other:internalname"))
      {
        return null;
      }

      if(!StringHelper.Qj(right.C))
      {
        return mapNames ? this.MapPropertyName(right.C) : right.C;
      }

      if (mapNames && right.d != null)
      {
        var mapped = new ItemList<string>();

        foreach (var value in right.d)
        {
          mapped.Add(this.MapPropertyName(value));
        }
        // The mapped list replaces right.d before being combined.
        right.d = mapped;

        return StringHelper.mq(",", right.d);
      }

      return null;
    }

    /// <summary>
    /// A value list gives one string per item, and any other expression gives a one-element array.
    /// Each item is cast to SqlValueExpression, so other expression kinds raise
    /// InvalidCastException.
    /// </summary>
    private static String[] ToValueArray(SqlExpression expression)
    {
      String[] values;

      if (expression is SqlExpressionList)
      {
        var list = (SqlExpressionList) expression;
        var items = list.GetExprList();
        values = new String[items.Length];
        for (var i = 0; i < items.Length; i++)
        {
          values[i] = ((SqlValueExpression) items[i]).GetParameterValueAsString();
        }
      }
      else
      {
        values = new String[1];
        values[0] = ((SqlValueExpression) expression).GetParameterValueAsString();
      }
      return values;
    }

    /// <summary>
    /// Date, DateTime and Timestamp values are rewritten through DateValue; only list items of the
    /// time type go through StringHelper.js, and anything else is returned unchanged.
    /// </summary>
    private string FormatFilterValue(string value, int dataType, bool isList)
    {
      if (dataType == DateTimeDataType
          || dataType == DateDataType
          || dataType == TimestampDataType)
      {
        value = StringHelper.ju(DateValue.q(value).vU());
      }
      else if (isList && (dataType == TimeDataType || dataType == TimeDataType))
      {
        value = StringHelper.js(value);
      }
      return value;
    }

    /// <summary>
    /// Builds the prefix objectType + "_to_" + associationTypeId + "_" and, when
    /// associationCache.e() is above 0, looks in the cache for prefix + associationId and then
    /// prefix + objectType. With objectType "deal" and type id "5", the keys tried are "deal_to_5_"
    /// followed by the lower-cased association id, then "deal_to_5_deal".
    /// </summary>
    public string GetAssociationName(TableInfo table, string associationId, string associationTypeId)
    {
      string internalName;
      string objectType = table.GetExtraInfo("other:objectType").ToLower();

      associationId = associationId.ToLower();
      associationTypeId = associationTypeId.ToLower();

      // When StringHelper.Qj holds for objectType, the lower-cased table name is used instead.
      if (StringHelper.Qj(objectType))
      {
        objectType = table.GetTableName().ToLower();
      }

      var prefix = objectType + "_to_" + associationTypeId + "_";

      if (associationCache.e() > 0)
      {
        if (associationCache.ContainsKey(prefix + associationId))
        {
          return (string) associationCache.k(prefix + associationId);
        }

        if (associationCache.ContainsKey(prefix + objectType))
        {
          return ((string) associationCache.k(prefix + objectType));
        }
      }

      // The fallback is chosen by StringHelper.bt on "_to_": either other:internalName itself, or
      // other:objectTypeSingular joined to the type id.
      internalName = table.GetExtraInfo("other:internalName");
      return StringHelper.bt(internalName, "_to_", true)
             ? internalName
             : table.GetExtraInfo("other:objectTypeSingular").ToLower() + "_to_" + associationTypeId;
    }

    /// <summary>
    /// The name is looked up in the column map, and StringHelper.ov chooses between the mapped
    /// value and the name itself.
    /// </summary>
    public string MapPropertyName(string name)
    {
      return StringHelper.ov((string) GetColumnMap().k(name), name);
    }

    /// <summary>
    /// Seven comparison kinds map to search operator codes; any other operator gives an empty
    /// string.
    /// </summary>
    private string ToFilterOperator(ComparisonType op)
    {
      if (op == ComparisonType.EQUAL)
      {
        return "EQ";
      }
      if (op == ComparisonType.NOT_EQUAL)
      {
        return "NEQ";
      }
      if (op == ComparisonType.BIGGER)
      {
        return "GT";
      }
      if (op == ComparisonType.SMALLER)
      {
        return "LT";
      }
      if (op == ComparisonType.BIGGER_EQUAL)
      {
        return "GTE";
      }
      if (op == ComparisonType.SMALLER_EQUAL)
      {
        return "LTE";
      }
      if (op == ComparisonType.IN)
      {
        return "IN";
      }
      return "";
    }

    /// <summary>
    /// The array is sized from map.j() and filled in enumeration order, then passed through
    /// StringHelper.ki before being returned.
    /// </summary>
    protected internal string[] GetKeysArray(LookupDictionary<string, FilterEntry> map)
    {
      var keys = new string[map.j()];
      var enumerator = map.C();
      var index = 0;
      while(enumerator.SU())
      {
        var key = (string)enumerator.Sf();
        keys[index++] = key;
      }
      return StringHelper.ki(keys);
    }

    /// <summary>
    /// Hub API association paths read the whole response at "/json". Otherwise the table's
    /// other:selectXPaths is split on commas through StringHelper.ml.
    /// </summary>
    protected internal string[] GetSelectXPaths()
    {
      string[] paths;

      if(!isHubApiPath)
      {
        paths = StringHelper.ml(base.Table.GetExtraInfo("other:selectXPaths"), ",");
      } else {
        var json = new string[1];
        json[0] = "/json";
        paths = json;
      }
      return paths;
    }

    public bool IsSortRejected()
    {
      return this.sortRejected;
    }

    /// <summary>
    /// Immutable result of CollectCriteriaStats: the counts of id and Type comparisons, and the
    /// last EQUAL and list IN comparison of each kind, any of which may be null.
    /// </summary>
    sealed protected internal class CriteriaStats
    {
      public readonly int IdCount, TypeCount;
      public readonly SqlCriteria IdEqualCriteria, TypeEqualCriteria, IdInCriteria, TypeInCriteria;

      public CriteriaStats(int idCount, int typeCount, SqlCriteria idEqual, SqlCriteria typeEqual, SqlCriteria idIn, SqlCriteria typeIn) 
      {
        IdCount = idCount;
        TypeCount = typeCount;
        IdEqualCriteria = idEqual;
        TypeEqualCriteria = typeEqual;
        IdInCriteria = idIn;
        TypeInCriteria = typeIn;
      }
    }
  }
}
