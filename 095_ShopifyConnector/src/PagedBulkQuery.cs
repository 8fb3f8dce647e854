/*
 * Builds the paged GraphQL select for a table. GetPageLimit sizes pages from field costs against
 * the MaxPointsPerCall budget. EmitColumn adds first/after variables and cursor fields per nesting
 * depth, and CanOrderBy pushes down at most one sort. With UseBulkApi set, BuildQuery turns
 * other:bulkXPath into per-depth prefixes before the base build runs, and AddColumnPath then maps
 * each column's bulk path to its name for JsonlDownloader.
 */
using EvdeFen.Sql;
using System;

namespace ShopifyConnector
{
  internal class PagedBulkQuery : SqlJsonQueryBuilder {
    private readonly bool useBulkApi;
    private readonly StringMap bulkFieldPaths = new StringMap();
    private readonly Dictionary2<int, string> bulkPathsByDepth = new Dictionary2<int, string>();
    private int sortCount = 0;

    public override int GetPageLimit() {

      // The point budget is the MaxPointsPerCall property, capped at 1000.
      int passedInBatchSize = System.Math.Min(1000, this.Connection.gY("MaxPointsPerCall", 50));

      // The cost polynomial of the query minus the budget is handed to FindRootFloor with 100.
      Polynomial costMap = new QueryCostCalculator(this.QueryBuilder, ParseFieldCosts(this.Table)).Calculate().Subtract(new Polynomial(passedInBatchSize, 0));
      int claculatedBatchSize = costMap.FindRootFloor(100);

      // The page size is clamped to 1 through 250, so a root of 0 gives 1 and a root of 400 gives
      // 250.
      int pageSize = System.Math.Max(System.Math.Min(claculatedBatchSize, 250), 1);
      return pageSize;

    }

    public PagedBulkQuery(QueryContext context) : base(context) {
      this.useBulkApi = StringUtil.xf(context.GetConnection().GetConnectionProperty("UseBulkApi"), false);
    }
   
    /// <summary>
    /// A cursor adds an after argument; every page sets first to that depth's page size (one above
    /// the deepest depth) and asks for cursors and hasNextPage to drive paging.
    /// </summary>
    public override void EmitColumn(string path, int depth, string cursor, string resultPath) {
      // Each depth has variables of its own (after_2, first_2, ...); a level above the deepest reads one parent a
      // page, so the deeper level's cursor, sent with that same page again, pages that parent's children only.
      string level = depth > 1 ? "_" + depth : "";
      if (!StringUtil.wy(cursor)) {
        this.Json.u("/json/variables/after" + level, cursor, JsonFormatter<JsonFormat>.Q);
        this.QueryBuilder.AddQueryFieldWithArgs("/", "$after" + level, "String");
        this.QueryBuilder.AddQueryFieldWithArgs(path, "after", "$after" + level);
      }

      // Depths below PaginationPaths.u() send 1, so their parents are read one per page. Only the
      // last depth uses its own page size from PageSizesByDepth.
      this.Json.u("/json/variables/first" + level, "" + (depth < this.PaginationPaths.u() ? 1 : this.PageSizesByDepth.I(depth)), JsonFormatter<JsonFormat>.Y);
      this.QueryBuilder.AddQueryFieldWithArgs("/", "$first" + level, "Int");
      this.QueryBuilder.AddQueryFieldWithArgs(path, "first", "$first" + level);

      this.QueryBuilder.AddQueryField(path + "/edges/cursor");
      this.QueryBuilder.AddQueryField(path + "/pageInfo/hasNextPage");
      // hasNextPage and cursor are registered as continuePagination_<depth> and
      // nextPageToken_<depth>, for example continuePagination_2, which keeps each depth's paging
      // values apart.
      this.PathsByColumn.h(resultPath + "/pageInfo/hasNextPage", "continuePagination_" + depth);
      this.PathsByColumn.h(resultPath + "/edges/cursor", "nextPageToken_" + depth);
    }

