/*
 * Sends a NetSuite asyncDeleteList SOAP request. It checks webservicesurl and the first record
 * entry, then builds an authenticated header with preferences. Every indexed record fragment is
 * placed inside asyncDeleteList for the configured nsversion and posted to the versioned endpoint.
 * The reader takes asyncstatusresult as both the result and the record path, with statusdetail
 * read from asyncdeletelistresponse/status.
 */
namespace dno220X {
internal class DeleteListAsyncOperation : NetSuiteSoapOperation, IProviderOperation {
public string fI () {
string result = "";return result;}public void ft (qAx props) {
C = props;RequireValue ("webservicesurl");RequireValue ("record", 0);InitializeSoap ();Soap.K (GetWebServicesUrl ());Soap.g ("asyncDeleteList");Soap.Q (string.Format ("urn:messages_{0}.platform.webservices.netsuite.com", props.Do ("nsversion")));string header = Soap.v ();header +=  BuildPreferences (props);Soap.y (header);qGG body;int index;string response;SoapResponseReader parser;bool pushErrors;qTd<string> resultPaths, detailPaths, recordPaths;bool flag =  !xG.AI (props.Do ("accountid"));
// A missing accountid is detected only after the SOAP client and header are prepared.
if (!flag) {throw BnT.O ("DeleteListAsync", "An account must be specified in order to login to NetSuite.", new object[0]);}body =  new qGG ();body.su ( string.Format ("    <asyncDeleteList xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n", props.Do ("nsversion")));index = 0;
for (; ; ) {flag = index < props.DG ("record");
// Each fragment from index 0 up to the DG count is appended unchanged, keeping the given order.
if (!flag) {break;}body.su (props.XN ("record", index));index++;
continue; }body.su ("    </asyncDeleteList>\r\n");Soap.O ( body.ToString ());Soap.K ( this.GetEndpointUrl ());response = Soap.K ();parser =  new SoapResponseReader (props);pushErrors = false;flag =  xG.AI (props.Do ("pusherrors"));
// pusherrors reaches the reader through Q only when the setting is present.
if (!flag) {pushErrors = xG.Rt (props.Do ("pusherrors"), false);parser.Q (pushErrors);}resultPaths =  new qTd<string> ();resultPaths.Add ("/envelope/body/asyncdeletelistresponse/asyncstatusresult");detailPaths =  new qTd<string> ();detailPaths.Add ("/envelope/body/asyncdeletelistresponse/status/statusdetail");recordPaths =  new qTd<string> ();recordPaths.Add ("/envelope/body/asyncdeletelistresponse/asyncstatusresult");parser.K (recordPaths);parser.C (detailPaths);parser.p (response, resultPaths);}}}
