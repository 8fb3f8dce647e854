/*
 * These operations read databases, collections, documents and stored procedures from a document
 * database REST API. In each one, kZ calls L with its context and fills request options on crc: an
 * auth token from o, x-ms-date, the JSON path whose array elements become rows, the request type
 * and the URL. It then sends them through crb with a fresh RequestBuilder, and returned rows
 * arrive in rp, which writes output rows with am and wy. BAm reads documents for a SELECT,
 * handling continuation tokens, a session token shared through the statestore, row limits and a
 * per-partition multithreaded mode. The Sys operations list schemas, collections, sampled columns
 * and stored procedures; SysProceduresOperation runs SysTablesOperation to find the collections to
 * query.
 */
using System;
using EvdeFen.Sql;

namespace ehp220I {

  /// <summary>
  /// Runs a document read for the current statement: kZ prepares and sends the request, rp receives
  /// each document row, and the rows are either buffered in pages for output after the request or,
  /// in multithreaded mode, turned into continuation and count rows.
  /// </summary>
  class BAm : OperationBase, IOperation, IRowHandler {
    public QueryTranslator csp;
    private RequestBuilder rh;
    /// <summary>
    /// Resume token from the "rows@next" option; single-threaded it reads "token|itemsAlreadySent",
    /// multithreaded it reads "rangeId|token" or just a range id.
    /// </summary>
    private string continuation;
    /// <summary>
    /// Built as {base}/dbs/{dbRid}/colls/{collRid}/docs, plus "/{typeS}" when typeS is set.
    /// </summary>
    private string docsUrl;
    private string typeS;

