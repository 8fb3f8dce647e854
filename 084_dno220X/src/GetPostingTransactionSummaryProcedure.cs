/*
 * Runs a posting transaction summary request for a SELECT statement, pages through its rows and,
 * when a ConvertToSubsidiary criterion is given, rewrites each row's amount into that subsidiary's
 * currency before output. ft builds filters and fields, requests the page, and retries with a
 * fresh operation id when the stored one is rejected. The rows gathered in csx by fG are copied,
 * then y fills static exchange rate and currency caches through batched XML searches, p applies
 * the rates, and g writes the rows out while tracking the row limit and the next-page token. The
 * caches are static and keyed by a prefix built from the connection's "user" property and one
 * other property, so instances with the same prefix share entries.
 */
using System;
using EvdeFen.Sql;
using dno;
using System.Threading;
using System.Runtime.InteropServices;

namespace dno220X {
  /// <summary>
  /// fG appends every row handed to it to csx; the fields below carry paging state and rate data
  /// between ft, y, p and g.
  /// </summary>
  internal class GetPostingTransactionSummaryProcedure : OperationBase, IProviderOperation, IRowReceiver {

    /// <summary>
    /// This is the maximum number of rows g lets through; 0 means no limit, because g tests
    /// rowLimit == 0 first.
    /// </summary>
    private int rowLimit = 0;
    /// <summary>
    /// This is the absolute index of the next row across pages; ft seeds it from the page number,
    /// so a limit also counts rows from earlier pages.
    /// </summary>
    private int rowIndex = 0;
    private double apiVersion = Bnw.O;
    private string version = "2021_2";
    /// <summary>
    /// This prefix is set in ft; M keys currencies with it, so M depends on ft having run first.
    /// </summary>
    private string userKey = null;
    /// <summary>
    /// This map is shared by all instances and keyed "prefix_period_fromSubsidiary"; y adds to it
    /// while holding cacheLock, and p reads from it.
    /// </summary>
    private static fzv<string, ExchangeRate> exchangeRates = new fzv<string, ExchangeRate>();
    /// <summary>
    /// This map goes from "prefix_subsidiaryId" to that subsidiary's currency internal id, or to an
    /// empty string when the search row had none.
    /// </summary>
    private static fzv<string, string> currencies = new fzv<string, string>();
    private static string cacheLock = "";
    /// <summary>
    /// This flag is set once a subsidiary search fails with a Permission Violation; from then on M
    /// returns at once for this instance.
    /// </summary>
    private bool permissionDenied = false;

    /// <summary>
    /// This holds a pending or cached rate from one subsidiary to another for one posting period;
    /// Rate stays 0 until a consolidated rate row matches it.
    /// </summary>
    internal sealed class ExchangeRate {
      public string FromSubsidiary = "";
      public string FromCurrency = "";
      public string ToSubsidiary = "";
      public string ToCurrency = "";
      public string Period = "";
      public double Rate = 0;

      public ExchangeRate(string period, string fromSubsidiary, string toSubsidiary) {
        Period = period;
        FromSubsidiary = fromSubsidiary;
        ToSubsidiary = toSubsidiary;
      }

    }

    public string fI() {
      return "";
    }

