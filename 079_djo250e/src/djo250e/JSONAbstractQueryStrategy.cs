/*
 * Prepares and runs a JSON or XPath row query. Initialize pulls the connection, parsed query,
 * parameters and a property set from an OperationContext, and must run before the execute methods,
 * which read those fields. ResolveUris fills uris, which ExecuteJSON passes to the filter and the
 * GGV source, so it belongs before ExecuteJSON. Both execute methods map each filter column to a
 * path property and apply the query filter. They then either hand rows to a pushdown handler or
 * open an iterator, register it in the context's state store and pull a first batch through
 * FetchRows, which needs that iterator. Static helpers check and rewrite "repeatelement" entries
 * and derive a table name, and WriteErrors stores URI and description pairs in an ErrorInfo table.
 */
using EvdeFen.Sql;
using System;
using System.Threading;

namespace djo250e
{
  class JSONAbstractQueryStrategy {

    /// <summary>
    /// Set by Initialize. It supplies the iterator "timeout" (default 60) and the table operations
    /// used by DropErrorTable and WriteErrors.
    /// </summary>
    protected internal ID connection = null;
    /// <summary>
    /// When true, the execute methods pass rows to the supplied handler through reader.DX and
    /// create no iterator.
    /// </summary>
    protected internal bool pushdown = false;
    protected internal SqlParser query;
    /// <summary>
    /// Created by ExecuteXPath or ExecuteJSON when pushdown is off. FetchRows reads it and needs it
    /// to be set.
    /// </summary>
    protected internal QnE iterator;
    protected internal QueryParameterCollection parameters;
    /// <summary>
    /// Filled by ResolveUris. ExecuteJSON hands it to GyG.x and to the GGV source.
    /// </summary>
    protected internal jjh<string> uris;
    /// <summary>
    /// Initialize replaces it with the "uriseparator" property, passing the current "," as the
    /// fallback.
    /// </summary>
    protected internal String uriSeparator = ",";
    protected internal Char uriWildcard = '*';
    /// <summary>
    /// FetchRows passes this context to iterator.pm for every row it reads.
    /// </summary>
    protected internal OperationContext queryReader = null;
    /// <summary>
    /// In relational ExecuteJSON the row column map is written here rather than into the properties
    /// argument.
    /// </summary>
    protected internal NamedValues readerProperties = null;
    protected internal ValueList rowValues = new ValueList();

    /// <summary>
    /// Built on the first pushdown call that has filter criteria, from that call's properties and
    /// query, then reused by later calls.
    /// </summary>
    protected internal Gyu filterTranslator;

    /// <summary>
    /// readerProperties is obtained before TextUtil.HB and GyI.N receive it. The separator is read
    /// after both calls, so any "uriseparator" value they put there takes effect.
    /// </summary>
    protected internal void Initialize(OperationContext reader) {
      this.queryReader = reader;
      connection = (ID)reader.pD(@"connection");
      this.query = (SqlParser)reader.pD(@"query");
      this.parameters = (QueryParameterCollection)reader.pD(@"parameters");
      readerProperties = reader.Qr();
      TextUtil.HB(reader.QQ(), this.readerProperties, false);
      GyI.N(reader, readerProperties);
      this.uriSeparator = TextUtil.aT(readerProperties.po(@"uriseparator"), uriSeparator);
    }

    protected internal static void ValidateRepeatElements(jjh<string> list, string jsonFormat) {
      // Converts the list to a string array and applies the array rule.
      ValidateRepeatElements(list.P(typeof(string)), jsonFormat);
    }

