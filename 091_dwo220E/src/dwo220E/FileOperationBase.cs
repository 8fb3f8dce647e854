/*
 * Provides setup shared by file operations. F(context, flag) captures the context, connection,
 * parsed query and parameters into fields, copies the input item into cyy, reads PageSize, Charset
 * and FMT, and may replace the URI with one stored in the table's metadata. F(fileFormat) then
 * turns the query's URI criteria, or cyy's URI, into a list of file URIs by listing each location
 * through a file store. o and jI work on an ErrorInfo table through the connection, and m picks
 * the format name. Setup has to run first, since the other methods read cyx, cyy and g.
 */
using System;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
  internal class FileOperationBase {
    protected internal string cyw;
    protected internal string u;
    /* Query State */
    protected internal MIRORELContext cyx = null;
    protected internal MIRORELItem cyy = null;
    protected internal rg g = null;
    protected internal SqlParser y = null;
    protected internal QueryParameterCollection S = null;
    /// <summary>
    /// Default page size, replaced by the PageSize attribute during setup.
    /// </summary>
    protected internal int X = 5000;
    protected internal string j;
    protected internal FileStore f;

    protected internal String[] F(FileFormatSettings fileFormat) {
      Ogr<String> s = new Ogr<String>();

      // URIs come from the WHERE criteria: first every value collected by au.J, else a single
      // value from au.rn, else cyy's own URI.
      if (this.y != null && this.y.GetStatement() != null && this.y.GetStatement().GetCriteria() != null) {
        au.J(this.y.GetStatement().GetCriteria(), s, "URI");
        if (s.xt() == 0) {
          String URI = au.rn(this.y.GetStatement().GetCriteria(), "URI");
          if (!Vn.cm(URI)) {
            s.Add(URI);
          }
        }
      }

      if (s.xt() == 0) {
        s.Add(this.cyy.GetAttr("URI"));
      }

      Ogr<String> r = new Ogr<String>();

      EnF<String> uris = s.k();
      try {
        while (uris.MoveNext()) {
          String v = uris.Current;
          // cyy's URI is set before the request is built from cyy, so the listing targets this
          // candidate.
          this.cyy.SetAttr("URI", v);
          String uriPrefix = FuS.a(v);

          FileSystemRequest parameters = new FileSystemRequest(this.cyx, this.cyy);
          this.f = FileStoreFactory.o().a(parameters);
          Ogr<FileEntry> w = new Ogr<FileEntry>();
          // A listing failure is logged at level 3 and leaves the list empty, so the URI itself is
          // kept below; the store is closed either way.
          try {
            w = this.f.qn(new FileEntry(parameters.W(), parameters.C()));
          } catch (Exception px) {
            if (this.g.GetLogger() != null) {
              this.g.GetLogger().LogException(3, "", px);
            }
          } finally {
            this.f.cx();
          }

          // A location with no listed entries is kept as given; otherwise each entry passing S()
          // is added with the candidate's prefix.
          if (w.xt() == 0) {
            r.Add(v);
          } else {
            EnF<FileEntry> entries = w.k();
            try {
              while (entries.MoveNext()) {
                FileEntry entry = entries.Current;
                if (entry.S()) {
                  r.Add(uriPrefix + entry.b());
                }
              }
            } finally {
              if (entries != null) {
                ((IDisposable)entries).Dispose();
              }
            }
          }
        }
      } finally {
        if (uris != null) {
          ((IDisposable)uris).Dispose();
        }
      }

      String[] t = Vn.yG(r.y());
      return t;
    }

    protected internal void a(MIRORELContext context) {
      this.F(context, true);
    }
    /// <summary>
    /// GetUriFromTableInfo can override useTableInfo. The metadata lookup is skipped when no table
    /// name is known, when it is disabled, or when an ITERATOR is already stored for the context.
    /// </summary>
    protected internal void F(MIRORELContext context, Boolean useTableInfo) {
      cyx = context;
      this.g = (rg)context.GetObject("connection");
      this.y = (SqlParser)context.GetObject("query");
      this.S = (QueryParameterCollection)context.GetObject("parameters");
      cyy = context.CreateItem();
      Vn.Cn(context.GetInputItem(), cyy, false);
      ConnectionSettingsCopier.P(context, g, cyy);
      X = Vn.OJ(cyy.GetAttr("PageSize"), X);
      cyw = Vn.Or(cyy.GetAttr("Charset"), "utf-8");
      u = Vn.Or(cyy.GetAttr("FMT"), ",");
      String tableName = cyy.GetAttr("TableName");
      if (Vn.cm(tableName) && this.y != null && this.y.GetStatement() != null) {
        tableName = this.y.GetStatement().GetTableName();
      }
      useTableInfo = Vn.Oc(cyy.GetAttr("GetUriFromTableInfo"), useTableInfo);
      bool hasIterator = (au.oc(context).Yd("ITERATOR") != null);
      if (!(Vn.cm(tableName) || (!useTableInfo) || hasIterator)) {
        TableInfo tableInfo = FindTableInfo(context, g, tableName);
        String tableUri = (tableInfo != null ? tableInfo.GetExtraInfo("other:uri") : null);
        if (this.y != null && (this.y.GetStatementType() == StatementType.ALTERTABLE || this.y.GetStatementType() == StatementType.DROP)) {
          Vn.Fm(tableUri, "Couldn't find table [" + tableName + "].");
        }
        if (!Vn.cm(tableUri)) {
          cyy.SetAttr("URI", tableUri);
        }
      }
      // j records the URI as it stands after any replacement from table metadata.
      this.j = cyy.GetAttr("URI");
    }

    public void jI() {
      try {
        g.Md().k("ErrorInfo");
      } catch (Exception px) {
        throw new SqlLayerException(px);
      }
    }
    /// <summary>
    /// Creates ErrorInfo with 2000-wide URI and Description columns on first use, then adds one
    /// row; any failure surfaces as SqlLayerException.
    /// </summary>
    public void o(String uri, String description) {
      try {
        if (!g.Md().T("ErrorInfo")) {
          ColumnInfo[] columns = new ColumnInfo[2];
          columns[0] = new ColumnInfo("URI", 16, 2000);
          columns[1] = new ColumnInfo("Description", 16, 2000);
          g.Md().P("ErrorInfo", columns);
        }
        MIRORELItem item = this.cyx.CreateItem();
        item.SetAttr("URI", uri);
        item.SetAttr("Description", description);
        g.Md().J("ErrorInfo", item);
      } catch (Exception px) {
        throw new SqlLayerException(px);
      }
    }
    protected internal String jA() {
      String format = this.m(null);
      return format;
    }

    /// <summary>
    /// Returns FixedLength when fileFormat.N is set, otherwise W or an empty string; with no
    /// settings the name is derived from the FMT attribute.
    /// </summary>
    protected internal String m(FileFormatSettings fileFormat) {
      String format;
      if (fileFormat != null) {
        if (fileFormat.N) {
          format = "FixedLength";
        } else {
          format = (fileFormat.W != null ? fileFormat.W : "");
        }
      } else {
        format = FileFormatSettings.E(this.cyy.GetAttr("FMT"));
      }
      return format;
    }

    // Convenience method to get TableInfo - if for some reason we can't find the table we'll clear the cache
    private static TableInfo FindTableInfo(MIRORELContext cx, rg connection, String tableName) {
      TableInfo ti = null;
      String defaultSchemaName = Vn.Or(cx.GetInput("SchemaName"), connection.GetSchemaName());
      try {
        ti = au.Q((IDataConnection)connection, (String)null, defaultSchemaName, tableName, true, true);
      }
      catch (System.Exception){
        try {
          Boolean firstTime = Vn.Oc((String)FKy.T(FKy.h(cx), "ShouldWeResetTheCache"), true);
          if (firstTime) {
            connection.MV();
            FKy.L(FKy.h(cx), "ShouldWeResetTheCache", "No");
            ti = au.Q((IDataConnection)connection, (String)null, defaultSchemaName, tableName, true, true);
          }
        }
        catch (System.Exception){}
      }
      return ti;
    }
  }
}