    /// <summary>
    /// Process the SelectStatement and obtain results.
    /// </summary>
    public void ft(qAx p) {
      j(p);
      userKey = csz.GetConnectionProperty("user") + "_" + csz.GetConnectionProperty(Bnw.c);
      version = OperationBase.aR(csz);
      apiVersion = OperationBase.Z(version);
      // Versions before 2017.2 are raised to 2017_2, and M and y also build their search XML with
      // this raised version.
      if (apiVersion < 2017.2) {
        version = "2017_2";
        o.HD("nsversion", version);
      }
      BBu bBu = new BBu();
      bBu.d(csz);
      // Only SELECT is handled; any other statement type fails with a 500 error before a request
      // is made.
      if (cta.GetStatementType() != StatementType.SELECT) {
        throw BnT.O("500", "Unsupported request: {0}.", cta.GetOriginal());
      }
      bBu.A(cta.GetSelect().GetTable().GetAlias(), uA.e(p.DI("connection") as IDataConnection, null, null, cta.GetSelect().GetTableName(), true, true));
      bBu.W(cta.GetSelect().GetTable().GetAlias(), uA.v(p, cta.GetSelect().GetTableName()));
      bBu.l(cta.GetSelect());
      bBu.Q();
      string filter = bBu.Q();
      string fields = bBu.d();
      o.HD("filters", filter);
      // When xG.AI holds for fields, a fixed list of ten platformCore fields is sent instead.
      o.HD("fields", xG.AI(fields) ? "        <platformCore:period>true</platformCore:period>\r\n        <platformCore:account>true</platformCore:account>\r\n        <platformCore:parentItem>true</platformCore:parentItem>\r\n        <platformCore:item>true</platformCore:item>\r\n        <platformCore:entity>true</platformCore:entity>\r\n        <platformCore:department>true</platformCore:department>\r\n        <platformCore:class>true</platformCore:class>\r\n        <platformCore:location>true</platformCore:location>\r\n        <platformCore:subsidiary>true</platformCore:subsidiary>\r\n        <platformCore:book>true</platformCore:book>\r\n" : fields);
      // The rows@next token is either "page" or "page|operationid"; for "4|abc" the page is "4"
      // and "abc" goes out as operationid. A '|' at position 0 is not split.
      string pageIndex = p.Do("rows@next");
      if (xG.AI(pageIndex)) {
        pageIndex = "1";
      }
      else if (pageIndex.IndexOf('|') > 0) {
        o.HD("operationid", pageIndex.Substring(pageIndex.IndexOf('|') + 1));
        pageIndex = pageIndex.Substring(0, pageIndex.IndexOf('|'));
      }
      o.HD("pageindex", pageIndex);
      // With a limit set, rowIndex starts at (page - 1) * 1000, so page 3 starts at 2000 and rows
      // from earlier pages count against the limit.
      if (cta.GetSelect().GetLimit() > 0) {
        rowLimit = (int)cta.GetSelect().GetLimit();
        rowIndex = (xG.RX(pageIndex, 0) - 1) * 1000;
      }
      try {
        // csx is emptied so that it gathers only the rows from this request.
        csx.Clear();
        S( new PostingTransactionSummaryOperation(), p, o, this);
      }
      catch (Ew ew) {
        string searchServerIssue = xG.kS(ew);
        // The retry runs only when the message names an invalid operation and an operationid was
        // sent. Page 1 is requested without the id, the first row's operationid is taken, and the
        // original page is requested again with it. If page 1 yields no rows, or the error
        // differs, the original exception is rethrown.
        if (!xG.AI(searchServerIssue) && searchServerIssue.IndexOf("Invalid getPostingTransactionSummary operation.") > -1 && !xG.AI(o.sY("operationid"))) {
          csx.Clear();
          o.sX("operationid");
          o.HD("pageindex", "1");
          S( new PostingTransactionSummaryOperation(), p, o, this);
          if (csx.M() > 0) {
            string operationid = csx.Q(0).sY("operationid");
            o.HD("operationid", operationid);
            o.HD("pageindex", pageIndex);
            csx.Clear();
            S( new PostingTransactionSummaryOperation(), p, o, this);
          }
          else {
            throw ew;
          }
        }
        else {
          throw ew;
        }
      }
      // Conversion runs only with a ConvertToSubsidiary value; ConvertToRateType then selects the
      // average, historical or current rate column in y.
      string converttoSubsidiary = uA.jI(cta.GetSelect().GetCriteria(), "ConvertToSubsidiary");
      if (!xG.AI(converttoSubsidiary)) {
        i(p, "Attempting to convert to currency " + converttoSubsidiary + ".", csz.GetConnectionProperty("Logfile"));
        // A copy is taken because y clears csx and reuses it for search results, while these rows
        // must survive for p and g.
        qTd<qKl> qt2 = CopyList(csx);
        string converttoRateType = uA.jI(cta.GetSelect().GetCriteria(), "ConvertToRateType");
        y(qt2, converttoRateType, converttoSubsidiary);
        i(p, "Updating amounts for " + qt2.M() + " results.", csz.GetConnectionProperty("Logfile"));
        qTd<qKl> convertedRecords = this.p(qt2, converttoSubsidiary, converttoRateType);
        g(convertedRecords, true);
      }
      else {
        i(p, "No ConvertToSubsidiary input, outputting currency as is.", csz.GetConnectionProperty("Logfile"));
        // csx is replaced before g runs because g can reach M, which clears csx; iterating
        // tempRecs keeps these rows intact.
        qTd<qKl> tempRecs = csx;
        csx = new qTd<qKl>();
        g(tempRecs, false);
      }
    }