    /// <summary>
    /// Checks only DOCUMENT format (any letter case) with two or more entries. Each entry is
    /// compared only with the shortest entry seen so far, and an entry of equal length is skipped.
    /// Example: ["$.a", "$.a.b"] throws because "$.a.b" starts with "$.a", and ["$.a.b", "$.a"]
    /// throws because "$.a.b" starts with the shorter "$.a".
    /// </summary>
    protected internal static void ValidateRepeatElements(string[] repeatElements, string jsonFormat) {
      if (!jsonFormat.ToUpper().Equals(@"DOCUMENT") || repeatElements.Length <= 1)
      {
        return;
      }
      string shortest = @"";
      for (int i = 0; i < repeatElements.Length; i++)
      {
        if (i == 0)
        {
          shortest = repeatElements[i];
          continue;
        }
        int il = shortest.Length;
        int ilr = repeatElements[i].Length;
        if (il == ilr)
        {
          continue;
        }
        if (il < ilr)
        {
          if (repeatElements[i].StartsWith(shortest))
          {
            throw yw.N(new ErrorRecord(@"Nested JSONPaths cannot be specified when using the Document Data Model."));
          }
        }
        else
        {
          if (shortest.StartsWith(repeatElements[i]))
          {
            throw yw.N(new ErrorRecord(@"Nested JSONPaths cannot be specified when using the Document Data Model."));
          }
          // A shorter entry that is not a prefix becomes the new basis for later comparisons.
          shortest = repeatElements[i];
        }
      }
    }

    protected internal static string GetDiscoveryUri(NamedValues properties) {
      // "metadatadiscoveryuri" wins. The first "uri" entry is used only when it is empty and at
      // least one uri exists.
      string discoveryUriStr = properties.po(@"metadatadiscoveryuri");
      if (TextUtil.jY(discoveryUriStr) && properties.pG(@"uri") > 0)
      {
        discoveryUriStr = properties.sT(@"uri", 0);
      }
      return discoveryUriStr;
    }

    /// <summary>
    /// An empty discoveryUriStr argument is replaced by GetDiscoveryUri.
    /// </summary>
    protected internal static string GetTableName(NamedValues properties, string discoveryUriStr) {
      if (TextUtil.jY(discoveryUriStr))
      {
        discoveryUriStr = GetDiscoveryUri(properties);
      }
      string tableName = properties.po(@"roottablename");
      // A set "roottablename" always wins. An http or https URI, or no URI at all, gives that name
      // or "JSONData".
      if (TextUtil.jY(discoveryUriStr) || discoveryUriStr.ToLower().StartsWith(@"http://") || discoveryUriStr.ToLower().StartsWith(@"https://") || !TextUtil.jY(tableName))
      {
        return TextUtil.aT(tableName, @"JSONData");
      }
      // Otherwise the last path segment is used without its final extension. Example:
      // "C:\data\people.json" becomes "C:/data/people.json", then "people.json", then "people".
      // "a.tar.gz" gives "a.tar".
      string[] f = TextUtil.JN(discoveryUriStr.Replace("\\", "/"), '/');
      if (f.Length > 0)
      {
        string jsonFile = f[f.Length - 1];
        int index = jsonFile.LastIndexOf('.');
        if (index >= 0)
        {
          tableName = jsonFile.Substring(0, index);
        }
        else
        {
          tableName = jsonFile;
        }
        return TextUtil.aT(tableName, @"JSONData");
      }
      return TextUtil.aT(tableName, @"JSONData");
    }

