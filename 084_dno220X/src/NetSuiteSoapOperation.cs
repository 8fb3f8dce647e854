/*
 * Base for the NetSuite SOAP operations. It checks required settings and validates the HTTPS web
 * services URL, which it also uses to build the versioned endpoint address. It prepares a
 * SoapClient whose header carries either a token passport signed with HMAC-SHA256 or an email and
 * password passport. The client is also given the platformMsgs, platformCore and platformCommon
 * namespaces for the configured nsversion. Subclasses assign their settings to C before calling
 * InitializeSoap, because every helper here reads settings through C.Do. Account ids get the same
 * upper-case, dash-to-underscore rule in both passports and the OAuth realm.
 */
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
namespace dno220X {
internal class NetSuiteSoapOperation : qf {
/// <summary>
/// Soap stays null until the first InitializeSoap call creates it; later calls reuse that client.
/// </summary>
protected internal SoapClient Soap = null;protected internal string ExtraText ="";protected internal string ExtraName ="";protected internal string ExtraValue ="";public NetSuiteSoapOperation() {
// Throws a Core error whose format "Specify a value for {0}" is filled with the setting name
// whenever xG.AI reports true for the value.
p (false); }public void RequireValue (string name) {
bool isSet =  !xG.AI (this.C.Do (name));
if (!isSet) {string module = "Core";string format = "Specify a value for {0}";object[] args  = new object[ 1];args[ 0] = name;throw BnT.O (module, format, args);}}public static string NormalizeAccountId (string accountId) {
string result;
// Ids with neither '-' nor '_' are returned untouched, case included. Otherwise the whole id is
// upper-cased and each '-' becomes '_', so "1234567-sb1" gives "1234567_SB1".
bool plain =  !accountId.Contains ("-") &&  !accountId.Contains ("_");
if (!plain) {accountId = accountId.ToUpper ().Replace ('-', '_');}result = accountId;return result;}public void RequireValue (string name, int index) {
// Checks the value XN returns for name and index. The list operations call it with record and 0,
// so only the first record entry is checked here.
bool isSet =  !xG.AI (this.C.XN (name, index));
if (!isSet) {string module = "Core";string format = "Specify a value for {0}";object[] args  = new object[ 1];args[ 0] = name;throw BnT.O (module, format, args);}}public string GetWebServicesUrl () {
string url =  this.C.Do ("webservicesurl");string result;bool ok =  !url.StartsWith ("http://");
if (!ok) {throw BnT.O ("Core", "An HTTPS URL must be used in order to connect to NetSuite Web Services.", new object[0]);}ok = url.StartsWith ("https://");
// This check runs after the scheme is ensured. A '/' found past position 0 in what qGJ.Ha returns
// raises the subdirectory error.
if (!ok) {url = "https://" + url;}ok = qGJ.Ha (url, 8).IndexOf ('/') <= 0;
if (!ok) {throw BnT.O ("Core", "Subdirectories cannot be specified in the Web services URL. Use only the root, for example, webservices.na1.netsuite.com.", new object[0]);}result = url;return result;}public string GetEndpointUrl () {
string url =  this.GetWebServicesUrl () + ("/services/NetSuitePort_" +  this.C.Do ("nsversion"));string result =  url;return result;}protected internal fi PrepareRequest (fp request) {
request.tH ("NONE");request.tP (true);request.Yk (Bnw.F);fi client =  new fi (request);fi result =  client;return result;}public void InitializeSoap () {
InitializeSoap (true);}public void InitializeSoap (bool withAuthentication) {
bool hasPassword, hasToken;string header;bool flag =  !(  Soap == null);
// The client is built from C only once, but h is called on every initialization before any header
// is set.
if (!flag) {  Soap =  new SoapClient (this.C);}  Soap.h ();flag =  !withAuthentication;
// Token credentials win when both sets are complete. With neither set the header is the empty
// string, and y is still called with it.
if (!flag) {hasPassword =  HasPasswordCredentials (this.C);hasToken =  HasTokenCredentials (this.C);header =  "";flag =  !hasPassword &&  !hasToken;
// The three prefixes are registered even when authentication is skipped, each with the same
// nsversion, e.g. urn:core_2016_2.platform.webservices.netsuite.com for platformCore.
if (!flag) {header =  hasToken ?  BuildTokenPassport ():  BuildPassport ();}  Soap.y (header);}  Soap.C ("platformMsgs", string.Format ("urn:messages_{0}.platform.webservices.netsuite.com",  this.C.Do ("nsversion")));  Soap.C ("platformCore", string.Format ("urn:core_{0}.platform.webservices.netsuite.com",  this.C.Do ("nsversion")));  Soap.C ("platformCommon", string.Format ("urn:common_{0}.platform.webservices.netsuite.com",  this.C.Do ("nsversion")));}protected internal string BuildTokenPassport () {
// The signature base string is account&consumerKey&tokenId&nonce&timestamp, and the HMAC key is
// consumerSecret&tokenSecret; both must use the same normalized account id that is sent in the
// XML.
string template =  "    <platformMsgs:tokenPassport>\r\n      <platformCore:account>{0}</platformCore:account>\r\n      <platformCore:consumerKey>{1}</platformCore:consumerKey>\r\n      <platformCore:token>{2}</platformCore:token>\r\n      <platformCore:nonce>{3}</platformCore:nonce>\r\n      <platformCore:timestamp>{4}</platformCore:timestamp>\r\n      <platformCore:signature algorithm=\"{5}\">{6}</platformCore:signature>\r\n    </platformMsgs:tokenPassport>\r\n";string timestamp =  string.Concat ( EG.x ().wf ());string nonce =  xG.M ();bool testMode =  !xG.AI (  this.C.Do ("__httptestfile"));string baseString, key, signature;byte[] hash;string result;bool flag =  !testMode;
// When __httptestfile is set, nonce and timestamp are fixed literals, so they do not vary between
// runs. Any exception while hashing or encoding the signature is wrapped in QueryValueException.
// Every XML value except the timestamp passes through xG.ub, and the algorithm attribute is
// HMAC_SHA256.
if (!flag) {nonce = "AAAAAAAAAA";timestamp = "1577836800";}string[] parts  =  new string[ 9];parts[ 0] =  NormalizeAccountId (  this.C.Do ("accountid"));parts[ 1] =  "&";parts[ 2] =  this.C.Do ("consumerkey");parts[ 3] =  "&";parts[ 4] =  this.C.Do ("tokenid");parts[ 5] =  "&";parts[ 6] = nonce;parts[ 7] =  "&";parts[ 8] = timestamp;baseString = string.Concat ( parts);key =  this.C.Do ("consumersecret") +  "&" +  this.C.Do ("tokensecret");signature =  "";try {hash = HmacSha256Signer.x (xG.kJ (baseString), xG.kJ (key));signature = xG.uQ (hash);} catch (System.Exception ex) {throw  new QueryValueException (ex);}string format = template;object[] args  =  new object[ 7];args[ 0] =  xG.ub ( NormalizeAccountId (this.C.Do ("accountid")));args[ 1] =  xG.ub ( this.C.Do ("consumerkey"));args[ 2] =  xG.ub ( this.C.Do ("tokenid"));args[ 3] =  xG.ub ( nonce);args[ 4] = timestamp;args[ 5] =  "HMAC_SHA256";args[ 6] =  xG.ub ( signature);template = string.Format (format, args);result = template;return result;}private string BuildPassport () {
// The role element appears only when roleid is set, and the BuildApplicationInfo text is placed
// before the passport. User, password, normalized account and role id pass through xG.ub.
string role =  xG.AI (  this.C.Do ("roleid")) ?  "" :  "      <platformCore:role internalId=\"" +  xG.ub (  this.C.Do ("roleid")) +  "\"/>\r\n";string template =  BuildApplicationInfo () +  "    <platformMsgs:passport>\r\n      <platformCore:email>{0}</platformCore:email>\r\n      <platformCore:password>{1}</platformCore:password>\r\n      <platformCore:account>{2}</platformCore:account>\r\n{3}    </platformMsgs:passport>\r\n";string format = template;string result;object[] args  =  new object[ 4];args[ 0] =  xG.ub (  this.C.Do ("user"));args[ 1] =  xG.ub (  this.C.Do ("password"));args[ 2] =  xG.ub (  NormalizeAccountId (this.C.Do ("accountid")));args[ 3] = role;template = string.Format (format, args);result = template;return result;}protected internal static bool HasPasswordCredentials (qAx props) {
// Needs user, password and accountid all set; any one missing gives false.
bool result;bool ok =  !xG.AI (props.Do ("user")) &&  !xG.AI (props.Do ("password")) &&  !xG.AI (props.Do ("accountid"));
if (!ok) {result = false;} else {result = true;}return result;}protected internal static bool HasTokenCredentials (qAx props) {
// All five of consumerkey, consumersecret, tokenid, tokensecret and accountid must be set for
// true.
bool result;bool ok =  !xG.AI (props.Do ("consumerkey")) &&  !xG.AI (props.Do ("consumersecret")) &&  !xG.AI (props.Do ("tokenid")) &&  !xG.AI (props.Do ("tokensecret")) &&  !xG.AI (props.Do ("accountid"));
if (!ok) {result = false;} else {result = true;}return result;}protected internal string BuildApplicationInfo () {
string info =  "";double version;string result;bool missing =  xG.AI (  this.C.Do ("nsversion"));
// Every '_' in nsversion becomes '.' and 2013.1 is the fallback passed to xG.n. The block is added
// only for a value of 2015.2 or more, so 2015.1 omits it and 2016.1 includes it.
if (!missing) {version = xG.n (  this.C.Do ("nsversion").Replace ('_', '.'), 2013.1, System.Globalization.CultureInfo.InvariantCulture);missing = !(version >= 2015.2);
if (!missing) {info =  "    <platformMsgs:applicationInfo>\r\n      <platformMsgs:applicationId>" +  GetApplicationId (  this.C) +  "</platformMsgs:applicationId>\r\n    </platformMsgs:applicationInfo>\r\n";}}result = info;return result;}private static string GetApplicationId (qAx props) {
string id =  props.Do ("applicationid");string result;bool isSet =  !xG.AI (id);
// The literal "YOUR-APPLICATION-ID" is used whenever applicationid is not set.
if (!isSet) {id = "YOUR-APPLICATION-ID";}result = id;return result;}protected internal static void ApplyOAuthHeader (qAx props, fp request) {
OAuthRequest oauth;qGf unused;string realm;bool missing =  xG.AI (props.Do ("client_id"));
// Does nothing unless client_id is set. The realm repeats NormalizeAccountId's rule inline, so
// "123_sb1" becomes "123_SB1", and is appended after the BfJ.e string built for GET and the url
// setting.
if (!missing) {oauth = OAuthRequest.wZ (props.DP ());oauth.qm (props);unused =  new qGf ();realm = props.Do ("accountid");missing =  !realm.Contains ("-") &&  !realm.Contains ("_");
if (!missing) {realm = realm.ToUpper ().Replace ('-', '_');}request.tV (BfJ.e (oauth, "GET", props.Do ("url")) +  ",realm=\"" + realm +  "\"");}}protected internal void ApplyConnectionSettings (qAx props) {
// The catalog instance is used only for the e call and is not kept.
RecordModelCatalog settings =  new RecordModelCatalog ();settings.e (props);}protected internal bool GetWarningAsError (qAx props) {
// Falls back to false both when the setting is unset and as the xG.Rt fallback.
bool result;bool missing =  xG.AI (props.Do ("warningAsError"));
if (!missing) {result = xG.Rt (props.Do ("warningAsError"), false);} else {result = false;}return result;}protected internal bool GetDisableMandatoryCustomFieldValidation (qAx props) {
// Same rule as warningAsError: false when unset or when xG.Rt falls back.
bool result;bool missing =  xG.AI (props.Do ("disableMandatoryCustomFieldValidation"));
if (!missing) {result = xG.Rt (props.Do ("disableMandatoryCustomFieldValidation"), false);} else {result = false;}return result;}protected internal bool GetIgnoreReadOnlyFields (qAx props) {
// Unlike the other two flags, this one falls back to true in both places.
bool result;bool missing =  xG.AI (props.Do ("ignoreReadOnlyFields"));
if (!missing) {result = xG.Rt (props.Do ("ignoreReadOnlyFields"), true);} else {result = true;}return result;}protected internal string BuildPreferences (qAx props) {
// The three flags are always written as lowercase true or false.
// runServerSuiteScriptAndTriggerWorkflows is added only when ParseVersion gives 2016.2 or more and
// triggerworkflows is set, so 2016.1 omits it whatever triggerworkflows holds.
double version =  ParseVersion (props.Do ("nsversion"));bool triggerWorkflows =  xG.Rt (props.Do ("triggerworkflows"), true);string result;string[] parts = new string[ 9];parts[ 0] =  "    <platformMsgs:preferences>\r\n      <platformMsgs:warningAsError>";parts[ 1] =  this.GetWarningAsError (props) ? "true" : "false";parts[ 2] =  "</platformMsgs:warningAsError>\r\n      <platformMsgs:disableMandatoryCustomFieldValidation>";parts[ 3] =  GetDisableMandatoryCustomFieldValidation (props) ? "true" : "false";parts[ 4] =  "</platformMsgs:disableMandatoryCustomFieldValidation>\r\n      <platformMsgs:ignoreReadOnlyFields>";parts[ 5] =  GetIgnoreReadOnlyFields (props) ? "true" : "false";parts[ 6] =  "</platformMsgs:ignoreReadOnlyFields>\r\n";parts[ 7] =  version >= 2016.2 &&  !xG.AI (props.Do ("triggerworkflows")) ?  ("      <platformMsgs:runServerSuiteScriptAndTriggerWorkflows>" +  string.Concat ( triggerWorkflows).ToLower () +  "</platformMsgs:runServerSuiteScriptAndTriggerWorkflows>\r\n") : "";parts[ 8] =  "    </platformMsgs:preferences>\r\n";
result = string.Concat (parts);return result;}public static  double ParseVersion (string version) {
// Only values longer than five characters with '_' at index 4 have underscores replaced, so
// "2016_2" becomes "2016.2" while "16_2" and "2016.2" pass unchanged. -1 is the fallback given to
// xG.n.
double value = -1;double result;bool notUnderscored =  version.Length <= 5 ||  !(version.IndexOf ('_') == 4);
if (!notUnderscored) {value = xG.n (version.Replace ('_', '.'), value, System.Globalization.CultureInfo.InvariantCulture);} else {value = xG.n (version, value, System.Globalization.CultureInfo.InvariantCulture);}result = value;return result;}}}
