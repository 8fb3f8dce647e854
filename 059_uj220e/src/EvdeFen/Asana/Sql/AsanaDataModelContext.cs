/*
 * Fills the inherited relations map with one entry per table name, each listing the column names
 * recorded as that table's relation columns. The entries exist only after CreateModel has been
 * called, so the map is empty before that.
 */
using System;

using EvdeFen.Sql;

namespace EvdeFen.Asana.Sql {

  internal class AsanaDataModelContext : DataModelContext {
    public AsanaDataModelContext() { }

    public override void CreateModel() {
      // Table keys and column names are stored exactly as written, including mixed-case ones such
      // as "Portfolioitems", "PortfolioMembership" and "Assignee". Several tables, e.g. subtasks,
      // events and usertasklist, list a single column and no "id".
      relations.Add("workspaces", new String[]{"id", "userid"});
      relations.Add("projects", new String[]{"workspaceid", "id", "taskid"});
      relations.Add("tasks", new String[]{"projectid", "tagid", "id", "Assignee", "sectionid", "usertasklistid"});
      relations.Add("subtasks", new String[]{"parenttaskid"});
      relations.Add("projectstatuses", new String[]{"projectid", "id"});
      relations.Add("projectmembership", new String[]{"projectid", "id"});
      relations.Add("projecttemplates", new String[]{"workspaceid", "teamid", "id"});
      relations.Add("teams", new String[]{"workspaceid", "id", "userid"});
      relations.Add("users", new String[]{"workspaceid", "teamid", "id"});
      relations.Add("tags", new String[]{"workspaceid", "taskid", "id"});
      relations.Add("sections", new String[]{"projectid", "id"});
      relations.Add("stories", new String[]{"taskid", "id"});
      relations.Add("attachments", new String[]{"taskid", "id"});
      relations.Add("taskstatuses", new String[]{"projectid"});
      relations.Add("workspacemembership", new String[]{"id", "userid", "workspaceid"});
      relations.Add("teammembership", new String[]{"id", "userid", "teamid", "workspaceid"});
      relations.Add("customfields", new String[]{"projectid"});
      relations.Add("portfolios", new String[]{"id", "workspaceid"});
      relations.Add("Portfolioitems", new String[]{"portfolioid"});
      relations.Add("PortfolioMembership", new String[]{"portfolioid", "id"});
      relations.Add("events", new String[]{"resourceid"});
      relations.Add("usertasklist", new String[]{"workspaceid"});
    }
  }
}