    /// <summary>
    /// Order matters: hasTypeD must run before rows arrive, and every header must be on crc before
    /// crb.kU sends the request.
    /// </summary>
    public void kZ(OperationContext dc) {
      L(dc);

      // Shared state store; it carries the session token between operations, and writes to it are
      // guarded by sessionLock.
      yRm st = (yRm) dc.wp("statestore");
      // The _rid column's extra info holds the database and collection resource ids and the
      // partition key path used below.
      ColumnInfo oColumn = cqu.J("_rid");
      string databaseId = oColumn.GetExtraInfo("OTHER:DBRID");
      string collId = oColumn.GetExtraInfo("OTHER:COLLRID");

      docsUrl = crk + "/dbs/" + databaseId + "/colls/" + collId;

      string partitionPath = OperationBase.N(oColumn.GetExtraInfo("OTHER:PARTITIONPATH"));
      if (!FS.iS(partitionPath)) {
        cqt.N(partitionPath);
      }

      string sSchema = oColumn.GetSchemaName();
      // The "schema" connection property overrides the column's own schema name when it is set.
      string sName = FS.iS(crd.GetConnectionProperty("schema")) ? sSchema : crd.GetConnectionProperty("schema");
      string resource = "/json/Documents";
      string icollRID = collId;
      string dateformat = FS.iS(crd.GetConnectionProperty("DateFormat")) ? "yyyy-MM-ddTHH:mm:ss.fff zzz" : crd.GetConnectionProperty("DateFormat");
      cqt.V(dateformat);
      cqt.K(crd.nO("StripJsonQuotes", true));
      cqt.bh();

      string type = cqt.bb();
      bool issql = cqt.z();

      // support for table with single value
      typeS = cqt.R();
      // Fills matchcols and cqs before the URL and resource are changed for a single-value table.
      hasTypeD();
      docsUrl += "/docs";
      if (!FS.iS(typeS)) {
        docsUrl = docsUrl + "/" + typeS;
        icollRID = typeS.ToLower();
        resource = "/json";
      }

      // The id passed to o for the auth token is lowercased on both paths.
      icollRID = icollRID.ToLower();

      string token = o(type, icollRID, "docs");
      onMultiThread = FS.Su(dc.wU("onMultiThread"), false);
      continuation = crc.wD("rows@next");
      string[] tokens = FS.VV(continuation, "|");

      // Single-threaded resume: for "abc|40", "abc" is sent as x-ms-continuation and pushedItems
      // starts at 40, so the limit counts rows already returned.
      if (!FS.iS(continuation) && !onMultiThread) {
        pushedItems = FS.SS(tokens[1], 0);
        crc.Uw("x-ms-continuation", tokens[0]);
      }

      // A session token saved by an earlier read is sent so this read sees that write/read
      // session.
      SessionToken sessObj = (SessionToken) st.tm("sessionToken");
      if (sessObj != null) {
        crc.Uw("x-ms-session-token", sessObj.i());
      }

      StatementAnalyzer.GN listProps = cqt.N();
      // With a partition path and no partition values from the statement, the read is flagged to
      // span partitions.
      if (!FS.iS(partitionPath) && listProps == null) {
        crc.Uw("enablecrosspartition", "true");
      }

      // For a SQL statement the translated query becomes the POST body, and join columns are
      // passed to the translator first.
      if (issql) {
        csp = new QueryTranslator(cqu, cqt, n, dateformat);
        firstSqlCols = csp.G();
        if (cre.GetStatement() is JoinSelectStatement)
          csp.c(((JoinSelectStatement) cre.GetStatement()).e());
        crc.Uw("content-type", "application/query+json");
        crc.Uw("x-ms-documentdb-isquery", "true");
        crc.Uw("postdata", csp.S());
      }

      J(listProps, crc);
      // The limit is pushed for every read (across partitions, in one partition or on a collection
      // without a partition key); without one pushedRecords stays -1 and the page size header falls
      // back to "-1" unless a pagesize is set.
      if (cre.GetStatement() is SqlSelectStatement) {
        pushedRecords = ((SqlSelectStatement) cre.GetStatement()).GetLimit();
      }

      cqs = new iS();

      crc.Uw("token", token);
      crc.Uw("x-ms-date", t);
      crc.Uw("x-ms-max-item-count", FS.Sa(crc.wD("pagesize"), "" + pushedRecords));
      crc.Uw("repeatelementxpath", resource);
      crc.Uw("requesttype", type);
      crc.Uw("separatorcharacter", OperationBase.h + "");
      crc.Uw("pushedItems", FS.iL(pushedItems));
      crc.Uw("url", docsUrl);

      a.Hb("application/query+json");

      a.f((RequestFlags) 3);

      if (!FS.iS(cqt.by())) {
        a.f((RequestFlags) 2);
        a.x(cqt.by(), "/json/Documents");
      }
      if (cqt.bR()) {
        a.f((RequestFlags) 2);
        a.x(cqt.be(), "/json/Documents");
      }

      // Skips every request when the limit is already met: with pushedRecords 10 and pushedItems
      // 10 nothing is sent or emitted.
      if (!(pushedRecords > 0 && pushedItems >= pushedRecords)) {
        if (!(cqt.b() || cqt.bf())) {

          // Responses stream into rp, which fills pages; rh keeps the response so its continuation
          // and session token can be read afterwards.
          crb.kU(rh = new RequestBuilder(), crc, this);
          // Under session consistency the response's session token replaces the stored one under
          // sessionLock, so later reads send it as x-ms-session-token.
          if (FS.SG(crf, "session")) {
            lock (sessionLock) {
              SessionToken sessionTokenObj = (SessionToken) st.tm("sessionToken");
              if (sessionTokenObj == null) sessionTokenObj = new SessionToken();
              sessionTokenObj.R(rh.q());
              st.kQ("sessionToken", sessionTokenObj);
            }
          }
          if (!rh.G()) {
            // Schema rows are written only on the first call (no continuation) and only when
            // documents came back.
            if (FS.iS(continuation) && pages.x() > 0) {
              bool isSpCase = (csp != null && csp.J()) || P(cre.GetStatement().GetColumns());
              if (cre.GetStatement() is JoinSelectStatement) {
                if (csp.H()) {
                  G(n.GetName(), sName, true);
                  JoinSelectStatement join = (JoinSelectStatement) cre.GetStatement();
                  // For a join, each joined column becomes one schema row carrying its table and
                  // column name and marked @isschema.
                  foreach (GenericColumn col in join.e()) {
                    crb.am("TableName", col.P());
                    crb.am("ColumnName", col.i());
                    crb.am("@isschema", "true");
                    crb.wy();
                  }
                }
                else {
                  SqlCollection<SqlTable> tables = ((SqlSelectStatement) cre.GetStatement()).GetTables();

                  foreach (SqlTable table in tables) {
                    G(table.GetName(), sName, true);
                  }
                }
              }
              else if (isSpCase) {
                G(n.GetName(), sName, true);
              }
            }
            // Emits buffered documents up to the limit: with pushedRecords 5 and pushedItems 3, at
            // most 2 rows are written.
            int currentCount = 0;
            foreach (Gi doc in pages) {
              if (pushedRecords >= 0 && pushedItems + currentCount >= pushedRecords) break;
              hasTypeR(doc);
              currentCount++;
            }
          }
        }
        else {
          yzR<SqlFormulaColumn, string> schemaCase = new yzR<SqlFormulaColumn, string>();
          // Multithreaded mode with a partition key: one call lists the partition key ranges, and
          // other calls each read one range.
          if (!FS.iS(partitionPath) && onMultiThread) {
            if (FS.Su(crc.wD("listRangesCall"), false)) {
              string pkeyranges = AQz.W(docsUrl, 0, docsUrl.LastIndexOf('/')) + "/pkranges";
              // Requests the collection's pkranges resource, reading rows from
              // /json/PartitionKeyRanges.
              NamedValues[] pkranges = v(pkeyranges, collId.ToLower(), "pkranges", "/json/PartitionKeyRanges", true);
              AGB rangesbuilder = new AGB();
              foreach (NamedValues pkrange in pkranges) {
                rangesbuilder.pw(rangesbuilder.W() == 0 ? "" : ",").pw(pkrange.wD("id"));
              }

              //output the single record
              dc.wp().wZ(true);
              dc.am("ranges", rangesbuilder.ToString());
              dc.wy();
            }
            else {
              //Set Continuation for each thread
              if (!FS.iS(continuation)) {
                // "rangeId|token" resumes inside a range: the token goes to x-ms-continuation and
                // the range id joins collId in partitionid.
                if (continuation.Contains("|")) {
                  crc.Uw("x-ms-continuation", tokens[1]);
                  crc.Uw("partitionid", collId + "," + tokens[0]);
                }
                else {
                  crc.Uw("partitionid", collId + "," + continuation);
                }
                rh = new RequestBuilder();
                // Sends opSettings before each request and repeats with each response's
                // continuation while the loop condition on rh holds; rp emits the rows for each
                // page.
                do {
                  if (!FS.iS(rh.Y())) {
                    crc.Uw("x-ms-continuation", rh.Y());
                  }
                  crb.aD("opSettings", a);
                  crb.kU(rh = new RequestBuilder(), crc, this);
                } while (!FS.iS(rh.Y()) && rh.N() == 0);
              }
            }
          }
          else {
            // Outside multithreaded mode, the continuation is kept between calls in the
            // _internalToken connection property.
            string nextTkStr = crd.GetConnectionProperty("_internalToken");
            if (!FS.iS(nextTkStr)) {
              crc.Uw("x-ms-continuation", nextTkStr);
            }
            crb.kU(rh = new RequestBuilder(), crc, this);
            Gi soleList = pages.R(0);
            AQc resheader = soleList.Y();
            AQD soleadocs = soleList.d();
            // rows@next is an index into the first page's documents: with 5 documents and index 3,
            // document 3 becomes the continuation and pages is reset; a negative or out-of-range
            // index ends paging.
            object no = resheader.N("rows@next");
            if (no != null) {
              int nows = (int) no;
              if (nows < 0 || soleadocs.A() <= nows) continuation = null;
              else {
                continuation = (string) soleadocs.d(nows);
                pages = new AQU<Gi>();
              }
            }
            H(csp.f());
            Y(schemaCase, resheader, soleadocs);
            crc.Uw("x-ms-continuation", continuation);
            crd.SetConnectionProperty("_internalToken", continuation);
            b(dc, schemaCase);
          }

        }
      }
    }

