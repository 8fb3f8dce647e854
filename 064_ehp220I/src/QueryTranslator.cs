/*
 * Turns an analyzed SQL statement into query text for a document collection that is addressed
 * through the alias C. The select list, WHERE and GROUP BY are each built by their own method from
 * the StatementAnalyzer and from the TableColumns schema, which maps names to paths. Building the
 * select list also fills aliasMap and columnPaths and may set hasTableWildcard, and G and H then
 * expose these. Column references must be passed to c before the select list is built to change
 * how paths are written. WHERE values are formatted by column type, and dates use the timestamp
 * setting.
 */
using System;


namespace ehp220I {
  partial class QueryTranslator
  {
      public static class GP
      {
          /// <summary>
          /// Maps a comparison type to its operator text; any type not listed gives an empty
          /// string.
          /// </summary>
          public static string Y(EvdeFen.Sql.ComparisonType type)
          {
              switch (type)
              {
                  case EvdeFen.Sql.ComparisonType.EQUAL:
                      return "=";
                  case EvdeFen.Sql.ComparisonType.NOT_EQUAL:
                      return "!=";
                  case EvdeFen.Sql.ComparisonType.SMALLER:
                      return "<";
                  case EvdeFen.Sql.ComparisonType.SMALLER_EQUAL:
                      return "<=";
                  case EvdeFen.Sql.ComparisonType.BIGGER:
                      return ">";
                  case EvdeFen.Sql.ComparisonType.BIGGER_EQUAL:
                      return ">=";
                  case EvdeFen.Sql.ComparisonType.IN:
                      return "IN";
                  default:
                      return "";
              }
          }
      }

      public static class GQ
      {
          /// <summary>
          /// Gives AND or OR; any other operator gives an empty string.
          /// </summary>
          public static string A(EvdeFen.Sql.SqlLogicalOperator op)
          {
              switch (op)
              {
                  case EvdeFen.Sql.SqlLogicalOperator.And:
                      return "AND";
                  case EvdeFen.Sql.SqlLogicalOperator.Or:
                      return "OR";
                  default:
                      return "";
              }
          }
      }

      private StatementAnalyzer query;
      private EvdeFen.Sql.SqlTable table;
      private EvdeFen.Sql.SqlCollection<GenericColumn> columnRefs;
      private TableColumns schema;
      private string tableName;
      private string timestampSetting;
      private bool resultFlag;
      private bool auxFlag;
      private bool hasTableWildcard;
      /// <summary>
      /// Alias of the count entry that is added to a VALUE projection when query.b() is true.
      /// </summary>
      private string countAlias = "EVDEFEN_COUNT";
      /// <summary>
      /// Prefix written before every collection path, as in C.name or C["a"].
      /// </summary>
      private string collectionAlias = "C";
      private bool hasOrClause = false;
      /// <summary>
      /// Filled while the select list is built. columnPaths keys a plain path to its alias clause,
      /// or the last part of a nested path to the whole path. aliasMap keys a lower-cased alias or
      /// path to the name that is written out, and X adds entries for udf. aliases to both maps.
      /// </summary>
      private AQc columnPaths = new AQc();
      private AQc aliasMap = new AQc();

      public QueryTranslator(TableColumns schema, StatementAnalyzer query, EvdeFen.Sql.SqlTable table, string timestampSetting)
      {
          this.schema = schema;
          this.query = query;
          this.table = table; tableName = table.GetName();
          this.timestampSetting = timestampSetting;
      }

