/*
 * Deletes an ACL entry named by its full edit URL, which the add and list tools output as aclid.
 * The aclid must be non-empty and pass IsDocsFeedUrl before the delete call is made.
 */
using System;
using System.Data.SqlTypes;
namespace App.Sorting {
class DocsAclDeleteTool : DocsToolBase, IRequestHandler {
public void Execute(RequestContext context) {
if (FeatureChecker.B()) {
FeatureChecker.kL(context, null);
}
ahm = context;
string auth = X(context, DocsScope);
string aclId = context.ES("aclid");
if (FeatureChecker.tG(aclId)) {
throw ErrorFactory.h("DocsACLDeleteException", "The ACL Id must be specified.", new object[]{});
}
if (!IsDocsFeedUrl(aclId)) {
throw ErrorFactory.h("DocsACLDeleteException", "{0} is not a valid ACL Id.", new object[]{aclId});
}
string name = FeatureChecker.tL(StringHelper.D(aclId, aclId.LastIndexOf("/") + 1));
string url = aclId;
string response = "";
try {
response = N(csb, null, auth, url, "3.0");
// Success is written only after the call returns. A GoogleSheetsException skips it and is rethrown
// as a GoogleApiException.
context.uG("success", "true");
context.ua("Delete " + name, null);
}
catch (GoogleSheetsException ex) {
if (!FeatureChecker.tG(response)) {
throw new GoogleApiException(response);
}
throw new GoogleApiException(ex);
}
}
/// <summary>
/// Accepts an absolute URI whose scheme, host and port match DocsFeedUrl and that has no user info.
/// Scheme and host are compared ignoring case, and the path is not compared. Relative or unparsable
/// strings return false.
/// </summary>
private static bool IsDocsFeedUrl(string value) {
Uri target;
if (!Uri.TryCreate(value, UriKind.Absolute, out target)) {
return false;
}
Uri feed = new Uri(DocsFeedUrl);
return string.Equals(target.Scheme, feed.Scheme, StringComparison.OrdinalIgnoreCase) && string.Equals(target.Host, feed.Host, StringComparison.OrdinalIgnoreCase) && target.Port == feed.Port && string.IsNullOrEmpty(target.UserInfo);
}
public string GetHelpText() {
return "";
}
public DocsAclDeleteTool(){
}
}
}