    public override bool CanOrderBy(SqlOrderSpec order) {
      // Only the first ORDER BY that the base accepts is pushed down, and sortCount makes every
      // later one return false. The sortKey value and its GraphQL type come from the column's
      // other:orderBy and other:orderByArgumentType.
      if (this.sortCount == 0 && base.CanOrderBy(order)) {
        EvdeFen.Sql.ColumnInfo sortColumn = ColumnInfoHelper.ee(order.GetResolvedColumnName(), this.Schema);
        this.Json.u("/json/variables/sortKey", sortColumn.GetExtraInfo("other:orderBy"), JsonFormatter<JsonFormat>.Q);
        this.QueryBuilder.AddQueryFieldWithArgs("/", "$sortKey", sortColumn.GetExtraInfo("other:orderByArgumentType"));
        this.QueryBuilder.AddQueryFieldWithArgs(this.PathsByIndex.I(this.PathsByIndex.u()), "sortKey", "$sortKey");
        if (order.GetOrder() == EvdeFen.Sql.SortOrder.Desc) {
          this.Json.u("/json/variables/reverse", "true", JsonFormatter<JsonFormat>.R);
          this.QueryBuilder.AddQueryFieldWithArgs("/", "$reverse", "Boolean");
          this.QueryBuilder.AddQueryFieldWithArgs(this.PathsByIndex.I(this.PathsByIndex.u()), "reverse", "$reverse");
        }

        this.sortCount++;
        return true;
      }

      return false;
    }

    protected override ConditionCompiler CreateCriteriaBuilder() {
      ConditionCompiler sql = new GraphQlFilterBuilder(this.Schema);
      return sql;
    }

    public static StringMap ParseFieldCosts(EvdeFen.Sql.TableInfo table) {

      StringMap result = new StringMap();

      // other:fieldCosts is a comma list of name=cost pairs, such as title=1,body=3. When it is
      // missing or empty the method throws, because the page size cannot be computed without
      // costs.
      string[] fieldCosts = StringUtil.Pq(table.GetExtraInfo("other:fieldCosts"), ",");
      if (fieldCosts == null || fieldCosts.Length == 0) {
        throw new ApiWrapperException("The other:fieldCosts table info is not specified. We can not honor the MaxPointsPerCall connection property without specifying the field costs.");
      }

      foreach (var ex in fieldCosts) {
        string[] pair = StringUtil.Pq(ex, "=");

        result.y(pair[0], pair[1]);
      }
      return result;
    }

    public override void BuildQuery() {
		if (this.useBulkApi) {
			// Prefixes are built from the segments Pq returns, starting at index 1. Each depth
			// stores all segments up to that depth, joined by slashes.
			string bulkPath = StringUtil.xo(this.Table.GetExtraInfo("other:bulkXPath"), "/json");
          	bulkPath = StringUtil.P(bulkPath, "/", false) ? bulkPath : "/" + bulkPath;
          	string[] segments = StringUtil.Pq(bulkPath, "/");

          	JsonWriter sb = new JsonWriter();
          	for (int depth = 1; depth < segments.Length; depth++)
          	{
            	sb.rW(segments[depth]);
            	this.bulkPathsByDepth.h(depth, sb.ToString());
            	sb.rW("/");
          	}
        }

      base.BuildQuery();
    }


    protected override void AddColumnPath(EvdeFen.Sql.ColumnInfo column) {
      base.AddColumnPath(column);
      if (this.useBulkApi) {
        string name = column.GetColumnName();
        // The column's other:depth, read through xq with bulkPathsByDepth.u() as the second
        // argument, picks the prefix. other:relativePath or the column name is then appended after
        // a slash.
        string path = this.bulkPathsByDepth.I(StringUtil.xq(column.GetExtraInfo("other:depth"), this.bulkPathsByDepth.u())) + "/" + StringUtil.xo(column.GetExtraInfo("other:relativePath"), name);
        this.bulkFieldPaths.y(path, name);
      }
    }
    

    public GraphQueryWriter GetQueryBuilder() { return this.QueryBuilder; }

    /// <summary>
    /// Maps each bulk field path to its column name. JsonlDownloader hands this map to its request
    /// builder.
    /// </summary>
    public StringMap GetClauses() { return this.bulkFieldPaths; }
  }
}