    /// <summary>
    /// Maps lowercase column names to their ColumnInfo in matchcols, then adds each selected plain
    /// column's alias pointing at the column it names; a column cqu.J cannot resolve throws Nc and
    /// gets no alias. cqs is reset with one empty entry per selected column.
    /// </summary>
    private void hasTypeD() {
      cqs = new iS();
      foreach (ColumnInfo c in cqu.H()) {
        matchcols.N(c.GetColumnName().ToLower(), c);
      }
      AQU<StatementAnalyzer.Gd> cols = cqt.P();
      for (int i = 0; i < cols.x(); i ++) {
        StatementAnalyzer.Gd selccol = cols.R(i);
        SqlColumn icol = selccol.S();
        cqs.b(selccol.J(), "");

        if (icol is SqlGeneralColumn && !(icol is SqlWildcardColumn || icol is LiteralColumn || cqw)) {
          try {
            ColumnInfo prty = cqu.J(selccol.J());
            matchcols.N(icol.GetAlias().ToLower(), prty);
          }
          catch (Nc) { }
        }
      }
    }

    /// <summary>
    /// Row callback: s is taken from the first row's header and reused for later rows.
    /// </summary>
    public void rp(NamedValues row) {
      if (s == null) {
        s = (AQc) row.wv();
      }
      AQD values = (AQD) row.wj();
      string nextToken = rh.Y();
      if (!onMultiThread) {
        // Rows are buffered only while pushedItems is below a positive limit; pushedItems does not
        // change here, so the real cut-off happens when pages are emitted.
        if (!(pushedRecords > 0 && pushedItems > pushedRecords - 1)) {
          // Alias indexes are remapped only when the header has grown past the size last mapped,
          // so new fields on later rows get aliases too.
          if (matchedColumns < s.G()) {
            AQU<StatementAnalyzer.Gd> cols = cqt.P();
            for (int i = 0; i < cols.x(); i++) {
              SqlColumn col = cols.R(i).S();
              if (col is SqlGeneralColumn) {
                mapAlias(((SqlGeneralColumn) col).GetAlias().ToLower());
              }
              else if (col is SqlFormulaColumn) {
                mapAlias(((SqlFormulaColumn) col).GetAlias().ToLower());
              }
            }
            matchedColumns = s.G();
          }
          if (crm < cra && FS.iS(continuation)) {
            V(values, matchcols, cqx);
          }
          crm++;
          pages.Add(new Gi(s, values));
        }
      }
      else {
        // In multithreaded mode each row reports where to resume, written as "rangeId|nextToken",
        // keeping only the range part of any earlier continuation.
        if (!FS.iS(nextToken)) {
          if (continuation.Contains("|")) {
            continuation = FS.VV(continuation, "|")[0];
          }
          lock (s) {
            crb.am("continuationToken", continuation + "|" + nextToken);
          }
        }
        // The documents count is read from the documentsCount entry of the x-ms-resource-usage
        // header's ';'-separated parts, taking the text after '='; it stays empty when the header
        // is missing.
        AQc headers = rh.cnx.Q();
        string usage = (string) headers.N("x-ms-resource-usage");
        string documentsCount = "";
        if (!FS.iS(usage)) {
          foreach (string part in FS.VV(usage, ";")) {
            if (FS.z(part, "documentsCount", true)) {
              documentsCount = AQz.M(part, part.IndexOf("=") + 1);
              break;
            }
          }
        }
        lock (s) {
          crb.am("documentsCount", documentsCount);
        }
        crb.wy();
      }
    }