      /// <summary>
      /// Writes a function call as name(arg, arg) and appends " AS alias" unless nested or
      /// skipAlias is set. Column arguments become prefix.column, value arguments become their
      /// text, and formula arguments recurse with nested set, so they carry no alias. Example:
      /// UPPER over column name, with prefix C and alias u, gives UPPER(C.name) AS u.
      /// </summary>
      public static string X(EvdeFen.Sql.SqlFormulaColumn formula, string category, bool nested, TableColumns schema, string prefix, bool skipAlias, AQc aliasMap, AQc columnPaths)
      {
          string functionName = formula.GetFullName();
          AGB builder = new AGB(functionName).pw("(");
          String alias = formula.GetAlias();
          // An alias beginning with udf. keeps only the part after its first dot, and both maps
          // record that short name against udf. plus the name.
          bool isUdf =  FS.z(alias, "udf.", true);
          if (isUdf)
          {
              alias = AQz.M(alias, alias.IndexOf(".") + 1);
              aliasMap.N(alias, ("udf." + alias));
              columnPaths.N(alias, ("udf." + alias));
          }

          foreach (EvdeFen.Sql.SqlExpression parameter in formula.GetParameters()) {
              string text = "";
              // When only "name(" has been written, the builder's length equals the name's length
              // plus one, which is how the first argument is told apart from the rest.
              bool isFirst = builder.W() == functionName.Length + 1;
              if (parameter is EvdeFen.Sql.SqlGeneralColumn) {
                  EvdeFen.Sql.SqlGeneralColumn column = (EvdeFen.Sql.SqlGeneralColumn) parameter;
                  // The column's type comes from the schema, and N checks it against the
                  // function's category before the text is written.
                  int dataType = schema.J(column.GetColumnName()).GetDataType();
                  N(functionName, category, isFirst, dataType);
                  text = prefix + "." + column.GetColumnName();
              }
              else if (parameter is EvdeFen.Sql.SqlValueExpression) {
                  EvdeFen.Sql.SqlValueExpression valueExpression = (EvdeFen.Sql.SqlValueExpression) parameter;
                  int dataType = valueExpression.GetParameterDataType();
                  bool quote = true;
                  N(functionName, category, isFirst, dataType);
                  String value;
                  value = valueExpression.GetParameterValueAsString();
                  // An empty value is written as two double quotes and is not passed to FS.fj.
                  // Other values of type 16 are quoted with FS.fj, and all other types go in as
                  // raw text.
                  if(FS.iS(value)) {
                      value = "\"\"";
                      quote = false;
                  }
                  text = dataType == 16 && quote == true ? FS.fj(value) : value;
              }
              else if (parameter is EvdeFen.Sql.SqlFormulaColumn) {
                  builder.pw(X((EvdeFen.Sql.SqlFormulaColumn) parameter, category, true, schema, prefix, false, aliasMap, columnPaths));
              }
              else throw BBB.i("500", "Function parameter is not supported.");
                
              if (!isFirst) {
                  builder.pw(", ");
              }
              builder.pw(text);
          }
          builder.pw(")");
          if (!(nested || skipAlias)) {
              builder.pw(" AS ").pw(alias);
          }
          String result;
          result = builder.ToString();
          return result;
      }

      /// <summary>
      /// Checks one argument's type against the function category. For string functions the first
      /// argument must be type 16. Later arguments of substring, left, right and replicate must be
      /// type 11, and later arguments of other string functions must be type 16. For mathematical
      /// functions every argument must pass R. Other categories are not checked. Example:
      /// SUBSTRING(name, 1, 3) passes only if name is type 16 and both 1 and 3 are type 11.
      /// </summary>
      public static void N(string functionName, string category, bool isFirst, int dataType)
      {
          if (FS.SG(category, "string"))
          {
              if (isFirst)
              {
                  if (dataType != 16)
                  {
                      throw BBB.i("500", "The requested string function perform an operation only on string input values.");
                  }
              }
              else if (FS.SG(functionName.ToLower(), "substring") || FS.SG(functionName.ToLower(), "left") || FS.SG(functionName.ToLower(), "right") || FS.SG(functionName.ToLower(), "replicate"))
              {
                  if (dataType != 11)
                  {
                      throw BBB.i("500", "The requested string function requires a number as second input value.");
                  }
              }
              else if (dataType != 16)
              {
                  throw BBB.i("500", "The requested string function perform an operation only on string input values.");
              }
          }
          else if (FS.SG(category, "mathematical") && !R(dataType))
          {
              throw BBB.i("500", "The requested mathematical function perform an operation only on a number input value.");
          }
      }

      /// <summary>
      /// True only for the seven type codes listed here, which the mathematical check accepts.
      /// </summary>
      public static bool R(int dataType)
      {
          System.Boolean isNumeric;
          isNumeric = (dataType == 11 || dataType == 8 || dataType == 7 || dataType == 15 || dataType == 10 || dataType == 2 || dataType == 12);
          return isNumeric;
      }

