/*
 * Generates API script schema text (.rsd) for one table from JSON column metadata. sC chooses H
 * when BackwardsCompatibilityMode is true and a otherwise. Both validate inputs, then run
 * SystemTableColumnsOperation with this object as its row handler, so oW gathers the rows into
 * items. They then build columns, measure them, build the script in dvk, open output and hand the
 * text to SaveSchema. MeasureColumns must run before any column is written, because
 * FormatAttribute pads every attribute to the widths recorded in columnWidths.
 */
using System;
using System.Collections.Generic;

using EvdeFen.Sql;

namespace djo250e {
    internal class SchemaScriptGenerator : OperationBase, IOperation, IRowHandler
    {
      private QVS output;
      
      public void sC(OperationContext QConn) {

        x(QConn);
        
        dvf.t(VS.bky, "CreateSchema");

        try {

          if (TextUtil.aW(this.dve.po("BackwardsCompatibilityMode"), false)) {
             
              this.H(QConn);

          } else {
            
              this.a(QConn);
          }

        } finally {

          // output is assigned only in OpenOutput, so a failure before that point leaves nothing
          // to pass to Qh. An exception from Qh is discarded, so it cannot replace an exception
          // already leaving the try block.
          if (this.output != null) {

            try {

              this.output.Qh();

            } catch (Exception) {

            }
          }
        }

      }
      
      /// <summary>
      /// Builds the backwards-compatible script. JSONPath is a required input here and becomes
      /// RepeatElement, and columns are written without key, References or pushElementName.
      /// </summary>
      public void H(OperationContext QConn) {

        CheckInputs(this.dve, false);
        
        String method = TextUtil.aT(this.dve.po("Method"), "GET").ToUpper();
        String data = this.dve.po("Data");
        String contentType = this.dve.po("ContentType");
        
        String tableName = this.dve.po("TableName");
        bool writeToFile = TextUtil.aW(this.dve.po("WriteToFile"), true);
        String location = this.dvf.ox();
        // Runs before any metadata is fetched, so a missing Location fails early whenever
        // WriteToFile is on. aW is given true as its fallback for WriteToFile.
        this.CheckLocation(writeToFile, location);
        
        // The table name is stored under the key table in the inputs passed to
        // SystemTableColumnsOperation on the next line.
        this.dve.sY("table", tableName);

        // This object is passed as the row handler, so the rows come back through oW into items,
        // which GetColumns reads next.
        QConn.DX(new SystemTableColumnsOperation(), this.dve, this);
        
        ColumnInfo[] columns = this.GetColumns(tableName);
        // Must come before v. FormatAttribute writes nothing for a key whose measured width is
        // zero.
        this.MeasureColumns(columns);

        this.v(columns, tableName, false);

        this.dvk.mE("  <api:set attr=\"BackwardsCompatibilityMode\" value=\"").mE(EncodeScriptValue(this.dve.po("BackwardsCompatibilityMode"))).mE("\" />\n");
        this.dvk.mE("  <api:set attr=\"uri\" value=\"").mE(FormatUri(this.dve.po("URI"))).mE("\" />\n\n");
        this.dvk.mE("  <!-- Column XPaths are relative to a RepeatElement that splits the JSON into rows. -->\n");
        this.dvk.mE("  <api:set attr=\"RepeatElement\" value=\"").mE(EncodeScriptValue(this.dve.po("JSONPath"))).mE("\" />\n\n");
        this.WriteMethodScripts(method, data, contentType);
        this.dvk.mE("</api:script>");

        this.OpenOutput(tableName, writeToFile, location);
        
        this.SaveSchema(QConn, tableName);
      }
      
