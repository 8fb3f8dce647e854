using EvdeFen.Sql;
using System;
using System.Data;

namespace quabera
{
  /// <summary>
  /// Handles the building of XPath and Json POST request body for Google Contacts.
  /// Mainly building the XPath and Json for Select, Insert, Update and Delete
  /// </summary>
  ///
  internal class ContactsRequestBuilder : RequestBuilderBase
  {
    public ContactsRequestBuilder(EvdeFen.Sql.SqlStatement stmt, TableColumns ctxt)
      : base(stmt, ctxt)
    {

    }
    /// <summary>
    /// Chooses which operators may be pushed down for the table and statement, adds fixed
    /// parameters, and pushes the allowed filters.
    /// </summary>
    protected internal override void iV()
    {
      Boolean pushDown = true;

      // check if filter can be pushed or not
      String[] pushDownAllowedOps = CT.pY(dap.GetExtraInfo("other:" + StatementHelper.Q(dan).ToLower()), ';');

      // Check - if filter can be pushed down or not
      dcg = dap.GetTableName();
      if (dan == EvdeFen.Sql.StatementType.SELECT)
      {

        // for other::contactGroups::select
        if (CT.Og(dcg, "ContactGroups"))
        {
          // Filtering ContactGroups on MaxMembers needs an Id filter too.
          if (daj.ContainsKey("maxMembers") && !daj.ContainsKey("resourceName"))
          {
            throw GoogleContactsErrorMgr.j("500",
            "{0} Criteria can be used only With Column: {1}.", new object[] { "MaxMembers", "Id"});
          }
          else if (daj.ContainsKey("resourceNames_0"))
          {
            pushDownAllowedOps = new String[] { pushDownAllowedOps[2] };
          }
        }
        // otherContacts::select
        else if (CT.Og(dcg, "OtherContacts") && daj.ContainsKey("query"))
        {
          pushDownAllowedOps = new String[] { pushDownAllowedOps[1] };
        }
        // contacts::.contactOrganizations
        else if (CT.Og(CT.OH(dap.GetExtraInfo("entity"), null), "Contacts") && daj.ContainsKey("query"))
        {
          pushDownAllowedOps = new String[] { pushDownAllowedOps[2] };
        }
        // for other::groupMembers::select
        else if (CT.Og(dcg, "GroupMembers"))
        {
          if (!daj.ContainsKey("resourceName"))
          {
            throw GoogleContactsErrorMgr.j("500",
            "Column {0} is required", new object[] { "Id" });
          }

          // -= .put maxMembers =  a big +ve Integer to fetch all the members of a Group
          I("maxMembers", "25000", EvdeFen.Sql.ComparisonType.EQUAL);
        }

        m(); // .p it will prepare a value of ReadMask/GroupFields and will .p it as a filter 
      }
      else
      {
        // A non-bulk update on anything but ContactGroups sends its own column list as
        // updatePersonFields, replacing any value the user gave.
        if (dan == EvdeFen.Sql.StatementType.UPDATE
          && !r && !CT.Og(dcg, "ContactGroups"))
        {
          // for update we will always .p the updatePersonFields with the columnList of given update
          // all the value that user would provide would be overriden by this mechanism
          I("updatePersonFields", ContactTableHelper.G(dao, dam.GetColumns()), EvdeFen.Sql.ComparisonType.EQUAL);
        }
      }

      // push the Filter to pushDownSqlFilter if they are not already pushed
      dal = D(daj, pushDownAllowedOps,
          true, // success
          true, // and
          pushDown, // push down
          false, // format column
          false // wrap column
          );
    }

