/*
 * Reports the tables that XML data sources expose, pushing one output item per table with its
 * name, the discovery URI, XPath details and the base catalog and schema names. Exec reads the
 * catalog and schema names, then takes one of two paths. A compatibility path emits at most one
 * table; the path in a builds table descriptions from the configured XPath list, depending on
 * XMLFormat and DataModel. TestConnectionOperation checks that tables or views and their columns
 * can be read, and Fry holds an iterator and another value that cx releases.
 */
using System;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
  /// <summary>Discover tables.</summary>
  internal class DiscoverTablesOperation : FrL, MIRORELOperation {
    /// <summary>
    /// Catalog name, schema name, and a flag from FuS.b; when the flag is set, the XMLTABLE and
    /// single-table outputs also get other:pusherrorsinresultset.
    /// </summary>
    internal string u;
    internal string d;
    internal bool c = false;
	public String Info() {
      String info = "";
      return info;
    }
    public void Exec(MIRORELContext context) {
      this.D(context);
      u = this.cys.GetCatalogName();
      d = this.cys.GetSchemaName();
      // In backwards-compatibility mode only the first resolved URI is passed to F, or null when
      // none resolve.
      if (Vn.Oc(this.cyr.GetAttr("BackwardsCompatibilityMode"), false)) {
        String[] uris = FuS.y(this.cyr.GetAttr("URI", 0), this.s, this.cyr, true);
        F(context, (uris != null ? uris[0] : null));
      } else {
        this.c = FuS.b(this.s, this.cyr, this.e, this.m);
        a(context);
      }
    }
    /// <summary>
    /// Emits at most one table: the one named by the TableName connection property, or else XMLData
    /// when uri and xpath are both given; otherwise nothing is pushed.
    /// </summary>
    public void F(MIRORELContext context, String uri) {
      if (!Vn.cm(this.cys.GetConnectionProperty("TableName"))) {
        this.s.SetOutput("tablename", this.cys.GetConnectionProperty("TableName"));
        this.s.SetOutput("other:uri", uri);
        AddBaseOutputs();
        this.s.PushItem();
      } else if (!Vn.cm(this.cyr.GetAttr("uri")) && !Vn.cm(this.cyr.GetAttr("xpath"))) {
        this.s.SetOutput("tablename", "XMLData");
        this.s.SetOutput("other:uri", uri);
        AddBaseOutputs();
        this.s.PushItem();
      }
    }
    public void a(MIRORELContext context) {
      // A metadatadiscoveryuri replaces uri, so discovery reads that document instead; with no uri
      // at all nothing is emitted.
      if (!Vn.cm(this.cyr.GetAttr("metadatadiscoveryuri"))) {
        this.cyr.SetAttr("uri", this.cyr.GetAttr("metadatadiscoveryuri"));
      }
      if (Vn.cm(this.cyr.GetAttr("uri", 0))) {
        return;
      }
      
      String uri = this.cyr.GetAttr("uri", 0);
      String defaultTableName = FrL.U(this.cyr, null);
      // XMLTABLE format produces exactly one table, built from the XPath list, and requires an
      // XPath.
      if (Vn.Or(this.cys.GetConnectionProperty("XMLFormat"), "XML").ToUpper().Equals("XMLTABLE")) {
        if (Vn.cm(this.cyr.GetAttr("XPath"))) {
          throw new MIRORELException("XMLSysTables", "An XPath value must be specified when using the " + this.cys.GetConnectionProperty("XMLFormat").ToUpper() + " XMLFormat.");
        }
        this.s.SetOutput("BaseCatalogName", this.u);
        this.s.SetOutput("BaseSchemaName", this.d);
        
        // Each entry sets one path output chosen by its prefix (name:, value:, row:, or none for
        // the rows path). Several entries of one kind set the same output key again.
        Ogr<String> rootpaths = SplitXPaths(this.cyr.GetAttr("xpath"));
        EnF<String> rpe = rootpaths.k();
        try {
          while (rpe.MoveNext()) {
            String rootpath = rpe.Current;
            // The Substring offsets equal the prefix lengths (name: 5, value: 6, row: 4), so only
            // the path after the prefix is kept.
            if (rootpath.StartsWith("name:")) {
              this.s.SetOutput("columnnamepath", rootpath.Substring(5));
            } else if (rootpath.StartsWith("value:")) {
              this.s.SetOutput("columnvaluepath", rootpath.Substring(6));
            } else if (rootpath.StartsWith("row:")) {
              this.s.SetOutput("rowspath", rootpath.Substring(4));
            } else {
              this.s.SetOutput("rowspath", rootpath);
            }
          }
        } finally {
          if (rpe != null) {
            ((IDisposable)rpe).Dispose();
          }
        }
        
        this.s.SetOutput("xmlformat", this.cys.GetConnectionProperty("XMLFormat").ToUpper());
        this.s.SetOutput("tablename", defaultTableName);
        this.s.SetOutput("TableType", "TABLE");
        if (this.c) {
          this.s.SetOutput("other:pusherrorsinresultset", "TRUE");
        }
        this.s.PushItem();
      } else {
        bool relational = Vn.Or(this.cys.GetConnectionProperty("DataModel"), FrL.T).ToUpper().Equals(FrL.K);
        String separator = Vn.Or(this.cys.GetConnectionProperty("PathSeparator"), "_");
        Ena sw = new Ena();
        Ogr<String> xpaths;
        // When the XPath connection property is given, paths come from the repeatelement values
        // found by RepeatedElementFinder; otherwise they come from the xpath attribute.
        if (!Vn.cm(this.cys.GetConnectionProperty("XPath"))) {
          MIRORELItem[] items = this.s.GetFeed(new RepeatedElementFinder(), this.cyr, null);
          xpaths = new Ogr<String>();
          for (var j = 0; j < items.Length; j++) {
            String repeatElement = items[j].GetAttr("repeatelement");
            xpaths.Add(repeatElement);
          }
        } else {
          xpaths = SplitXPaths(this.cyr.GetAttr("xpath"));
        }
        // sw joins all paths with FrL.p between them, for the other:xpath output.
        foreach (String xpath in Vn.yG(xpaths.v(typeof(String)))) {
          if (sw.Q() > 0) {
            sw.VY(FrL.p);
          }
          sw.VY(xpath);
        }
        FrL.E(xpaths, this.cys.GetConnectionProperty("DataModel"));
        String tableName = this.cys.GetConnectionProperty("TableName");
        
        // Outside the relational model, an explicit TableName yields a single table covering all
        // paths.
        if (!relational && !Vn.cm(tableName)) {
          this.s.SetOutput("tablename", tableName);
          this.s.SetOutput("other:metadatadiscoveryuri", uri);
          if (sw.Q() > 0) {
            this.s.SetOutput("other:xpath", sw.ToString());
          }
          AddBaseOutputs();
          this.s.PushItem();
        }
        else if (relational) {
          // In the relational model each path becomes its own table. pathmapping maps a unique
          // table name to its path, and xpathelements marks names already taken.
          OzO<String, String> xpathelements = new OzO<String, String>();
          OzO<String, String> pathmapping = new OzO<String, String>();
          for (var j = 0; j < xpaths.xt(); j++) {
            String xpath = xpaths.fe(j);
            // The name starts as the last step, or the step before it when the last step equals
            // Fr.anq.
            String[] subpaths = Vn.KY(xpath, true, "/");
            Int32 index = 0;
            String k = defaultTableName;
            if (subpaths.Length > 0) {
              index = subpaths.Length - 1;
              k = subpaths[index];
            }
            if (k.Equals(Fr.anq)) {
              index--;
              k = subpaths[index];
            }
            // While the name is taken and earlier steps remain, the previous step is prefixed with
            // the separator. The path that held the name is renamed the same way until its name is
            // longer, then moved to that key. Example with separator "_": steps a,x,item then
            // a,y,item give first item, then x_item and y_item.
            while (xpathelements.ContainsKey(k) && index > 0) {
              xpathelements.cl(k, "");
              if (pathmapping.ContainsKey(k)) {
                String otherPath = pathmapping.U(k);
                if (otherPath.Equals(xpath)) {
                  break;
                }
                String[] otherSubpaths = Vn.KY(otherPath, true, "/");
                int otherIndex = otherSubpaths.Length - 1;
                String otherName = k;
                if (otherIndex >= 0 && otherSubpaths[otherIndex].Equals(Fr.anq)) {
                  otherIndex--;
                  otherName = otherSubpaths[otherIndex];
                }
                while (otherName.Length <= k.Length && otherIndex > 0) {
                  otherIndex--;
                  otherName = otherSubpaths[otherIndex] + separator + otherName;
                }
                pathmapping.F(k);
                pathmapping.cl(otherName, otherPath);
                xpathelements.cl(otherName, "");
              }
              index--;
              k = subpaths[index] + separator + k;
            }
            // With every step used and the name still mapped, a number from 2 upward is appended:
            // item, item2, item3.
            if (index == 0 && pathmapping.ContainsKey(k)) {
              int y = 2;
              while (pathmapping.ContainsKey(k + y)) {
                y++;
              }
              k = k + y;
            }
            xpathelements.cl(k, "");
            pathmapping.cl(k, xpath);
          }
          xpathelements.Clear();
          // submappings inverts pathmapping (path to table name) so a parent path can be turned
          // into its table name.
          OzO<String, String> submappings = new OzO<String, String>();
          Ech pme = pathmapping.b();
          while (pme.VH()) {
            String k = (String)pme.Vd();
            submappings.cl(pathmapping.U(k), k);
          }
          pme = pathmapping.b();
          while (pme.VH()) {
            String k = (String)pme.Vd();
            String path = pathmapping.U(k);
            this.s.SetOutput("tablename", k);
            this.s.SetOutput("other:metadatadiscoveryuri", uri);
            this.s.SetOutput("other:xpath", path);
            // For each table, excludes lists the other paths that start with its path, with the
            // trailing Fr.anq step cut off. parentpath becomes the longest other path that is a
            // prefix of this one at a "/" boundary.
            Ena excludes = new Ena();
            String parentpath = "";
            EnF<String> rps = xpaths.k();
            try {
              while (rps.MoveNext()) {
                String rootpath = rps.Current;
                if (!rootpath.Equals(path)) {
                  if (rootpath.StartsWith(path)) {
                    if (excludes.Q() > 0) {
                      excludes.VY(FrL.p);
                    }
                    if(rootpath.EndsWith("/" + Fr.anq)){
                      excludes.VY(rootpath.Substring(0, rootpath.Length-2));
                    } else {
                      excludes.VY(rootpath);
                    }
                  } else {
                    if (path.StartsWith(rootpath + "/")) {
                      if (rootpath.Length > parentpath.Length) {
                        parentpath = rootpath;
                      }
                    }
                  }
                }
              }
            } finally {
              if (rps != null) {
                ((IDisposable)rps).Dispose();
              }
            }
            this.s.SetOutput("other:excludepaths", excludes.ToString());
            // A parent table name is output only when the parent path is itself one of the tables'
            // paths.
            if (submappings.ContainsKey(parentpath)) {
              this.s.SetOutput("other:parenttablename", submappings.U(parentpath));
            }
            this.s.SetOutput("other:parenttablepath", parentpath);
            AddBaseOutputs();
            this.s.PushItem();
          }
        }
        else {
          // A single table: path starts as the first entry and is replaced by each later entry it
          // starts with. For example, /a/b/c then /a/b gives /a/b.
          String path = "";
          EnF<String> rps = xpaths.k();
          try {
            while (rps.MoveNext()) {
              String rootpath = rps.Current;
              if (path.Length == 0) {
                path = rootpath;
              }
              else {
                if (path.StartsWith(rootpath)) {
                  path = rootpath;
                }
              }
            }
          } finally {
            if (rps != null) {
              ((IDisposable)rps).Dispose();
            }
          }
          // The table name is the last step of path. An empty step falls back to the default name;
          // an Fr.anq step is dropped and the previous step is used instead.
          String tablename = defaultTableName;
          if (!Vn.cm(path)) {
            int i = path.LastIndexOf('/');
            tablename = path.Substring(i + 1);
            if (Vn.cm(tablename)) {
              tablename = defaultTableName;
            }
            else if(tablename.Equals(Fr.anq)) {
              path = path.Substring(0, i);
              i = path.LastIndexOf('/');
              // After dropping the Fr.anq step, "/rows" gives i = 0 but length 5, so the name is
              // rows; an empty path falls back to the default name.
              if (i > 0 || path.Length > 1) {
                tablename = path.Substring(i + 1);
              } else {
                tablename = defaultTableName;
              }
            }
          }
          this.s.SetOutput("tablename", tablename);
          this.s.SetOutput("other:metadatadiscoveryuri", uri);
          if (this.c) {
            this.s.SetOutput("other:pusherrorsinresultset", "TRUE");
          }
          if (sw.Q() > 0) {
            this.s.SetOutput("other:xpath", sw.ToString());
          }
          AddBaseOutputs();
          this.s.PushItem();
        }
      }
    }
    
    /// <summary>
    /// Splits on FrL.p and passes each part through Fr.F, dropping duplicates while keeping
    /// first-seen order. In XMLTABLE mode a part with ":/" after its first character keeps
    /// everything up to the colon as is, so name:/a sends only /a to Fr.F.
    /// </summary>
    private Ogr<String> SplitXPaths(String xpathList) {
      String[] parts = Vn.KY(xpathList, true, FrL.p);
      Ogr<String> result = new Ogr<String>();
      foreach (String part in parts) {
        String uri;
        if (Vn.Or(this.cys.GetConnectionProperty("XMLFormat"), "XML").ToUpper().Equals("XMLTABLE")) {
          int idx = part.IndexOf(":/");
          if (idx > 0) {
            uri = part.Substring(0, idx + 1) + Fr.F(part.Substring(idx + 1), true);
          } else {
            uri = Fr.F(part, true);
          }
        } else {
          uri = Fr.F(part, true);
        }
        if (!result.Contains(uri)) {
          result.Add(uri);
        }
      }
      return result;
    }
    private void AddBaseOutputs() {
      this.s.SetOutput("BaseCatalogName", this.u);
      this.s.SetOutput("BaseSchemaName", this.d);
      this.s.SetOutput("TableType", "TABLE");
    }
  }

  /// <summary>Test connection.</summary>
  internal class TestConnectionOperation : FrL, MIRORELOperation {
	public String Info() {
      String info = "";
      return info;
    }
    /// <summary>
    /// Tries tables first, then views; reading the first one's columns exercises the connection.
    /// With neither and no uri the test fails, and any exception, including that one, is wrapped in
    /// SqlLayerException.
    /// </summary>
    public void Exec(MIRORELContext context) {
      this.D(context);
      FuS.b(this.s, this.cyr, this.e, this.m);
      String uri = this.cyr.GetAttr("uri", 0);
      try {
        TableInfo[] tables = this.cys.GetTables(this.cys.GetCatalogName(), this.cys.GetSchemaName(), null);
        if (tables == null || tables.Length == 0) {
          tables = this.cys.GetViews(this.cys.GetCatalogName(), this.cys.GetSchemaName(), null);
        }
        if (tables != null && tables.Length > 0) {
          this.cys.GetColumns(tables[0].GetCatalogName(), tables[0].GetSchemaName(), tables[0].GetTableName());
        } else {
          if (Vn.cm(uri)) {
            throw new MIRORELException("TestConnection", "URI or DataSource must be set if schemas are not available in " + this.cys.ry());
          }
        }
      } catch (Exception px) {
        throw new SqlLayerException(px);
      }
      this.s.SetOutput("success", "true");
      this.s.PushItem();
    }
  }

  internal class Fry : aJ {
    public MIRORELIterator p = null;
    public FLQ j = null;
    /// <summary>
    /// p must be set before cx runs, since it calls End on it and then clears both fields.
    /// </summary>
    public void cx() {
      this.p.End();
      this.p = null;
      this.j = null;
    }
  }
}
