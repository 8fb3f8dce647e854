/*
 * Maps an Asana table name and a statement type to the endpoint path templates that statement may
 * use, with {name} parts filled later from placeholders. ParseResource builds a fresh map on every
 * call holding only the chosen table's operations, then looks up the operation. It throws a 500
 * error when the table is unknown or lacks that operation. GetQuery passes the returned array,
 * together with its placeholders, to QueryFormatter.generateDataURL.
 */
using System;

using EvdeFen.Sql;

namespace EvdeFen.Asana.Sql {

  internal class Resources {
    /// <summary>
    /// operationName is the key produced by ResourceUtils.getSqlType in GetQuery; the keys stored
    /// here are SELECT, INSERT, UPDATE and DELETE. Example: ("tags", "UPDATE") returns
    /// {"tags/{id}"}, while ("events", "DELETE") throws, since events only have SELECT.
    /// </summary>
    protected internal static String[] ParseResource(String tableName, String operationName) {
        RMap<String, String[]> resources = new RMap<String, String[]>();
        // Table names are compared with QueryUtils.eq in this fixed order, and only the first
        // match adds entries; an unmatched name leaves the map empty.
        if(QueryUtils.eq(tableName, "users")) {
          // Several SELECT templates per table give alternative paths: a plain collection, one
          // item by {id}, or a collection under a parent id such as {workspaceid} or {teamid}.
          resources.Add("SELECT", new String[] { "users", "users/{id}/", "workspaces/{workspaceid}/users", "teams/{teamid}/users" });
        } else if(QueryUtils.eq(tableName, "workspaces")) {
          resources.Add("SELECT", new String[] { "workspaces/", "workspaces/{id}", "users/{userid}/workspaces" });
          resources.Add("UPDATE", new String[] { "workspaces/{id}" });
        } else if(QueryUtils.eq(tableName, "projects")) {
          resources.Add("SELECT", new String[] { "projects/", "projects/{id}/", "tasks/{taskid}/projects" });
          resources.Add("INSERT", new String[] { "projects" });
          resources.Add("UPDATE", new String[] { "projects/{id}" });
          resources.Add("DELETE", new String[] { "projects/{id}/" });
        } else if(QueryUtils.eq(tableName, "projectstatuses")) {
          resources.Add("SELECT", new String[] { "projects/{Projectid}/project_statuses/", "project_statuses/{id}" });
          resources.Add("INSERT", new String[] { "projects/{projectid}/project_statuses" });
          resources.Add("DELETE", new String[] { "project_statuses/{id}" });
        } else if(QueryUtils.eq(tableName, "projectmembership")) {
          resources.Add("SELECT", new String[] { "projects/{projectid}/project_memberships/", "project_memberships/{id}/" });
          // Membership tables insert and delete through action paths on the parent (addMembers,
          // removeMembers, addUser, removeUser, addItem, removeItem) rather than through an {id}
          // path.
          resources.Add("INSERT", new String[] { "projects/{projectid}/addMembers" });
          resources.Add("DELETE", new String[] { "projects/{projectid}/removeMembers" });
        } else if(QueryUtils.eq(tableName, "tasks")) {
          // Tasks can be listed globally, by project, by tag or by user task list, or read singly
          // by {id}.
          resources.Add("SELECT", new String[] { "tasks", "projects/{projectid}/tasks/", "tasks/{id}/", "tags/{tagid}/tasks", "user_task_lists/{usertasklistid}/tasks" });
          resources.Add("INSERT", new String[] { "tasks" });
          resources.Add("UPDATE", new String[] { "tasks/{id}/" });
          resources.Add("DELETE", new String[] { "tasks/{id}/" });
        } else if(QueryUtils.eq(tableName, "subtasks")) {
          // Subtasks are read and created under the parent task, but updated and deleted through
          // the same tasks/{id}/ paths as the tasks table.
          resources.Add("SELECT", new String[] { "tasks/{parenttaskid}/subtasks" });
          resources.Add("INSERT", new String[] { "tasks/{parenttaskid}/subtasks" });
          resources.Add("UPDATE", new String[] { "tasks/{id}/" });
          resources.Add("DELETE", new String[] { "tasks/{id}/" });
        } else if(QueryUtils.eq(tableName, "usertasklist")) {
          resources.Add("SELECT", new String[] { "users/{userid}/user_task_list/", "user_task_lists/{id}/" });
        } else if(QueryUtils.eq(tableName, "teams")) {
          // Teams accept only SELECT and INSERT, and the INSERT list reuses two of the SELECT
          // paths alongside plain "teams".
          resources.Add("SELECT", new String[] { "teams/{id}/", "users/{userid}/teams/", "organizations/{workspaceid}/teams/" });
          resources.Add("INSERT", new String[] { "teams/{id}/", "users/{userid}/teams/", "teams" });
        } else if(QueryUtils.eq(tableName, "tags")) {
          resources.Add("SELECT", new String[] { "tags/{id}", "workspaces/{workspaceid}/tags", "tasks/{taskid}/tags", "tags/" });
          resources.Add("INSERT", new String[] { "tags/" });
          resources.Add("UPDATE", new String[] { "tags/{id}" });
        } else if(QueryUtils.eq(tableName, "sections")) {
          resources.Add("SELECT", new String[] { "projects/{projectid}/sections/", "sections/{id}" });
          resources.Add("INSERT", new String[] { "projects/{projectid}/sections" });
          resources.Add("UPDATE", new String[] { "sections/{id}" });
          resources.Add("DELETE", new String[] { "sections/{id}" });
        } else if(QueryUtils.eq(tableName, "stories")) {
          resources.Add("SELECT", new String[] { "tasks/{taskid}/stories", "stories/{id}" });
          resources.Add("INSERT", new String[] { "tasks/{taskid}/stories" });
          resources.Add("UPDATE", new String[] { "stories/{id}" });
          resources.Add("DELETE", new String[] { "stories/{id}" });
        } else if(QueryUtils.eq(tableName, "attachments")) {
          resources.Add("SELECT", new String[] { "attachments/{id}/", "tasks/{taskid}/attachments" });
          resources.Add("DELETE", new String[] { "attachments/{id}/" });
        } else if(QueryUtils.eq(tableName, "projecttemplates")) {
          // Users, user task lists, project templates, events, task statuses, custom fields and
          // project followers have only SELECT here, so any other operation reaches the exception
          // below.
          resources.Add("SELECT", new String[] { "project_templates", "project_templates/{id}" });
        } else if(QueryUtils.eq(tableName, "events")) {
          resources.Add("SELECT", new String[] { "events" });
        } else if(QueryUtils.eq(tableName, "taskstatuses")) {
          resources.Add("SELECT", new String[] { "projects/{projectid}/task_counts" });
        } else if(QueryUtils.eq(tableName, "workspacemembership")) {
          resources.Add("SELECT", new String[] { "workspaces/{workspaceid}/workspace_memberships", "users/{userid}/workspace_memberships", "workspace_memberships/{id}" });
          resources.Add("INSERT", new String[] { "workspaces/{workspaceid}/addUser" });
          resources.Add("DELETE", new String[] { "workspaces/{workspaceid}/removeUser" });
        } else if(QueryUtils.eq(tableName, "teammembership")) {
          resources.Add("SELECT", new String[] { "team_memberships", "teams/{teamid}/team_memberships","users/{userid}/team_memberships", "team_memberships/{id}" });
          resources.Add("INSERT", new String[] { "teams/{teamid}/addUser" });
          resources.Add("DELETE", new String[] { "teams/{teamid}/removeUser" });
        } else if(QueryUtils.eq(tableName, "customfields")) {
          resources.Add("SELECT", new String[] { "projects/{projectid}/custom_field_settings" });
        } else if(QueryUtils.eq(tableName, "portfolios")) {
          resources.Add("SELECT", new String[] { "portfolios", "portfolios/{id}" });
          resources.Add("INSERT", new String[] { "portfolios" });
          resources.Add("UPDATE", new String[] { "portfolios/{id}" });
          resources.Add("DELETE", new String[] { "portfolios/{id}" });
        } else if(QueryUtils.eq(tableName, "PortfolioMembership")) {
          resources.Add("SELECT", new String[] { "portfolios/{portfolioid}/portfolio_memberships", "portfolio_memberships/{id}", "portfolio_memberships" });
          resources.Add("INSERT", new String[] { "portfolios/{portfolioid}/addMembers" });
          resources.Add("DELETE", new String[] { "portfolios/{portfolioid}/removeMembers" });
        } else if(QueryUtils.eq(tableName, "Portfolioitems")) {
          resources.Add("SELECT", new String[] { "portfolios/{portfolioid}/items" });
          resources.Add("INSERT", new String[] { "portfolios/{portfolioid}/addItem" });
          resources.Add("DELETE", new String[] { "portfolios/{portfolioid}/removeItem" });
        }else if(QueryUtils.eq(tableName, "ProjectFollowers")){
          // ProjectFollowers reads from the projects endpoints, keyed by {projectid} rather than
          // {id}.
          resources.Add("SELECT", new String[] { "projects/", "projects/{projectid}/"});

        }

        // The message arguments put the operation in {0} and the table name in {1}.
        if(resources.Get(operationName) == null) {
          throw AsanaException.Offending("500", "{0} operation is not supported by {1} table", operationName, tableName);
        }
        return resources.Get(operationName);
    }
  }
}
