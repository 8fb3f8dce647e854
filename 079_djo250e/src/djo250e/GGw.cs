/*
 * Reads JSON into output rows. When parsedata is false, sC only runs the inherited R. Otherwise it
 * configures a JsonRowReader from the operation's settings with this object as its row sink, runs
 * R, and turns any result or error code found in the response into an exception. YT receives each
 * page of rows and pushes every row as its own output record, optionally numbered and carrying
 * chosen response headers.
 */
using System;





using EvdeFen.Sql;

namespace djo250e {
  internal class GGw : GGG, IOperation, IRowPageSink {
    /// <summary>
    /// Kept by sC so that YT, called back by the reader, can push output records on it.
    /// </summary>
    internal OperationContext operation;

    internal bool pushRowsNext = false;
    internal bool pushResponseHeaders = false;

    /// <summary>
    /// Counts rows across all pages and supplies the rows@next value.
    /// </summary>
    internal int rowNumber = 0;

    public string Ir() {
      return "";
    }

    public void sC(OperationContext operation) {
      this.operation = operation;

      // With parsing off, no reader is set up here and no result or error code checks follow.
      if (!TextUtil.aW(operation.bj("parsedata"), true)) {
        this.R(operation);
        return;
      }
      // Headers are pushed only when at least one pushresponseheader entry is given.
      this.pushResponseHeaders = operation.bV("pushresponseheader") > 0;
      this.pushRowsNext = TextUtil.aW(operation.bj("pushrowsnext"), false);

      this.dvl = new JsonRowReader(operation);
      this.dvl.Mf(this);
      this.dvl.ME(TextUtil.aS(operation.bj("pagesize"), 1000));
      this.dvl.O(TextUtil.aW(operation.bj("usevectoritems"), false));
      this.dvl.R(TextUtil.aT(operation.bj("pushprefix"), ""));
      this.dvl.Md(TextUtil.aW(operation.bj("pushrepeatelementorder"), false));
      // Only the first character of pathdelimiter is used; the default here is an underscore, not
      // the pipe used by GGS.
      this.dvl.Mj(TextUtil.aT(operation.bj("pathdelimiter"), "_")[0]);
      this.dvl.P(TextUtil.aW(operation.bj("pushrepeatelementname"), false), TextUtil.aT(operation.bj("pushrepeatelementattrname"), "json:repeatElementName"));
      this.dvl.MP(TextUtil.aW(operation.bj("pushrowifmissingsubrepeat"), true));

      QzL elementMap = new QzL();
      // Each path and name list must have equal counts; two elementmappath entries with one
      // elementmapname, for example, throw before any reading starts.
      if (operation.bV("elementmappath") != operation.bV("elementmapname")) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "You must specify an elementmappath for each elementmapname, and vice versa."));
      }
      for (int i = 0; i < operation.QQ().pG("elementmappath"); i++) {
        elementMap.e(operation.CC("elementmappath", i), operation.CC("elementmapname", i));
      }
      QzL elementArrayMap = new QzL();
      if (operation.bV("elementarraymappath") != operation.bV("elementarraymapname")) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "You must specify an elementarraymappath for each elementarraymapname, and vice versa."));
      }
      for (int i = 0; i < operation.bV("elementarraymappath"); i++) {
        elementArrayMap.e(operation.CC("elementarraymappath", i), operation.CC("elementarraymapname", i));
      }
      this.dvl.MM(elementArrayMap);
      this.dvl.MU(TextUtil.aS(operation.bj("flattenrepeatelementdepth"), -1));
      QzL aggregateMap = new QzL();
      if (operation.bV("aggregatepath") != operation.bV("aggregatename")) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "You must specify an aggregatepath for each aggregatename, and vice versa."));
      }
      for (int i = 0; i < operation.bV("aggregatepath"); i++) {
        aggregateMap.e(operation.CC("aggregatepath", i), operation.CC("aggregatename", i));
      }
      this.dvl.MO(aggregateMap);
      this.dvl.Mh(TextUtil.aT(operation.bj("aggregateformat"), JsonRowReader.agg));
      QzL delimitedMap = new QzL();
      if (operation.bV("delimitedpath") != operation.bV("delimitedname")) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "You must specify an delimitedpath for each delimitedname, and vice versa."));
      }
      for (int i = 0; i < operation.bV("delimitedpath"); i++) {
        delimitedMap.e(operation.CC("delimitedpath", i), operation.CC("delimitedname", i));
      }
      this.dvl.Ma(delimitedMap);
      this.dvl.MB(TextUtil.aT(operation.bj("fielddelimiter"), ","));
      this.dvl.S(TextUtil.aS(operation.bj("maxarraydepth"), -1));
      this.dvl.My(TextUtil.aW(operation.bj("includezeroindexes"), false));
      // The result code path, success code and error message path join the element map under fixed
      // names so their values can be read from the reader's results after R.
      if (!TextUtil.jY(operation.bj("resultcodexpath"))) {
        elementMap.e(operation.bj("resultcodexpath"), "resultcodexpath");
      }
      if (!TextUtil.jY(operation.bj("resultsuccesscode"))) {
        elementMap.e(operation.bj("resultsuccesscode"), "resultsuccesscode");
      }
      if (!TextUtil.jY(operation.bj("errormsgxpath"))) {
        elementMap.e(operation.bj("errormsgxpath"), "errormsgxpath");
      }
      jjh<string> repeatElements = new jjh<string>();
      for (int i = 0; i < operation.QQ().pG("repeatelement"); i++) {
        repeatElements.Add(operation.CC("repeatelement", i));
      }
      jjh<string> subRepeatElements = new jjh<string>();
      for (int i = 0; i < operation.QQ().pG("subrepeatelement"); i++) {
        subRepeatElements.Add(operation.CC("subrepeatelement", i));
      }
      this.dvl.MN(subRepeatElements);
      this.dvl.P(TextUtil.aW(operation.bj("indexparentnodes"), true));
      this.dvl.Mt(TextUtil.aW(operation.bj("trimstartingparentindexes"), false));
      this.dvl.MR(TextUtil.aW(operation.bj("pushemptyarrayobjects"), false));
      this.dvl.MC(TextUtil.aW(operation.bj("pushmissingarrayelements"), false));
      // An empty primitivecollectionmode falls back to the reader's Q default.
      if (!TextUtil.jY(operation.bj("primitivecollectionmode"))) {
        this.dvl.x(operation.bj("primitivecollectionmode"));
      } else {
        this.dvl.x(JsonRowReader.Q);
      }
      this.dvl.L(elementMap, repeatElements, TextUtil.aW(operation.bj("getallrepeatelementtags"), true));
      this.R(operation);
      // An exception held in j during R is rethrown before the results are checked.
      if (this.j != null) {
        throw this.j;
      }
      QxM<string, QMz<string>> results = this.dvl.j();
      if (results.ContainsKey("resultcodexpath")) {
        // The first result code is compared case-insensitively with resultsuccesscode. On a
        // mismatch the message is the error message value if one was found, else the code itself,
        // and a found error message without a result code also throws.
        if (!results.N("resultcodexpath").d(0).ToLower().Equals(operation.bj("resultsuccesscode").ToLower())) {
          throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, 327685, results.N(results.ContainsKey("errormsgxpath") ? "errormsgxpath" : "resultcodexpath").d(0)));
        }
      } else if (results.ContainsKey("errormsgxpath")) {
        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, 327685, results.N("errormsgxpath").d(0)));
      }
    }

    public void YI(OperationContext operation) {
    }
    public void YT(jjh<NamedValues> rows) {
      QzT<NamedValues> enumerator = rows.k();
      try {
        while (enumerator.MoveNext()) {
          NamedValues row = enumerator.get_Current();
          this.rowNumber++;
          if (this.pushRowsNext) {
            // The first row pushed gets rows@next 1, the next gets 2, and so on across pages,
            // since rowNumber only ever increases.
            row.sn("rows@next", TextUtil.jv(this.rowNumber));
          }
          // Each row becomes its own output record, and usevectoritems is read again for every
          // row.
          OperationContext output = this.operation.QU();
          output.pU(TextUtil.aW(this.operation.bj("usevectoritems"), false));
          output.pf("*");
          output.pQ(row);
          // Header names are lowercased both for the lookup in V's headers and in the header:
          // column name, so Content-Type is pushed as header:content-type.
          if (this.V != null && this.pushResponseHeaders) {
            QxM<string, string> headers = this.V.g();
            for (int i = 0; i < this.operation.bV("pushresponseheader"); i++) {
              string header = this.operation.CC("pushresponseheader", i).ToLower();
              output.sY("header:" + header, headers.N(header));
            }
          }
          this.operation.Qb();
        }
      } finally {
        if (enumerator != null) {
          enumerator.Dispose();
        }
      }
    }
  }
}