      /// <summary>
      /// Writes " GROUP BY " before the first item and ", " before each later one, so a query with
      /// no groups gives an empty string. Example: groups on a and b give " GROUP BY C.a, C.b"
      /// after schema mapping.
      /// </summary>
      private string BuildGroupBy()
      {
          AGB builder = new AGB();
          AQU<StatementAnalyzer.Gd> groupItems = query.f();

          Int32 index;
          index = 0;
          
          while ( index < groupItems.x()) {
              StatementAnalyzer.Gd item;
              item = groupItems.R(index);
              EvdeFen.Sql.SqlColumn column = item.S();
              builder.pw(builder.W() > 0 ? ", " : " GROUP BY ");
              String columnName;
              columnName = column.GetColumnName();
              try {
              		// A name that the schema's P rejects with Nc is kept as written instead of
              		// failing the query.
              		columnName = schema.P(columnName);
              }
              catch(Nc) {}
              builder.pw(collectionAlias).pw(".").pw(columnName);
              index++;
          }
          String result;
          result = builder.ToString();

          return result;
      }

      /// <summary>
      /// Returns the aliasMap field itself, so entries added by later builds show through it.
      /// </summary>
      public AQc G() {
          AQc result;
          result = aliasMap;  
          return result;
      }

      /// <summary>
      /// Writes the select list. When query.b() or query.bf() is true, the whole list becomes one
      /// VALUE projection; otherwise each item is added in order, separated by commas.
      /// </summary>
      private string BuildSelectList() {
          AGB builder = new AGB();
          if(query.b() || query.bf()) {
            this.AppendValueProjection(builder);
          } else {
            Int32 index;
            index = 0; 
            while(index < query.P().x()) {
                StatementAnalyzer.Gd item;
                item = query.P().R(index);
                EvdeFen.Sql.SqlColumn column = item.S();
                string columnName;
                columnName = column.GetColumnName();
                string alias, text;
                // A column name that contains a comma is written in brackets and needs an alias
                // that differs from it; otherwise the query fails with Expected alias name.
                if(columnName.Contains(",")) {
                  alias = column.GetAlias();
                  if(!FS.SG(columnName, alias)) {
                    if(builder.W() > 0)
                      builder.pw(", ");
                    builder.pw("[").pw(columnName).pw("] AS ").pw(alias);
                  } else
                    throw BBB.i("500", "Expected alias name.");
                } else
                if(column is EvdeFen.Sql.SqlGeneralColumn) {
                    this.AppendGeneralColumn(builder, column, columnName);
                } else if(column is EvdeFen.Sql.SqlFormulaColumn) {
                  EvdeFen.Sql.SqlFormulaColumn formula;
                  formula = (EvdeFen.Sql.SqlFormulaColumn) column;
                  string functionName;
                  functionName = formula.GetColumnName();
                  string category;
                  // The function's category comes from OperationBase.i().R on the lower-cased
                  // name. An empty category means the function is not a known one.
                  category = OperationBase.i().R(functionName.ToLower());
                  bool hasCategory;
                  hasCategory = !FS.iS(category);
                  // A document function ends the select list at once. query.q gets its alias,
                  // every select item's alias is recorded in aliasMap against its column name, and
                  // "*" is returned in place of anything built so far.
                  if(FS.SG(functionName, "document")) {
                    query.q(formula.GetAlias());
                    Int32 documentIndex;
                    documentIndex = 0; 
                    
                    while ( documentIndex < query.P().x())
                    {
                        StatementAnalyzer.Gd documentItem;
                        documentItem = query.P().R(documentIndex);
                        EvdeFen.Sql.SqlColumn documentColumn;
                        documentColumn = documentItem.S();
                        aliasMap.N(documentColumn.GetAlias(), documentColumn.GetColumnName());
                      documentIndex++;
                    }
                    return "*";
                  } else if(hasCategory) {
                    text = X(formula, category, false, schema, collectionAlias, false, aliasMap, columnPaths);
                    if(builder.W() > 0)
                      builder.pw(", ");
                    builder.pw(text);
                  } else if(FS.z(functionName, "udf.", true)) {
                    text = X(formula, null, false, schema, collectionAlias, false, aliasMap, columnPaths);
                    if(builder.W() > 0)
                      builder.pw(", ");
                    builder.pw(text);
                  }
                }
              index++;
            }
          }
          String result;
          result = builder.ToString();
          return result;
      }

