/*
 * Sends REST requests and picks a response reader for each kind. Token, delete, inventory put and
 * update requests get a single-value reader. Other requests get a JSON reader that maps page size,
 * current page and total_count into hidden row columns. For each row, o reads those paging values
 * once and counts rows. On a page's last row, when more pages remain and no limit is reached, it
 * sets rows@next. lz must run first so limit and resultsSoFar are parsed. Error handling turns
 * not-found replies into a short message error and HTML 400 or 404 replies into a hint about the
 * connection settings.
 */
using System;
using System.Linq;
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
using System.Xml.XPath;

internal class MagentoRequestOperation : HttpOperation {
  internal int i = -1;

  internal int X = -1;

  internal int M = -1;

  private int rowCount = 0;

  private int limit = -1;

  private int resultsSoFar = 0;

  public override void o (OperationContext context) {

  NamedValues row = context.MU();

  // A value of -1 means not yet read; it is set from the first row that carries the hidden column.
  if (this.i == -1) {
  this.i = pq.Ng(row.Ab("__totalCount__", 0), -1);
  }
  if (this.X == -1) {
  this.X = pq.Ng(row.Ab("__currentPage__", 0), -1);
  }
  if (this.M == -1) {
  this.M = pq.Ng(row.Ab("__pageSize__", 0), -1);
  }
  this.rowCount++;
  // With 45 total, page 2 and size 20, 2*20=40 < 45, so another page exists.
  if (this.X * this.M < this.i && this.rowCount <= this.M && ((JsonResponseReader) this.A).i.p().AF() == this.rowCount) {
  // A limit of -1 means no limit. With limit 50, resultsSoFar 40 and rowCount 10, 50 >= 50, so no
  // next link is set.
  if (!((this.limit <= 0 || this.rowCount + this.resultsSoFar >= this.limit) && this.limit != -1)) {
  string url = this.v.MC("url");

  // If the URL lacks the currentPage parameter, Replace returns it unchanged.
  string nextUrl = url.Replace("searchCriteria[currentPage]=" + this.X, "searchCriteria[currentPage]=" + (this.X + 1));

  if (!pq.Lb(nextUrl)) {
  url = nextUrl;
  // The value is the next URL, a bar, and the running count, such as url|40.
  context.CU("rows@next", url + "|" + (this.rowCount + this.resultsSoFar));
  }
  }
  }

  // Uses > rather than >=, so the row that reaches the limit is still output. With limit 50 and 40
  // earlier results, row 11 gives 51 and is dropped.
  if (!((this.limit <= 0 || this.rowCount + this.resultsSoFar > this.limit) && this.limit != -1)) {
  context.MJ();
  }
  }

  public override void lz (OperationContext context) {
  if (!pq.Lb(context.MC("limit"))) {
  this.limit = int.Parse(context.MC("limit"));
  }
  if (!pq.Lb(context.MC("resultsSoFar"))) {
  this.resultsSoFar = int.Parse(context.MC("resultsSoFar"));
  }
  base.lz(context);
  }

  public override ResponseReader UR () {
  string requestType = v.MC("requesttype");

  bool isTokenRequest = pq.NA(v.MC("isTokenRequest"), false);

  bool isUpdate = pq.NA(v.MC("isUpdate"), false);

  bool isDelete = pq.Np(requestType, "delete");

  bool isInventoryPut = pq.Np(requestType, "put") && pq.Np(v.MC("TableName"), "inventory");

  if (isDelete || isTokenRequest || isInventoryPut || isUpdate) {
  return new ResultValueReader(v, isTokenRequest, isUpdate);
  }
  JsonResponseReader parser = new JsonResponseReader(this.v, false);
  (parser.i).e(this);
  (parser.h).B("json/search_criteria/page_size", "__pageSize__");
  (parser.h).B("json/search_criteria/current_page", "__currentPage__");
  (parser.h).B("total_count", "__totalCount__");
  (parser.i).G(JsonRowReader.acl);
  parser.UF();
  return parser;
  }

  public override void UJ (System.Exception error) {

  string body = u.y();

  bool notFound = this.W.w() == 404 || (body != null && (body.Contains("No Record found") || body.Contains("Product with SKU") || body.Contains("Requested entity doesn't exist") || body.Contains("Requested product doesn't exist")));

  bool htmlError = (this.W.w() == 404 || this.W.w() == 400) && pq.Np(this.W.N(), "text/html; charset=UTF-8");

  if (htmlError) {
  throw new mo("500", "Something went wrong, no Magento API Data was received. verify your URL connection property is pointing to the magento2 API URL Base, or verify that the Schema property is set to Magento2 if you're connecting to a Magento2 instance.");
  }

  if (notFound) {
  // Adds 11 to skip "message": (10 characters) and its opening quote, then keeps the text up to
  // the next quote.
  if (body.Contains("\"message\":")) {
  body = XqV.h(body, body.IndexOf("\"message\":") + 11);

  body = XqV.i(body, 0, body.IndexOf("\""));
  }
  throw new ZG(body);
  }
  base.UJ(error);
  }

  public override void UP () {
  this.cqg.UX("application/json");

  this.cqg.d("application/json");
  }

  public MagentoRequestOperation () {
  }


}
}