    /// <summary>
    /// Adds alias keys to the header map s so aliased columns find their values. An alias
    /// containing the separator character that is not a SQL column maps to its last segment's
    /// index, so "x{sep}y" reads y's value; an alias known to the SQL translator maps to its source
    /// column's index when that source is in s.
    /// </summary>
    private void mapAlias(string alias) {
      if (alias.Contains(OperationBase.h + "") && !firstSqlCols.ContainsKey(alias)) {
        string lastPart = AQz.M(alias, alias.LastIndexOf(OperationBase.h) + 1);
        if (s.ContainsKey(lastPart)) {
          int index = (int) s.N(lastPart);
          s.N(alias, index);
        }
      }
      else if (firstSqlCols.ContainsKey(alias)) {
        string source = ((string) firstSqlCols.N(alias)).ToLower();
        if (s.N(source) != null) {
          int index = (int) s.N(source);
          s.N(alias, index);
        }
      }
    }

    /// <summary>
    /// Writes one buffered document as an output row, with header s and its values.
    /// </summary>
    private void hasTypeR(Gi page) {
      if (s == null) {
        s = page.Y();
      }

      AQD ad = page.d();

      crb.wp().ph(s);
      crb.wp().pn(ad);
      crb.wy();
    }

    public string rX() {
      string q = null;
      string returns = q;
      return returns;
    }

