/*
 * Runs stored procedures for a SOAP-style web service provider by dispatching the request to
 * operation classes that derive from OperationBase. Each ft entry point reads parameters from the
 * request or from the SQL criteria in cta and puts operation inputs into o. It then calls S or C
 * with itself as the IRowReceiver. Rows arrive through fG: some classes write each row to csy
 * straight away, while others collect rows in csx and copy them out after the operation returns.
 * Several procedures page by writing a "rows@next" value into each output row, and read it back on
 * the next call.
 */
using System;
using System.Data;
using EvdeFen.Sql;
using dno220X;

namespace dno220X
{
  /// <summary>
  /// Dispatches a generic operation named by the "operationname" input; the three OAuth operations
  /// take a separate path from every other operation.
  /// </summary>
  internal class ExecuteOperationProcedure : OperationBase, IProviderOperation, IRowReceiver
  {
    public void ft(qAx req)
    {
      // K resolves the operation name to an operation object, and the type of that object picks
      // the branch below.
      IProviderOperation dataStreamMethod = K(req.Do("operationname"));

      // The OAuth token and URL operations call l and Bqq.YP, then hand the operation to req.XP;
      // they never run through S, so csx and O are not used here.
      if (dataStreamMethod is GetOAuthAccessTokenOperation || dataStreamMethod is GetOAuthAuthorizationUrlOperation || dataStreamMethod is RefreshOAuthAccessTokenOperation)
      {
        l(req, false);

        string oauthVersion = csz.GetConnectionProperty("OAuthVersion");
        // The realm parameter is only set when xG.RA holds for "1.0" and the OAuthVersion
        // connection property.
        if (xG.RA("1.0", oauthVersion))
        {
          string authrealm = csz.GetConnectionProperty(Bnw.c);
          authrealm = OperationBase.F(authrealm);
          o.HD("param:realm", authrealm);
        }

        Bqq initializeNetSuiteOAuth = new Bqq(csz);
        initializeNetSuiteOAuth.YP(req, csz, o);
        req.XP(dataStreamMethod, o);
      }
      else
      {
        // Each operation type below tags csz with its own set of Mv values and its operation name
        // before running; a type not listed here runs with no tags.
        j(req);

        if (dataStreamMethod is ExecuteSoapRequestOperation)
        {
          csz.p(Mv.bfr, "ExecuteSoapRequest");
          csz.p(Mv.e, "ExecuteSoapRequest");
          csz.p(Mv.bfs, "ExecuteSoapRequest");
        }
        else if (dataStreamMethod is DetachOperation)
        {
          csz.p(Mv.e, "Detach");
          csz.p(Mv.bfs, "Detach");
        }
        else if (dataStreamMethod is BEE)
        {
          csz.p(Mv.e, "Attach");
        }
        else if (dataStreamMethod is UploadFileOperation)
        {
          csz.p(Mv.H, "UploadFile");
          csz.p(Mv.bfr, "UploadFile");
        }
        else if (dataStreamMethod is DownloadFileOperation)
        {
          csz.p(Mv.H, "DownloadFile");
        }
        else if (dataStreamMethod is DetachRelationshipOperation)
        {
          csz.p(Mv.e, "DetachRelationship");
          csz.p(Mv.bfs, "DetachRelationship");
        }
        else if (dataStreamMethod is BEn)
        {
          csz.p(Mv.e, "AttachRelationship");
        }
        // csx is cleared so that O only copies rows collected by this run through fG.
        csx.Clear();
        this.S(dataStreamMethod, req, o, this);
        O();
      }
    }

    /// <summary>
    /// Copies every collected row into csy, one csy.Du() per row. A key with several values is
    /// written once per value with its index j, so a key where request.sf gives 3 produces three YX
    /// calls with indexes 0, 1 and 2.
    /// </summary>
    public void O()
    {
      // Copy variables from request to command.
      for (int i = 0; i < csx.M(); i++)
      {
        qKl request = (qKl)csx.Q(i);
        string[] keys = request.sL("*");
        // copy all temp variables
        foreach (string key in keys)
        {
          string uk = key;

          for (int j = 0; j < request.sf(uk); j++)
          {
            csy.YX(key, request.HR(uk, j), j);
          }
        }
        csy.Du();
      }
    }