      /// <summary>
      /// Appends one plain column: a literal (LiteralColumn) as "value alias", a wildcard as "*" or as a
      /// joined table's alias, or otherwise a document path.
      /// </summary>
      private void AppendGeneralColumn(AGB builder, EvdeFen.Sql.SqlColumn column, string columnName)
      {
          EvdeFen.Sql.SqlGeneralColumn general = (EvdeFen.Sql.SqlGeneralColumn) column;
          if(general is LiteralColumn)
          {
              LiteralColumn literal;
              literal = (LiteralColumn) general;

              if(builder.W() > 0)
                  builder.pw(", ");
              builder.pw(literal.K()).pw(" ").pw(literal.GetAlias());
          }
          else if(column is EvdeFen.Sql.SqlWildcardColumn)
          {
              if(builder.W() > 0)
                  builder.pw(", ");
              if(!FS.SG(tableName, column.GetTableName())) {
                builder.pw(column.GetTable().GetAlias());
                  hasTableWildcard = true;
              }
              else {
                builder.pw("*");
              }
          }
          else
          {
              String path;
              if( schema.d(columnName) ) {
                  path = schema.P(columnName);
              } else
                path = columnName;

              // An AS clause is added only when the alias differs from the column name; a column
              // given without an alias (the DELETE's read-back columns) takes its name as alias.
              if(general.GetAlias() == null) general.SetAlias(general.GetColumnName());
              // FS.ff is applied to the alias in both the AS clause and aliasMap, and the aliasMap
              // key is the lower-cased alias.
              String aliasClause = !FS.SG(general.GetColumnName(), general.GetAlias()) ? " AS " + FS.ff(general.GetAlias()) : "";
              aliasMap.N(general.GetAlias().ToLower(), FS.ff(general.GetAlias()));
              string separator = OperationBase.h.ToString();
              // An alias clause that contains the path separator is rejected with the error at the
              // end of this method.
              if(!aliasClause.Contains(separator)) {
                  if(!path.Contains(separator)) {
                      string source;
                      // A column read through a table whose alias differs from its name is written
                      // against that alias; any other column is written against C.
                      if(column.GetTable() != null && !FS.SG(column.GetTable().GetName(), column.GetTable().GetAlias()))
                          source = column.GetTable().GetAlias();
                      else
                          source = collectionAlias;

                      // A repeated path with no alias of its own gets the alias path_1, so the
                      // second read gets a distinct name. Selecting name twice writes C["name"]
                      // and then C["name"] AS name_1.
                      if(FS.iS(aliasClause) && columnPaths.ContainsKey(path)) {
                          aliasClause = " AS " + path + "_1";
                          aliasMap.N(path.ToLower(), path + "_1");
                      }
                      columnPaths.N(path, aliasClause);

                      // A path found among the column references set through c is written bare,
                      // without C and without brackets.
                      bool isReferenced = false;
                      if(columnRefs != null) {
                          foreach(GenericColumn reference in columnRefs) {
                              if(FS.SG(reference.i(), path)) {
                                  isReferenced = true;
                                  break;
                              }
                          }
                      }
                      path = isReferenced ? path + aliasClause : source + "[\"" + path + "\"]" + aliasClause;
                  }
                  else
                  {
                      // A nested path defaults its alias to the FS.ff form of the whole path and
                      // records its last part against the full path. It is written as C followed
                      // by the bracketed parts from QuotePath.
                      String lastPart;
                      lastPart = AQz.M(path, path.LastIndexOf(separator) + 1);
                      if(FS.iS(aliasClause)) {
                          aliasClause = " AS " + FS.ff(path);
                      }
                      aliasMap.N(path.ToLower(), FS.ff(path));

                      columnPaths.N(lastPart, path);
                      path = QuotePath(path);

                      path = collectionAlias + path + aliasClause;
                  }
                  if(builder.W() > 0)
                      builder.pw(", ");
                  builder.pw(path);
              } else
                  throw BBB.i("500", "Column aliases, cannot contain special characters like \'.\'");
          }
      }