    /// <summary>
    /// Guards the read-modify-write of the session token in the statestore.
    /// </summary>
    private readonly object sessionLock = new object();
    /// <summary>
    /// Documents collected by rp during the request, emitted after the request completes.
    /// </summary>
    private AQU<Gi> pages = new AQU<Gi>();
    private bool onMultiThread = false;
    private AQc matchcols = new AQc();
    private AQc firstSqlCols = new AQc();
    /// <summary>
    /// Row limit from the SELECT; -1 means no limit.
    /// </summary>
    private int pushedRecords = -1;
    /// <summary>
    /// Rows already returned by earlier calls, taken from the continuation.
    /// </summary>
    private int pushedItems = 0;
    /// <summary>
    /// Header size that alias mapping last covered.
    /// </summary>
    private int matchedColumns = 0;

    /// <summary>
    /// Mutable holder for a session token, kept in the statestore under "sessionToken"; it starts
    /// as an empty string, and rr resets it to empty.
    /// </summary>
    internal sealed class SessionToken : Ph {
      private string token;
      public SessionToken() {
        token = "";
      }
      public string i() {
        var returnObject = token;
        return returnObject;
      }
      public void R(string obj) {
        token = obj;
      }
      public void rr() {
        token = "";
      }
    }
  }

  /// <summary>
  /// Lists databases with GET /dbs; each database in /json/Databases becomes a schema row with its
  /// id and resource id.
  /// </summary>
  class SysSchemasOperation : OperationBase, IOperation, IRowHandler {
    public void kZ(OperationContext args) {
      L(args);

      string token = o("GET", "", "dbs");
      crc.Uw("token", token);
      crc.Uw("x-ms-date", t);
      crc.Uw("repeatelementxpath", "/json/Databases");
      crc.Uw("requesttype", "GET");
      crc.Uw("url", crk + "/dbs");

      crb.kU(new RequestBuilder(), crc, this);
    }

    public void rp(NamedValues r) {
      crb.am("BaseCatalogName", crd.GetCatalogName());
      crb.am("BaseSchemaName", r.wD("id"));
      crb.am("OTHER:SCHEMARID", r.wD("_rid"));
      crb.am("OTHER:SCHEMAID", r.wD("id"));
      crb.wy();
    }

    public string rX() {
      string q = null;
      string returns = q;
      return returns;
    }
  }

  /// <summary>
  /// Lists a stored procedure's parameters: the procedure is looked up by name, its parameter names
  /// are parsed from its body, and a final "partitionkey" parameter is appended.
  /// </summary>
  class SysProcedureParamsOperation : OperationBase, IOperation {
    public void kZ(OperationContext args) {
      L(args);

      SpInfo[] sps;
      try {
        sps = crd.GetProcedures(null, null, crc.wD("ProcedureName"));
      }
      catch (Exception e) {
        // Lookup failures are rethrown as Nc with code "500" and the original message.
        throw new Nc("500", e.Message);
      }

      if (sps.Length > 0) {
        SpInfo sp = sps[0];
        String rid = sp.GetExtraInfo("OTHER:SPRID");
        String spCollId = sp.GetExtraInfo("OTHER:SPCOL");

        AQU<String> paramsList = makeParamsList(sp.GetDescription());
        paramsList.Add("partitionkey");

        foreach (String p in paramsList) {
          if (!FS.iS(p)) {
            // Only the partitionkey row carries the procedure's resource id and collection id.
            if (FS.SG(p, "partitionkey")) {
              args.am("OTHER:SPRID", rid);
              args.am("OTHER:SPCOL", spCollId);
            }
            args.am("ProcedureName", crc.wD("procedurename"));
            args.am("BaseSchemaName", sp.GetSchemaName());
            args.am("BaseCatalogName", crd.GetCatalogName());
            args.am("ParameterName", p);
            args.wy();
          }
        }
      }
      else
        throw BBB.i("500", "Stored procedure does not exists.");
    }