    /// <summary>
    /// Always returns an empty string.
    /// </summary>
    public string fI()
    {
      string result = "";

      return result;
    }

    // Get a result from the data stream.
    public void fG(qKl req)
    {
      csx.Add(req);
    }
  }

  /// <summary>
  /// Runs an aggregate search one page at a time. The page number is carried between calls in
  /// "rows@next", and percent and date values are adjusted in each row before it is written to csy.
  /// </summary>
  internal class ExecuteRestletProcedure : OperationBase, IProviderOperation, IRowReceiver
  {
    /// <summary>
    /// nextPage is the page to request; elementCount caches the element count of the last row so
    /// the column index lists are only rebuilt when the row shape changes.
    /// </summary>
    private int nextPage = 0;
    private int elementCount = -1;
    private bool isLast = false;

    private MB columns = null;
    private fiB<int> percentColumns = new fiB<int>();
    private fiB<int> dateColumns = new fiB<int>();

    public void ft(qAx req)
    {
      j(req);
      string tableName = cta.GetSelect().GetTableName();

      columns = uA.U((IDataConnection)csz, tableName);

      // Paging: a "rows@next" of "3" requests page 3, and nextPage then becomes 4, which fG writes
      // back into each row unless the row is flagged as last.
      string pageIndex = req.Do("rows@next");
      if (!xG.AI(pageIndex)) // non-empty index
      {
        nextPage = xG.AS(pageIndex);
      }

      OperationBase.r(req, o, nextPage);
      ++nextPage;

      for (int i = 0; i < columns.U(); ++i)
      {
        ColumnInfo c = columns.O(i);
        // A column counts as an aggregate when its isaggregate flag is set or its local path
        // contains "(", as in a path like "SUM(amount)"; its name and path are passed to the
        // search as an element.
        if (xG.Rt(c.GetExtraInfo("other:isaggregate"), false) || xG.Ro(c.GetExtraInfo("other:localpath"), "").Contains("("))
        {
          // This is an aggregate field
          o.Hs("elementname", c.GetColumnName());
          o.Hs("elementpath", xG.Ro(c.GetExtraInfo("other:localpath"), ""));
        }
      }

      OperationBase.ll(csz, o);

      try
      {
        this.C(new AggregateSearchOperation(), req, o, this);
      }
      catch (Ew e)
      {
        // A page request past the end is reported as an error whose text contains
        // INVALID_PAGE_RANGE; that error ends the call with no rows, and any other Ew is rethrown.
        if (xG.kS(e).Contains("INVALID_PAGE_RANGE"))
        {
          return;
        }
        else
        {
          throw e;
        }
      }
    }

    public string fI()
    {
      string result = "";

      return result;
    }

