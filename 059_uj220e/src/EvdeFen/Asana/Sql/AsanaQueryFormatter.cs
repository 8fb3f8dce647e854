/*
 * Turns a parsed SQL statement against an Asana table into a request path with query values.
 * AreOperationsSupported collects filter conditions as named placeholders, and the setters store
 * fallback workspace and project ids plus the custom-fields flag. GetQuery then takes the endpoint
 * templates from Resources.ParseResource and adds default ids, required-column checks, limit and
 * opt_fields before handing everything to QueryFormatter.generateDataURL. The setters must be
 * called before GetQuery for their values to take effect.
 */
using System;
using System.Text;

using EvdeFen.Sql;

namespace EvdeFen.Asana.Sql {
  internal class AsanaQueryFormatter: QueryFormatter {
    /// <summary>
    /// parsedQuery and columns are filled by GetQuery and read by checkRequiredOfSelect, so that
    /// method relies on GetQuery running first.
    /// </summary>
    String[] parsedQuery;
    SqlCollection<SqlColumn> columns;
    String workspaceId;
    String projectId;
    private bool isOptFieldIncluded;

    public AsanaQueryFormatter() { }

    /// <summary>
    /// Only EQUAL (not under NOT) on a column marked filterable is accepted; anything else returns
    /// false and no placeholder is added.
    /// </summary>
    public override bool AreOperationsSupported(ComparisonType operatr, ConditionValue leftValue, ConditionValue rightValue, bool reverse)
    {
      bool isSupported = true;
      if(operatr == ComparisonType.EQUAL && !reverse &&
        QueryUtils.toBoolean(leftValue.column.GetExtraInfo("other:filterable"), false))
      {
        string columnName = leftValue.column.GetColumnName();
        // For these id-like column names, when a column-name extra info exists, the placeholder is
        // keyed and named by that extra info. For example, a column OwnerId whose extra info is
        // "owner" is stored under "owner", the key the UserTaskList check looks for. All other
        // columns are keyed by their lowercased column name.
        if(!QueryUtils.isNull(leftValue.column.GetExtraInfo("other:columnname")) && 
                (columnName.ToLower().Equals("workspaceid")
                || columnName.ToLower().Equals("resourceid")
                || columnName.ToLower().Equals("ownerid")
                || columnName.ToLower().Equals("assignee")
                || columnName.ToLower().Equals("sectionid")
                || columnName.ToLower().Equals("userid")
                || columnName.ToLower().Equals("teamid")))
        {
          this.placeholders.Add(leftValue.column.GetExtraInfo("other:columnname"),
            new Placeholder(leftValue.column.GetExtraInfo("other:columnname"), rightValue.value, operatr, leftValue.column));
        }else {
          this.placeholders.Add(leftValue.column.GetColumnName().ToLower(), new Placeholder(leftValue.value, rightValue.value, operatr, leftValue.column));
        }
      }else {
        isSupported = false;
      }
      return isSupported;
    }

    public override String GetQuery() {
      Boolean isQuery = false;
      String query = ResourceUtils.getSqlType(this.statementType);
      parsedQuery = Resources.ParseResource(this.tableName, query);
      columns = Needed();
      // ParseResource throws its own error for an unsupported operation; this check covers a null
      // result.
      if(parsedQuery == null) {
        throw AsanaException.Offending("500", "{0} is not supported by this table", query);
      }
      if(this.statementType == StatementType.SELECT) {
        checkRequiredOfSelect();
        isQuery = true;
      }else {
        // For non-SELECT statements, the stored project and workspace ids are used only when a
        // template carries the matching placeholder, the table is in the parent list, and no
        // condition has already set that key.
        if(QueryUtils.contains(parsedQuery, "{projectid}", true) && QueryUtils.indexOf(ParentTables.ProjectTables, this.tableName) > -1
                && !placeholders.ContainsKey("projectid")
                && !QueryUtils.isNull(this.projectId)) {
          this.addPlaceholderValue(tableInfo.GetColumn("projectid"), "projectid", this.projectId);
        }
        if(QueryUtils.contains(parsedQuery, "{workspaceid}", true) && QueryUtils.indexOf(ParentTables.WorkspaceTables, this.tableName) > -1
                && !placeholders.ContainsKey("workspaceid")
                && !QueryUtils.isNull(workspaceId)) {
          this.addPlaceholderValue(tableInfo.GetColumn("workspaceid"), "workspaceid", workspaceId);
        }
      }
      String str = QueryFormatter.generateDataURL(placeholders, parsedQuery, true, isQuery);
      return str;
    }