    /// <summary>
    /// Parses the text between the first '(' after "function" and the next ')' and splits it on
    /// commas, so "function (a,b)" yields a and b.
    /// </summary>
    private AQU<String> makeParamsList(String desc) {
      int fi = desc.IndexOf("function");
      int paramOpenI = desc.IndexOf('(', fi) + 1;
      int paramCloseI = desc.IndexOf(')', paramOpenI);
      string paramsStr = AQz.W(desc, paramOpenI, paramCloseI);
      string[] map = FS.VV(paramsStr, ",");
      var returnObject = FS.ri(map);
      return returnObject;
    }

    public string rX() {
      string q = null;
      string returns = q;
      return returns;
    }
  }

  /// <summary>
  /// Collects stored procedures from every collection of one schema, or of all schemas when no
  /// schema property is set, then writes them as procedure rows.
  /// </summary>
  class SysProceduresOperation : OperationBase, IOperation, IRowHandler {
    /// <summary>
    /// Collection name and schema of the request in flight, set before each request so rp can tag
    /// its rows.
    /// </summary>
    private string oTableName;
    private string oSchemaName;

    public void kZ(OperationContext args) {
      L(args);

      string sName = crd.GetConnectionProperty("schema");

      // Without a schema property, stored procedures of every database are gathered; each emitted
      // row carries its own database's name.
      if (FS.iS(sName)) {
        try {
          SchemaInfo[] tbs = crd.GetSchemas("");
          foreach (SchemaInfo sch in tbs) {
            sName = sch.GetSchemaName();
            proceedWithSchema(args, sName);
          }
        }
        catch (Exception e) {
          throw new Nc("500", e.Message);
        }
      }
      else {
        proceedWithSchema(args, sName);
      }

      // Output runs only after all schemas are read, so rows from every collection appear
      // together; a procedure is named {collection}_{procedureId}.
      foreach (NamedValues coll in colDesc) {
        args.am("ProcedureName", coll.wD("collName") + "_" + coll.wD("id"));
        args.am("Description", coll.wD("body"));
        args.am("BaseSchemaName", coll.wD("spSchemaName"));
        args.am("BaseCatalogName", crd.GetCatalogName());
        args.am("OTHER:SPRID", coll.wD("_rid"));
        args.am("OTHER:SPCOL", coll.wD("collid"));
        args.wy();
      }
    }

    /// <summary>
    /// Gets this schema's collections through SysTablesOperation, then sends one sprocs request per
    /// collection; crj holds the current collection id for rp.
    /// </summary>
    private void proceedWithSchema(OperationContext args, String sName) {
      NamedValues sArgs = args.wm(); sArgs.Uw("schemaname", sName);
      NamedValues[] sps = args.aF(new SysTablesOperation(), sArgs);
      ms(args);
      string targetDBId = f(sName);
      oSchemaName = sName;

      foreach (NamedValues sp in sps) {
        ms(args);
        crj = sp.wD("id");
        oTableName = sp.wD("tablename");
        crc.Uw("token", o("GET", crj.ToLower(), "sprocs"));
        crc.Uw("x-ms-date", t);
        crc.Uw("repeatelementxpath", "/json/StoredProcedures");
        crc.Uw("requesttype", "GET");
        crc.Uw("url", crk + "/dbs/" + targetDBId + "/colls/" + crj + "/sprocs");

        crb.kU(new RequestBuilder(), crc, this);
      }
    }

    /// <summary>
    /// Tags each procedure with the collection and schema that produced it and buffers it in
    /// colDesc.
    /// </summary>
    public void rp(NamedValues r) {
      r.Uw("collid", crj);
      r.Uw("collName", oTableName);
      r.Uw("spSchemaName", oSchemaName);
      colDesc.Add(r);
    }

    public string rX() {
      string q = null;
      string returns = q;
      return returns;
    }

    //object descriptions that correspond sprocs
    private AQU<NamedValues> colDesc = new AQU<NamedValues>();
  }