    // Get a result from the data stream.
    public void fG(qKl req)
    {
      // The index lists are rebuilt only when the number of input elements differs from the last
      // row's count, so rows of the same shape reuse the percentColumns and dateColumns lists.
      if (elementCount != ((qGf)req.sc()).T())
      {
        // fill in column index for output fields
        qGf inputElements = (qGf)req.sc();
        percentColumns = new fiB<int>();
        dateColumns = new fiB<int>();
        int idx = -1;
        for (int i = 0; i < columns.U(); ++i)
        {
          idx = -1;
          ColumnInfo c = columns.O(i);
          // Elements are matched by the lowercased column name first.
          if (!inputElements.ContainsKey(c.GetColumnName().ToLower()))
          {
            // the input element has no case match with column
            string paramPath = c.GetExtraInfo("other:localpath");
            if (!xG.AI(paramPath))
            {
              // Fallback match on the local path: "items/item[0]/amount" becomes
              // "items.item0.amount". When that matches, the column's lowercased name is added
              // under the same index, so later lookups can match by name.
              paramPath = paramPath.Replace('/', '.').Replace("[", "").Replace("]", "").ToLower();
              if (inputElements.ContainsKey(paramPath))
              {
                idx = (int)inputElements.e(paramPath);
                inputElements.O(c.GetColumnName().ToLower(), idx);
              }
            }
          }
          else
          {
            idx = (int)inputElements.e(c.GetColumnName().ToLower());
          }

          // A percent column is never also treated as a date column, even when its type is Date or
          // DateTime.
          if (idx != -1 && xG.Rt(c.GetExtraInfo("other:ispercent"), false))
          {
            percentColumns.Add(idx);
          }
          else if(idx != -1 && (c.GetDataType() == (int)DbType.Date || c.GetDataType() == (int)DbType.DateTime))
          {
            dateColumns.Add(idx);
          }
        }
        elementCount = inputElements.T();
      }

      qTM output = req.sY();

      foreach (var i in percentColumns)
      {
        // The bounds check skips indexes beyond the row's value count. A non-empty percent string
        // loses its last character, so "12.5%" becomes "12.5".
        if (output.p() > i)
        {
          object percent = output.C(i);
          if (percent is string && ((string)percent).Length > 0)
          {
            output.r(i, ((string)percent).Substring(0, ((string)percent).Length - 1));
          }
        }
      }
      foreach (var i in dateColumns)
      {
        if (output.p() > i)
        {
          object v = output.C(i);
          // A date value that is exactly one space becomes an empty string; any other value is
          // left unchanged.
          if (v is string && ((string)v).Equals(" "))
          {
            output.r(i, "");
          }
        }
      }

      // isLast keeps its previous value when the row has no "islast" value. Once it is true, later
      // rows no longer get a "rows@next" value.
      isLast = xG.Rt(req.sY("islast"), isLast);
      if (!isLast) // control of return the next request
      {
        req.HD("rows@next", "" + nextPage);
      }

      csy.DB().sV(true);
      csy.DB().sE(req.sc());
      csy.DB().sk(req.sY());
      csy.Du();
    }
  }

  /// <summary>
  /// Runs a saved search by its ID and search type. Rows are collected in csx and then written
  /// through the request stored in searchRequest, with custom field lists flattened into separate
  /// columns.
  /// </summary>
  internal class ExecuteSavedSearchProcedure : OperationBase, IProviderOperation, IRowReceiver
  {
    string searchType = "";
    string endpointVersion = "";
    /// <summary>
    /// Filled in ft with savedsearchcolumnname and column name pairs, only where the two differ;
    /// WriteRow consults it for each output key and falls back to the raw key.
    /// </summary>
    fzv<string, string> columnNames = new fzv<string, string>();
    /// <summary>
    /// WriteResults and WriteRow write into this request, so ft must set it before either of them
    /// runs.
    /// </summary>
    qAx searchRequest;

    public string fI()
    {
      string result = "";

      return result;
    }

