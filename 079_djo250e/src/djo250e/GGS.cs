/*
 * Discovers a table schema from JSON. sC reads the connection and operation settings, sets up a
 * JsonRowReader that hands pages of rows back to this object's YT, and runs the inherited R. YT
 * takes column names from the first row and refines each column's detected type over up to
 * RowScanDepth rows. After R, sC turns a result or error code found in the response into an
 * exception; otherwise, if any row arrived, WriteSchema emits one schema record per column.
 */
using System;



using EvdeFen.Sql;

namespace djo250e {
  internal class GGS : GGG, IOperation, IRowPageSink {
    internal string pathDelimiter = "|";
    internal bool rowScan = true;

    /// <summary>
    /// Zero or less turns off the row limit in YT.
    /// </summary>
    internal int rowScanDepth = 0;

    internal QxM<string, int> delimitedColumns = new QxM<string, int>();
    internal int rowCount = 0;
    internal bool scanFinished = false;
    /// <summary>
    /// Filled from the first row and left null if no row arrives, in which case sC writes no
    /// schema.
    /// </summary>
    internal string[] columnNames = null;

    private TC typeDetector;
    public string Ir() {
      return "";
    }

    public void sC(OperationContext operation) {


      IDataConnection connection = (IDataConnection)operation.pD("connection");
      TB settings = TB.v();
      settings.S = TextUtil.aW(connection.GetConnectionProperty("EnablePlatformDateTimeParsing"), true);
      this.typeDetector = new TC(settings);

      string scheme = TextUtil.aT(operation.bj("TypeDetectionScheme"), "rowscan");
      this.rowScan = TextUtil.au(scheme, "rowscan");
      this.rowScanDepth = TextUtil.aS(operation.bj("RowScanDepth"), 100);
      int pageSize = TextUtil.aS(operation.bj("PageSize"), 1000);

      // Pages never exceed the scan depth: with the default depth 100 and page size 1000, the
      // reader delivers pages of 100 rows.
      if (this.rowScanDepth < pageSize) {
        pageSize = this.rowScanDepth;
      }
      this.pathDelimiter = TextUtil.aT(operation.bj("pathdelimiter"), "|").Substring(0, 1);

      this.dvl = new JsonRowReader(operation);
      this.dvl.Mf(this);
      this.dvl.ME(pageSize);
      this.dvl.O(true);
      this.dvl.d(false);
      this.dvl.Md(false);
      this.dvl.Mj(this.pathDelimiter[0]);
      this.dvl.t(true);
      this.dvl.y(true);

      QzL elementMap = new QzL();
      // The result code path, success code and error message path are mapped under fixed names so
      // their values can be read back from the reader's results after R.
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
      this.dvl.P(TextUtil.aW(operation.bj("indexparentnodes"), true));

      jjh<string> subRepeatElements = new jjh<string>();
      for (int i = 0; i < operation.QQ().pG("subrepeatelement"); i++) {
        subRepeatElements.Add(operation.CC("subrepeatelement", i));
      }
      this.dvl.MN(subRepeatElements);
      this.dvl.L(elementMap, repeatElements, TextUtil.aW(operation.bj("getallrepeatelementtags"), true));
      this.R(operation);

      // An exception held in j during R is rethrown before the results are checked.
      if (this.j != null) {
        throw this.j;
      }
      QxM<string, QMz<string>> results = this.dvl.j();
      if (results.ContainsKey("resultcodexpath")) {
        // The first result code value is compared case-insensitively with resultsuccesscode. On a
        // mismatch the message is the errormsgxpath value if one was found, else the code itself.
        // With no result code, a found error message alone throws.
        if (!results.N("resultcodexpath").d(0).ToLower().Equals(operation.bj("resultsuccesscode").ToLower())) {
          throw yw.N(new ErrorRecord(ErrorSource.METADATA, results.N(results.ContainsKey("errormsgxpath") ? "errormsgxpath" : "resultcodexpath").d(0)));
        }
      } else if (results.ContainsKey("errormsgxpath")) {
        throw yw.N(new ErrorRecord(ErrorSource.METADATA, results.N("errormsgxpath").d(0)));
      }
      if (this.columnNames != null) {
        this.WriteSchema(operation);
      }
    }

