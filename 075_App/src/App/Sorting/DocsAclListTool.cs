/*
 * Lists a document's ACL entries: it builds the acl feed URL from the id the same way the add tool
 * does, fetches it, and writes one output row per /feed/entry, labelled Item #1, Item #2 and so
 * on.
 */
using System;
using System.Data.SqlTypes;
namespace App.Sorting {
class DocsAclListTool : DocsToolBase, IRequestHandler {
public void Execute(RequestContext context) {
if (FeatureChecker.B()) {
FeatureChecker.kL(context, null);
}
ahm = context;
string auth = X(context, DocsScope);
string url = DocsFeedUrl;
string id = context.ES("id");
if (FeatureChecker.tG(id)) {
throw ErrorFactory.h("DocsACLListException", "The Id must be specified.", new object[]{});
}
// An id with no slash gets a leading /, as in the add tool.
string resourcePath = id.LastIndexOf("/") >= 0 ? StringHelper.D(id, id.LastIndexOf("/")) : "/" + id;
url = url + resourcePath + "/acl";
string response = "";
try {
response = N(Q, null, auth, url, "3.0");
}
catch (GoogleSheetsException ex) {
if (!FeatureChecker.tG(response)) {
throw new GoogleApiException(response);
}
throw new GoogleApiException(ex);
}
// Instantiate the XPath Helper
FeedReader reader = new FeedReader(context, response);
string entryPath = "/feed/entry";
int entryCount = reader.L(entryPath);
// XPath positions start at 1, so i runs from 1 to entryCount, and an empty feed writes no rows.
for (int i = 1; i <= entryCount; i++) {
// aclid is the entry's edit link href, the value DocsAclDeleteTool takes as its input.
context.uG("aclid", reader.j(entryPath + "[" + i + "]/link[@rel='edit']", "href"));
context.uG("updated", reader.j(entryPath + "[" + i + "]/updated", null));
context.uG("title", reader.j(entryPath + "[" + i + "]/title", null));
context.uG("role", reader.j(entryPath + "[" + i + "]/gAcl:role", "value"));
context.uG("scope", reader.j(entryPath + "[" + i + "]/gAcl:scope", "value"));
context.uG("type", reader.j(entryPath + "[" + i + "]/gAcl:scope", "type"));
context.ua("Item #" + i, null);
}
}
public string GetHelpText() {
return "";
}
public DocsAclListTool(){
}
}
}