    public void ft(qAx req)
    {
      searchRequest = req;
      j(req);
      endpointVersion = OperationBase.aR(csz);
      searchType = req.Do("searchtype");

      string savedSearchId = req.Do("savedsearchid");
      // Each of the two values falls back to the statement criteria when the request input is
      // empty; if either is still empty, an error is thrown.
      if (xG.AI(searchType))
      {
        searchType = uA.jI(cta.GetSelect().GetCriteria(), "searchtype");
      }
      if (xG.AI(savedSearchId))
      {
         savedSearchId = uA.jI(cta.GetSelect().GetCriteria(), "savedsearchid");
      }
      string formatString = "";
      if (xG.AI(savedSearchId) || xG.AI(searchType))
      {
        throw BnT.O("ExecuteSavedSearch", "Both a SearchType and a SavedSearchId must be specified to execute a saved search.");
      }

      o.HD("limit", "" + cta.GetSelect().GetLimit());
      if (!xG.AI(csz.GetConnectionProperty(Bnw.B)))
      {
        o.HD("pagesize", csz.GetConnectionProperty(Bnw.B));
      }

      if (!xG.AI(req.Do("isjoin")))
      {
        o.HD("isjoin", "true");
      }

      MB m = uA.v(req, cta.GetSelect().GetTableName());
      int mCount = m.U();
      // Columns without a savedsearchcolumnname, or whose name equals it, are not added to
      // columnNames.
      for (int i = 0; i < mCount; ++i)
      {
        string innerName = m.x(i);
        string outerName = xG.Ro(m.cs(i, "other:savedsearchcolumnname"), innerName);
        if (!outerName.Equals(innerName))
        {
          columnNames.d(outerName, innerName);
        }
      }

      // A later page: "rows@next" holds the search ID and the page index joined by '|', as
      // WriteRow stores them, so "abc|2" continues search "abc" at page 2.
      if (!xG.AI(req.Do("rows@next"))) // control of return the next request
      {
        string reqCondition = req.Do("rows@next");
        string nsId = xG.XP(reqCondition, '|')[0];
        string reqIndex = xG.XP(reqCondition, '|')[1];
        o.HD("searchid", nsId);
        o.HD("pageindex", reqIndex);
        csx.Clear();
        this.S(new SearchMoreWithIdOperation(), req, o, this);
      }
      else
      {
        //query
        string searchuri = "";
        string searchrecord = "";
        string searchname = "";
        // The five built-in search types use a fixed namespace and search type built from
        // endpointVersion. Any other type is looked up as a table, and its namespaceuri and
        // searchname metadata are used, with empty strings when either is absent.
        if (searchType.Equals("Entity"))
        {
          searchuri = "urn:common_" + endpointVersion + ".platform.webservices.netsuite.com";
          searchname = "EntitySearchBasic";
        }
        else if(searchType.Equals("GroupMember"))
        {
          searchuri = "urn:common_" + endpointVersion + ".platform.webservices.netsuite.com";
          searchname = "GroupMemberSearchBasic";
        }
        else if (searchType.Equals("Item"))
        {
          searchuri = "urn:accounting_" + endpointVersion + ".lists.webservices.netsuite.com";
          searchname = "ItemSearchAdvanced";
        }
        else if (searchType.Equals("Transaction"))
        {
          searchuri = "urn:sales_" + endpointVersion + ".transactions.webservices.netsuite.com";
          searchname = "TransactionSearchAdvanced";
        }
        else if (searchType.Equals("CustomRecord"))
        {
          searchuri = "urn:customization_" + endpointVersion + ".setup.webservices.netsuite.com";
          searchname = "CustomRecordSearchAdvanced";
        }
        else
        {
          searchname = searchType;
          TableInfo table = uA.e((IDataConnection)req.DI("connection"), null, null, searchType, true, true);
          searchuri = xG.Ro(table.GetExtraInfo("other:namespaceuri"), "");
          searchname = xG.Ro(table.GetExtraInfo("other:searchname"), "");
        }

        csx.Clear();
        o.HD("pageindex", "0");
        o.HD("searchid", savedSearchId);
        // The saved search ID becomes an attribute on searchRecord; placeholders {0} to {3} take
        // the version, namespace, search type name and this attribute.
        searchrecord = " platformSearch:savedSearchId=\"" + xG.ub(savedSearchId) +"\"";
        formatString = @"<search xmlns=""urn:messages_{0}.platform.webservices.netsuite.com"">
  <searchRecord xmlns:platformSearch=""{1}"" xsi:type=""platformSearch:{2}""{3}>
  </searchRecord>
</search>";
        formatString = string.Format(formatString, endpointVersion, searchuri, searchname, searchrecord);
        o.HD("query", formatString);
        csx.Clear();
        this.S(new SearchOperation(), req, o, this);
      }

      // Both branches collect rows into csx, and then every row is written out.
      WriteResults(savedSearchId, searchType);
    }

    /// <summary>
    /// For each collected row, the row's values are written first, then the search ID and type are
    /// added, then searchRequest.Du() is called once.
    /// </summary>
    private void WriteResults(string searchId, string type)
    {
      for (int i = 0; i < csx.M(); ++i)
      {
        qKl request = csx.K(i);
        WriteRow(request);

        searchRequest.XG("savedsearchid", searchId);
        searchRequest.XG("searchtype", type);
        searchRequest.Du();
      }
    }

