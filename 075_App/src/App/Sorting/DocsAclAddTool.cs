/*
 * Adds an ACL entry to a document: it checks id, scope, type and role, sends an XML entry to the
 * document's acl feed under DocsFeedUrl, and writes the returned entry's fields as one output row.
 * The aclid it writes is the entry's edit link href, the value DocsAclDeleteTool takes as its
 * aclid input.
 */
using System;
using System.Data.SqlTypes;
namespace App.Sorting {
class DocsAclAddTool : DocsToolBase, IRequestHandler {
public void Execute(RequestContext context) {
if (FeatureChecker.B()) {
FeatureChecker.kL(context, null);
}
ahm = context;
string auth = X(context, DocsScope);
string url = DocsFeedUrl;
string id = context.ES("id");
string scope = context.ES("scope");
string type = FeatureChecker.gC(context.ES("type"), "user");
if (!FeatureChecker.gS(type, "user") && !FeatureChecker.gS(type, "domain") && !FeatureChecker.gS(type, "group") && !FeatureChecker.gS(type, "default")) {
throw new GoogleApiException("Type should be set to one of these values: User, Group, Domain or default");
}
string role = FeatureChecker.gC(context.ES("role"), "reader");
if (!FeatureChecker.gS(role, "owner") && !FeatureChecker.gS(role, "reader") && !FeatureChecker.gS(role, "writer")) {
throw new GoogleApiException("Role should be set to one of these values: Owner, Reader or Writer");
}
bool sendEmails = FeatureChecker.gg(context.ES("sendemails"), true);
if (FeatureChecker.tG(id) || FeatureChecker.tG(scope)) {
throw ErrorFactory.h("DocsACLAddException", "The Id and scope must be specified.", new object[]{});
}
// Type and role are lowercased before the body is built, so the XML carries lowercase values
// whatever case was given.
string body = BuildAclEntryXml(role.ToLower(), scope, type.ToLower());
// An id with no slash becomes /id, so id abc is sent to DocsFeedUrl followed by /abc/acl.
string resourcePath = id.LastIndexOf("/") >= 0 ? StringHelper.D(id, id.LastIndexOf("/")) : "/" + id;
url = url + resourcePath + "/acl";
if (!sendEmails) {
// This is the only query string added to the URL, so it starts with ?.
url += "?send-notification-emails=false";
}
string response = "";
try {
response = N(HttpMethods.E, body, auth, url, "3.0");
}
catch (GoogleSheetsException ex) {
if (!FeatureChecker.tG(response)) {
throw new GoogleApiException(response);
}
throw new GoogleApiException(ex);
}
// Instantiate the XPath Helper
FeedReader reader = new FeedReader(context, response);
// Fields are written only when reader.q() returns "entry"; otherwise the handler returns without
// writing a row.
if (reader.q().Equals("entry")) {
context.uG("aclid", reader.j("/entry/link[@rel='edit']", "href"));
context.uG("updated", reader.j("/entry/updated", null));
context.uG("title", reader.j("/entry/title", null));
context.uG("role", reader.j("/entry/gAcl:role", "value"));
context.uG("scope", reader.j("/entry/gAcl:scope", "value"));
context.uG("type", reader.j("/entry/gAcl:scope", "type"));
context.uG("success", "True");
context.ua(scope + " added success", null);
}
}
public string GetHelpText() {
return "";
}
public DocsAclAddTool(){
}
}
}