    /// <summary>

    /// Prepare a currency caches for the connection.

    /// </summary>

    public void j(qTd<qKl> qt1, string subsidiaryId) {
      // An empty subsidiaryId does nothing, and an id that already has a currencies entry triggers
      // no search; otherwise M searches every subsidiary found in qt1.
      if (!xG.AI(subsidiaryId)) {
        string userId = csz.GetConnectionProperty("user") + "_" + csz.GetConnectionProperty(Bnw.c);
        if (!currencies.ContainsKey(userId + "_" + subsidiaryId)) {
          M(qt1);
        }
      }
    }

    public void M(qTd<qKl> qt1) {
      // The early return keeps later rows from repeating a search that already failed for
      // permission reasons.
      if (permissionDenied == true) { return; }

      // Distinct subsidiary_internalid values from qt1 go into one SubsidiarySearchAdvanced
      // request as an anyOf list.
      qTd<string> ab = new qTd<string>();

      string converttoSubsidiary = null;
      foreach (qKl cr2 in qt1) {
        converttoSubsidiary = cr2.sY("subsidiary_internalid");
        if (!xG.AI(converttoSubsidiary) && !ab.Contains(converttoSubsidiary)) { ab.Add(converttoSubsidiary); }
      }
      qGG stringBuilder = new qGG();
      foreach (string cyt2 in ab) {
        stringBuilder.su(string.Format("          <platformCore:searchValue platformCore:internalId=\"{0}\"/>\r\n", cyt2));
      }
      string query;
      // No search is sent when qt1 holds no subsidiary ids.
      if (stringBuilder.n() > 0) {
        string oStringBuilder = "    <platformSearch:criteria>\r\n      <platformSearch:basic>\r\n        <platformCommon:internalId platformCommon:operator=\"anyOf\">\r\n" + stringBuilder.ToString() + "        </platformCommon:internalId>\r\n      </platformSearch:basic>\r\n    </platformSearch:criteria>\r\n";
        query = xG.XI("<search xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n  <searchRecord xmlns:platformSearch=\"urn:accounting_{1}.lists.webservices.netsuite.com\" xsi:type=\"platformSearch:{2}\">\r\n    {3}  </searchRecord>\r\n</search>", this.version, this.version, "SubsidiarySearchAdvanced", oStringBuilder);
        o.HD("query", query);
        // csx is cleared so the loop below reads only the subsidiary search rows.
        csx.Clear();
        try {
          S( new SearchOperation(), csy, o, this);
        }
        catch(Ew ew) {
          string converttofilter = uA.jI(cta.GetSelect().GetCriteria(), "converttocurrency");
          // A Permission Violation is logged and absorbed only when no converttocurrency value was
          // given; any other case rethrows.
          if (xG.AI(converttofilter) && xG.kS(ew).StartsWith("Permission Violation")) {
            i(csy, xG.kS(ew), csz.GetConnectionProperty("Logfile"));
            permissionDenied = true;
          }
          else {
            throw ew;
          }
        }
        for (int i = 0; i < csx.M(); i++) {
          qKl ArecrowAs = csx.Q(i);
          // A row with a currency stores it, and a row without one stores an empty string; either
          // way the key now exists, so j will not search that subsidiary again.
          if (!xG.AI(ArecrowAs.sY("currency_internalid"))) {
            currencies.d(userKey + "_" + ArecrowAs.sY("searchrow_internalid"), ArecrowAs.sY("currency_internalid"));
            continue;
          }
          currencies.d(userKey + "_" + ArecrowAs.sY("searchrow_internalid"), "");
        }
      }
    }