    private void WriteRow(qKl row)
    {
      // get version: up to 2013 internalid as column name, after 2013 scriptid as column name
      int version = 2013;
      // version stays 2013 unless endpointVersion has at least four characters. A parsed value
      // above 2013 switches the custom field key suffix from internalid to scriptid.
      if(endpointVersion.Length >= 4)
      {
        version = xG.AS(qGJ.x(endpointVersion, 0, 4));
      }
      string tag = "customfieldlist_customfield_internalid";
      if(version > 2013)
      {
        tag = "customfieldlist_customfield_scriptid";
      }

      qTd<String> stack = new qTd<String>();
      string[] keys = row.sL("*");
      foreach (string key in keys)
      {
        string name = key;
        // Only keys where row.sf gives exactly 1 are copied directly, with any "_searchvalue" part
        // removed from the name. Every key ending in the custom field tag is set aside in stack
        // for expansion below.
        if(row.sf(name) == 1)
        {
          string searchValue = row.sY(name);
          if(name.Contains("_searchvalue"))
          {
            name = name.Replace("_searchvalue", "");
          }
          string idKey = xG.Ro(columnNames.p(name), name);
          searchRequest.XG(idKey, searchValue);
        }
        if (name.EndsWith(tag))
        {
          stack.Add(name);
        }
      }
      keys = row.sL("searchRow_*");
      foreach(string key in keys)
      {
        // "searchRow_" is 10 characters long, so "searchRow_internalid" is written as
        // "internalid".
        string idKey = xG.Ro(columnNames.p(key.Substring(10)), key.Substring(10));
        string searchValue = row.sY(key);
        searchRequest.XG(idKey, searchValue);
      }
      foreach(String key in stack)
      {
        // Custom field lists become one column per entry. For the key
        // "row_customfieldlist_customfield_scriptid", customfield is "row_". An entry value of
        // "custentity5" gives the header "row_custentity5", and that header's value comes from
        // "row_customfieldlist_customfield_value" at the same index.
        string customfield = key.Substring(0,key.IndexOf("customfieldlist"));
        string header = customfield;
        for(int i = 0; i < row.sf(key); i++)
        {
          header = customfield + row.HR(key, i);
          String value = row.HR(customfield+"customfieldlist_customfield_value", i);
          // Each part is read from the "_value" form first and from the "_searchvalue" form when
          // the first is null; this fallback is not applied to customlabel.
          if(value==null)
          {
            value = row.HR(customfield + "customfieldlist_customfield_searchvalue", i);
          }

          String idKey = xG.Ro(columnNames.p(header), header);
          searchRequest.XG(idKey, value);

          String internalid = row.HR(customfield+"customfieldlist_customfield_value_internalid", i);
          if (internalid == null)
          {
            internalid = row.HR(customfield+"customfieldlist_customfield_searchvalue_internalid", i);
          }
          String internalIdKey = xG.Ro(columnNames.p(header + "_internalid"), header + "_internalid");
          searchRequest.XG(internalIdKey, internalid);

          String externalid = row.HR(customfield+"customfieldlist_customfield_value_externalid", i);
          if (externalid == null)
          {
            externalid = row.HR(customfield+"customfieldlist_customfield_searchvalue_externalid", i);
          }
          String externalIdKey = xG.Ro(columnNames.p(header + "_externalid"), header + "_externalid");
          searchRequest.XG(externalIdKey, externalid);

          String eltId = row.HR(customfield+"customfieldlist_customfield_value_typeid", i);
          if (eltId == null)
          {
            eltId = row.HR(customfield+"customfieldlist_customfield_searchvalue_typeid", i);
          }
          String eltIdKey = xG.Ro(columnNames.p(header + "_typeid"), header + "_typeid");
          searchRequest.XG(eltIdKey, eltId);

          String label = row.HR(customfield+"customfieldlist_customfield_customlabel", i);
          String labelKey = xG.Ro(columnNames.p(header + "_customlabel"), header + "_customlabel");
          searchRequest.XG(labelKey, label);
        }
      }
      // When these values are non-empty, the internal IDs nested under internalid and externalid
      // replace the plain values written above.
      if(!xG.AI(row.sY("internalid_searchvalue_internalid")))
      {
        string idKey = xG.Ro(columnNames.p("internalid"), "internalid");
        searchRequest.XG(idKey, row.sY("internalid_searchvalue_internalid"));
      }
      if(!xG.AI(row.sY("externalid_searchvalue_internalid")))
      {
        string idKey = xG.Ro(columnNames.p("externalid"), "externalid");
        searchRequest.XG(idKey, row.sY("externalid_searchvalue_internalid"));
      }
      // Writes the paging marker that the "rows@next" branch of ft splits on '|'; it is only
      // written when both searchid and pageindex are non-empty.
      if (!xG.AI(row.sY("searchid")) && !xG.AI(row.sY("pageindex")))
      {
        searchRequest.XG("rows@next", (row.sY("searchid") + "|" + row.sY("pageindex")));
      }
    }

