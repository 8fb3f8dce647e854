/*
 * Sends a NetSuite asyncAddList SOAP request. RequireValue first checks webservicesurl and record
 * entry 0. The header then gets authentication and preferences, and every indexed record fragment
 * is wrapped in an asyncAddList element for the configured nsversion. The request goes to the
 * versioned endpoint, and the reply is handed to SoapResponseReader with asyncstatusresult as both
 * the result path and the record path.
 */
namespace dno220X {
internal class AddListAsyncOperation : NetSuiteSoapOperation, IProviderOperation {
public string fI () {
string result = "";return result;}public void ft (qAx props) {
// The account check runs only after InitializeSoap and the header are done, so a missing accountid
// fails before any body text is assembled.
C = props;RequireValue ("webservicesurl");RequireValue ("record", 0);InitializeSoap ();Soap.K (GetWebServicesUrl ());Soap.g ("asyncAddList");Soap.Q (string.Format ("urn:messages_{0}.platform.webservices.netsuite.com", props.Do ("nsversion")));string header = Soap.v ();header +=  BuildPreferences (props);Soap.y (header);qGG body;int index;string response;SoapResponseReader parser;bool pushErrors;qTd<string> resultPaths, detailPaths, recordPaths;bool flag =  !xG.AI (props.Do ("accountid"));
if (!flag) {throw BnT.O ("AddListAsync", "An account must be specified in order to login to NetSuite.", new object[0]);}body =  new qGG ();body.su ( string.Format ("    <asyncAddList xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n", props.Do ("nsversion")));index = 0;
// Fragments go in index order from 0 up to the DG count for record, appended exactly as XN returns
// them.
for (; ; ) {flag = index < props.DG ("record");
if (!flag) {break;}body.su (props.XN ("record", index));index++;
continue; }body.su ("    </asyncAddList>\r\n");Soap.O ( body.ToString ());Soap.K ( this.GetEndpointUrl ());response = Soap.K ();parser =  new SoapResponseReader (props);pushErrors = false;flag =  xG.AI (props.Do ("pusherrors"));
// Q is called only when pusherrors is set, with false as the xG.Rt fallback.
if (!flag) {pushErrors = xG.Rt (props.Do ("pusherrors"), false);parser.Q (pushErrors);}resultPaths =  new qTd<string> ();resultPaths.Add ("/envelope/body/asyncaddlistresponse/asyncstatusresult");detailPaths =  new qTd<string> ();detailPaths.Add ("/envelope/body/asyncaddlistresponse/status/statusdetail");recordPaths =  new qTd<string> ();recordPaths.Add ("/envelope/body/asyncaddlistresponse/asyncstatusresult");parser.K (recordPaths);parser.C (detailPaths);parser.p (response, resultPaths);}}}