      /// <summary>
      /// Builds the current-format script: per-column key, References and pushElementName, plus
      /// JSONFormat, DataModel, URI, JSONPath and parent-table attributes. JSONPath and the parent
      /// values are read from the TableInfo obtained for tableName.
      /// </summary>
      public void a(OperationContext QConn) {

        CheckInputs(this.dve, true);
        
        String method = TextUtil.aT(this.dve.po("Method"), "GET").ToUpper();
        String data = this.dve.po("Data");
        String contentType = this.dve.po("ContentType");
        
        String tableName = this.dve.po("TableName");
        bool writeToFile = TextUtil.aW(this.dve.po("WriteToFile"), true);
        String location = this.dvf.ox();
        this.CheckLocation(writeToFile, location);
        
        this.dve.sY("table", tableName);

        QConn.DX(new SystemTableColumnsOperation(), this.dve, this);
        
        ColumnInfo[] columns = this.GetColumns(tableName);
        this.MeasureColumns(columns);

        String jsonPath = null;
        String parentTableName = null;
        String parentTablePath = null;

        // Any exception here leaves all three values null. jsonPath then falls back to the
        // JSONPath input, and no parent-table attributes are written.
        try {
          
          TableInfo table = rQ.L(QConn, tableName, false);
          jsonPath = table.GetExtraInfo("jsonpath");
          parentTableName = table.GetExtraInfo("parenttablename");
          parentTablePath = table.GetExtraInfo("parenttablepath");

        } catch (Exception) {

        }
            
        List<String> list = new List<String>();
        // The option string is upper-cased before it is split on commas, so omituri also matches
        // the OMITURI check below.
        foreach(String option_name in TextUtil.JT(TextUtil.aT(this.dve.po("generateschemaoptions"), "").ToUpper(), ",")) {
          
          list.Add(option_name);
        }

        bool jsonRows;
        
        this.v(columns, tableName, true);
        jsonRows = false;

        // When JSONFormat is unset it defaults to JSON and nothing is written. With
        // JSONFormat=jsonrows, the attribute is written with the raw value and jsonRows becomes
        // true, which leaves out DataModel.
        if (!TextUtil.aT(this.dve.po("JSONFormat"), "JSON").ToUpper().Equals("JSON")) {
          this.dvk.mE("  <api:set attr=\"JSONFormat\" value=\"").mE(this.dve.po("JSONFormat")).mE("\" />\n");
          jsonRows = this.dve.po("JSONFormat").ToUpper().Equals("JSONROWS");
        }

        if (!jsonRows) {
            this.dvk.mE("  <api:set attr=\"DataModel\" value=\"").mE(this.dve.po("DataModel")).mE("\" />\n");
        }
        
        if (!list.Contains("OMITURI")) {
            this.dvk.mE("  <api:set attr=\"URI\" value=\"").mE(FormatUri(this.dve.po("URI"))).mE("\" />\n");
        }

        this.dvk.mE("\n");

        //set to the default jsonpath if empty
        if (TextUtil.jY(jsonPath)) {
            jsonPath = TextUtil.aT(this.dve.po("JSONPath"), "");
        }

        // JSONPath is always written, even when both the table value and the input are empty.
        this.dvk.mE("  <api:set attr=\"JSONPath\" value=\"").mE(EncodeScriptValue(jsonPath)).mE("\" />\n");
        if (!TextUtil.jY(parentTableName)) {
            this.dvk.mE("  <api:set attr=\"ParentTableName\" value=\"").mE(EncodeScriptValue(parentTableName)).mE("\" />\n");
        }
        if (!TextUtil.jY(parentTablePath)) {
            this.dvk.mE("  <api:set attr=\"ParentTablePath\" value=\"").mE(EncodeScriptValue(parentTablePath)).mE("\" />\n");
        }
        this.dvk.mE("\n");

        this.WriteMethodScripts(method, data, contentType);
        this.dvk.mE("</api:script>");

        this.OpenOutput(tableName, writeToFile, location);
        
        this.SaveSchema(QConn, tableName);
      }
      
