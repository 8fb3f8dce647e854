using System;
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class SelectOperation : OperationBase, IOperation, IRowHandler {
  private Xqq internalNames = new Xqq();

  private bool isCountQuery = false;

  private string resultsSoFar = "0";

  private int resultCount = 0;

  private int limit = 0;

  private int pageSize = 100;

  private bool isCategoryTable = false;

  private Xqq pendingValues = new Xqq();

  public void lz (OperationContext context) {
  this.d(context);

  // The LIMIT is applied to the rows (with the WHERE and ORDER BY the service may not take), so every page is read.
  this.limit = -1;

  this.cta = eN.q(this.c, this.B, true);
  this.p.h(this.cta);
  // Page size is the LIMIT when it is smaller than T, otherwise T; e.g. LIMIT 30 with T 100 gives
  // 30.
  this.pageSize = (this.limit > 0 && this.limit < this.T ? this.limit : this.T);
  this.p.d(this.pageSize);

  string url = this.p.x();

  // rows@next holds "url|rowsSoFar" from the previous page, so the request resumes from that URL.
  if (!pq.Lb(this.c.MC("rows@next"))) {
  string[] next = pq.dg(this.c.MC("rows@next"), "|");

  this.resultsSoFar = next[1];

  this.resultCount = pq.Ng(this.resultsSoFar, 0);

  // The next page asks only for what remains of the LIMIT; e.g. LIMIT 250, 200 read, T 100 gives a
  // size of 50.
  url = this.SetPageSize(next[0], "Size]=", (this.limit > 0 && this.limit - this.resultCount < this.T) ? this.limit - this.resultCount : this.pageSize);
  }

  string repeatXPath = "";

  // Row repeat path priority: table SELECTXPATH, then the bare root for single objects or tables
  // in L(), otherwise the items array.
  if (!pq.Lb((this.cta).GetExtraInfo("OTHER:SELECTXPATH"))) {
  repeatXPath = (this.cta).GetExtraInfo("OTHER:SELECTXPATH");
  }
  else if (this.p.B() || this.L().ContainsKey(this.B.ToLower())) {
  repeatXPath = "/json/";
  }
  else {
  repeatXPath = "/json/items/";
  }
  this.isCountQuery = this.p.c();
  this.isCategoryTable = pq.Np(this.B, "productcategories");
  foreach (EvdeFen.Sql.ColumnInfo column in this.Q.B()) {
  eN.m("OTHER:INTERNALNAME", this.internalNames, column);
  eN.R(column, this.E, "OTHER:AGGREGATENAME", "aggregatepath#", "aggregatename#", repeatXPath);
  }
  this.AddMirroredCriteria(this.Q, context, this.R, "OTHER:MIRRORTOOUTPUT", this.csy);
  this.E.Ag("url", url);
  this.E.Ag("limit", pq.LS(this.limit));
  this.E.Ag("resultsSoFar", this.resultsSoFar);
  this.E.Ag("isCountQuery", pq.LC(this.isCountQuery));
  this.E.Ag("requesttype", "GET");
  this.E.Ag("repeatElementXPath", repeatXPath);

  // A record the path names that the store doesn't hold (404) is no row, not an error.
  try {
  this.c.lA(new MagentoRequestOperation(), this.E, this);
  }
  catch (ZG) when (this.p.B()) {
  }
  }

  private void AddMirroredCriteria (TableColumns table, OperationContext context, EvdeFen.Sql.SqlParser parser, string infoKey, Xqp<string[]> target) {
  foreach (EvdeFen.Sql.ColumnInfo column in table.B()) {
  string value = eN.Ra(parser.GetStatement().GetCriteria(), column.GetColumnName());

  if (!(pq.Lb(column.GetExtraInfo(infoKey)) || pq.Lb(value))) {
  target.Add(new string[] { column.GetColumnName(), value });
  }
  }
  }

  /// <summary>
  /// Replaces the number following marker up to the next '&amp;'; the +6 is the length of "Size]=",
  /// so only that marker works.
  /// </summary>
  private string SetPageSize (string url, string marker, int size) {
  int start = url.IndexOf(marker) + 6;

  string result = XqV.i(url, 0, start) + size;

  int end = start;
  while (end < url.Length && url[end] != '&') {
  end++;
  }
  result += XqV.i(url, end, url.Length);

  return result;
  }

  public void tH (NamedValues row) {
  if (this.isCountQuery) {
  this.c.CU("count", row.Mk("__totalCount__"));
  }
  else {
  if (this.isCategoryTable) {
  // Category rows come from a nested tree and are written by ReadCategories instead of the flat
  // mapping below.
  this.ReadCategories(row, "parent_id", "", 0, new aZm<int, int>());
  return;
  }
  for (int index = 0; index < this.csy.c(); index++) {
  row.Ag(this.csy.L(index)[0], this.csy.L(index)[1]);
  }

  XqK names = this.internalNames.Y();
  while (names.Hg()) {
  string name = (string) names.Hb();

  // Values are resolved through internal-name chains; pendingValues carries the values read along
  // a chain and is cleared after each row.
  this.CopyInternalValue(name.ToLower(), row, false, this.pendingValues);
  }

  this.pendingValues.Clear();

  // Custom attributes arrive as code/value pairs at indexes none, 1, 2, and so on; each becomes
  // its own column, stopping at the first missing code.
  string code = row.Mk("custom_attributes_attribute_code");

  if (!pq.Lb(code)) {
  string value = row.Mk("custom_attributes_value");

  this.c.CU(code, value);

  bool done = false;

  int attributeIndex = 1;
  while (!done) {
  code = row.Mk("custom_attributes_" + attributeIndex + "_attribute_code");

  if (pq.Lb(code)) {
  done = true;
  }
  else {
  try {
  try {
  value = row.Mk("custom_attributes_" + attributeIndex + "_value");
  }
  catch (mo exc) {
  string message = pq.wT(exc);

  value = "";

  // Only a multi-valued attribute is recovered, by joining its values with ", "; any other error
  // is rethrown.
  if (!message.StartsWith("More than one value is available for the attribute")) {
  throw;
  }
  int count = row.MP("custom_attributes_" + attributeIndex + "_value");
  for (int position = 0; position < count; position++) {
  if (value.Length == 0) {
  value += row.Ab("custom_attributes_" + attributeIndex + "_value", position);
  }
  else {
  value = value + ", " + row.Ab("custom_attributes_" + attributeIndex + "_value", position);
  }
  }
  }
  }
  finally {
  // Runs even when rethrowing, so the code is still written, with an empty value.
  this.c.CU(code, value);
  }
  }
  attributeIndex++;
  }
  }
  }
  this.c.MJ();
  }

  private void CopyInternalValue (string key, NamedValues row, bool pending, Xqq values) {
  string value = row.Ab(key, 0);

  // An empty value or the all-zero datetime falls back to the context value of the same key.
  if (pq.Lb(value) || pq.Np(value, "0000-00-00 00:00:00")) {
  value = this.c.MC(key);
  }

  if (value != null) {
  string name = (string) this.internalNames.K(key);

  if (this.internalNames.ContainsKey(name.ToLower())) {
  this.CopyInternalValue(name.ToLower(), row, true, values);
  }
  if (pending) {
  values.B(key, value);
  }
  else if (values.ContainsKey(key)) {
  row.Ag(name, (string) values.K(key));
  }
  else {
  row.Ag(name, value);
  }
  }
  }

  /// <summary>
  /// Reads sibling categories at one nesting level as parent_id, 1_parent_id, and so on, then
  /// recurses into each sibling's children_data_ prefix.
  /// </summary>
  private void ReadCategories (NamedValues row, string key, string prefix, int level, aZm<int, int> counts) {
  string path = prefix + key;

  int count = 0;
  while (!pq.Lb(row.Mk(path))) {
  this.WriteCategoryRow(row, path);

  count++;

  string index = count + "_";

  path = prefix + index + key;
  }

  level++;

  counts.q(level, count);

  // counts holds the sibling count per level; the loop bound is the count just stored for this
  // level.
  for (int child = 0; child < counts.u(level); child++) {
  string childPrefix = (child == 0 ? "" : child + "_");

  this.ReadCategories(row, key, prefix + childPrefix + "children_data_", level, counts);
  }
  }

  private void WriteCategoryRow (NamedValues row, string path) {
  this.c.CU("ParentId", row.Mk(path));

  this.c.CU("IsActive", row.Mk(pq.yj(path, "parent_id", "is_active")));

  this.c.CU("Level", row.Mk(pq.yj(path, "parent_id", "level")));

  this.c.CU("Name", row.Mk(pq.yj(path, "parent_id", "name")));

  this.c.CU("Id", row.Mk(pq.yj(path, "parent_id", "id")));

  this.c.CU("ProductCount", row.Mk(pq.yj(path, "parent_id", "product_count")));

  this.c.CU("Position", row.Mk(pq.yj(path, "parent_id", "position")));

  this.c.CU("CreatedAt", row.Mk(pq.yj(path, "parent_id", "created_at")));

  this.c.CU("UpdatedAt", row.Mk(pq.yj(path, "parent_id", "updated_at")));

  this.c.MJ();
  }

  public string tR () {
  return "";
  }

  public SelectOperation () {
  }


}
}