    /// <summary>
    /// Defaults are added before the required-column checks, so those checks also see any
    /// placeholder the defaults added.
    /// </summary>
    private void checkRequiredOfSelect() {
      if(this.statementType == StatementType.SELECT) {
        RSet<String> columnSet = new RSet<String>();
        StringBuilder fields = new StringBuilder();
        // A default workspace id is added when a workspace-scoped table has no conditions, or when
        // Tasks is filtered by assignee or usertasklist by owner without a workspace. Passing a
        // null name makes addPlaceholderValue name it from the column's extra info.
        if((QueryUtils.indexOf(ParentTables.WorkspaceTables, this.tableName) > -1 && this.placeholders.Count() == 0)
          || (QueryUtils.eq(this.tableName, "Tasks")
                && this.placeholders.ContainsKey("assignee") && !this.placeholders.ContainsKey("workspace"))
          || (QueryUtils.eq(this.tableName, "usertasklist")
                && this.placeholders.ContainsKey("owner") && !this.placeholders.ContainsKey("workspace"))) {
          this.addPlaceholderValue(tableInfo.GetColumn("workspaceid"), null, workspaceId);
        } else if(QueryUtils.indexOf(ParentTables.ProjectTables, this.tableName) > -1 && this.placeholders.Count() == 0) {
          this.addPlaceholderValue(tableInfo.GetColumn("projectid"), null, projectId);
        }
        // Events need a resource, attachments and stories need a task id or id, and UserTaskList
        // needs an id or both owner and workspace. Otherwise a 400 error names the missing
        // columns.
        if(QueryUtils.eq(this.tableName, "Events") && !this.placeholders.ContainsKey("resource")) {
          throw AsanaException.Offending("400", "Column {0} is required to retrieve the results from {1} table", "ResourceID", this.tableName);
        }else if((QueryUtils.eq(this.tableName, "attachments")
                || QueryUtils.eq(this.tableName, "stories"))
                && !this.placeholders.ContainsKey("taskid") && !this.placeholders.ContainsKey("id")) {
                  throw AsanaException.Offending("400", "Column {0} is required to retrieve the results from {1} table"
                  , "TaskID or Id", this.tableName);
        }
        else if(QueryUtils.eq(this.tableName, "UserTaskList")
                && !this.placeholders.ContainsKey("id")
                && (!this.placeholders.ContainsKey("owner") || !this.placeholders.ContainsKey("workspace"))){
                  throw AsanaException.Offending("400", "Column {0} is required to retrieve the results from {1} table"
                  , "Id or [UserId and WorkspaceId]", this.tableName);
        }
        if(isOptFieldIncluded) {
          fields.Append("custom_fields,");
        }
        // Each needed column contributes its column-name extra info once, and columns without one
        // are skipped. Example: Name, Notes and a second column also mapped to "name", with custom
        // fields on, give "custom_fields,name,notes,".
        foreach(SqlColumn column in columns) {
          ColumnInfo c = tableInfo.GetColumn(column.GetColumnName());
          if(QueryUtils.isNull(c.GetExtraInfo("other:columnname")) 
                  || columnSet.Contains(c.GetExtraInfo("other:columnname"))) {
            continue;
          } else {
            columnSet.Add(c.GetExtraInfo("other:columnname"));
            fields.Append(c.GetExtraInfo("other:columnname")).Append(",");
          }
        }
        // Drops the trailing comma; e.g. "custom_fields,name," becomes "custom_fields,name". If
        // nothing was appended the length stays.
        fields.Length = Math.Max(0, fields.Length - 1);
        // Every SELECT gets a limit placeholder set to the static Limit, "100" unless changed
        // elsewhere. opt_fields is added only when QueryUtils.isNull does not reject the built
        // list.
        this.addPlaceholderValue(new ColumnInfo(this.tableName, this.tableName, "limit", "limit", 12, 2000), "limit", Limit);
        if(!QueryUtils.isNull(fields.ToString())) {
          this.addPlaceholderValue(new ColumnInfo(this.tableName, this.tableName, "opt_fields", "opt_fields", 12, 2000), "opt_fields", fields.ToString());
        }
      }
    }
    private void addPlaceholderValue(ColumnInfo column, String name, String value) {
      if(QueryUtils.isNull(name)) {
          // The resulting name serves as both the placeholder key and the placeholder's own name.
          name = !QueryUtils.isNull(column.GetExtraInfo("other:columnname")) ? column.GetExtraInfo("other:columnname") : column.GetExtraInfo("other:internalname");
      }
      this.placeholders.Add(name, new Placeholder(name, value, ComparisonType.EQUAL, column));
    }

    public void setWorkspaceId(String workspaceId)
    {
      this.workspaceId = workspaceId;
    }

    public void setProjectId(String projectId)
    {
      this.projectId = projectId;
    }

    public void setIsOptFieldIncluded(Boolean isIncluded)
    {
      this.isOptFieldIncluded = isIncluded;
    }

    public static string Limit = "100";
  }
}
