/*
 * Sends a synchronous NetSuite addList SOAP request built from every indexed record fragment.
 * Validation, header setup, the account check and posting follow the same order as the async list
 * operations. The reply is read per writeresponse element. Unlike the async variants, it also
 * hands the reader the writeresponse/status path through XA, and its statusdetail path sits under
 * each writeresponse.
 */
namespace dno220X {
internal class AddListOperation : NetSuiteSoapOperation, IProviderOperation {
public string fI () {
string result = "";return result;}public void ft (qAx props) {
C = props;RequireValue ("webservicesurl");RequireValue ("record", 0);InitializeSoap ();Soap.K (GetWebServicesUrl ());Soap.g ("addList");Soap.Q (string.Format ("urn:messages_{0}.platform.webservices.netsuite.com", props.Do ("nsversion")));string header = Soap.v ();header +=  BuildPreferences (props);Soap.y (header);qGG body;int index;string response;SoapResponseReader parser;bool pushErrors;qTd<string> resultPaths, detailPaths, recordPaths;bool flag =  !xG.AI (props.Do ("accountid"));
// The loop starts at 0 and stops at the DG count, so with a count of 3 the fragments 0, 1 and 2
// land between the addList tags in that order.
if (!flag) {throw BnT.O ("AddList", "An account must be specified in order to login to NetSuite.", new object[0]);}body =  new qGG ();body.su (string.Format ("    <addList xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n", props.Do ("nsversion")));index = 0;
for (; ; ) {flag = index < props.DG ("record");
if (!flag) {break;}body.su (props.XN ("record", index));index++;
continue; }body.su ("    </addList>\r\n");Soap.O ( body.ToString ());Soap.K ( this.GetEndpointUrl ());response = Soap.K ();parser =  new SoapResponseReader (props);pushErrors = false;flag =  xG.AI (props.Do ("pusherrors"));
// Only when pusherrors is set is its value passed to the reader through Q, with false as the
// fallback.
if (!flag) {pushErrors = xG.Rt (props.Do ("pusherrors"), false);parser.Q (pushErrors);}resultPaths =  new qTd<string> ();resultPaths.Add ("/envelope/body/addlistresponse/writeresponselist/writeresponse");detailPaths =  new qTd<string> ();detailPaths.Add ("/envelope/body/addlistresponse/writeresponselist/writeresponse/status/statusdetail");recordPaths =  new qTd<string> ();recordPaths.Add ("/envelope/body/addlistresponse/writeresponselist/writeresponse");parser.XA ("/envelope/body/addlistresponse/writeresponselist/writeresponse/status");parser.K (recordPaths);parser.C (detailPaths);parser.p (response, resultPaths);}}}
