/*
 * Builds the JSON body for the SendGrid v3 mail/send endpoint from the current input row and its
 * personalization rows, posts it, and emits one result row with a Success column. jF drives the
 * work: it registers this object with a JsonResponseReader, opens connection, calls BuildBody, and
 * hands authorization to qWi.y, which passes a "Bearer " value built from apikey to the request.
 * BuildBody fills requestJson and one personalizationJson per row, and AddParameters sends each
 * procedure parameter into one of those two writers, so connection must be assigned before
 * BuildBody runs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
namespace bg220w
{
internal class SendMailObject:ProcedureOperationBase,ISendGridOperation,IResponseRowReceiver
{
public void jF(OperationContext context)
{
xa(context);;
JsonResponseReader parser=new JsonResponseReader(context);;
parser.m(this);;
string body;;
if(TextHelpers.oW(context.Tn("apikey")))
{
if(!TextHelpers.oW(context.Tn("")))
{
throw new OperationException("500","Stored Procedure requires API Key for authentication");;
}
}
// connection has to be set here, before BuildBody, because the personalization reader and
// AddParameters both query through it.
connection=base.p.Mx();;
body=BuildBody(context);;
RequestSettings request=new RequestSettings(context.TT());;
HttpRequestClient client=new HttpRequestClient(request);;
qWi.y(context, request);;
request.Qa("application/json");;
request.GH("https://api.sendgrid.com/v3/mail/send");;
client.m(body);;
client.P();;
context.BH("Success",failed?"False":"True");;
context.Ts();;
}
private string BuildBody(OperationContext context)
{
string[] recipientFields;;
string field;;
int lastComma;;
NamedValueItem row;;
string[] paths;;
int i;;
string path;;
string fileName;;
string content;;
string result;;
try
{
// The Personalizations value is read through connection into a row reader, and each row becomes
// one personalization object.
this.personalizationRows=AggregateInputReader.n(connection, base.k.Tn("Personalizations"), "", "", false, true);;
this.requestJson=new JsonBodyWriter();;
while(this.personalizationRows.jo())
{
// A fresh writer for each row keeps one personalization's fields out of the next one.
this.personalizationJson=new JsonBodyWriter();;
if(!TextHelpers.oW(this.personalizationRows.Mc(this.personalizationRows.Ms("Subject"))))
{
this.personalizationJson.X("/json/subject", this.personalizationRows.Mc(this.personalizationRows.Ms("Subject")), BodyValueKind<WH>.o);;
}
if(!TextHelpers.oW(this.personalizationRows.Mc(this.personalizationRows.Ms("SendAt"))))
{
// SendAt goes through DateTimeValue.Q, rb and rQ and is written with kind B, while the text fields
// use kind o.
this.personalizationJson.X("/json/send_at", TextHelpers.rQ(DateTimeValue.Q(this.personalizationRows.Mc(this.personalizationRows.Ms("SendAt"))).rb()), BodyValueKind<WH>.B);;
}
if(!TextHelpers.oW(this.personalizationRows.Mc(this.personalizationRows.Ms("DynamicTemplateData"))))
{
this.personalizationJson.L("/json/dynamic_template_data", this.personalizationRows.Mc(this.personalizationRows.Ms("DynamicTemplateData")));;
}
// Each recipient column whose value makes TextHelpers.oW return false is passed to AddParameters,
// which writes the non-Content parameters into this row's personalizationJson.
recipientFields =new string[6] { "ToEmail", "ToCCEmail", "ToBCCEmail", "To", "ToCC", "ToBCC"};;
for (i=0;i<recipientFields.Length;i++)
{
field=recipientFields[i];;
if(!TextHelpers.oW(this.personalizationRows.Mc(this.personalizationRows.Ms(field))))
{
AddParameters(this.personalizationRows.Mc(this.personalizationRows.Ms(field)));;
}
}
// Each personalization is appended with a trailing comma, so after rows p1 and p2 the list holds
// [p1,p2, and needs its last comma replaced to be closed.
this.personalizationList.qT(this.personalizationJson.ToString()).qT(",");;
}
// The list is tested against the bare [ it holds before any row is added; the else branch raises
// the required-personalization error.
if(!TextHelpers.CB(this.personalizationList.ToString(),@"["))
{
lastComma=this.personalizationList.L(",");;
this.personalizationList.S(lastComma, lastComma + (1), @"]");;
this.requestJson.L("/json/personalizations", this.personalizationList.ToString());;
}
else
{
throw new OperationException("500","The personalizations field is required and must have at least one personalization. ");;
}
// The top-level from, reply_to, subject, template_id and send_at fields come from the operation's
// current row, each written only when TextHelpers.oW returns false for its column.
row=context.Tq();;
if(!TextHelpers.oW(row.Tl("FromEmail")))
{
this.requestJson.X("/json/from/email", row.Tl("fromemail"), BodyValueKind<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("FromName")))
{
this.requestJson.X("/json/from/name", row.Tl("fromname"), BodyValueKind<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("ReplyToEmail")))
{
this.requestJson.X("/json/reply_to/email", row.Tl("ReplyToEmail"), BodyValueKind<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("ReplyToName")))
{
this.requestJson.X("/json/reply_to/name", row.Tl("ReplyToName"), BodyValueKind<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("Subject")))
{
this.requestJson.X("/json/subject", row.Tl("subject"), BodyValueKind<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("TemplateId")))
{
this.requestJson.X("/json/template_id", row.Tl("TemplateId"), BodyValueKind<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("SendAt")))
{
this.requestJson.X("/json/send_at", TextHelpers.rQ(DateTimeValue.Q(row.Tl("sendat")).rb()), BodyValueKind<WH>.B);;
}
// The content column also goes through AddParameters; parameters whose name aj matches to Content
// are written to requestJson.
AddParameters(row.Tl("content"));;
if(!TextHelpers.oW(row.Tl("attachmentpaths")))
{
paths=TextHelpers.rS(row.Tl("attachmentpaths"), @",");;
for(i=0;i<=(paths).Length-1;i++)
{
path=paths[i];;
content=TextHelpers.ok(LocalFiles.Ip(context,path,2));;
try
{                    
fileName=TextHelpers.W(path);;
}
catch(Exception)
{
throw ErrorMessages.G("500","Could not get file name");;
}
this.requestJson.X("/json/attachments["+i+"]/filename", fileName, BodyValueKind<WH>.o);;
this.requestJson.X("/json/attachments["+i+"]/content", content, BodyValueKind<WH>.o);;
}
}
result=this.requestJson.ToString();;
}
catch(Exception e)
{
// Any failure while building, including the OperationException raised for missing
// personalizations, reaches the caller wrapped in a ProcedureException.
throw new ProcedureException(e);;
}
return result;
}
/// <summary>
/// Reads source as aggregate rows through connection and, for each row i, walks the parameters of
/// the procedure from TV.P. Each parameter with a value in the row is written at /json/ plus its
/// other:internalname with [0] replaced by [i], so a name like x[0] becomes x[1] for the second
/// row; the value kind comes from TV.JM and the parameter's data type.
/// </summary>
private void AddParameters(string source)
{
try
{
NamedValueItem[] rows=AggregateInputReader.a(connection, source, source, "", true, true);;
for (int i=0; i<rows.Length; i++)
{
NamedValueItem row=rows[i];;
ProcedureParameterList procedure=TV.P(base.p, this.W);;
EvdeFen.Sql.SpParameterInfo parameter;;
EvdeFen.Sql.SpParameterInfo[] parameters =procedure.t();;
for ( int j=0; j < parameters.Length; j++) 
{
parameter = parameters[j];;
if(!TextHelpers.oW(row.Tl(parameter.GetParameterName())))
{
if (!TextHelpers.aj(parameter.GetParameterName(), "Content", true))
{
this.personalizationJson.X("/json/"+TextHelpers.ac(parameter.GetExtraInfo("other:internalname"), "[0]", "["+i+"]"), row.Tl(parameter.GetParameterName()), TV.JM(parameter.GetDataType(), BodyValueKind<WH>.o));;
}
else
{
this.requestJson.X("/json/"+TextHelpers.ac(parameter.GetExtraInfo("other:internalname"), "[0]", "["+i+"]"), row.Tl(parameter.GetParameterName()), TV.JM(parameter.GetDataType(), BodyValueKind<WH>.o));;
}
}
}
}
}
catch(Exception e)
{
throw new ProcedureException(e);;
}
}
/// <summary>
/// Throws with the current row's message column when failed is set; otherwise it does nothing.
/// </summary>
public void u(OperationContext context)
{
if(failed)
{
throw new OperationException("500",context.Tq().Tl("message"));;
}
}
public void g(pKY<NamedValueItem> rows)
{
}
public string jd()
{
string result=null;;
return result;
}
private sW connection;
internal JsonBodyWriter personalizationJson;
internal Tu personalizationRows;
internal JsonBodyWriter requestJson;
private bool failed=false;
/// <summary>
/// Starts as [ so that BuildBody can append each personalization and a comma after it.
/// </summary>
private TextBuilder personalizationList=new TextBuilder("[");
}
}