    // Get a result from the data stream.
    public void fG(qKl req)
    {
      csx.Add(req);
    }
  }

  /// <summary>
  /// Only collects rows into csx; the three public string fields start empty and are not read here.
  /// </summary>
  internal class Bqv : OperationBase, IRowReceiver
  {
    public string e = "";
    public string f = "";
    public string M = "";

    public Bqv()
    {
    }

    // Get a result from the data stream.
    public void fG(qKl req)
    {
      csx.Add(req);
    }
  }

  /// <summary>
  /// Reads budget exchange rates for a SELECT statement, building a filter element from the
  /// statement criteria and writing each returned row straight to csy.
  /// </summary>
  internal class GetBudgetExchangeRateProcedure : OperationBase, IProviderOperation, IRowReceiver
  {
    public void ft(qAx req)
    {
      j(req);

      // Any statement type other than SELECT is rejected.
      if (cta.GetStatementType() != EvdeFen.Sql.StatementType.SELECT)
      {
        throw BnT.O("500", "Unsupported request: {0}.", cta.GetOriginal());
      }
      
      string period = uA.jI(cta.GetSelect().GetCriteria(), "Period_InternalId");
      // When the criteria give no Period_InternalId, period "1" is used; the two subsidiary
      // elements are left out entirely when their criteria are empty.
      if (xG.AI(period))
      {
        period = "1";
      }
      period = xG.Xs(@"        <platformCore:period internalId=""{0}""/>
", period);

      string fromSub = uA.jI(cta.GetSelect().GetCriteria(), "FromSubsidiary_InternalId");
      if (!xG.AI(fromSub))
      {
        fromSub = xG.Xs(@"        <platformCore:fromSubsidiary internalId=""{0}""/>
", fromSub);
      }
      else
      {
        fromSub = "";
      }

      string toSub = uA.jI(cta.GetSelect().GetCriteria(), "ToSubsidiary_InternalId");
      if (!xG.AI(toSub))
      {
        toSub = xG.Xs(@"        <platformCore:toSubsidiary internalId=""{0}""/>
", toSub);
      }
      else
      {
        toSub = "";
      }

      string filters = xG.XI(@"      <budgetExchangeRateFilter>
{0}{1}{2}      </budgetExchangeRateFilter>
", period, fromSub, toSub);

      o.HD("filters", filters);

      csx.Clear();
      this.S(new BudgetExchangeRateOperation(), req, o, this);
    }

    public string fI()
    {
      string result = "";

      return result;
    }

    // Get a result from the data stream.
    public void fG(qKl req)
    {
      csy.DB().sV(true);
      csy.DB().sE(req.sc());
      csy.DB().sk(req.sY());
      csy.Du();
    }
  }

  /// <summary>
  /// Reads consolidated exchange rates. It resolves the accounting periods to query, then runs the
  /// rate operation once per period and copies each run's rows to csy.
  /// </summary>
  internal class GetConsolidatedExchangeRateProcedure : OperationBase, IProviderOperation, IRowReceiver
  {
    public string fI()
    {
      string result = "";

      return result;
    }

    public void ft(qAx req)
    {
      j(req);
      qGG query = new qGG();
      BBu sp = new BBu();
      sp.d(csz);
      if (cta.GetStatementType() != EvdeFen.Sql.StatementType.SELECT)
      {
        throw BnT.O("500", "Unsupported request: {0}.", cta.GetOriginal());
      }
      sp.A(cta.GetSelect().GetTable().GetAlias(), uA.e((IDataConnection)req.DI("connection"), null, null, cta.GetSelect().GetTableName(), true, true));
      sp.W(cta.GetSelect().GetTable().GetAlias(), uA.v(req, cta.GetSelect().GetTableName()));
      sp.mX(cta.GetSelect());
      sp.Q();
      // cltr is the criteria text built by sp from the statement's table, columns and select; it
      // is empty when no period is given.
      string cltr = sp.Q();

      query.su(@"        <platformCore:consolidatedExchangeRateFilter>
");

      int startyear = 0;
      if (!xG.AI(req.Do("startyear")))
      {
        startyear = xG.RX(req.Do("startyear"), startyear);
      }

      fiB<string> periodList = new fiB<string>();
      // With no criteria, or criteria starting with "periodname", all accounting periods are
      // fetched first, so that names can be turned into internal IDs.
      if (xG.AI(cltr) || qGJ.x(cltr, 0, 10).Equals("periodname"))
      {// period given by name or not given
        string uri = OperationBase.aR(csz);
        string searchrecord = @"<search xmlns=""urn:messages_{0}.platform.webservices.netsuite.com"">
  <searchRecord xmlns:platformSearch=""urn:accounting_{1}.lists.webservices.netsuite.com"" xsi:type=""platformSearch:{2}"">
  </searchRecord>
</search>";
        searchrecord = string.Format(searchrecord, uri, uri, "AccountingPeriodSearchAdvanced");
        o.HD("query", searchrecord);

        csx.Clear();
        this.S(new SearchOperation(), csy, o, this);

        if (xG.AI(cltr))
        {// = none
          for (int i = 0; i < csx.M(); ++i)
          {
            qKl output = (qKl)csx.Q(i);
            string name = output.sY("periodname");
            // With no criteria, only periods whose names start with "FY" are kept. "FY 2015" is
            // kept when startyear is 0 or at most 2015; the year is the text after the first
            // space.
            if (qGJ.x(name, 0, 2).Equals("FY"))
            {
              if (startyear == 0 || (startyear <= xG.RX(qGJ.Ha(name, name.IndexOf(' ') + 1), 0)))
              {
                periodList.Add(output.sY("searchrow_internalid"));
              }
            }
          }
        }
        else
        {//value = xxxx
          for (int i = 0; i < csx.M(); ++i)
          {
            qKl output = (qKl)csx.Q(i);
            // With a period name, names are compared after upper-casing both sides against the
            // part of cltr that qGJ.Ha takes from offset 11, and only the first match is kept.
            if (output.sY("periodname").ToUpper().Equals(qGJ.Ha(cltr, 11).ToUpper()))
            {
              periodList.Add(output.sY("searchrow_internalid"));
              break;
            }
          }
        }
      }
      else
      {//internal id
        query.su(cltr);
      }

      // The {0} placeholder in the finished template takes each period internal ID in turn.
      query.su(@"        <platformCore:period internalId=""{0}"" />
       </platformCore:consolidatedExchangeRateFilter>");

      string template = query.ToString();
      // csx is cleared before each run, so CopyResults copies only the rows for that period; an
      // empty periodList runs no rate operation.
      foreach (var periodKey in periodList)
      {
        o.HD("consolidatedexchangeratefilter", string.Format(template, periodKey));
        csx.Clear();
        this.S(new ConsolidatedExchangeRateOperation(), req, o, this);
        CopyResults();
      }
    }

    /// <summary>
    /// For each collected row, every key from request.sJ is written to csy with one value, then
    /// csy.Du() is called once per row.
    /// </summary>
    private void CopyResults()
    {
      // Copy variables from request to command.
      for (int i = 0; i < csx.M(); i++)
      {
        qKl request = csx.K(i);
        string[] keys = request.sJ();
        // copy all temp variables
        foreach (string key in keys)
        {
          csy.XG(key, request.sY(key));
        }

        csy.Du();
      }
    }

    // Get a result from the data stream.
    public void fG(qKl req)
    {
      csx.Add(req);
    }
  }
}
