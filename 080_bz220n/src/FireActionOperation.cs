/*
 * Runs one named store action against the shop's REST API. It reads ActionName and Id from the
 * current row, looks up the lowercased name in a table of path templates, puts the id into the
 * path, gets an admin bearer token through a nested MagentoRequestOperation call, and sends the
 * request. The JSON reply is read with this object as row handler, whose handler methods do
 * nothing, so the result reported is only Success set to true. Actions must be registered before
 * the lookup, and the token fetched before the request goes out.
 */
using System;
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class FireActionOperation : IOperation, IResponseRowHandler {
  private MagentoConnection connection;

  private Xqq actions = new Xqq();

  public void lz (OperationContext context) {

  NamedValues settings = context.MF();

  pq.ys(context.MH(), settings, false);

  this.connection = ((MagentoConnection) context.MM("connection"));

  string baseUrl = settings.Mk("Url");

  string actionName = context.MU().Mk("ActionName");

  string id = context.MU().Mk("Id");

  // Stops before any network work if either the action name or the id is missing.
  if (pq.Lb(actionName) || pq.Lb(id)) {
  throw ProviderErrors.i("500", "Both ActionName and ObjectId are required.");
  }

  // Fills the table on each call, so it is ready for the lookup below.
  this.RegisterActions();

  // Keys are stored in lower case, so CancelOrder and cancelorder both find the same action.
  string key = actionName.ToLower();

  if (!this.actions.ContainsKey(key)) {
  throw ProviderErrors.i("500", "Action not supported");
  }

  bz220n.StoreAction action = (bz220n.StoreAction) this.actions.K(key);

  string path = action.p();

  if (pq.Lb(path)) {
  throw ProviderErrors.i("500", "Action not supported");
  }
  // Passes the action's operation list, such as "update,upsert", to the connection along with the
  // action name as given.
  this.connection.q(action.h(), actionName);

  // For cancelorder and id 42, the URL becomes baseUrl + "/rest/V1/orders/42/cancel".
  path = baseUrl + "/rest" + pq.yj(path, "{id}", id);

  ServiceRequest request = new ServiceRequest(settings);

  request.HK(path);

  string token = this.RequestAdminToken(context, settings, baseUrl);

  request.UU("Bearer " + token);

  HttpExchange httpCall = new HttpExchange(request);

  string json = new HttpRequestSender().q(httpCall);

  JsonRowReader reader = new JsonRowReader(context);
  reader.e(this);
  reader.p(json, "/json");

  context.MU().My("*");

  context.CU("Success", "true");

  context.MJ();
  }

  private void RegisterActions () {
  this.actions.B("cancelorder", new bz220n.StoreAction("/V1/orders/{id}/cancel", "update,upsert"));
  this.actions.B("emailorder", new bz220n.StoreAction("/V1/orders/{id}/emails", "insert"));
  this.actions.B("holdorder", new bz220n.StoreAction("/V1/orders/{id}/hold", "update,upsert"));
  this.actions.B("unholdorder", new bz220n.StoreAction("/V1/orders/{id}/unhold", "update,upsert"));
  this.actions.B("emailinvoice", new bz220n.StoreAction("/V1/invoices/{id}/emails", "insert"));
  this.actions.B("voidinvoice", new bz220n.StoreAction("/V1/invoices/{id}/void", "update,upsert"));
  this.actions.B("captureinvoice", new bz220n.StoreAction("/V1/invoices/{id}/capture", "update,upsert"));
  }

  /// <summary>
  /// Builds a separate POST request from a copy of the settings, marked as a token request, and
  /// runs it through context.CI. For token requests ResultValueReader writes the value into the
  /// token column, which is read from the first returned row.
  /// </summary>
  private string RequestAdminToken (OperationContext context, NamedValues settings, string baseUrl) {
  NamedValues request = context.MF();

  pq.ys(settings, request, true);

  request.Ag("isTokenRequest", "true");
  request.Ag("requesttype", "POST");
  request.Ag("postData", this.BuildTokenBody(request.Mk("user"), request.Mk("password")));

  string tokenPath = "/rest/V1/integration/admin/token";

  request.Ag("url", baseUrl + tokenPath);

  NamedValues[] rows = context.CI(new MagentoRequestOperation(), request);

  string token = rows[0].Mk("token");

  return token;
  }

  /// <summary>
  /// Writes the user and password as username and password fields under the /json root.
  /// </summary>
  private string BuildTokenBody (string user, string password) {
  JsonPathWriter json = new JsonPathWriter();
  json.w("/json/username", user, 1);
  json.w("/json/password", password, 1);

  string body = json.ToString();

  return body;
  }

  public string tR () {
  return null;
  }

  public void o (OperationContext context) {
  }

  public void w (afe<NamedValues> rows) {
  }

  public FireActionOperation () {
  }


}
/// <summary>
/// Pairs a path template containing {id} with a comma-separated list of operations the action
/// stands for.
/// </summary>
internal sealed class StoreAction {
  private string path;

  private string operations;

  public StoreAction (string path, string operations) {
  this.path = path;
  this.operations = operations;
  }

  public string p () {
  return path;
  }

  public string h () {
  return operations;
  }


}
}