      /// <summary>
      /// Opens the api:script element and writes the api:info block with one attr line per column.
      /// Callers write the remaining attributes and the closing tag.
      /// </summary>
      protected internal virtual void v(ColumnInfo[] columns, String tableName, bool newFormat) {

        this.dvk.mE("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">\n\n");
        
        this.dvk.mE("  <!-- See Column Definitions to specify column behavior and use XPaths to extract column values from JSON. -->\n");
        this.dvk.mE("  <api:info title=\"").mE(this.Encode(tableName)).mE("\" desc=\"Generated schema file.\" xmlns:other=\"http://apiscript.com/ns?v1\">\n");
        this.dvk.mE("    <!-- You can modify the name, type, and column size here. -->\n");
        
        foreach (ColumnInfo QCol in columns) {
          this.WriteColumn(QCol, newFormat);
        }
        
        this.dvk.mE("  </api:info>\n\n");
      }
      
      /// <summary>
      /// Writes one attr line. Each attribute is padded to its measured width so the lines of all
      /// columns line up.
      /// </summary>
      private void WriteColumn(ColumnInfo column, bool newFormat) {

        // In the new format the column name passes through TextUtil.ED, but Measure used the raw name.
        // The padding width can therefore differ from the written length.
        String name = (!newFormat) ? column.GetColumnName() : TextUtil.ED(column.GetColumnName(), false, true);

        this.dvk.mE("    <attr").mE(this.FormatAttribute("ColumnName", name, "name"));
        this.dvk.mE(this.FormatAttribute("DataTypeName", zC.a(column.GetDataType()), "xs:type"));
        
        string[] sizes = rQ.ju(column);

        this.dvk.mE(this.FormatAttribute("ColumnSize", sizes[0], "columnsize"));
        this.dvk.mE(this.FormatAttribute("precision", sizes[1], "precision"));
        this.dvk.mE(this.FormatAttribute("scale", sizes[2], "scale"));
        
        // Both readonly forms are 18 characters wide, since true gets an extra trailing space.
        // This keeps the following attributes aligned.
        if (column.GetIsReadonly()) {
          this.dvk.mE(" readonly=\"true\"  ");
        } else {
          this.dvk.mE(" readonly=\"false\" ");
        }

        if (newFormat) {
          // The key attribute and its blank alternative are both 12 characters wide.
          if (column.GetIsKey())  {
            this.dvk.mE(" key=\"true\" ");
          } else {
            this.dvk.mE("            ");
          }
        }
        
        this.dvk.mE(this.FormatAttribute("other:xPath", column.GetExtraInfo("xPath")));

        if (newFormat) {
          this.dvk.mE(this.FormatAttribute("References", column.GetReference(), "references"));
          this.dvk.mE(this.FormatAttribute("other:pushElementName", column.GetExtraInfo("pushElementName")));
        } else {
          this.dvk.mE(this.FormatAttribute("other:valueFormat", column.GetExtraInfo("valueFormat")));
        }
        
        this.dvk.mE(" />\n");
      }
      
      /// <summary>
      /// The GET script sets the request method and, when present, the data, then calls the
      /// operation named by e and pushes its results. POST, MERGE and DELETE are written as scripts
      /// that throw code 500.
      /// </summary>
      private void WriteMethodScripts(String method, String data, String contentType) {
        
        this.dvk.mE("  <!-- The GET method corresponds to SELECT. Here you can override the default processing of the SELECT statement. The results of processing are pushed to the schema's output. See SELECT Execution for more information. -->\n");
        this.dvk.mE("  <api:script method=\"GET\">\n");
        this.dvk.mE("    <api:set attr=\"method\" value=\"").mE(this.EncodeScriptValue(method)).mE("\"/>\n");
        
        if (!TextUtil.jY(data)) {
          
          // contenttype is written only inside the data branch, so a content type given without
          // data is dropped.
          if (!TextUtil.jY(contentType)) {
            this.dvk.mE("    <api:set attr=\"contenttype\" value=\"").mE(this.EncodeScriptValue(contentType)).mE("\"/>\n");
          }
          
          this.dvk.mE("    <api:setc attr=\"data\">").mE(TextUtil.jq(data)).mE("</api:setc>\n");
        }
        
        this.dvk.mE("    <api:call op=\"").mE(this.e).mE("\">\n");
        this.dvk.mE("      <api:push/>\n");
        this.dvk.mE("    </api:call>\n");
        this.dvk.mE("  </api:script>\n\n");
        
        this.dvk.mE("  <!-- To add support for INSERTS please see the INSERT Execution page within the help for further information and examples. -->\n");
        this.dvk.mE("  <api:script method=\"POST\">\n");
        this.dvk.mE("    <api:set attr=\"method\" value=\"POST\"/>\n");
        this.dvk.mE("    <api:call op=\"").mE(this.e).mE("\">\n");
        this.dvk.mE("      <api:throw code=\"500\" desc=\"Inserts are not currently supported.\"/>\n");
        this.dvk.mE("      <api:push/>\n");
        this.dvk.mE("    </api:call>\n");
        this.dvk.mE("  </api:script>\n\n");
        
        this.dvk.mE("  <!-- To add support for UPDATES please see the UPDATE Execution page within the help for further information and examples. -->\n");
        this.dvk.mE("  <api:script method=\"MERGE\">\n");
        // The MERGE script sends PUT as its method.
        this.dvk.mE("    <api:set attr=\"method\" value=\"PUT\"/>\n");
        this.dvk.mE("    <api:call op=\"").mE(this.e).mE("\">\n");
        this.dvk.mE("      <api:throw code=\"500\" desc=\"Updates are not currently supported.\"/>\n");
        this.dvk.mE("      <api:push/>\n");
        this.dvk.mE("    </api:call>\n");
        this.dvk.mE("  </api:script>\n\n");

        this.dvk.mE("  <!-- To add support for DELETES please see the DELETE Execution page within the help for further information and examples. -->\n");
        this.dvk.mE("  <api:script method=\"DELETE\">\n");
        this.dvk.mE("    <api:set attr=\"method\" value=\"DELETE\"/>\n");
        this.dvk.mE("    <api:call op=\"").mE(this.e).mE("\">\n");
        this.dvk.mE("      <api:throw code=\"500\" desc=\"Deletes are not currently supported.\"/>\n");
        this.dvk.mE("      <api:push/>\n");
        this.dvk.mE("    </api:call>\n");
        this.dvk.mE("  </api:script>\n\n");
      }
      
      /// <summary>
      /// When output is null, the text goes out through TextUtil.ha as the FileData output instead
      /// of being written to a stream. Either way, result is set to Success.
      /// </summary>
      private void SaveSchema(OperationContext QConn, String tableName) {

        if (this.output == null) {

          String text = TextUtil.ha(this.dvk.ToString());
          QConn.Cs("FileData", text);

        } else {

          jrF.x(this.output, this.dvk.ToString(), "utf-8");
        }

        QConn.Cs("result", "Success");
        QConn.Co("Schema: " + tableName + ".rsd", "The schema was created.");
      }
      
      /// <summary>
      /// A null or empty value is returned unchanged, and any other value passes through
      /// TextUtil.jq twice. Measure uses this same encoding, so measured widths match the lengths
      /// FormatAttribute writes.
      /// </summary>
      private String Encode(String value) {

        String result;

        if (TextUtil.jY(value)) {
          result = value;
        } else {
          result = TextUtil.jq(TextUtil.jq(value));
        }

        return result;
      }
      
      private String EncodeScriptValue(String value) {

        String result;

        if (TextUtil.jY(value)) {
          result = value;
        } else {

          value = TextUtil.jq(value);

          // Backslashes are doubled before the brackets are escaped, so the backslashes added for
          // brackets are not doubled again. For a value that jq leaves as a[0]\b, the result is
          // a\[0\]\\b.
          value = value.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");                        
        
          result = value;
        }

        return result;
      }
      
      /// <summary>
      /// Uses the key itself as the attribute name.
      /// </summary>
      private String FormatAttribute(String key, String value) {
        return this.FormatAttribute(key, value, key);
      }
      
      private String FormatAttribute(String key, String value, String attributeName) {
        
        int num = this.columnWidths.N(key);

        // A width of 0 means Measure saw no non-empty value for this key in any column, so the
        // attribute is left out of every line.
        if (num == 0) {
          return "";
        }

        TextBuilder text = new TextBuilder(" ");

        value = this.Encode(value);

        int i;

        if (!TextUtil.jY(value)) {

          if (key.Length > 0) {
            text.mE(attributeName).mE("=\"").mE(value).mE("\"");
          }

          i = value.Length;

        } else {
          i = 0;
          // An empty value is padded over the full width of name="value": the value width, plus
          // the name, plus three characters for the equals sign and both quotes. Example:
          // ColumnSize with width 3 writes columnsize="123" (16 characters) for a value, or 16
          // spaces when empty.
          num = num + attributeName.Length + 3;
        }

        // A filled value gets width minus its length in spaces. Example: value id under width 8
        // gets 6 spaces.
        while (i < num) {
          text.mE(" ");
          i++;
        }

        return text.ToString();
      }
      
      private String FormatUri(String uris) {

        String[] array = TextUtil.JT(uris, base.a);
        TextBuilder text = new TextBuilder();
        
        for (int i = 0; i < array.Length; i++) {
          
          if (i > 0) {
            text.mE(",");
          }
          
          if (yMI.O(array[i])) {
            
            text.mE(array[i].Replace("\\", "/"));

          } else {

            if (array[i].StartsWith("file://")) {
              
              text.mE("file://").mE(TextUtil.N(array[i].Substring(7)));
            
            } else {

              text.mE(TextUtil.N(array[i]));
            }
          }
        }
        
        String result = this.EncodeScriptValue(text.ToString());
        return result;
      }
      
      private void OpenOutput(String tableName, bool writeToFile, String location) {

        // The default file name is the table name passed through TextUtil.ED, plus ".rsd". This can
        // differ from the name given in the success message.
        String text = TextUtil.aT(this.dve.po("FileName"), TextUtil.ED(tableName, false, true) + ".rsd");
        String file = TextUtil.v(location, text);

        // When WriteToFile is false, a stream is taken from n instead of a file, and SaveSchema
        // writes into that stream.
        if (writeToFile) {
          this.output = (QVS)jrF.g(this.n, file, 2, false);
        } else {
          this.output = (QVS)this.n.pD("stream:FileStream");
        }
      }
      
      private void CheckLocation(bool writeToFile, String location) {

        // Nothing is checked when writeToFile is false. Otherwise an empty Location throws.
        if (writeToFile) {

          if (TextUtil.jY(location)) {
            throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, 327683, TextUtil.bX("The connection property '{0}' must be specified.", "Location")));
          }

          this.dvf.t(VS.t, "CreateSchema");
        }

      }