    /// <summary>
    /// Returns the repeat path that ends with elementPath and rewrites the "repeatelement" entries.
    /// When otherXPath is given, only matching entries are kept, with otherXPath joined by '.'
    /// unless the entry already ends in '.' or '/'. Example: "$.store.book" with elementPath "book"
    /// and otherXPath "author" becomes "$.store.book.author", and the method returns
    /// "$.store.book".
    /// </summary>
    protected internal static string ResolveRepeatElements(NamedValues properties, string selfPath, string rootPath, string elementPath, string otherXPath, string jsonFormat) {
      String repeatableFullPath = @"";
      bool relational = jsonFormat.ToUpper().Equals(@"RELATIONAL");
      bool hasOtherXPath = !TextUtil.jY(otherXPath);
      bool isRoot = false;
      if (hasOtherXPath)
      {
        // The root test is made only when otherXPath is present. It lets the entry "$." match.
        isRoot = QzS.w(elementPath, rootPath);
      }
      int len = properties.pG(@"repeatelement");
      if (len > 0)
      {
        jjh<string> repeatList = new jjh<string>();
        for (int i = 0; i < len; i++)
        {
          // An entry holding ';' past its first character is treated as a list of paths. That list
          // is split from entry i.
          if (TextUtil.aT(properties.sT(@"repeatelement", i), @"").IndexOf(@";") > 0)
          {
            string[] repeats = TextUtil.Ea(properties.sT(@"repeatelement", i), true, (@";"));
            for (int j = 0; j < repeats.Length; j++)
            {
              string s = repeats[j];
              if (hasOtherXPath)
              {
                // This root test compares against "$.", as the single-entry and self-path
                // branches do.
                if (s.EndsWith(@"." + elementPath) || s.EndsWith(@"/" + elementPath) || (isRoot && s.Equals(@"$.")))
                {
                  repeatableFullPath = s;
                  // When several entries match, the last match becomes the returned path.
                  repeatList.Add(s + (!s.EndsWith(@".") && !s.EndsWith(@"/") ? @"." : @"") + otherXPath);
                }
              } else {
                // Without otherXPath every split path is kept unchanged.
                repeatList.Add(s);
              }
            }
          }
          else
          {
            string s = properties.sT(@"repeatelement", i);
            if (hasOtherXPath)
            {
              if (s.EndsWith(@"." + elementPath) || s.EndsWith(@"/" + elementPath) || (isRoot && s.Equals(@"$.")))
              {
                repeatableFullPath = s;
                repeatList.Add(s + (!s.EndsWith(@".") && !s.EndsWith(@"/") ? @"." : @"") + otherXPath);
              }
            }
            else
            {
              repeatList.Add(s);
            }
          }
        }
        // The check runs on the rewritten paths, so any appended otherXPath is part of the nesting
        // test.
        ValidateRepeatElements(repeatList, jsonFormat);
        // We must override all the repeat elements.
        properties.pf(@"repeatelement");
        // The kept paths are written back at indexes 0 onward. An empty list writes nothing, and
        // this branch throws no error for it.
        for (int i = 0; i < repeatList.Yn(); i++) {
          properties.ID(@"repeatelement", repeatList.oV(i), i);
        }
        repeatList.Clear();
      } else {
        // The self path is used only when no "repeatelement" entries exist.
        if (!TextUtil.jY(selfPath)) {
          // Determine the repeatable "full path" value using the self path.
          string[] repeats = TextUtil.Ea(selfPath, true, (@";"));
          // Here the raw split paths are checked before any otherXPath is appended.
          ValidateRepeatElements(repeats, jsonFormat);
          string fullRepeatElementPath = @"";
          if (hasOtherXPath) {
            // The first matching path wins in this branch.
            foreach (string s in repeats) {
              if (s.EndsWith(@"." + elementPath) || s.EndsWith(@"/" + elementPath) || (isRoot && s.Equals(@"$."))) {
                repeatableFullPath = s;
                fullRepeatElementPath = s + (!s.EndsWith(@".") && !s.EndsWith(@"/") ? @"." : @"") + otherXPath;
                break;
              }
            }
          }
          // Construct the repeat xpath pattern.
          int repeatCnt = 0;
          foreach (string s in repeats) {
            string r = s;
            if (hasOtherXPath) {
              if (s.Equals(repeatableFullPath)) {
                r += (!s.EndsWith(@".") && !s.EndsWith(@"/") ? @"." : @"") + otherXPath;
              } else if (relational || !r.StartsWith(fullRepeatElementPath)) {
                r = null;
              }
            }
            if (r != null) {
              properties.ID(@"repeatelement", r, repeatCnt);
              repeatCnt++;
            }
          }
          // No path survived although a vertical table was requested.
          if (repeatCnt == 0 && !TextUtil.jY(otherXPath)) {
            throw yw.N(new ErrorRecord(@"Invalid vertical table specified for the provided JSONPaths.  The vertical table must start with the last element in the JSONPath."));
          }
        }
      }
      return repeatableFullPath;
    }