  /// <summary>
  /// Describes a collection's columns, either as a fixed raw-JSON layout or by sampling documents
  /// page by page.
  /// </summary>
  class SysTableColumnsOperation : OperationBase, IOperation {
    /// <summary>
    /// Documents sampled so far; sampling stops when this reaches cra.
    /// </summary>
    int rowsInCurr = 0;
    public void kZ(OperationContext dc) {
      L(dc);

      string tablename = dc.wU("tableName");
      string colname = x(tablename);

      // The collection's extra info supplies the partition path, database ids, resource id and
      // collection id used for the docs URL.
      TableInfo st = CatalogLookups.K(crd, null, dc.wU("schemaname"), colname, false, false);

      crg = st.GetExtraInfo("OTHER:PARTITIONPATH");
      C = st.GetExtraInfo("OTHER:DBRID");
      crh = st.GetExtraInfo("OTHER:DBID");
      crj = st.GetExtraInfo("Id");
      cri = st.GetExtraInfo("OTHER:COLLID");

      string tabName = st.GetTableName();
      string schemaName = FS.iS(crd.GetConnectionProperty("schema")) ? crb.wU("schemaname") : crd.GetConnectionProperty("schema");

      if (FS.iS(schemaName))
        schemaName = st.GetSchemaName();

      //table with single scalar value
      if (FS.yy(crc.wD("typeDetectionScheme"), "RawValue", true)) {
        F(tabName, schemaName, "_rid", "string", false);
        F(tabName, schemaName, "id", "string", false);

        yzR<string, string> colcontext = new yzR<string, string>();
        colcontext.V("OTHER:IsRawJsonDoc", "true");
        X(tabName, schemaName, "JsonData", "string", false, colcontext);
      }
      else {
        string value = crj.ToLower();
        string authToken = o("GET", value, "docs");
        RequestBuilder pageRate = new RequestBuilder();
        // Each page is a separate request that resumes from the previous page's continuation; it
        // ends when no continuation remains or cra documents were read.
        do {
          if (!FS.iS(pageRate.Y())) {
            crc.Uw("x-ms-continuation", pageRate.Y());
          }
          ms(dc);
          crc.Uw("x-ms-max-item-count", FS.iL(cra));
          crc.Uw("token", authToken);
          crc.Uw("x-ms-date", t);
          crc.Uw("repeatelementxpath", "/json/Documents");
          crc.Uw("requesttype", "GET");
          crc.Uw("PushRawJsonValues", "true");
          crc.Uw("UseLowercaseKeys", "false");
          crc.Uw("url", crk + "/dbs/" + C + "/colls/" + crj + "/docs");
          a.f((RequestFlags) 3);

          yRe<NamedValues> docs = miIgnore(dc, pageRate = new RequestBuilder(), crc, crd, a);
          rowsInCurr += docs.Um();
          AQS<NamedValues> lite = docs.J();
          try {
            while (lite.MoveNext()) {
              RecordOut(lite.get_Current());
            }
          }
          finally {
            ((IDisposable) lite).Dispose();
          }
        } while (!FS.iS(pageRate.Y()) && rowsInCurr < cra);
        // Uses the catalog's table name when it matches the requested name, otherwise the
        // requested name.
        G(FS.SG(tabName, tablename) ? tabName : tablename, schemaName, false);
      }
    }

    /// <summary>
    /// Runs one request synchronously and returns its rows; the first collected error is thrown,
    /// and any other exception is wrapped as Nc "500".
    /// </summary>
    private yRe<NamedValues> miIgnore(OperationContext dc, IOperation resp, NamedValues opt, ProviderDataConnection cs, RequestSettings zip) {
      RequestRunner pr;
      ConnectionRequestRunner pi;
      yRe<FN> quiet;
      yRe<NamedValues> myResult;
      try {
        pr = new OperationCommandRunner(dc, resp, opt, zip);
        pi = new ConnectionRequestRunner(cs, pr);
        pi.tB();
        quiet = pi.Y();
        if (quiet.Um() > 0)
          throw quiet.aw(0);
        myResult = pi.tF();
      }
      catch (Exception e) {
        if (e is Nc)
          throw (Nc) e;
        throw new Nc("500", FS.rP(e));
      }
      return myResult;
    }

    public void RecordOut(NamedValues row) {
      // Each page's rows share that page's header, so a row's values are read by its own header
      // (fields in another order on a later page stay with their names).
      s = (AQc) row.wv();
      V((AQD) row.wj(), null, cqx);
    }

