using EvdeFen.Sql;
using System;

namespace quabera
{ 
  /// <summary>
  ///Some Tables like Contact orgs, are exposed as diff. table name in the provider
  ///which actually have a source that is different as well; in such cases ResourceMapper class
  ///is needed to get the actual source to Fetch the results for the provider. 
  ///Also, resources for which we can't optimize the query or which need same Query parameter
  ///to get their data, multiple sources could map to a resource provider table,
  ///for instance, GroupMemberships is mapped to Groups and Contacts 
  /// </summary>
  ///
  internal class ResourceMapper : ResourceMapperBase
  {
    public ResourceMapper(EvdeFen.Sql.IDataConnection a, EvdeFen.Sql.IDataAccess b)
      : base(a, b)
    {
    }
    /// <summary>
    /// Gives the source tables that fill table a; the result is empty when no mapping applies.
    /// </summary>
    public override xdd<TableSource> iU(string a)
    {
      xdd<ResourceMapperBase.TableSource> r = new xdd<ResourceMapperBase.TableSource>();
      EvdeFen.Sql.TableInfo ti = StatementHelper.C((EvdeFen.Sql.IDataConnection)b, a, true);

      // += static resourceMapping for contactOrgs
      if (CT.Og(a, "ContactOrganizations"))
      {
        ResourceMapperBase.TableSource entityMapping = new ResourceMapperBase.TableSource("Id", "PeopleConnections", "Id");
        r.Add(entityMapping);
      }

      /// += Dynamic mapping for GroupMembers
      else if (CT.Og(ti.GetExtraInfo("other:entity"), "Contacts") && !V.ContainsKey("searchterms"))
      {
        ResourceMapperBase.TableSource entityMapping = new ResourceMapperBase.TableSource("Id", "GroupMembers", "ContactId");
        // Single quotes are doubled so the group id stays inside the SQL literal.
        entityMapping.B = "WHERE GroupMembers.Id = '" + CT.OH(ti.GetExtraInfo("groupId"), "").Replace("'", "''") + "'";

        r.Add(entityMapping);
      }

      return r;
    }
  }
}