    public void ExecuteXPath(OperationContext reader, GyE filter, NamedValues properties, IRowHandler pushdownFilter) {
      // Copies each non-empty "RepeatElement" entry to "repeatelement" at the same index.
      for (int i = 0; i < properties.pG(@"RepeatElement"); i++) {
        string repeatElementPath = TextUtil.aT(properties.sT(@"RepeatElement", i ), "");
        if (! TextUtil.jY(repeatElementPath)) {
          properties.ID(@"repeatelement", repeatElementPath, i);
        }
      }
      // The first repeat element is the base for relative column paths. A '/' is inserted between
      // them unless the base already ends with one.
      string repeatElement = TextUtil.aT(properties.sT(@"RepeatElement", 0), "");
      bool slashAppended1 = false;
      if (!repeatElement.EndsWith("/")) {
        slashAppended1 = true;
      }
      // Stored under 1-based keys with one trailing '/' removed. Example: "/a/b/" is stored as
      // "/a/b" under "subrepeatelement#1".
      for (int i = 0; i < properties.pG(@"SubRepeatElement"); i++)
      {
        string subrepeatelement = TextUtil.aT(properties.sT(@"SubRepeatElement", i), "");
        if (!TextUtil.jY(subrepeatelement)) {
          if (subrepeatelement.EndsWith(@"/")) {
             subrepeatelement = subrepeatelement.Substring(0, subrepeatelement.Length - 1);
          }
        }
        properties.sY(@"subrepeatelement#" + (i+1), subrepeatelement);
      }
      int nci = filter.u();
      for (int ii = 0; ii < nci; ii++)
      {
        string elementPath = TextUtil.aT(filter.H(ii, @"other:xPath"), "");
        // Runs when "indexxpathnodes" is unset or true. A bracket after the first character whose
        // content passes TextUtil.fm, or equals "i" in any case, sets "indexparentnodes".
        if (TextUtil.jY(properties.po(@"indexxpathnodes")) || TextUtil.aW(properties.po(@"indexxpathnodes"), true))
        {
          int start = elementPath.IndexOf('[');
          int end = elementPath.IndexOf(']');
          if (start > 0 && start < end)
          {
            string indexValue = QzS.v(elementPath, start + 1, end);
            if (TextUtil.fm(indexValue) || indexValue.ToLower().Equals(@"i"))
            {
              properties.sY(@"indexparentnodes", @"TRUE");
            }
          }
          else {
            // A path that starts with '[' followed by the character at index 1 (checked by TextUtil.rg)
            // is joined to the repeat element with no '/'. The flag stays cleared for all later
            // columns.
            if (start == 0 && elementPath.Length > 2 && TextUtil.rg(QzS.v(elementPath, 1, 2))) {
              slashAppended1 = false;
            }
          }
        }
        string name = filter.y(ii);
        if (elementPath.Length > 0)
        {
          // A path that opens with "{key}" takes the property named key. Example: with base =
          // "/root/item", "{base}/x" becomes "/root/item/x" and "{base}" becomes "/root/item/"
          // plus the column name. If the property is empty, the path keeps its braces.
          int par1 = elementPath.IndexOf('{');
          int par2 = elementPath.IndexOf('}');
          if (par1 == 0 && par1 < par2)
          {
            string s1 = QzS.v(elementPath, par1 + 1, par2);
            string substituteString = properties.po(s1);
            if (! TextUtil.jY(substituteString)) {
              if (par2 != elementPath.Length - 1)
              {
                elementPath = substituteString + elementPath.Substring(par2 + 1);
              }
              else
              {
                elementPath = @substituteString;
                if (!elementPath.EndsWith(@"/")) {
                  elementPath += @"/";
                }
                elementPath += @name;
              }
            }
          }
          else
          {
            if (!elementPath.StartsWith("/"))
            {
              // Relative paths hang under the repeat element. Example: "/root/row" with "id" gives
              // "/root/row/id".
              elementPath = repeatElement + (slashAppended1 ? @"/" : @"") + elementPath;
            }
          }
        }
        else
        {
          // A column with no path uses its own name under the repeat element.
          elementPath = repeatElement + (slashAppended1 ? @"/" : @"") + name;
        }
        // "delimited" and "aggregate" columns get their own path and name pairs. Any other value,
        // or none, goes to the element map.
        string valueFormat = TextUtil.aT(filter.H(ii, @"other:valueformat"), @"").ToLower();
        if (valueFormat.Equals(@"delimited"))
        {
          properties.sY(@"delimitedpath#", elementPath);
          properties.sY(@"delimitedname#", name);
        }
        else if (valueFormat.Equals(@"aggregate"))
        {
          properties.sY(@"aggregatepath#", elementPath);
          properties.sY(@"aggregatename#", name);
        }
        else
        {
          properties.sY(@"elementmappath#", elementPath);
          properties.sY(@"elementmapname#", name);
        }
      }
      // Filter criteria are applied to the properties first. In pushdown mode the translator then
      // adds its part.
      if (filter.N() != null)
      {
        GyG.k(this.query, filter.N(), properties);
        if (pushdown)
        {
          if (filterTranslator == null)
          {
            filterTranslator = new Gyu(properties, query);
          }
          filterTranslator.k(properties, reader);
        }
      }
      if (pushdown)
      {
        // Pushdown sends rows to the handler and registers nothing in the state store.
        reader.DX(new GGw(), properties, pushdownFilter);
      }
      else
      {
        // Default batch is 1000, and pV receives five times the batch, 5000 by default.
        int batchSize = TextUtil.aS(properties.po("pagesize"), 1000);
        iterator = reader.CU(new GGw(), properties);
        iterator.pj(1);
        iterator.pX(connection.Em(@"timeout", 60));
        iterator.pV(batchSize * 5);
        OperationStateStore iteratorState = (OperationStateStore)reader.pD(@"statestore");
        // Registered under "iteratorid" before fetching, so FetchRows can remove it if LO is
        // thrown.
        iteratorState.IY(properties.po(@"iteratorid"), new jSM(iterator));
        // Pulls the first batch, up to batchSize rows. The returned count is not used.
        FetchRows(properties, batchSize, iteratorState);
      }
    }

