/*
 * Sends a synchronous NetSuite deleteList SOAP request. Every indexed record fragment goes inside
 * one deleteList element for the configured nsversion, under the same URL, header and account
 * checks as the other list operations. The reply is split per writeresponse. As in addList, the
 * per-record status path is passed through XA before the record and detail paths, and statusdetail
 * sits under each writeresponse.
 */
namespace dno220X {
internal class DeleteListOperation : NetSuiteSoapOperation, IProviderOperation {
public string fI () {
string result = "";return result;}public void ft (qAx props) {
C = props;RequireValue ("webservicesurl");RequireValue ("record", 0);InitializeSoap ();Soap.K (GetWebServicesUrl ());Soap.g ("deleteList");Soap.Q (string.Format ("urn:messages_{0}.platform.webservices.netsuite.com", props.Do ("nsversion")));string header = Soap.v ();header +=  BuildPreferences (props);Soap.y (header);qGG body;int index;string response;SoapResponseReader parser;bool pushErrors;qTd<string> resultPaths, detailPaths, recordPaths;bool flag =  !xG.AI (props.Do ("accountid"));
// The opening tag carries the message namespace for nsversion, so 2016_2 gives
// urn:messages_2016_2.platform.webservices.netsuite.com, matching the namespace given to Soap.Q.
if (!flag) {throw BnT.O ("DeleteList", "An account must be specified in order to login to NetSuite.", new object[0]);}body =  new qGG ();body.su ( string.Format ("    <deleteList xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n", props.Do ("nsversion")));index = 0;
for (; ; ) {flag = index < props.DG ("record");
// Records are appended in index order from 0 up to the DG count, with no change to their text.
if (!flag) {break;}body.su (props.XN ("record", index));index++;
continue; }body.su ("    </deleteList>\r\n");Soap.O ( body.ToString ());Soap.K ( this.GetEndpointUrl ());response = Soap.K ();parser =  new SoapResponseReader (props);pushErrors = false;flag =  xG.AI (props.Do ("pusherrors"));
// Q is skipped entirely when pusherrors is not set.
if (!flag) {pushErrors = xG.Rt (props.Do ("pusherrors"), false);parser.Q (pushErrors);}resultPaths =  new qTd<string> ();resultPaths.Add ("/envelope/body/deletelistresponse/writeresponselist/writeresponse");detailPaths =  new qTd<string> ();detailPaths.Add ("/envelope/body/deletelistresponse/writeresponselist/writeresponse/status/statusdetail");recordPaths =  new qTd<string> ();recordPaths.Add ("/envelope/body/deletelistresponse/writeresponselist/writeresponse");parser.XA ("/envelope/body/deletelistresponse/writeresponselist/writeresponse/status");parser.K (recordPaths);parser.C (detailPaths);parser.p (response, resultPaths);}}}