    public void y(qTd<qKl> qt1, string converttoRateType, string subsidiaryId) {
      // This rebuilds the same prefix that ft stores in userKey.
      string ArecordAs = csz.GetConnectionProperty("user") + "_" + csz.GetConnectionProperty(Bnw.c);
      fzv<string, ExchangeRate> baseCurrencyData = new fzv<string, ExchangeRate>();
      object obj;
      bool lockTaken = false;
      // The shared lock is held through the whole fill, so instances do not search for or write
      // the same static entries at the same time; finally releases it only if it was taken.
      Monitor.Enter(obj = cacheLock, ref lockTaken);
      try {
        for (int i = 0; i < qt1.M(); i++) {
          qKl ArecrowAs = qt1.Q(i);
          string originalWorkingCurrency = ArecrowAs.sY("subsidiary_internalid");
          string period = ArecrowAs.sY("period_internalid");
          if (!xG.AI(period) && !xG.AI(originalWorkingCurrency)) {
            string program = ArecordAs + "_" + period + "_" + originalWorkingCurrency;
            // A row is queued only if its subsidiary differs from the target, its key is not yet
            // cached and it is not already queued. For example, rows for period 12 from
            // subsidiaries 2, 2 and 3 with target 1 queue two entries.
            if (!subsidiaryId.Equals(originalWorkingCurrency) && !exchangeRates.ContainsKey(program) && !baseCurrencyData.Contains(program)) {
              baseCurrencyData.d(program, new ExchangeRate(period, originalWorkingCurrency, subsidiaryId));
            }
          }
        }
        // When nothing is queued, every needed rate is already cached and no search is sent.
        if (baseCurrencyData.e() > 0) {
          fiB<string> period2 = new fiB<string>();
          fiB<string> qongZ = new fiB<string>();
          fiB<string> qonA = new fiB<string>();
          for (qTC enumerator = baseCurrencyData.K(); enumerator.sG(); ) {
            ExchangeRate fEntry = baseCurrencyData.p((string)enumerator.sN());
            if (!period2.Contains(fEntry.Period)) { period2.Add(fEntry.Period); }
            if (!fEntry.FromSubsidiary.Equals(fEntry.ToSubsidiary)) {
              if (!qongZ.Contains(fEntry.ToSubsidiary)) { qongZ.Add(fEntry.ToSubsidiary); }
              if (!qonA.Contains(fEntry.FromSubsidiary)) { qonA.Add(fEntry.FromSubsidiary); }
            }
            else {
              // set the fixed rate if subsidiaries are the same
              fEntry.Rate = 1.0;
            }
          }
          qGG toSubStringBuilder = new qGG();
          foreach (string cyt2 in qongZ) {
            toSubStringBuilder.su("\r\n          " + xG.XI("<platformCore:searchValue platformCore:internalId=\"{0}\"></platformCore:searchValue>", cyt2));
          }
          qGG fromSubStringBuilder = new qGG();
          foreach (string cyt3 in qonA) {
            fromSubStringBuilder.su("\r\n          " + xG.XI("<platformCore:searchValue platformCore:internalId=\"{0}\"></platformCore:searchValue>", cyt3));
          }
          qGG periodStringBuilder = new qGG();
          foreach (string cyt4 in period2) {
            periodStringBuilder.su("\r\n          " + xG.XI("<platformCore:searchValue platformCore:internalId=\"{0}\"></platformCore:searchValue>", cyt4));
          }
          // One ConsolidatedExchangeRateSearchAdvanced search covers every queued entry through
          // anyOf lists; it can return combinations that were never queued, and only rows whose
          // postingPeriod and fromsubsidiary form a queued key are used.
          string consolidatedExchangeRateQuery = "    <platformSearch:criteria>\r\n      <platformSearch:basic>\r\n        <platformCommon:toSubsidiary platformCommon:operator=\"anyOf\">" + toSubStringBuilder.ToString() + "\r\n        </platformCommon:toSubsidiary>\r\n        <platformCommon:fromSubsidiary platformCommon:operator=\"anyOf\">" + fromSubStringBuilder.ToString() + "\r\n        </platformCommon:fromSubsidiary>\r\n        <platformCommon:period platformCommon:operator=\"anyOf\">" + periodStringBuilder.ToString() + "\r\n        </platformCommon:period>\r\n      </platformSearch:basic>\r\n    </platformSearch:criteria>\r\n";
          string consolidatedExchangeRateQueryxmlDeclaration = xG.XI("<search xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n  <searchRecord xmlns:platformSearch=\"urn:accounting_{1}.lists.webservices.netsuite.com\" xsi:type=\"platformSearch:{2}\">\r\n    {3}  </searchRecord>\r\n</search>", this.version, this.version, "ConsolidatedExchangeRateSearchAdvanced", consolidatedExchangeRateQuery);
          o.HD("query", consolidatedExchangeRateQueryxmlDeclaration);
          csx.Clear();
          S( new SearchOperation(), csy, o, this);
          for (int i = 0; i < csx.M(); i++) {
            qKl ArecrowAs2 = csx.Q(i);
            string PostingPeriodIds = ArecrowAs2.sY("postingPeriod");
            string FromSubsidiaryId = ArecrowAs2.sY("fromsubsidiary");
            if (baseCurrencyData.ContainsKey(ArecordAs + "_" + PostingPeriodIds + "_" + FromSubsidiaryId)) {
              ExchangeRate baseCurrency = baseCurrencyData.p(ArecordAs + "_" + PostingPeriodIds + "_" + FromSubsidiaryId);
              // The rate column follows converttoRateType: "average" uses averagerate,
              // "historical" uses historicalrate, and anything else or nothing uses currentrate,
              // with 1.0 passed as the fallback.
              if (!xG.AI(converttoRateType) && xG.RA(converttoRateType, "average")) { baseCurrency.Rate = xG.Q(ArecrowAs2.sY("averagerate"), 1.0); }
              else if (!xG.AI(converttoRateType) && xG.RA(converttoRateType, "historical")) { baseCurrency.Rate = xG.Q(ArecrowAs2.sY("historicalrate"), 1.0); }
              else { baseCurrency.Rate = xG.Q(ArecrowAs2.sY("currentrate"), 1.0); }
            }
          }
          // Subsidiaries with no cached currency are collected so that one
          // SubsidiarySearchAdvanced search can fetch them all.
          fiB<string> subsidiaryIds = new fiB<string>();
          for (qTC enumerator2 = baseCurrencyData.K(); enumerator2.sG(); ) {
            ExchangeRate originalSubsidiary = baseCurrencyData.p((string)enumerator2.sN());
            if (currencies.ContainsKey(ArecordAs + "_" + originalSubsidiary.FromSubsidiary)) { originalSubsidiary.FromCurrency = currencies.p(ArecordAs + "_" + originalSubsidiary.FromSubsidiary); }
            else {
              if (!subsidiaryIds.Contains(originalSubsidiary.FromSubsidiary)) { subsidiaryIds.Add(originalSubsidiary.FromSubsidiary); }
            }
            if (currencies.ContainsKey(ArecordAs + "_" + originalSubsidiary.ToSubsidiary)) { originalSubsidiary.ToCurrency = currencies.p(ArecordAs + "_" + originalSubsidiary.ToSubsidiary); }
            else {
              if (!subsidiaryIds.Contains(originalSubsidiary.ToSubsidiary)) { subsidiaryIds.Add(originalSubsidiary.ToSubsidiary); }
            }
          }
          if (subsidiaryIds.Ha() > 0) {
            qGG internalIdStringBuilder = new qGG();
            foreach (string cyt5 in subsidiaryIds) {
              internalIdStringBuilder.su(string.Format("          <platformCore:searchValue platformCore:internalId=\"{0}\"/>\r\n", cyt5));
            }
            string oStringBuilder = "    <platformSearch:criteria>\r\n      <platformSearch:basic>\r\n        <platformCommon:internalId platformCommon:operator=\"anyOf\">\r\n" + internalIdStringBuilder.ToString() + "        </platformCommon:internalId>\r\n      </platformSearch:basic>\r\n    </platformSearch:criteria>\r\n";
            string query = xG.XI("<search xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n  <searchRecord xmlns:platformSearch=\"urn:accounting_{1}.lists.webservices.netsuite.com\" xsi:type=\"platformSearch:{2}\">\r\n    {3}  </searchRecord>\r\n</search>", this.version, this.version, "SubsidiarySearchAdvanced", oStringBuilder);
            o.HD("query", query);
            csx.Clear();
            S( new SearchOperation(), csy, o, this);
            for (int i = 0; i < csx.M(); i++) {
              qKl ArecrowAs = csx.Q(i);
              currencies.d(ArecordAs + "_" + ArecrowAs.sY("searchrow_internalid"), ArecrowAs.sY("currency_internalid"));
            }
          }
          // This second pass fills in the currencies just fetched and publishes each entry to
          // exchangeRates under the key p looks up.
          for (qTC enumerator2 = baseCurrencyData.K(); enumerator2.sG(); ) {
            ExchangeRate baseCurrencyData2 = baseCurrencyData.p((string)enumerator2.sN());
            if (currencies.ContainsKey(ArecordAs + "_" + baseCurrencyData2.FromSubsidiary)) { baseCurrencyData2.FromCurrency = currencies.p(ArecordAs + "_" + baseCurrencyData2.FromSubsidiary); }
            if (currencies.ContainsKey(ArecordAs + "_" + baseCurrencyData2.ToSubsidiary)) { baseCurrencyData2.ToCurrency = currencies.p(ArecordAs + "_" + baseCurrencyData2.ToSubsidiary); }
            exchangeRates.d(ArecordAs + "_" + baseCurrencyData2.Period + "_" + baseCurrencyData2.FromSubsidiary, baseCurrencyData2);
          }
        }
      }
      finally {
        if (lockTaken) {
          Monitor.Exit(obj);
        }
      }
    }

