/*
 * Runs one generic SendGrid REST call described by context settings (url, requesttype, postdata,
 * tablename and paging values) and turns the JSON response into rows. jF configures the request
 * and the JsonResponseReader, sends the request and sorts out HTTP failures. F receives response
 * bytes, keeps data in responseBody while responseBody.t() is below 1024, and feeds all of it to
 * decoder, and e forwards character chunks to the parser. For each parsed row, u checks for
 * errors, and ProcessRow then adds paging links, recipient custom fields and stats expansion
 * before context.Ts is called.
 */
using System;
using System.Text;
using System.Net;
using bg220w;
namespace bg220w {
internal class qWi:ISendGridOperation,IResponseRowReceiver,IResponseReceiver,IStatusReceiver,ITextReceiver
{
public void jF(OperationContext context)
{
decoder=new TextDecoder("UTF8",this);;
bool send=false;;
string errorResponse="";;
string repeatPath=TextHelpers.CO(context.Tn("repeatElementXpath"),"/json");;
string postData=context.Tn("postdata");;
string requestType=context.Tn("requesttype");;
limit=TextHelpers.CS(context.Tn("limit"),0);;
pageSize=TextHelpers.CS(context.Tn("pagesize"),0);;
url=context.Tn("url");;
RequestSettings request=new RequestSettings(context.TT());;
httpClient=new HttpRequestClient(request);;
httpClient.G(this);;
string contentType="application/json";;
request.E(contentType);;
request.GH(url);;
y(context,request);;
request.QG("AllowHTTPCompression=False");;
request.v("Accept-Encoding","URL");;
if(!TextHelpers.oW(context.Tn("tablename")))
{
tableName=context.Tn("tablename").ToLower();;
}
isRecipients=tableName.Equals("recipients");;
isNewMarketingCampaigns=TextHelpers.CA(context.Tn("isNMC"),false);;
isStatsTable=WjR.nd(tableName,"subuserstats")||WjR.nd(tableName,"categorystats")||tableName.StartsWith("statsby");;
WGf columns=null;;
// Every mapped column except conditions_* is re-keyed under repeatPath, so key email under
// /json/recipients becomes /json/recipients/email. For recipients, each custom_fields_value*
// column receives the next counter value 0, 1, 2 and so on under its mapped name, which
// ApplyCustomFields uses later to place values.
if(columnMap!=null)
{
columns=new WGf();;
WGG keys=columnMap.qT();;
int customFieldIndex=0;;
while(keys.qR())
{
string key=(string)keys.qp();;
if(!key.ToLower().StartsWith("conditions_"))
{
columns.y(repeatPath+"/"+key,columnMap.qT(key));;
if (isRecipients && key.StartsWith( "custom_fields_value"))
{
customFieldIndexes.y(columnMap.qT(key),(object)customFieldIndex++);;
}
}
}
if (isRecipients)
{
// Recipients responses also map /json/recipient_count to recipient_count, which ProcessRow reads
// to decide whether another page exists.
columns.y("/json/recipient_count","recipient_count");;
}
}
responseParser=new JsonResponseReader(context);;
responseParser.W(true);;
responseParser.LW(false);;
responseParser.f(JsonResponseReader.M);;
responseParser.m(this);;
responseParser.E(false);;
if (TextHelpers.CB(tableName,"groupsuppressions"))
{
responseParser.v(0);;
}
responseParser.Lb(true);;
responseParser.Lo(false);;
// With nextTokenUrl set, json/_metadata/next is mapped to rows@next, so the next-page link arrives
// as a column.
if(TextHelpers.CA(context.Tn("nextTokenUrl"),false))
{
WGf nextMap=new WGf();;
nextMap.y( "json/_metadata/next","rows@next");;
responseParser.P( nextMap );;
}
// For recipient updates, the existing record is fetched first from setupurl, with /id appended
// when recipientid is given, and its email value is added to postdata: postdata is shortened
// through WjR.Ms with 0 and Length-2, then ,"email":"…"}] is appended and stored back as postdata.
if (context.TB("recipientupdate")>0)
{
string id=context.Tn("recipientid");;
if (!TextHelpers.oW(id))
{
request.GH(context.Tn("setupurl")+"/"+id);;
}
else
{
request.GH(context.Tn("setupurl"));;
}
string email="";;
try
{
email=GetJsonValue(new pm().e(httpClient),"email");;
}
finally
{
// httpClient.G(this) is called again, as during setup, whether or not the fetch fails.
httpClient.G(this);;
}
postData=WjR.Ms(postData,0,postData.Length-2);;
postData=postData + ",\"email\":\""+email+"\"}]";;
context.BH("postdata",postData);;
}
if(requestType.Equals("GET"))
{
if (!TextHelpers.oW(context.Tn("resultsSoFar")))
{
resultsSoFar=int.Parse(context.Tn("resultsSoFar"));;
}
WGf aggregates=new WGf();;
if(!TextHelpers.oW(context.Tn("repeatElementXpath")))
repeatPath=context.Tn("repeatElementXpath");;
// Aggregate xpaths are placed under repeatPath and paired with their names, both lowercased.
for(int i=0;i<context.TB("aggregatexpaths");i++)
{
aggregates.y(repeatPath+"/"+context.Bx("aggregatexpaths",i).ToLower(),context.Bx("aggregatenames",i).ToLower());;
}
responseParser.LL( "json" );;
responseParser.Q(aggregates);;
if(!TextHelpers.oW(context.Tn("subrepeatElementXPath")))
responseParser.K(context.Tn("subrepeatElementXPath"));;
send=true;;
}
else
if(requestType.Equals("POST"))
{
request.Qa(contentType);;
httpClient.m(context.Tn("postdata"));;
send=true;;
}
else
if(requestType.Equals("PUT"))
{
request.Qa(contentType);;
httpClient.m(context.Tn("postdata"));;
send=true;;
}
else
if(requestType.Equals("PATCH"))
{
request.GH(url);;
request.Qa(contentType);;
httpClient.m(postData);;
send=true;;
}
else
if(requestType.Equals("DELETE"))
{
// DELETE is sent without a body.
send=true;;
}
// Any other request type leaves send false, so nothing is sent and no rows are produced.
if(send)
{
try
{
responseParser.l(columns,repeatPath,true);;
httpClient.r(requestType);;
responseParser.a();;
}
catch(OperationException ex)
{
string response=responseBody.u();;
bool parseError=true;;
// A GET 404, or a 500 whose body contains the generic SendGrid apology, ends quietly by clearing
// canContinue. Other 5xx responses, and a 403 on New Marketing Campaigns, throw explanatory
// messages. NoResponseException is rethrown. Otherwise the exception is kept in s when
// request.rr() makes oW return false.
if(httpClient.B()==404&&requestType.Equals("GET"))
{
parseError=false;;
canContinue=false;;
}
else
if(TextHelpers.oW(errorResponse)&&httpClient.B()==500&&response.Contains("Sorry, some unexpected error occurred."))
{
parseError=false;;
canContinue=false;;
}
else
if(TextHelpers.oW(errorResponse)&&(httpClient.B()>=500&&httpClient.B()<=599))
{
throw new OperationException(""+httpClient.B(),"There seems to be an internal server issue with SendGrid. Please make sure their service is running and try again later. If still having troubles please contact SendGrid support.");;
}
else
if(httpClient.B()==403&&isNewMarketingCampaigns)
{
throw new OperationException(""+httpClient.B(),"This table is only available for Legacy Marketing Campaigns. If your account only has access to New Marketing Campaigns, you will not be able to access this table.");;
}
else
if(ex is NoResponseException)
{
throw ex;;
}
else
if(!TextHelpers.oW(request.rr()))
{
s=ex;;
}
if(parseError)
{
// Setting the content type and resetting repeatPath to /json lets the saved error body be parsed
// from its root, and hasError makes u throw for the row that results.
responseParser.b(contentType);;
repeatPath="/json";;
hasError=true;;
errorResponse=response;;
responseParser.Z(errorResponse,repeatPath);;
}
}
finally
{
if(httpClient!=null)
{
// httpClient.s() runs whether or not the send failed.
httpClient.s();;
}
}
}
// An exception kept in s, whether from the catch above or from F during receipt, is raised here as
// a SendgridException.
if(s!=null)
{
throw new OperationException("SendgridException",TextHelpers.Tl(s));;
}
}
/// <summary>
/// Pulls one value out of a flat JSON object by text handling rather than a JSON parser: the text
/// goes through WjR.Ms with 2 and Length-2, is split with WjR.nc on commas and then on colons, and
/// TextHelpers.ac is applied with CRLF, quote and space. Only the first two pieces of each pair are
/// used.
/// </summary>
private string GetJsonValue(string json,string name)
{
json=WjR.Ms(json,2,json.Length-2);;
json=TextHelpers.ac(json,"\r\n","");;
string[] pairs=WjR.nc(json,",");;
pzA<string,string> values=new pzA<string,string>();;
foreach(string pair in pairs)
{
string[] parts=WjR.nc(pair,":");;
string key=TextHelpers.ac(TextHelpers.ac(parts[0],"\"","")," ","");;
string value=TextHelpers.ac(TextHelpers.ac(parts[1],"\"","")," ","");;
values.jZ(key,value);;
}
string result=values.ag(name);;
return result;
}
/// <summary>
/// For each of up to five condition slots present in the row, copies the field, value, operator and
/// and/or into numbered columns, so slot 0 becomes Conditions_Field_1 and so on. The operator codes
/// eq, gt, st and ne become =, &gt;, &lt; and != through CB tests, and other operators pass through
/// unchanged.
/// </summary>
private void MapConditions(OperationContext context)
{
if(context.Tq().Td("conditions_field")!=0)
{
for(int i=0;i<5;i++)
{
if(context.Tq().nY("conditions_field",i)!=null)
{
string field=context.Tq().nY("conditions_field",i);;
string value=context.Tq().nY("conditions_value",i);;
string op=context.Tq().nY("conditions_operator",i);;
string andOr=context.Tq().nY("conditions_and_or",i);;
if(TextHelpers.CB(op,"eq"))
op="=";;
if(TextHelpers.CB(op,"gt"))
op=">";;
if(TextHelpers.CB(op,"st"))
op="<";;
if(TextHelpers.CB(op,"ne"))
op="!=";;
context.Tq().nT("Conditions_Field_"+(i+1),field);;
context.Tq().nT("Conditions_Value_"+(i+1),value);;
context.Tq().nT("Conditions_Operator_"+(i+1),op);;
context.Tq().nT("Conditions_And_Or_"+(i+1),andOr);;
}
}
}
}
/// <summary>
/// Shared by the other operations: it passes "Bearer " plus apikey to request.Z, and throws a 500
/// OperationException when TextHelpers.oW(apikey) is true.
/// </summary>
public static void y(OperationContext context,RequestSettings request)
{
if(!TextHelpers.oW(context.Tn("apikey")))
{
request.Z("Bearer "+context.Tn("apikey"));;
}
else
{
throw new OperationException("500","Authorization properties not set up properly.");;
}
}
/// <summary>
/// Decides for each row whether the response is an error. hasError stays true once set and becomes
/// true when error_count is at least 1, parsed with int.Parse; otherwise it follows whether the
/// last status was between 500 and 599. On error, errors_message, either one value or a list joined
/// with CRLF, becomes the message, a generic text is used when the column is absent, and the status
/// code is thrown with it.
/// </summary>
public void u(OperationContext context)
{
NamedValueItem row=context.Tq();;
if(hasError||(!TextHelpers.oW(row.Tl("error_count"))&&int.Parse(row.Tl("error_count"))>=1))
hasError=true;
else
hasError=httpClient.B()>=500&&httpClient.B()<=599;;
if (hasError)
{
int errorCount=context.Tq().Td("errors_message");;
string message="";;
if(errorCount==0)
{
message="There seems to be an internal server issue with SendGrid. Please make sure their service is running and try again later. If still having trouble please contact SendGrid support.";;
}
else
{
WGA values=(WGA)(object)context.Tq().Tg();;
WGf indexes=(WGf)(object)context.Tq().Tu();;
object error=values.qs((int)indexes.qT("errors_message"));;
if(error is WGA)
{
WGA errors=(WGA)error;;
foreach(object item in errors)
{
message=message + (string)item + "\r\n";;
}
}    
else
message=(string)error;;
}
throw new OperationException(""+httpClient.B(),message);;
}
ProcessRow(context);;
}
public void g(pKY<NamedValueItem> rows)
{
}
private void ProcessRow(OperationContext context)
{
rowCount++;;
NamedValueItem row=context.Tq();;
row.TZ(true);;
// When persisted_recipients is present, only its first value is emitted, as id.
if (row.Td("persisted_recipients") > 0)
{
context.BH("id", row.nY("persisted_recipients", 0));;
context.Ts();;
}
else
{
MapConditions(context);;
// Paging is decided only on the row whose count equals responseParser.x().nH().
if (responseParser.x().nH() == rowCount)
{
if (isRecipients)
{
int recipientCount=TextHelpers.CS(row.Tl("recipient_count"),-1);;
// When rowCount + resultsSoFar is below recipient_count, page is bumped by 1, or added as page=2
// if absent. For example, ?page=1 with 100 of 250 rows gives ?page=2|100.
if (rowCount + resultsSoFar < recipientCount)
{
url=b(url,"page",1,2,true);;
nextPageUrl=url + "|" + (rowCount + resultsSoFar);;
}
}
else
if (TextHelpers.CB(tableName,"MarketingCampaigns") || pageSize > 0)
{
// A full page, meaning a total divisible by pageSize (10 when pageSize is zero), sets offset to
// the total, so resultsSoFar 20 plus 10 rows gives offset=30.
if ((resultsSoFar + rowCount) % (pageSize > 0 ? pageSize : 10) == 0)
{
url=b(url ,"offset",resultsSoFar + rowCount,resultsSoFar + rowCount,false);;
nextPageUrl=url + "|" + (rowCount + resultsSoFar);;
}
}
else
if ((TextHelpers.CB(tableName,"Messages") || TextHelpers.CB(tableName,"MessageEvents")) && rowCount >= 1000)
{
url=b(url , "offset",1000 + resultsSoFar,1000 + resultsSoFar,false);;
nextPageUrl=url + "|" +	(1000 + resultsSoFar);;
}
}
if( isRecipients )
this.ApplyCustomFields( row );;
if (!TextHelpers.oW(nextPageUrl))
{
// Once custom fields have widened the row, rows@next goes at slot maxColumnIndex +
// customFieldIndexes.qY() + 1, after the custom-field slots.
if (maxColumnIndex == 0)
{
row.nT("rows@next", nextPageUrl);;
}
else
{
((WGf)(object)row.Tu()).y("rows@next", (object)(maxColumnIndex + customFieldIndexes.qY() + 1));;
((WGA)(object)row.Tg()).i(maxColumnIndex + customFieldIndexes.qY() + 1, nextPageUrl);;
}
}
if (isStatsTable)
{
ExpandRows(context, row);;
}
else
{
context.Ts();;
}
}
}
/// <summary>
/// On the first recipients row, records the highest existing column index in maxColumnIndex. A
/// single custom-field name is pointed at the custom_fields_value column. For a list of names, each
/// name known in customFieldIndexes gets its i-th value at maxColumnIndex plus its counter plus 1,
/// so with a maximum of 7 and counter 0 the value goes to slot 8.
/// </summary>
private void ApplyCustomFields(NamedValueItem row)
{
WGf indexes=(WGf)(object)row.Tu();;
if(!maxIndexComputed)
{
maxIndexComputed=true;;
WGG keys=indexes.qT();;
while(keys.qR())
{
string key=(string)keys.qp();;
if((int)indexes.qT(key)>maxColumnIndex)
maxColumnIndex=(int)indexes.qT(key);;
}
}
if (indexes.ContainsKey("custom_fields_name"))
{
WGA values=(WGA)(object)row.Tg();;
object names=values.qs((int)indexes.qT("custom_fields_name"));;
if( names is string)
{
if (indexes.ContainsKey("custom_fields_value"))
{
indexes.y(names, (int)indexes.qT("custom_fields_value"));;
}
}
else
if( names is WGA )
{
values.qT(maxColumnIndex+customFieldIndexes.qY()+2);;
for (int i=0; i<((WGA)names).y();i++)
{
string name=(string)((WGA)names).qs(i);;
if (indexes.ContainsKey("custom_fields_value") && customFieldIndexes.ContainsKey(name))
{
WGA fieldValues=(WGA)values.qs((int)indexes.qT("custom_fields_value"));;
string fieldValue=(string)fieldValues.qs(i);;
indexes.y(name,(maxColumnIndex + (int)customFieldIndexes.qT(name) + 1));;
values.i(maxColumnIndex + (int)customFieldIndexes.qT(name) + 1, fieldValue);;
}
}
}
}
}
/// <summary>
/// Builds row.Td("type") new rows, each a copy of the source made via aZ, and gives row i the i-th
/// value of every column whose Td count is above 1. Each built row is then copied into the current
/// row, after Tu(null), and context.Ts is called.
/// </summary>
private void ExpandRows(OperationContext context, NamedValueItem row)
{
pKY<NamedValueItem> rows=new pKY<NamedValueItem>();;
for (int i=0;i<row.Td("type");i++)
{
rows.Add(context.TH());;
rows.BT(i).TZ(true);;
TextHelpers.aZ(row,rows.BT(i),false);;
foreach( string name in row.Td())
{
if (row.Td(name)>1)
{
rows.BT(i).nT(name,row.nY(name,i));;
}
}
}
using(WGB<NamedValueItem> enumerator=rows.S())
{
while(enumerator.MoveNext())
{
NamedValueItem item=enumerator.Current;;
context.Tq().Tu((string)null);;
TextHelpers.aZ(item,context.Tq(),false);;
context.Ts();;
}
}
}
/// <summary>
/// Sets or bumps one query parameter. A case-insensitive name match becomes value, or old + value
/// when increment is true, and int.Parse throws for a non-numeric old value; if the name is absent,
/// name=defaultValue is appended. For example, b("u?Page=3","page",1,2,true) gives u?page=4 and
/// b("u","offset",30,30,false) gives u?offset=30.
/// </summary>
public static string b(string url, string name, int value, int defaultValue, bool increment)
{
TextBuilder builder=null;;
string[] parts=TextHelpers.rS(url,"?");;
string query="";;
if(parts.Length>1)
query=parts[1];;
string[] parameters = TextHelpers.oW(query) ? new string[0] : TextHelpers.rS(query , "&");;
string lowerName=name.ToLower();;
int index=0;;
bool found=false;;
foreach (string parameter in parameters)
{
string[] pair=TextHelpers.rS(parameter,"=");;
if (pair[0].ToLower().Equals(lowerName))
{
parameters[index]=name + "=" + (increment ? int.Parse(pair[1])+value : value);;
found=true;;
break;;
}
else
index++;;
}
builder=new TextBuilder(parts[0]);;
bool first=true;;
foreach (string parameter in parameters)
{
builder.qT(first ? "?":"&");;
first=false;;
builder.qT(parameter);;
}
if (!found)
{
builder.qT(first ? "?":"&");;
builder.qT(name).qT("=").qT((object)defaultValue);;
}
string result=builder.ToString();;
return result;
}
public string jd()
{
string result=null;;
return result;
}
public void Ho(WGf columns)
{
columnMap=columns;;
}
public void p(int code)
{
}
public void Y(int code,string text)
{
}
public void p(string name,int code,string text)
{
}
public void T(int code,string text)
{
}
public void q(int code,string text)
{
}
/// <summary>
/// A content-type response header switches the parser's content type to the header's value.
/// </summary>
public void x(string name,string value)
{
if(TextHelpers.CB(name,"content-type"))
responseParser.b(value);;
}
public void R(int code,string name,string value)
{
}
public void H(string name,bool[] flags)
{
}
public void I(string first,string second,string third,string fourth,string fifth,bool flag)
{
}
public void F(byte[] data,string first,string second,string third,bool[] flags)
{
}
public void R(string text)
{
}
public void Y(int code)
{
}
public void Y(string name,int code,string text)
{
}
public void F(int type,long position,int length,byte[] data)
{
// Only type-1 data is handled; failures are kept in s and raised after the send in jF.
if(type==1)
{
try
{
if(responseBody.t()<1024)
{
responseBody.Q(data);;
}
decoder.y(data,0,data.Length);;
}
catch(Exception ex)
{
this.s=ex;;
}
}
}
public void e(char[] buffer,int offset,int count)
{
responseParser.e(buffer,offset,count);;
}
/// <summary>
/// Returns canContinue, which the catch in jF clears for a GET 404 or the generic SendGrid 500
/// body.
/// </summary>
public bool Q()
{
bool result=canContinue;;
return result;
}
private HttpRequestClient httpClient;
private JsonResponseReader responseParser;
private bool isRecipients;
protected internal Exception s;
private WGf columnMap;
private bool isStatsTable;
private TextDecoder decoder;
private bool isNewMarketingCampaigns;
private int rowCount=0;
private int resultsSoFar=0;
private string url="";
private bool hasError=false;
private string tableName="";
private WGf customFieldIndexes=new WGf();
private bool maxIndexComputed=false;
private int maxColumnIndex=0;
private string nextPageUrl="";
private ByteBuffer responseBody=new ByteBuffer();
private bool canContinue=true;
private int limit=0;
private int pageSize=0;
}
}
