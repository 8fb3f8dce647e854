/*
 * Polls one NetSuite job through checkAsyncStatus. It requires webservicesurl and jobid and
 * authenticates the header like the list operations. It then sends a single jobId element for the
 * configured nsversion to the versioned endpoint. The reply goes to SoapResponseReader with
 * asyncstatusresult as the result and record path.
 */
namespace dno220X {
internal class CheckAsyncStatusOperation : NetSuiteSoapOperation, IProviderOperation {
public string fI () {
string result = "";return result;}public void ft (qAx props) {
// Unlike the list operations, the header gets a fixed preferences block with only
// ignoreReadOnlyFields set to true, so warningAsError, mandatory-field validation and
// triggerworkflows are never sent here.
C = props;RequireValue ("webservicesurl");RequireValue ("jobid");InitializeSoap ();Soap.K (GetWebServicesUrl ());Soap.g ("checkAsyncStatus");Soap.Q (string.Format ("urn:messages_{0}.platform.webservices.netsuite.com", props.Do ("nsversion")));string header = Soap.v ();header +=  "    <platformMsgs:preferences>\r\n      <platformMsgs:ignoreReadOnlyFields>true</platformMsgs:ignoreReadOnlyFields>\r\n    </platformMsgs:preferences>\r\n";Soap.y (header);qGG body;string response;SoapResponseReader parser;bool pushErrors;qTd<string> resultPaths, detailPaths, recordPaths;bool flag =  !xG.AI (props.Do ("accountid"));
// The body holds one jobId element and needs no loop. The statusdetail path is read from
// checkasyncstatusresponse/status rather than from the result element.
if (!flag) {throw BnT.O ("CheckAsyncStatus", "An account must be specified in order to login to NetSuite.", new object[0]);}body =  new qGG ();body.su (string.Format ("    <checkAsyncStatus xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n", props.Do ("nsversion")));body.su ( string.Format ("      <jobId>{0}</jobId>\r\n", props.Do ("jobid")));body.su ("    </checkAsyncStatus>\r\n");Soap.O ( body.ToString ());Soap.K ( this.GetEndpointUrl ());response = Soap.K ();parser =  new SoapResponseReader (props);pushErrors = false;flag =  xG.AI (props.Do ("pusherrors"));if (!flag) {pushErrors = xG.Rt (props.Do ("pusherrors"), false);parser.Q (pushErrors);}resultPaths =  new qTd<string> ();resultPaths.Add ("/envelope/body/checkasyncstatusresponse/asyncstatusresult");detailPaths =  new qTd<string> ();detailPaths.Add ("/envelope/body/checkasyncstatusresponse/status/statusdetail");recordPaths =  new qTd<string> ();recordPaths.Add ("/envelope/body/checkasyncstatusresponse/asyncstatusresult");parser.K (recordPaths);parser.C (detailPaths);parser.p (response, resultPaths);}}}
