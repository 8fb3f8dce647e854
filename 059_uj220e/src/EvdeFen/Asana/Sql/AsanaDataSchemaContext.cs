/*
 * Decides, for a table being queried, which single value must first be looked up in another table
 * before the query can run. SetPrerequisites returns either an empty set or one Prerequisite
 * naming the column to fill and the table and column to take it from. To decide, it consults both
 * the inherited availableResources, through isPrerequisiteFound, and the connection's projectid
 * and workspaceid properties.
 */
using System;

using EvdeFen.Sql;

namespace EvdeFen.Asana.Sql {

  internal class AsanaDataSchemaContext: DataSchemaContext {
    public AsanaDataSchemaContext(IDataConnection connection, IDataAccess iDataAccess) : base(connection, iDataAccess) { }

    public override RSet<Prerequisite> SetPrerequisites(String tableName) {
      RSet<Prerequisite> requisite = new RSet<Prerequisite>();
      // Branches are tried in order and at most one adds an entry. Example: for "sections" with no
      // matching resource and no projectid connection property, the result is ProjectId taken from
      // Projects.Id.
      if((QueryUtils.eq(tableName, "tasks")
         || QueryUtils.eq(tableName, "projectstatuses") || QueryUtils.eq(tableName, "projectmembership")
         || QueryUtils.eq(tableName, "sections") || QueryUtils.eq(tableName, "customfields")
         || QueryUtils.eq(tableName, "taskstatuses"))
         && !isPrerequisiteFound() && QueryUtils.isNull(ConnectionProperties.GetConnectionProperty("projectid"))) {
           requisite.Add(new Prerequisite("ProjectId", "Projects", "Id"));
      }else if(QueryUtils.eq(tableName, "events") && !isPrerequisiteFound() && QueryUtils.isNull(ConnectionProperties.GetConnectionProperty("projectid"))) {
        requisite.Add(new Prerequisite("ResourceId", "Projects", "Id"));
      }else if((QueryUtils.eq(tableName, "teams")
      || QueryUtils.eq(tableName, "tags") || QueryUtils.eq(tableName, "projects")
      || QueryUtils.eq(tableName, "users") || QueryUtils.eq(tableName, "workspacemembership") || 
      QueryUtils.eq(tableName, "projectfollowers")
         || QueryUtils.eq(tableName, "usertasklist") || QueryUtils.eq(tableName, "projecttemplates"))
      && !isPrerequisiteFound() && QueryUtils.isNull(ConnectionProperties.GetConnectionProperty("workspaceid"))) {
        requisite.Add(new Prerequisite("WorkspaceId", "Workspaces", "Id"));
      }else if(QueryUtils.eq(tableName, "subtasks") && !isPrerequisiteFound()) {
        requisite.Add(new Prerequisite("ParentTaskId", "Tasks", "Id"));
      }
      return requisite;
    }

    private bool isPrerequisiteFound() {
      string[] prerequisites = {"workspaceid","id","taskid","teamid","tagid","projectid","sectionid","parenttaskid"};
      // Returns true at the first available resource whose name is in the list above, so a single
      // such resource suppresses every prerequisite in SetPrerequisites.
      RKeyEnumerator resourceNames = availableResources.Keys();
      while(resourceNames.MoveNext()) {
        ResourceInfo resource = availableResources.Get((String)resourceNames.Current());
        if(QueryUtils.contains(prerequisites, resource.GetName(), true)) {
          return true;
        }
      }
      return false;
    }
  }
}
