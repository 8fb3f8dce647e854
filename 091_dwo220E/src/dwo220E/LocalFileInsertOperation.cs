/*
 * Works out which local file an insert writes to and hands the row to the current batch's writer.
 * Exec builds the file URI from uri, table and InsertMode: SingleFile appends the table to the
 * base URI, while FilePerBatch uses a table folder and a name built from the batch number,
 * followed by an INTERNAL_COMMIT. Batch state comes from InsertBatches and is started with a BEGIN
 * verb when absent. E builds the same kind of relative name from inputs alone.
 */
using System;
using System.IO;
using MelmeTro;
using EvdeFen.Sql;

namespace dwo220E {
  /// <summary>Insert rows into a local file.</summary>
  internal class LocalFileInsertOperation : FileOperationBase, MIRORELOperation {
	public void Exec(MIRORELContext context) {
      base.a(context);
      FileFormatSettings format = FileFormatSettings.E(context, this.cyy, this.cyy.GetAttr("table"), this.g.rn());
      String insertMode = Vn.Or(this.cyy.GetAttr("InsertMode"), "SingleFile");
      String uri = this.cyy.GetAttr("uri");
      String extension = null;
      String table = this.cyy.GetAttr("table");
      // Vn.G and Vn.dc split the table attribute into extension and name; an IOException leaves
      // extension null.
      try {
        if (table != null) {
          extension = Vn.G(table);
          table = Vn.dc(table);
        }
      } catch (IOException) {
      }
      Boolean perBatch = Vn.OQ(insertMode, "FilePerBatch");
      InsertBatches.nt current = GetCurrentFile(context);
      string fileUri;
      if (perBatch) {
        fileUri = GetBatchFileUri(uri, table, current, format.X, format.c);
      } else {
        if (table != null) {
          fileUri = GetTableUri(uri, table, true);
        } else {
          fileUri = uri;
        }
      }
      // When Vn.G finds nothing on the file URI, the table's extension is appended, or .csv when
      // there is none.
      if (Vn.cm(Vn.G(fileUri))) {
        if (!Vn.cm(extension)) {
          fileUri = fileUri + extension;
        } else {
          fileUri = fileUri + ".csv";
        }
      }
      // F equal to -1 marks a batch file not yet initialised; only the first insert records its
      // URI and mode.
      if(current.F==-1L){
        current.F = Vn.S(fileUri);
        current.D = fileUri;
        current.X = insertMode;
      }
      if (Vn.cm(this.cyy.GetAttr("OutputStreamURI"))) {
        this.cyy.SetAttr("OutputStreamURI", fileUri);
      }
      this.cyy.SetAttr("Delimiter", this.m(format));
      if (format.U) {
        this.cyy.SetAttr("HideRowNumber", "true");
      }
      // The switch check below compares resolved paths; if resolving throws, the raw URI is
      // compared instead.
      String resolvedUri;
      try {
        resolvedUri = Vn.y(fileUri);
      } catch (System.Exception) {
        resolvedUri = fileUri;
      }
      //Trigger a flush event if we are going to the next file
      if (!Vn.OT(resolvedUri, current.Q)) {
        current.cyz.F(true);
      }
      current.Q = resolvedUri;
      
      //Write the heading
      Boolean singleFile = Vn.OQ(insertMode, "SingleFile");
      // A heading is written only in SingleFile mode and only when format.N is set, which m also
      // treats as fixed length.
      if (singleFile && format.N) {
        current.cyz.L(format.J());
      }
      
      context.Call(current.cyz, this.cyy);
      if (perBatch) {
        RunVerb("INTERNAL_COMMIT", context);
      }
    }
    public String Info() {
      String info = null;
      return info;
    }
    private static void RunVerb(String verb, MIRORELContext context) {
      MIRORELItem item = context.CreateItem();
      Vn.Cn(context.GetInputItem(), item, false);
      item.SetAttr("Verb", verb);
      context.Call(new InsertBatches(), item);
    }
    /// <summary>
    /// Creates the table folder when Vn.F reports it missing. The file name is current.d.Il("")
    /// plus "_" plus the batch number, or table_batch under TableName_BatchNumber; for example,
    /// table orders and batch 3 give orders_3.
    /// </summary>
    private static String GetBatchFileUri(String uri, String table, InsertBatches.nt current, String namingConvention, bool createFolder) {
      String folder = GetTableUri(uri, table, createFolder);
      if (!Vn.F(folder)) {
        Vn.b(folder);
      }
      String fileName = current.d.Il("") + "_" + current.o;
      if (Vn.OQ(namingConvention, "TableName_BatchNumber")) {
        fileName = table + "_" + current.o;
      }
      String result = Vn.Q(folder, fileName);
      return result;
    }
    
    private static String GetTableUri(String uri, String table, bool appendTable) {
      String baseUri = uri;
      if (!Vn.dl(uri)) {
        baseUri = Vn.da(uri);
      }
      String result = appendTable ? Vn.Q(baseUri, table) : baseUri;
      return result;
    }
    
    /// <summary>
    /// Sends BEGIN at most once; if InsertBatches still has no current file, the insert fails.
    /// </summary>
    private static InsertBatches.nt GetCurrentFile(MIRORELContext context) {
      rg connection = (rg)context.GetObject("connection");
      InsertBatches.nt current = InsertBatches.P(connection);
      if (current == null) {
        RunVerb("BEGIN", context);
        current = InsertBatches.P(connection);
        if (current == null) {
          throw new MIRORELException("", "Could not initialize the current file.");
        }
      }
      return current;
    }
    /// <summary>
    /// Builds a relative name only. Under FilePerBatch an optional table folder is followed by the
    /// batch name, so orders, batch 3, TableName_BatchNumber and folder on give orders/orders_3,
    /// then .csv or the table's extension is appended when Vn.G finds none. In SingleFile mode the
    /// name is the table, or an empty string when there is no table.
    /// </summary>
    public static String E(MIRORELContext context) {
      String table = context.GetInput("Table");
      String insertMode = Vn.Or(context.GetInput("InsertMode"), "SingleFile");
      String extension = null;
      try {
        if (table != null) {
          extension = Vn.G(table);
          table = Vn.dc(table);
        }
      } catch (System.Exception) {}
      
      String uri = "";
      if (Vn.OQ(insertMode, "FilePerBatch")) {
        InsertBatches.nt current = GetCurrentFile(context);
        String namingConvention = Vn.Or(context.GetInput("BatchNamingConvention"), "Timestamp_BatchNumber");
        Boolean createFolder = Vn.Oc(context.GetInput("CreateBatchFolder"), true);
        if (createFolder) {
          uri = table + "/";
        }
        if (Vn.OQ(namingConvention, "TableName_BatchNumber")) {
          uri = uri + table + "_" + current.o;
        }
        else {
          uri = uri + current.d.Il("") + "_" + current.o;
        }
      }
      else {
        if (!Vn.cm(table)) {
          uri = table;
        }
        else {
          return "";
        }
      }
      if (Vn.cm(Vn.G(uri))) {
        uri = uri + Vn.Or(extension, ".csv");
      }
      return uri;
    }
  }
}