    public void YI(OperationContext operation) {
    }
    public void YT(jjh<NamedValues> rows) {
      if (this.scanFinished) {
        return;
      }
      QzT<NamedValues> enumerator = rows.k();
      try {
        while (enumerator.MoveNext()) {
          NamedValues row = enumerator.get_Current();
          this.rowCount++;
          // With depth 100, the 101st row sets scanFinished and calls B without being typed, and
          // every later page is ignored.
          if (this.rowScanDepth > 0 && this.rowCount > this.rowScanDepth) {
            this.scanFinished = true;
            this.B();
            return;
          }
          if (this.columnNames == null) {
            // The array is sized by the row's name count, and each name goes to the index the row
            // assigns it, so columnNames follows the row's column order.
            this.columnNames = new string[((QzL)(object)row.QZ()).k()];
            QzQ names = TextUtil.ro((QzL)(object)row.QZ());
            while (names.Uh()) {
              string name = (string)names.UG();
              this.columnNames[(int)((QzL)(object)row.QZ()).x(name)] = name;
            }
          }
          for (int i = 0; i < this.columnNames.Length; i++) {
            // A column holding more than one value in any row is recorded as delimited and fixed
            // to string.
            if (row.pG(i) > 1) {
              if (!this.delimitedColumns.ContainsKey(this.columnNames[i])) {
                this.delimitedColumns.w(this.columnNames[i], i);
              }
              this.typeDetector.B(this.columnNames[i], "string");
            }

            string value = row.sT(i, 0);
            bool quoted = false;

            // Surrounding double quotes are stripped only while the column is not already string,
            // and quoted records that they were there.
            if (value != null && !this.typeDetector.P(this.columnNames[i]).Equals("string")) {
              int length = value.Length;
              if (length > 0 && value[0] == '"' && value[length - 1] == '"') {
                value = QzS.v(value, 1, length - 1);
                quoted = true;
              }
            }
            string type = this.typeDetector.P(this.columnNames[i], value);
            bool simpleType = type.Equals("integer") || type.Equals("long") || type.Equals("double") || type.Equals("boolean");
            // The column is forced to string when row scanning is off, or when a quoted value was
            // detected as integer, long, double or boolean, so a quoted number like "42" stays
            // text.
            if (!(this.rowScan && (!quoted || !simpleType))) {
              this.typeDetector.B(this.columnNames[i], "string");
            }
          }
        }
      } finally {
        if (enumerator != null) {
          enumerator.Dispose();
        }
      }
    }
    private void WriteSchema(OperationContext operation) {
      // Column sorting is on unless sorttablecolumns is false; sorttablecolumnsordinal chooses
      // ordinal comparison and defaults to false.
      if (TextUtil.aW(operation.bj("sorttablecolumns"), true)) {
        bool ordinal = TextUtil.aW(operation.bj("sorttablecolumnsordinal"), false);
        this.columnNames = TextUtil.bl(this.columnNames, ordinal);
      }
      for (int i = 0; i < this.columnNames.Length; i++) {
        operation.QU().pf("*");
        operation.Cs("ColumnName", this.ToColumnName(this.columnNames[i]));
        operation.Cs("TableName", operation.bj("TableName"));
        operation.Cs("IsKey", "false");
        string text = this.typeDetector.P(this.columnNames[i]);
        string name = "NumericPrecision";
        // Currency is reported as decimal, and decimal gets no size field. Otherwise strings get
        // ColumnSize, boolean, date and datetime get nothing, and other types get
        // NumericPrecision, each taken from the detector's k value.
        if (text.Equals("currency")) {
          text = "decimal";
        }
        if (text.Equals("decimal")) {
          name = null;
        }
        operation.Cs("DataTypeName", text);
        if (text.Equals("string")) {
          name = "ColumnSize";
        } else if (text.Equals("boolean") || text.Equals("date") || text.Equals("datetime")) {
          name = null;
        }
        if (name != null) {
          operation.Cs(name, string.Concat(this.typeDetector.k(this.columnNames[i])));
        }
        operation.Cs("Required", "false");
        operation.Cs("IsReadOnly", "true");
        operation.Cs("Description", "This is a generated column, no description is available.");
        operation.Cs("other:xPath", this.ToJsonPath(this.columnNames[i]));
        if (this.delimitedColumns.ContainsKey(this.columnNames[i])) {
          operation.Cs("other:valueFormat", "delimited");
        }
        operation.Cs("@isschema", "true");
        operation.Qb();
      }
    }
    /// <summary>
    /// Drops one leading delimiter, replaces the rest with underscores and passes the result to
    /// TextUtil.jd; with delimiter | the text |store|book becomes store_book before jd.
    /// </summary>
    private string ToColumnName(string text) {
      if (text.StartsWith(this.pathDelimiter)) {
        text = QzS.i(text, this.pathDelimiter.Length);
      }
      text = TextUtil.Ez(text, this.pathDelimiter, "_");
      return TextUtil.jd(text);
    }

    private string ToJsonPath(string text) {
      // Parts containing a dot are wrapped as ['part'], parts for which TextUtil.rg holds as
      // [part], and all are joined by slashes; a|b.c|d gives a/['b.c']/d when rg is false for a
      // and d.
      if (text.IndexOf('.') >= 0) {
        TextBuilder builder = new TextBuilder();
        string[] parts = TextUtil.JT(text, this.pathDelimiter);
        for (int i = 0; i < parts.Length; i++) {
          if (parts[i].IndexOf('.') >= 0) {
            builder.mE("['").mE(parts[i]).mE("']");
          } else if (TextUtil.rg(parts[i])) {
            builder.mE("[").mE(parts[i]).mE("]");
          } else {
            builder.mE(parts[i]);
          }
          if (i < parts.Length - 1) {
            builder.mE("/");
          }
        }
        return builder.ToString();
      }
      // Without a dot, every delimiter simply becomes a slash, so |store|book gives /store/book.
      return TextUtil.Ez(text, this.pathDelimiter, "/");
    }
  }
}