      /// <summary>
      /// Returns an empty string.
      /// </summary>
      public String Ir() {

        string text = "";
        
        return text;
      }
      
      private void CheckInputs(NamedValues inputs, bool newFormat) {

        // A URI is always required. JSONPath is required only when newFormat is false, which is
        // the H path.
        if (TextUtil.jY(inputs.po("uri"))) {
          throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, 327683, "A URI must be specified using the connection property or procedure parameter."));
        }
        
        if (!newFormat && TextUtil.jY(inputs.po("jsonpath"))) {
          throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, 327683, "When BackwardsCompatibilityMode=true, JSONPath must be specified using the connection property or procedure parameter."));
        }
      }
        
      /// <summary>
      /// Called as the IRowHandler for each row. The rows are kept in items until GetColumns turns
      /// them into columns.
      /// </summary>
      public void oW(NamedValues item) {
        this.items.Add(item);
      }
      
      private ColumnInfo[] GetColumns(String tableName) {
      
        OperationDataAccess QJWCol = new OperationDataAccess(this.dvf, null);
        ColumnInfo[] qColumn = QJWCol.i(tableName, this.items, false);

        // Zero columns throws a METADATA error instead of producing a schema with no attr lines.
        if (qColumn.Length == 0) {
          throw yw.N(new ErrorRecord(ErrorSource.METADATA, "No columns were able to be identified when generating the schema.  Please ensure the URI maps to a valid JSON document and that the JSONPath is correct."));
        }

        ColumnInfo[] result = qColumn;
        return result;
      }
      
      private void MeasureColumns(ColumnInfo[] columns) {

        foreach (ColumnInfo QCol in columns) {
          
          this.Measure("ColumnName", QCol.GetColumnName());
          this.Measure("DataTypeName", zC.a(QCol.GetDataType()));
          // Size, precision and scale are converted from numbers and are never null, so their
          // widths are at least one character.
          this.Measure("ColumnSize", "" + QCol.GetColumnSize());
          this.Measure("precision", "" + QCol.GetPrecision());
          this.Measure("scale", "" + QCol.GetScale());
          this.Measure("other:xPath", QCol.GetExtraInfo("xPath"));
          this.Measure("other:valueFormat", QCol.GetExtraInfo("valueFormat"));
          this.Measure("References", QCol.GetReference());
          this.Measure("other:pushElementName", QCol.GetExtraInfo("pushElementName"));
        }
        
      }
      
      private void Measure(String key, String value) {
        
        int num;

        // Every key is registered with width 0 even when its value is null, so FormatAttribute can
        // look it up.
        if (!columnWidths.ContainsKey(key)) {
          columnWidths.w(key, 0);
        }
        
        if (value == null) {
          return;
        }
        
        // Keeps the longest encoded length seen. Example: names id and customer_name give
        // ColumnName a width of 13 if Encode leaves them unchanged.
        num = this.Encode(value).Length;

        if (num > this.columnWidths.N(key)) {
          this.columnWidths.w(key, num);
        }
        
      }

      /// <summary>
      /// Rows gathered by oW and read by GetColumns.
      /// </summary>
      private jjh<NamedValues> items = new jjh<NamedValues>();
      
      /// <summary>
      /// Largest encoded value length for each attribute key. MeasureColumns fills it and
      /// FormatAttribute reads it.
      /// </summary>
      private QxM<String, int> columnWidths = new QxM<String, int>();
      
      /// <summary>
      /// Holds the whole script text, which SaveSchema reads with ToString.
      /// </summary>
      protected internal TextBuilder dvk = new TextBuilder();

      /// <summary>
      /// Operation name written into the op attribute of every generated api:call.
      /// </summary>
      protected internal String e = "jsonproviderGet";
    }
}
