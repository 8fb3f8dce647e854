/*
 * Shared helpers for the Docs tools. One resolves a resource id, either from the context or by
 * searching the Docs feed by title. Others build the Atom XML bodies the tools send. The constants
 * at the end supply the feed URL, the scope passed to X, and the namespaces and scheme URLs
 * written into those bodies.
 */
using System;
using System.Data.SqlTypes;
namespace App.Sorting {
class DocsToolBase : HttpMethods {
/// <summary>
/// An id in the context wins and no request is made. Otherwise the feed is searched by title, using
/// the folder feed when isFolder is true. The first returned entry whose title matches is the one
/// whose gd:resourceId is returned; no match throws DocsCoreException.
/// </summary>
protected internal string ResolveResourceId(RequestContext context, string title, bool isFolder) {
string id;
if (!FeatureChecker.tG(context.ES("id"))) {
id = context.ES("id");
return FeatureChecker.tL(StringHelper.D(id, id.LastIndexOf("/") + 1));
}
string auth = X(context, DocsScope);
string url = DocsFeedUrl + "?title=" + FeatureChecker.tq(title);
if (isFolder) {
url = DocsFeedUrl + "/-/folder?showfolders=true&title=" + FeatureChecker.tq(title);
}
// Appended after both URL forms; each already contains a '?', so it joins with '&'.
url += "&title-exact=true";
string response = "";
try {
response = N(Q, "", auth, url, "3.0");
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
for (int i = 1; i <= entryCount; i++) {
// Both titles are lowercased, so a returned "Report" matches a requested "report"; earlier entries
// win when several match.
if (reader.j(entryPath + "[" + i + "]/title", null).ToLower().Equals(title.ToLower())) {
string resourceId = reader.j(entryPath + "[" + i + "]/gd:resourceId", null);
return resourceId;
}
}
throw ErrorFactory.h("DocsCoreException", "{0} is invalid or does not exist.", new object[]{title});
}
protected internal string BuildEntryXml(string kind, string title) {
TextBuilder xml = new TextBuilder();
xml.bb("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
xml.bb("<entry" + " xmlns='" + AtomNamespace + "'" + " xmlns:docs='" + DocsNamespace + "'" + " >");
xml.bb("<category" + " scheme='" + KindSchemeUrl + "'" + " term='" + kind + "'" + "></category>");
// The title passes through FeatureChecker.tz before it is placed in the element, while kind is
// inserted as given.
xml.bb("<title>" + FeatureChecker.tz(title) + "</title>");
xml.bb("</entry>");
return xml.ToString();
}
protected internal string BuildEtagEntryXml(string etag, string title) {
TextBuilder xml = new TextBuilder();
xml.bb("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
// The etag is written straight into the gd:etag attribute; only the title goes through
// FeatureChecker.tz.
xml.bb("<entry" + " xmlns='" + AtomNamespace + "'" + " xmlns:docs='" + DocsNamespace + "'" + " xmlns:gd='" + GdNamespace + "'" + " gd:etag='" + etag + "'" + ">");
xml.bb("<title>" + FeatureChecker.tz(title) + "</title>");
xml.bb("</entry>");
return xml.ToString();
}
protected internal string BuildAclEntryXml(string role, string scope, string type) {
TextBuilder xml = new TextBuilder();
xml.bb("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
xml.bb("<entry" + " xmlns='" + AtomNamespace + "'" + " xmlns:gAcl='" + AclNamespace + "'" + " >");
xml.bb("<category" + " scheme='" + KindSchemeUrl + "'" + " term='" + AccessRuleSchemeUrl + "'" + "></category>");
xml.bb("<gAcl:role value='" + role + "'/>");
// Type is compared exactly, so only lowercase "default" takes this branch, which writes no value
// and ignores scope.
if (type.Equals("default")) {
xml.bb("<gAcl:scope type='default'/>");
}
else {
// For user, group and domain rules, scope goes through FeatureChecker.tz before it is placed in
// the value attribute.
xml.bb("<gAcl:scope " + "type='" + type + "' value='" + FeatureChecker.tz(scope) + "'/>");
}
xml.bb("</entry>");
return xml.ToString();
}
public DocsToolBase(){
}
public static string OutputIdSpec = "<output name=id desc='The identifier of the entry.'/>";
public static string OutputTitleSpec = "<output name=title desc='The title of the entry.'/>";
/// <summary>
/// Passed to X by every Docs tool before it makes a request.
/// </summary>
public static string DocsScope = "writely";
public static string DocsFeedUrl = "https://docs.google.com/feeds/default/private/full";
public static string AtomNamespace = "http://www.w3.org/2005/Atom";
public static string DocsNamespace = "http://schemas.google.com/docs/2007";
public static string GdNamespace = "http://schemas.google.com/g/2005";
public static string KindSchemeUrl = "http://schemas.google.com/g/2005#kind";
public static string AclNamespace = "http://schemas.google.com/acl/2007";
public static string AccessRuleSchemeUrl = "http://schemas.google.com/acl/2007#accessRule";
}
}
