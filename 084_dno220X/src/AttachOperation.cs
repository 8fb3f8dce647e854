/*
 * Builds an attach request linking one NetSuite record to another and passes the reply to a Bnl
 * parser. ft requires the web services URL plus both internal ids and record types. It fills a
 * fixed template whose {1}/{2} form the attachTo reference and {3}/{4} the attached record. Unlike
 * the list operations, it appends no preferences to the header, checks no account id and ignores
 * pusherrors. It reads only statusdetail elements and writeresponse results.
 */
namespace dno220X {
internal class AttachOperation : NetSuiteSoapOperation, vi {
public string fI () {
string result = "";return result;}public void ft (qAx props) {
C = props;RequireValue ("webservicesurl");RequireValue ("AttachToInternalId");RequireValue ("AttachToRecordType");RequireValue ("AttachmentInternalId");RequireValue ("AttachmentRecordType");InitializeSoap ();Soap.K (GetWebServicesUrl ());Soap.g ("attach");Soap.Q (string.Format ("urn:messages_{0}.platform.webservices.netsuite.com", props.Do ("nsversion")));string template =  "    <attach xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n      <attachReference xsi:type=\"platformCore:AttachBasicReference\">\r\n        <platformCore:attachTo xsi:type=\"platformCore:RecordRef\" platformCore:type=\"{1}\" platformCore:internalId=\"{2}\"/>\r\n        <platformCore:attachedRecord xsi:type=\"platformCore:RecordRef\"  platformCore:type=\"{3}\" platformCore:internalId=\"{4}\"/>\r\n      </attachReference>\r\n    </attach>\r\n";BnH soap =  Soap;string format = template;string response;Bnl parser;qTd<string> detailPaths, resultPaths;object[] args  =  new object[ 5];args[ 0] =  props.Do ("nsversion");args[ 1] =  props.Do ("attachToRecordType");args[ 2] =  props.Do ("attachToInternalId");args[ 3] =  props.Do ("attachmentRecordType");args[ 4] =  props.Do ("attachmentInternalId");soap.O ( string.Format ( format, args));Soap.K ( this.GetEndpointUrl ());response =  Soap.K ();parser =  new Bnl (props);detailPaths =  new qTd<string> ();detailPaths.Add ("/envelope/body/attachresponse/writeresponse/status/statusdetail");parser.C (detailPaths);resultPaths =  new qTd<string> ();resultPaths.Add ("/envelope/body/attachresponse/writeresponse");parser.p (response, resultPaths);}}}