    public qTd<qKl> p(qTd<qKl> qt1, string subsidiaryId, string converttoRateType) {
      string ArecordAs = csz.GetConnectionProperty("user") + "_" + csz.GetConnectionProperty(Bnw.c);
      qTd<qKl> convertedList = new qTd<qKl>(qt1.M());
      for (int i = 0; i < qt1.M(); i++) {
        qKl ArecrowAs = qt1.Q(i);
        string originalWorkingCurrency = ArecrowAs.sY("subsidiary_internalid");
        string period = ArecrowAs.sY("period_internalid");
        double amount = xG.Q(ArecrowAs.sY("amount"), 0.0);
        // When a rate is cached, the amount is multiplied by Rate, so 250 at 0.8 gives 200, while
        // a zero amount stays 0.0. Rows are updated in place and also gathered into the returned
        // list.
        ExchangeRate baseCurrency = exchangeRates.p(ArecordAs + "_" + period + "_" + originalWorkingCurrency);
        if (baseCurrency != null ) {
          ArecrowAs.HD("originalamount", "" + amount);
          ArecrowAs.HD("convertedamount", "" + (amount != 0 ? amount * baseCurrency.Rate : 0.0));
          ArecrowAs.HD("originalcurrency", baseCurrency.FromCurrency);
          ArecrowAs.HD("convertedcurrency", baseCurrency.ToCurrency);
          ArecrowAs.HD("converttosubsidiary", baseCurrency.ToSubsidiary);
          // When no rate type was given and a target subsidiary exists, "Current" is written,
          // matching the currentrate column y falls back to.
          ArecrowAs.HD("converttoratetype", (xG.AI(converttoRateType) && !xG.AI(baseCurrency.ToSubsidiary)) ? "Current": converttoRateType);
        }
        else {
          ArecrowAs.HD("originalamount", "" + amount);
          ArecrowAs.HD("convertedamount", "" + amount);
          ArecrowAs.HD("converttosubsidiary", subsidiaryId);
          ArecrowAs.HD("converttoratetype", (xG.AI(converttoRateType) && !xG.AI(subsidiaryId)) ? "Current": converttoRateType);
          if (!xG.AI(subsidiaryId)) {
            // j may run a subsidiary search that clears csx, which is why ft passed copied or
            // swapped lists to p and g.
            j(csx, subsidiaryId);
            if (currencies.ContainsKey(ArecordAs + "_" + subsidiaryId)) {
              string converttocurrencyid = currencies.p(ArecordAs + "_" + subsidiaryId);
              ArecrowAs.HD("originalcurrency", converttocurrencyid);
              ArecrowAs.HD("convertedcurrency", converttocurrencyid);
            }
          }
        }
        convertedList.Add( ArecrowAs );
      }
      return convertedList;
    }