    public string rX() {
      string q = null;
      string returns = q;
      return returns;
    }
  }

  /// <summary>
  /// Lists the collections of one database as tables, skipping calls that do not ask for TABLE and
  /// the UserViews schema.
  /// </summary>
  class SysTablesOperation : OperationBase, IOperation, IRowHandler {
    private string schemaName;
    public void kZ(OperationContext args) {
      if (!CatalogLookups.QR(args, "TABLE")) {
        return;
      }

      L(args);
      String schema = crb.wU("schemaname");
      if (FS.SG(schema, "UserViews")) {
        return;
      }

      SchemaInfo si = CatalogLookups.T(args, crd.GetCatalogName(), schema);
      string schemaRid = si.GetExtraInfo("OTHER:SCHEMARID");
      // A schema without a resource id is reported as missing instead of being requested.
      if (FS.iS(schemaRid)) {
        throw BBB.i("500", "Schema '{0}' does not exist.", schema);
      }
      this.schemaName = schema;
      // Database resource id and id are kept in fields so rp can copy them onto each collection
      // row.
      C = schemaRid;
      crh = si.GetExtraInfo("OTHER:SCHEMAID");

      ms(args);

      crc.Uw("token", o("GET", schemaRid.ToLower(), "colls"));
      crc.Uw("x-ms-date", t);
      crc.Uw("repeatelementxpath", "/json/DocumentCollections");
      crc.Uw("requesttype", "GET");
      crc.Uw("url", crk + "/dbs/" + schemaRid + "/colls");

      crb.kU(new RequestBuilder(), crc, this);
    }

    //come here on evaluating EACH JSON object containg collection metadata
    public void rp(NamedValues r) {
      string rid = r.wD("_rid");
      string id = r.wD("id");
      string partitionPaths = r.wD("partitionKey.paths");
      r.wv("*");

      crb.am("BaseCatalogName", crd.GetCatalogName());
      crb.am("BaseSchemaName", schemaName);
      crb.am("TableName", id);
      crb.am("TableType", "TABLE");
      crb.am("Id", rid);
      crb.am("OTHER:COLLID", id);
      crb.am("OTHER:DBRID", C);
      crb.am("OTHER:DBID", crh);
      crb.am("OTHER:PARTITIONPATH", partitionPaths);

      crb.wy();
    }

    public string rX() {
      string q = null;
      string returns = q;
      return returns;
    }
  }

  /// <summary>
  /// Checks the connection by requesting at most one database; the request goes through aC, so no
  /// rows are handled.
  /// </summary>
  class TestConnectionOperation : OperationBase, IOperation {
    public void kZ(OperationContext args) {
      L(args);

      string token = o("GET", "", "dbs");
      crc.Uw("token", token);
      crc.Uw("x-ms-date", t);
      crc.Uw("x-ms-max-item-count", "1");
      crc.Uw("repeatelementxpath", "/json");
      crc.Uw("requesttype", "GET");
      crc.Uw("url", crk + "/dbs");

      crb.aC(new RequestBuilder(), crc);
    }

    public string rX() {
      string q = null;
      string returns = q;
      return returns;
    }
  }

  /// <summary>
  /// Builds Nc errors through ErrorFactory using one shared Instance, and can swap message text.
  /// </summary>
  internal class BBB : yQ {

    public static Nc i(string code, string message, params object[] args) {
      var returnObject = ErrorFactory.E(Instance, code, message, args);
      return returnObject;
    }

    /// <summary>
    /// For messages of kind art, replaces the text with the entry registered for it in _OtherData
    /// when that entry passes the check; other kinds keep their text.
    /// </summary>
    public string O(string kind, string text) {
      string q = text;
      if (kind.Equals(ErrorFactory.art)) {
        string other = _OtherData.R(text);
        if (!FS.iS(other))
          q = other;
      }
      var returnObject = q;
      return returnObject;
    }

    protected internal BBB() {
      _OtherData = new yzR<string, string>();

      _OtherData.V("Column {0} is required", "");
      _OtherData.V("Operator {0} not supported", "");
    }

    private yzR<string, string> _OtherData;

    public static BBB Instance = new BBB();
  }
}