    /// <summary>
    /// Pushes a condition as a request parameter only when the column is filterable and supports
    /// the operator; otherwise returns false so it is evaluated locally.
    /// </summary>
    public override Boolean lc(EvdeFen.Sql.ComparisonType comp, ConditionSide lCnd, ConditionSide rCnd, Boolean nDw)
    {
      Boolean pushed = true;

      if (!(CT.Oa(lCnd.m.GetExtraInfo("other:filterable"), false) &&
          StatementHelper.RT(lCnd.m.GetExtraInfo("other:supportedoperators"), comp)))
      {
        pushed = false;
      }

      else
      {
        if (!dcf && lCnd.m.GetIsKey())
        {
          dcf = true;
        }

        EvdeFen.Sql.ColumnInfo c = lCnd.m;
        string colVal = rCnd.T;
        // filtername wins over internalname; a ';' list of "name:op,op" lets the operator pick the
        // name.
        string name = (CT.jF(c.GetExtraInfo("other:filtername")))
            ? c.GetExtraInfo("other:internalname") : c.GetExtraInfo("other:filtername");

        string[] rm = CT.pm(name, ";");

        if (rm.Length > 1)
        { // .p both => colVal can be found using operation
          name = C(comp, rm);
        }

        // Each IN value becomes its own key name_0, name_1, ..., so values do not overwrite each
        // other in daj.
        if (comp == EvdeFen.Sql.ComparisonType.IN)
        {
          Int32 count = 0;
          ListEnumerator<string> values = rCnd.v.m();
          try
          {
            while (values.MoveNext())
            {
              var rv = values.Current;
              if (CT.Og(c.GetTableName(), "ContactGroups") && CT.Og(name, "resourceNames"))
                daj.f(name + "_" + count, new ColumnFilter(name, "contactGroups/" + rv, EvdeFen.Sql.ComparisonType.EQUAL, null));
              else if (CT.Og(name, "resourceNames"))
              {
                // Adds "people/" only when missing, so "123" and "people/123" both give
                // "people/123".
                var value = (CT.XX(rv, "people/", false)) ? rv : "people/" + rv;
                daj.f(name + "_" + count, new ColumnFilter(name, "" + value, EvdeFen.Sql.ComparisonType.EQUAL, null));
              }
              else
                daj.f(name + "_" + count, new ColumnFilter(name, "" + rv, EvdeFen.Sql.ComparisonType.EQUAL, null));
              count++;
            }
          }
          finally
          {
            // The enumerator is disposed even if adding a filter throws.
            if (values != null)
              ((IDisposable)values).Dispose();
          }
        }
        else
          daj.f(name, new ColumnFilter(name, colVal, EvdeFen.Sql.ComparisonType.EQUAL, null));
      }

      return pushed;
    }

    public void I(String key, String value, EvdeFen.Sql.ComparisonType operation)
    {
      daj.f(key, new ColumnFilter(key, value, operation, new EvdeFen.Sql.ColumnInfo(key, key)));
    }

    public Boolean T()
    {
      return dcf;
    }

    /// <summary>
    /// Returns the first name whose operator list contains comp, for example "a:=,&lt;;b:IN" gives
    /// "b" for IN; gives "" when none match.
    /// </summary>
    private String C(EvdeFen.Sql.ComparisonType comp, String[] nameList)
    {
      foreach (var choice in nameList)
      {
        var supportedMapping = CT.pm(choice, ":");
        var supportedOps = CT.pm(supportedMapping[1], ",");

        foreach (var supportedOp in supportedOps)
        {
          if (StatementHelper.Xt(supportedOp) == comp)
          {
            return supportedMapping[0];
          }
        }
      }

      return "";
    }

    /// <summary>
    /// Handles readMask/groupFields request parameter for Google Contacts
    /// to fetch only required columns
    /// </summary>
    ///
    public void m()
    {
      TextBuilder fList = new TextBuilder();
      xdd<string> dup = new xdd<string>();

      // += Check which columns are real columns in the response
      foreach (EvdeFen.Sql.ColumnInfo cInfo in dao.j()) // += enumerate for all desired columns
      {
        // Duplicate names are skipped, so columns sharing a select name are requested once.
        string cName = (CT.jF(cInfo.GetExtraInfo("other:selectName"))) ? cInfo.GetExtraInfo("other:internalname") : cInfo.GetExtraInfo("other:selectName");

        if (!CT.Oa(cInfo.GetExtraInfo("other:supportsSelect"), false) || dup.Contains(cName))
        {
          continue;
        }

        // += check and add comma
        if (fList.v() > 0)
        {
          fList.ga(",");
        }

        fList.ga(cName);
        dup.Add(cName);
      }

      // Sent as a single comma-joined parameter under the name chosen by H.
      I(H(), "" + fList.ToString(), EvdeFen.Sql.ComparisonType.EQUAL);
    }
    public void D(Boolean d)
    {
      this.r = d;
    }

    private string H()
    {
      if (CT.Og(dcg, "OtherContacts"))
      {
        return "readMask";
      }

      // ContactGroups and GroupMembers use groupFields; any table with a query filter uses
      // readMask; the rest use personFields.
      return (CT.Og(dcg, "ContactGroups") || CT.Og(dcg, "GroupMembers")) ? "groupFields" : (daj.ContainsKey("query")) ? "readMask" : "personFields";
    }

    protected internal override void iU()
    {
      foreach (EvdeFen.Sql.SqlColumn sc in dam.GetColumns())
      {
        ConditionSide VA = new ConditionSide();

        // Skips a column with no value expression; later columns are still collected.
        if (sc.GetValueExpr() == null)
        {
          continue;
        }

        StatementHelper.Q(sc.GetValueExpr(), VA);

        ColumnFilter filter = new ColumnFilter();
        EvdeFen.Sql.ColumnInfo c = dao.B(sc.GetColumnName());
        filter.Q(c.GetColumnName());
        filter.B(c);
        filter.R(VA.T);

        this.S(filter);

        dak.f(filter.iE().ToLower(), filter);
      }
    }

    private Boolean r = false; // .p this will be valid in case of Update
    private bool dcf;
    private string dcg;
  } // End of - Google Contacts Select Command
}