    public void ExecuteJSON(OperationContext reader, GyE filter, NamedValues properties, IRowHandler pushdownFilter) {
      // Forwards with no previous JSON data and a null row handler in place of pushdownFilter.
      ExecuteJSON(reader, null, filter, properties, null);
    }

    public void ExecuteJSON(OperationContext reader, QMz<string> previousJSONData, GyE filter, NamedValues properties, IRowHandler pushdownFilter)
    {
      // Relational here means "jsonformat" equals JSONROWS in any case. The default is "JSON".
      bool relational = TextUtil.aT(properties.po(@"jsonformat"), @"JSON").ToUpper().Equals(@"JSONROWS");
      for (int rei = 0; rei < properties.pG(@"RepeatElement"); rei++)
      {
        string repeatElementPath = TextUtil.aT(properties.sT(@"RepeatElement", rei), "");
        if (!TextUtil.jY(repeatElementPath))
        {
          properties.ID(@"repeatelement", repeatElementPath, rei);
        }
      }
      string repeatElement = TextUtil.aT(properties.sT(@"RepeatElement", 0), "");
      bool slashAppended1 = false;
      if (!repeatElement.EndsWith("/"))
      {
        slashAppended1 = true;
      }
      int nci = filter.u();
      QxM<string, string> sortedElementMap = new QxM<string, string>();
      for (int ii = 0; ii < nci; ii++)
      {
        string elementPath = TextUtil.aT(filter.H(ii, @"other:xPath"), "");
        bool pushThisElementName = TextUtil.aW(filter.H(ii, @"other:pushElementName"), false);
        string name = filter.y(ii);
        // A column whose filter.L code is 7 also has its name recorded under "currencyname#".
        bool currencyCodeValue = filter.L(ii) == 7;
        if (currencyCodeValue) {
          properties.sY("currencyname#", name);
        }
        // Relational columns keep their given path, or use the column name when the path is empty.
        if (relational) {
          // We will not use any xpath here in case of relational.
          if (TextUtil.jY(elementPath)) {
            elementPath = name;
          }
        }
        else {
          if (elementPath.Length > 0)
          {
            int par1 = elementPath.IndexOf('{');
            int par2 = elementPath.IndexOf('}');
            if (par1 == 0 && par1 < par2)
            {
              string s1 = QzS.v(elementPath, par1 + 1, par2);
              string substituteString = properties.po(s1);
              if (!TextUtil.jY(substituteString))
              {
                if (par2 != elementPath.Length - 1)
                {
                  elementPath = substituteString + elementPath.Substring(par2 + 1);
                }
                else
                {
                  elementPath = @substituteString;
                  if (!elementPath.EndsWith(@"/"))
                  {
                    elementPath += @"/";
                  }
                  elementPath += @name;
                }
              }
            }
            else
            {
              if (!elementPath.StartsWith("/"))
              {
                elementPath = repeatElement + (slashAppended1 ? @"/" : @"") + elementPath;
              }
            }
          }
          else
          {
            elementPath = repeatElement + (slashAppended1 ? @"/" : @"") + name;
          }
        }
        // Columns flagged with pushElementName skip the sorted map and go straight to the
        // repeat-name pair, with the name lowercased.
        if (pushThisElementName) {
          properties.sY(@"repeatnameelementmappath#", elementPath);
          properties.sY(@"repeatnameelementmapname#", @name.ToLower());
        } else {
          // Other columns are keyed by their lowercased name.
          sortedElementMap.w(@name.ToLower(), elementPath);
        }
        // Earlier JSON keys such as "addr.lines.0" that start with the column name plus '.' add
        // mapped paths. Segments passing TextUtil.fm become "[n]", and the others become
        // "/segment". Example: "/root/addr" gives "/root/addr/lines[0]".
        if (previousJSONData != null)
        {
          foreach (string key in previousJSONData)
          {
            if (key.StartsWith(name + @".") && !sortedElementMap.ContainsKey(key))
            {
              string ep = elementPath;
              string []arr = TextUtil.Ea(key, true, (@"."));
              for (int ai = 1; ai < arr.Length; ai++)
              {
                if (TextUtil.fm(arr[ai]))
                {
                  ep += "[" + arr[ai] + "]";
                }
                else
                {
                  ep += "/" + arr[ai];
                }
              }
              sortedElementMap.w(key.ToLower(), ep);
            }
          }
        }
      }
      // Relational mappings go into readerProperties as column name and alias. Others go into
      // properties as path and name.
      QzQ sorted_set = sortedElementMap.P();
      while (sorted_set.Uh())
      {
        string key = (string)sorted_set.UG();
        if (relational) {
          readerProperties.sY(@"rowcolumnmapname#", sortedElementMap.N(key));
          readerProperties.sY(@"rowcolumnmapalias#", key);
        } else {
          properties.sY(@"elementmappath#", sortedElementMap.N(key));
          properties.sY(@"elementmapname#", key);
        }
      }

      if (filter.N() != null)
      {
        // Unlike ExecuteXPath, the filter call also receives uris.
        GyG.x(query, filter.N(), properties, uris);
        if (pushdown)
        {
          if (filterTranslator == null)
          {
            filterTranslator = new Gyu(properties, query);
          }
          if (relational) {
            filterTranslator.k(properties, reader, relational, readerProperties);
          }
          else {
            filterTranslator.H(properties, reader, relational);
          }
        }
      }

      // Create and seek the connection.
      GGV connection = new GGV();
      // This local GGV hides the connection field, so the timeout below reads the field through
      // this.connection.
      connection.u(uris);
      if (pushdown)
      {
        reader.DX(connection, properties, pushdownFilter);
      }
      else
      {
        int batchSize = TextUtil.aS(properties.po("pagesize"), 1000);
        iterator = reader.CU(connection, properties);
        iterator.pj(1);
        iterator.pV(batchSize * 5);
        iterator.pX(this.connection.Em(@"timeout", 60));
        OperationStateStore iteratorState = (OperationStateStore)reader.pD(@"statestore");
        Gyn getIgn = new Gyn(connection);
        // The iterator and a Gyn wrapper around the GGV source are both registered, and FetchRows
        // removes both on LO.
        iteratorState.IY(properties.po(@"iteratorid"), new jSM(iterator));
        iteratorState.IY(@"getop", getIgn);
        FetchRows(properties, batchSize, iteratorState);
      }
    }