      /// <summary>
      /// Writes VALUE { with one "alias": expression entry per item. Aggregates go through
      /// BuildAggregate, and plain columns are written as C and the schema path. When query.b() is
      /// true, a count entry under countAlias is appended before the closing brace. Example: column
      /// name with alias n and SUM over price with alias s give VALUE {"n": C.name, "s":
      /// SUM(C.price)}.
      /// </summary>
      private void AppendValueProjection(AGB target) {
          AGB builder = new AGB("VALUE {");
          Int32 index;
          index = 0;
          
          while ( index < query.P().x()) {
              StatementAnalyzer.Gd item;
              item = query.P().R(index);
              EvdeFen.Sql.SqlColumn column = item.S();
              string columnName;
              columnName = column.GetColumnName();
              // The builder already holds VALUE {, so a length beyond that means an entry has been
              // written and a comma is needed.
              if(builder.W() > "VALUE {".Length)
                  builder.pw(", ");
              if(column is EvdeFen.Sql.SqlFormulaColumn) {
                  string aggregate;
                  aggregate = BuildAggregate(column);
                  builder.pw(aggregate);
              }
              else if(column is EvdeFen.Sql.SqlGeneralColumn)
              {
                  String key;
                  key = "\"" + column.GetAlias() + "\": ";
                  columnName = schema.P(columnName);
                  builder.pw(key).pw(collectionAlias).pw(".").pw(columnName);
              }
              index++;
          }
          if(query.b()) {
            EvdeFen.Sql.SqlParser parser;
            // The count column comes from parsing a small SELECT, so it goes through the same
            // BuildAggregate path, where count(*) is written with 1 as its argument.
            parser = EvdeFen.Sql.SqlParser.Parse(FS.Vf("select count(*) as {0} from dummy", new string[] { countAlias }));
            builder.pw(", ").pw(BuildAggregate(parser.GetSelect().GetColumns().Get(0)));
          }
          builder.pw("}");
          target.pw(builder);
      }

      /// <summary>
      /// Splits a path on the separator and writes each part as a bracketed item. The parts before
      /// the first one that FS.rb accepts are joined back and looked up in the schema. Parts that
      /// FS.rb accepts are left unquoted only when that prefix is known. Example: parts a, b and 0
      /// give ["a"]["b"][0] when a joined to b is known, and ["a"]["b"]["0"] otherwise.
      /// </summary>
      private string QuotePath(string path)
      {
          string[] parts;
          parts = FS.Vo(path, OperationBase.h);
          
          int count;
          count = 0;
          AGB builder = new AGB();
          AGB joined = new AGB();
          String joinedPath;

          foreach(System.String part in parts)
          {
              if(FS.rb(part)) {
                  break;
              }
              joined.pw(count == 0 ? "" : OperationBase.h.ToString()).pw(part);
              count++;
          }
          joinedPath = joined.ToString();

          Boolean isKnown;
          isKnown = schema.d(joinedPath);

          foreach(System.String part in parts)
          {
              Boolean isIndex = FS.rb(part);
              String quote = !isIndex || !isKnown ? "\"" : "";
              builder.pw("[").pw(quote).pw(part).pw(quote).pw("]");
          }
          String result;
          result = builder.ToString();

          return result;
      }

      /// <summary>
      /// Writes "alias": followed by the function over its argument. A wildcard becomes 1, a column
      /// becomes C.name using the schema's name, and a value is quoted with FS.fj. Other arguments
      /// throw, and a name that the schema's J rejects with Nc is kept as written. Example: COUNT
      /// over the wildcard, aliased c, gives "c": COUNT(1).
      /// </summary>
      private string BuildAggregate(EvdeFen.Sql.SqlColumn column) {
          String functionName = column.GetFullName();
          String alias = column.GetAlias();
          String result = "\"" + alias + "\": ";
          AGB builder = new AGB(result);
          foreach(EvdeFen.Sql.SqlExpression parameter in ((EvdeFen.Sql.SqlFormulaColumn)column).GetParameters()) {
              if(parameter is EvdeFen.Sql.SqlGeneralColumn) {
                  EvdeFen.Sql.SqlGeneralColumn general = (EvdeFen.Sql.SqlGeneralColumn) parameter;
                  if(general is EvdeFen.Sql.SqlWildcardColumn) {
                      builder.pw(functionName).pw("(1");
                  } else {
                      String columnName;
                      columnName = general.GetColumnName();
                      try {
                          EvdeFen.Sql.ColumnInfo info;
                          info = schema.J(columnName);
                          columnName = info.GetColumnName();
                      }
                      catch(Nc) {}
                      builder.pw(functionName).pw("(").pw(collectionAlias).pw(".").pw(columnName);
                  }
              } else if(parameter is EvdeFen.Sql.SqlValueExpression) {
                  string value;
                  value = ((EvdeFen.Sql.SqlValueExpression)parameter).GetParameterValueAsString();
                  builder.pw(functionName).pw("(").pw(FS.fj(value));
              } else {
                  throw BBB.i("500", "Cannot perform aggregations over functions or expressions.");
              }
          }
          builder.pw(")");
          result = builder.ToString();

          return result;
      }