    public void g(qTd<qKl> qt1, bool replaceResultsWithConvertedAmounts) {
      var userId = csz.GetConnectionProperty("user") + "_" + csz.GetConnectionProperty(Bnw.c);
      if (replaceResultsWithConvertedAmounts == true) {
        i(csy, "Outputting results with converted currency.", csz.GetConnectionProperty("Logfile"));
      } else {
        i(csy, "Outputting results as is. Currency was not converted.", csz.GetConnectionProperty("Logfile"));
      }

      // Every field is copied at every index; for unconverted output, the raw amount and the
      // subsidiary's currency are then added as originalamount and originalcurrency.
      for (int i = 0; i < qt1.M(); i++) {
        qKl ArecrowAs = qt1.Q(i);
        string[] kStatementKinds = ArecrowAs.sL("*");
        foreach (string key in kStatementKinds) {
          var comparator = key;
          for (int j = 0; j < ArecrowAs.sf(key); j++) {
            csy.YX(comparator, ArecrowAs.HR(key, j), j);
          }
        }

        if (replaceResultsWithConvertedAmounts == false) {
          var subsidiaryId = ArecrowAs.sY("subsidiary_internalid");
          csy.XG("originalamount", ArecrowAs.sY("amount"));
          if (!xG.AI(subsidiaryId)) {
            j(qt1, subsidiaryId);
            if (currencies.ContainsKey(userId + "_" + subsidiaryId)) {
              csy.XG("originalcurrency", currencies.p(userId + "_" + subsidiaryId));
            }
          }
        }

        // Rows at or past rowLimit still advance rowIndex, but csy.Du is skipped for them.
        if (rowLimit == 0 || rowIndex < rowLimit) {
          // The next-page token is written unless the row has no pageindex or is the last row the
          // limit allows; with rowLimit 5, the row at rowIndex 4 gets no token.
          if (!(xG.AI(ArecrowAs.sY("pageindex")) || rowLimit != 0 && rowIndex >= rowLimit - 1)) {
            var pageIndex = ArecrowAs.sY("pageindex");
            var operationid = ArecrowAs.sY("operationid");
            csy.XG("rows@next", pageIndex + (xG.AI(operationid) ? "" : "|" + operationid));
          }

          csy.Du();
        }

        rowIndex++;
      }
    }

    /// <summary>
    /// Every row handed to this receiver lands in csx, which ft, M and y read after their S calls.
    /// </summary>
    public void fG(qKl qAy2) {
      csx.Add(qAy2);
    }

    /// <summary>
    /// This builds a new list from qt1's rows, so clearing csx later leaves the copy untouched.
    /// </summary>
    private qTd<qKl> CopyList(qTd<qKl> qt1) {
      qTd<qKl> convertedList = new qTd<qKl>(qt1.M());
      for (int i = 0; i < qt1.M(); i++) {
        qKl ArecrowAs = qt1.Q(i);
        convertedList.Add(ArecrowAs);
      }
      return convertedList;
    }
  }
}
