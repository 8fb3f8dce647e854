/*
 * Registers, through S.eZ, a list of column names against each lowercase Jira table name when ff
 * runs. Most tables get a single column, while project tables, users and epics get two or three.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using CData.CDataJSON;
using Property = System.Collections.Generic.Dictionary<System.String, System.String>;
namespace bj220w
{
    class JiraRequiredInputs : NZq
    {
        public override void ff()
        {
            S.eZ("boardsprints", new string[] { "BoardId" });
            S.eZ("boardconfiguration", new string[] { "BoardId" });
            S.eZ("sprintissues", new string[] { "SprintId" });
            S.eZ("boardissues", new string[] { "BoardId" });
            // These pairs match the ProjectId and ProjectKey lookups that JiraQueryExecutor.fP
            // builds for the Project tables.
            S.eZ("projectcomponents", new string[] { "ProjectId", "ProjectKey" });
            S.eZ("projectversions", new string[] { "ProjectId", "ProjectKey" });
            S.eZ("projectroles", new string[] { "ProjectId", "ProjectKey" });
            S.eZ("users", new string[] { "GroupName", "GroupId" });
            S.eZ("sprints", new string[] { "Id" });
            // Epics lists the same three columns that fP gives lookups for: BoardId, Id and Key.
            S.eZ("epics", new string[] { "BoardId", "Id", "Key" });
            S.eZ("issuelinktypes", new string[] { "Id" });
            S.eZ("securitylevels", new string[] { "SecuritySchemeId" });
            S.eZ("mypermissions", new string[] { "permissions" });
            S.eZ("issuecustomfieldoptions", new string[] { "CustomFieldId" });
            S.eZ("watchers", new string[] { "IssueId" });
        }
    }
}
