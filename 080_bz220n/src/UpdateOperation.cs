using System;
using System.Linq;
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
using System.Xml.XPath;

internal class UpdateOperation : OperationBase, IOperation, IRowHandler {
  internal afe<string[]> L = new afe<string[]>();

  public void lz (OperationContext context) {
  this.d(context);

  foreach (EvdeFen.Sql.ColumnInfo column in this.Q.B()) {
  if (column.GetIsKey() && !pq.Lb(column.GetExtraInfo("OTHER:INTERNALNAME"))) {
  this.L.Add(new string[] { column.GetColumnName(), column.GetExtraInfo("OTHER:INTERNALNAME") });
  }
  }

  this.cta = eN.q(this.c, this.B, true);
  this.p.h(this.cta);
  this.E.Ag("tablename", this.B);
  this.E.Ag("url", this.p.x());
  this.E.Ag("requesttype", "PUT");
  this.E.Ag("postdata", this.m(this.p.e()));

  this.c.lA(new MagentoRequestOperation(), this.E, this);
  }

  public string tR () {
  return null;
  }

  protected internal string m (afe<rB> changes) {
  afe<UrlValue> keys = new afe<UrlValue>();

  // Orders are always addressed by their "id" key; other tables use the statement's own keys.
  if (pq.Np(this.B, "orders")) {
  UrlValue key = this.p.G();
  key.E = "id";
  keys.Add(key);
  }
  else {
  keys = this.p.a();
  }

  // The current record is fetched first so the PUT body is built by modifying the full existing
  // object.
  string current = this.FetchCurrentRecord(keys);

  JsonTreeReader builder = new JsonTreeReader();

  Xqp<JsonNode> nodes = new Xqp<JsonNode>();

  Xqp<JsonNode> tree = builder.S("/json", "json", current, false);

  Xqe<rB> enumerator = changes.W();
  try {
  while (enumerator.MoveNext()) {
  rB change = enumerator.Current;

  EvdeFen.Sql.ColumnInfo column = change.sX();

  string value = change.sv();

  string[] path = pq.yd("/json/" + column.GetExtraInfo("OTHER:XPATH"), true, "/");

  string dataType = DbTypeNames.i(column.GetDataType());

  if (!pq.Lb(column.GetExtraInfo("OTHER:AGGREGATENAME"))) {
  // Aggregate columns drop the existing node and rebuild it, as an array when the value starts
  // with "[".
  JsonTreeWriter.e(tree, "/json/" + column.GetExtraInfo("OTHER:XPATH"));

  JsonTreeWriter.g(nodes, path, dataType, value, (pq.yu(value, "[", true) ? Xe<Xi>.J : Xe<Xi>.M), false, false, false);
  }
  else if (pq.NA(column.GetExtraInfo("OTHER:ISCUSTOMATTR"), false)) {
  // Custom attributes are located by matching the first child value to the column name; when
  // nothing matches, the empty node makes L(1) unusable.
  JsonNode attribute = this.FindCustomAttribute(change, tree);

  path = pq.yd(attribute.d.L(1).h, true, "/");

  JsonTreeWriter.e(tree, attribute.d.L(1).h);

  JsonTreeWriter.g(nodes, path, "", value, Xe<Xi>.J, false, false, false);
  }
  else {
  JsonTreeWriter.h(nodes, path, dataType, value, false, false, false);
  }
  }
  }
  finally {
    if (enumerator != null) ((System.IDisposable)enumerator).Dispose();
  }
  JsonTreeWriter.r(tree, nodes, 1);

  string required = (this.cta).GetExtraInfo("OTHER:INSERTREQUIRED");

  // A single INSERTREQUIRED wrapper, e.g. "product", nests the body under /json/product; a value
  // with ";" disables the prefix.
  string prefix = pq.Lb(required) || required.Contains(";") ? "" : (this.cta).GetExtraInfo("OTHER:INSERTREQUIRED") + "/";

  if (!pq.Lb(prefix)) {
  this.PrefixPaths(tree, prefix);
  }

  string body = JsonTreeWriter.Y(tree, false, true);

  return body;
  }

  private JsonNode FindCustomAttribute (rB change, Xqp<JsonNode> tree) {
  JsonNode empty = new JsonNode();

  if (tree.c() != 0) {
  foreach (JsonNode node in tree.L(0).d) {
  if (pq.Np(node.Q, "custom_attributes")) {
  foreach (JsonNode attribute in node.d) {
  if (pq.Np(attribute.d.L(0).j, change.sX().GetColumnName())) {
  return attribute;
  }
  }
  }
  }
  }

  return empty;
  }

  private void PrefixPaths (Xqp<JsonNode> nodes, string prefix) {
  foreach (JsonNode node in nodes) {
  node.h = pq.yj(node.h, "/json", "/json/" + prefix);

  // Nodes with u == -1 get 2 so the depth reflects the extra wrapper level.
  if (node.u == -1) {
  node.u = 2;
  }

  if (node.d.c() > 0) {
  this.PrefixPaths(node.d, prefix);
  }
  }
  }

  private string FetchCurrentRecord (afe<UrlValue> keys) {
  NamedValues request = this.c.MF();

  pq.ys(this.E, request, false);

  string[] urls = pq.dg(this.cta.GetExtraInfo("OTHER:SELECTURL"), ";");

  string url = eN.Rc(keys, urls);

  request.Ag("requestType", "GET");
  request.Ag("url", url);
  request.Ag("repeatElementXPath", "/json");
  request.Ag("isUpdate", "true");

  NamedValues[] rows = this.c.CI(new MagentoRequestOperation(), request);
  // An update with no existing record fails before any PUT is sent.
  if (rows.Length == 0) {
  throw ProviderErrors.i("500", "No records found.");
  }

  string result = rows[0].Mk("result");

  return result;
  }

  public void tH (NamedValues row) {
  for (int index = 0; index < this.L.AF(); index++) {
  string[] key = this.L.Cg(index);
  this.c.CU(key[0], row.Mk(key[1]));
  }
  // Each update reports exactly one affected row, followed by a second row carrying the response.
  this.c.MU().Ag("@affectedrows", "1");
  this.c.MJ();
  this.c.MU().Hv(row.Mz());
  this.c.MU().Mz(row.Mw());
  this.c.MJ();
  }

  public UpdateOperation () {
  }


}
}