    public int FetchRows(NamedValues properties, int rowCount) {
      // Without a state store, nothing is unregistered when LO is thrown.
      return FetchRows(properties, rowCount, null);
    }

    /// <summary>
    /// Reads rows into queryReader until rowCount is reached or iterator.UY is true. The first pp
    /// call of each round passes -1 and later calls pass 0. When pp returns false, it sleeps 1 ms
    /// and starts a new round. Example: rowCount 0 returns 1 if a row is ready, else 0.
    /// </summary>
    public int FetchRows(NamedValues properties, int rowCount, OperationStateStore iteratorState) {
      int records = 0;
      bool first_time = true;
      try {
        while (true) {
          while (iterator.pp(first_time ? -1 : 0)) {
            records++;
            iterator.pm(queryReader);
            first_time = false;
            if (records >= rowCount || iterator.UY())
            {
              break;
            }
          }
          Thread.Sleep(1);
          if (records >= rowCount || iterator.UY())
          {
            break;
          }
          first_time = true;
        }
      } catch(LO) {
        // We should be removing the iterator so that during retry it will not be throwing resource cannot be accessed by calling thread.
        string itid = properties.po(@"iteratorid");
        // Removes both state entries, then rethrows. Other exceptions propagate without this
        // cleanup.
        if (iteratorState != null && !TextUtil.jY(itid)) {
          iteratorState.oU(itid);
          iteratorState.oU(@"getop");
        }
        throw;
      }
      return records;
    }