      /// <summary>
      /// Builds the WHERE text. The first condition writes " WHERE ..." and every later one the AND or
      /// OR that joins it to the one before, in the statement's order, with the parentheses of its
      /// OR groups.
      /// </summary>
      private string BuildWhere() {
          AGB builder = new AGB();
          foreach(ServiceFilter condition in query.e()) {
              string columnName;
              columnName = condition.d();
              string value;
              value = this.FormatValue(condition);
              string comparison = " " + QueryTranslator.GP.Y(condition.c()) + " ";
              EvdeFen.Sql.SqlLogicalOperator logicalOperator = condition.L();
              string target;
              // A BUILTIN: column name writes the text after the colon as it is, without C or
              // brackets. Any other name becomes C followed by its QuotePath form.
              if(FS.z(columnName, "BUILTIN:", true))
                  target = AQz.M(columnName, columnName.IndexOf(":") + 1);
              else
                  target = collectionAlias + QuotePath(columnName);
              // Opened and Closed give how many parentheses go before the target and after the
              // value. Example: a = 1 with Opened 1, followed by OR b = 2 with Closed 1, gives "
              // WHERE (C["a"] = 1 OR C["b"] = 2)" when both values are written raw.
              builder.pw(builder.W() == 0 ? " WHERE " : " " + QueryTranslator.GQ.A(logicalOperator) + " ").pw(new string('(', condition.Opened)).pw(target).pw(comparison).pw(value).pw(new string(')', condition.Closed));
          }
          String result;
          result = builder.ToString();
          return result;
      }
      /// <summary>
      /// Formats a condition's value by its column's data type, writing IN lists inside
      /// parentheses.
      /// </summary>
      private string FormatValue(ServiceFilter condition) {
          string result;
          EvdeFen.Sql.ColumnInfo info = condition.Y();
          string value = condition.A();
          EvdeFen.Sql.ComparisonType comparison = condition.c();
          if(info != null) {
              switch(info.GetDataType()) {
              case 5:
              case 16:
                  // In IN lists of type 5 or 16 each item is quoted: a and b become ("a", "b").
                  if(comparison == EvdeFen.Sql.ComparisonType.IN) {
                      AGB list = new AGB("(");
                      string[] items;
                      items = condition.Items;
                      foreach(string item in items) {
                          if(list.W() != 1)
                              list.pw(", ");
                          list.pw(FS.fj(item));
                      }
                      result = list.pw(")").ToString();

                      break;
                  }
                  result = FS.fj(value);
                  break;
              case 6:
                  // Type 6 values (each of an IN list's) are parsed and re-rendered using the
                  // timestamp setting before quoting.
                  if(comparison == EvdeFen.Sql.ComparisonType.IN) {
                      AGB dates = new AGB("(");
                      foreach(string item in condition.Items)
                          dates.pw(dates.W() == 1 ? "" : ", ").pw(FS.fj(NS.V(item).R(OperationBase.o(timestampSetting), true)));
                      result = dates.pw(")").ToString();
                      break;
                  }
                  result = FS.fj(NS.V(value).R(OperationBase.o(timestampSetting), true));
                  break;
              default:
                  // For other types the value goes in raw, and an IN value is wrapped in
                  // parentheses as it is, with no quoting of its items.
                  if(comparison == EvdeFen.Sql.ComparisonType.IN)
                      result = "(" + value + ")";
                  else
                      result = value;
                  break;
              }
          }
          else {
              // With no column info, a value that FS.ij accepts is written raw and any other value
              // is quoted with FS.fj.
              if(FS.ij(value))
                  result = value;
              else
                  result = FS.fj(value);
          }

          return result;
      }

      /// <summary>
      /// Sets the column references that AppendGeneralColumn checks; paths written before this call
      /// are not affected.
      /// </summary>
      public void c(EvdeFen.Sql.SqlCollection<GenericColumn> references) {
          columnRefs = references;
      }

      /// <summary>
      /// True once a wildcard of a table other than the main one has been written into the select
      /// list.
      /// </summary>
      public bool H() {
          Boolean result;
          result = hasTableWildcard;
          return result;
      }

      public bool J() {
          bool result = resultFlag;
          return result;
      }

      public string f() {
          string result = countAlias;
          return result;
      }
  }
}