    /// <summary>
    /// Static, so every instance drops and writes the same ErrorInfo table.
    /// </summary>
    protected internal static EvdeFen.Sql.SqlTable errorInfoTable = EvdeFen.Sql.SqlTable.CreateBuilder("ErrorInfo").Build();

    public void DropErrorTable() {
      try {
        connection.Dj().RA(errorInfoTable);
      } catch (Exception e) {
        throw yw.P(e);
      }
    }
    /// <summary>
    /// Calls DropErrorTable first, even when there are no errors to write. Row i pairs URI entry i
    /// from c with description entry i from B.
    /// </summary>
    public void WriteErrors(GGV errors) {
      try {
        DropErrorTable();
        if (errors == null || errors.c() == null || errors.c().Yn() == 0) {
          return;
        }
        jyL errorsTable = connection.Dj();
        errorsTable.M(errorInfoTable, new ColumnInfo[]{new ColumnInfo(@"URI", 16, 2000), new ColumnInfo(@"Description", 16, 2000)});
        for (int i = 0; i < errors.c().Yn(); i++) {	
          ValueList row = new ValueList();
          row.Add(errors.c().oV(i));
          row.Add(errors.B().oV(i));
          errorsTable.P(errorInfoTable, row);
        }
      } catch (Exception e) {
        throw yw.P(e);
      }
    }

    public bool ResolveUris(OperationContext r, NamedValues p) {
      // Splits the URIs with the current separator and '*' as the wildcard.
      this.uris = yMI.d(r, p, uriSeparator, uriWildcard);
      bool returnImmediately = yMI.i(p, this.uris, uriSeparator, uriWildcard);
      if (this.uris.Yn() > 0)
      {
        // The first URI becomes "uri" index 0, where GetDiscoveryUri reads it.
        p.ID(@"uri", this.uris.oV(0), 0);
      }
      return returnImmediately;
    }

  }
}
