using System;
using System.Diagnostics.CodeAnalysis;
namespace bg220w
{
internal class SendMailObject:ProcedureOperationBase,ISendGridOperation,IResponseRowReceiver
{
public void jF(OperationContext context)
{
xa(context);;
Wf parser=new Wf(context);;
parser.m(this);;
string body;;
if(TextHelpers.oW(context.Tn("apikey")))
{
if(!TextHelpers.oW(context.Tn("")))
{
throw new OperationException("500","Stored Procedure requires API Key for authentication");;
}
}
connection=base.p.Mx();;
body=BuildBody(context);;
WW request=new WW(context.TT());;
pC client=new pC(request);;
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
this.personalizationRows=pRV.n(connection, base.k.Tn("Personalizations"), "", "", false, true);;
this.requestJson=new qX();;
while(this.personalizationRows.jo())
{
this.personalizationJson=new qX();;
if(!TextHelpers.oW(this.personalizationRows.Mc(this.personalizationRows.Ms("Subject"))))
{
this.personalizationJson.X("/json/subject", this.personalizationRows.Mc(this.personalizationRows.Ms("Subject")), WN<WH>.o);;
}
if(!TextHelpers.oW(this.personalizationRows.Mc(this.personalizationRows.Ms("SendAt"))))
{
this.personalizationJson.X("/json/send_at", TextHelpers.rQ(XD.Q(this.personalizationRows.Mc(this.personalizationRows.Ms("SendAt"))).rb()), WN<WH>.B);;
}
if(!TextHelpers.oW(this.personalizationRows.Mc(this.personalizationRows.Ms("DynamicTemplateData"))))
{
this.personalizationJson.L("/json/dynamic_template_data", this.personalizationRows.Mc(this.personalizationRows.Ms("DynamicTemplateData")));;
}
recipientFields =new string[6] { "ToEmail", "ToCCEmail", "ToBCCEmail", "To", "ToCC", "ToBCC"};;
for (i=0;i<recipientFields.Length;i++)
{
field=recipientFields[i];;
if(!TextHelpers.oW(this.personalizationRows.Mc(this.personalizationRows.Ms(field))))
{
AddParameters(this.personalizationRows.Mc(this.personalizationRows.Ms(field)));;
}
}
this.personalizationList.qT(this.personalizationJson.ToString()).qT(",");;
}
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
row=context.Tq();;
if(!TextHelpers.oW(row.Tl("FromEmail")))
{
this.requestJson.X("/json/from/email", row.Tl("fromemail"), WN<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("FromName")))
{
this.requestJson.X("/json/from/name", row.Tl("fromname"), WN<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("ReplyToEmail")))
{
this.requestJson.X("/json/reply_to/email", row.Tl("ReplyToEmail"), WN<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("ReplyToName")))
{
this.requestJson.X("/json/reply_to/name", row.Tl("ReplyToName"), WN<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("Subject")))
{
this.requestJson.X("/json/subject", row.Tl("subject"), WN<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("TemplateId")))
{
this.requestJson.X("/json/template_id", row.Tl("TemplateId"), WN<WH>.o);;
}
if(!TextHelpers.oW(row.Tl("SendAt")))
{
this.requestJson.X("/json/send_at", TextHelpers.rQ(XD.Q(row.Tl("sendat")).rb()), WN<WH>.B);;
}
AddParameters(row.Tl("content"));;
if(!TextHelpers.oW(row.Tl("attachmentpaths")))
{
paths=TextHelpers.rS(row.Tl("attachmentpaths"), @",");;
for(i=0;i<=(paths).Length-1;i++)
{
path=paths[i];;
content=TextHelpers.ok(Hi.Ip(context,path,2));;
try
{                    
fileName=TextHelpers.W(path);;
}
catch(Exception)
{
throw ErrorMessages.G("500","Could not get file name");;
}
this.requestJson.X("/json/attachments["+i+"]/filename", fileName, WN<WH>.o);;
this.requestJson.X("/json/attachments["+i+"]/content", content, WN<WH>.o);;
}
}
result=this.requestJson.ToString();;
}
catch(Exception e)
{
throw new OR(e);;
}
return result;
}
private void AddParameters(string source)
{
try
{
NamedValueItem[] rows=pRV.a(connection, source, source, "", true, true);;
for (int i=0; i<rows.Length; i++)
{
NamedValueItem row=rows[i];;
pKj procedure=TV.P(base.p, this.W);;
EvdeFen.Sql.SpParameterInfo parameter;;
EvdeFen.Sql.SpParameterInfo[] parameters =procedure.t();;
for ( int j=0; j < parameters.Length; j++) 
{
parameter = parameters[j];;
if(!TextHelpers.oW(row.Tl(parameter.GetParameterName())))
{
if (!TextHelpers.aj(parameter.GetParameterName(), "Content", true))
{
this.personalizationJson.X("/json/"+TextHelpers.ac(parameter.GetExtraInfo("other:internalname"), "[0]", "["+i+"]"), row.Tl(parameter.GetParameterName()), TV.JM(parameter.GetDataType(), WN<WH>.o));;
}
else
{
this.requestJson.X("/json/"+TextHelpers.ac(parameter.GetExtraInfo("other:internalname"), "[0]", "["+i+"]"), row.Tl(parameter.GetParameterName()), TV.JM(parameter.GetDataType(), WN<WH>.o));;
}
}
}
}
}
catch(Exception e)
{
throw new OR(e);;
}
}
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
internal qX personalizationJson;
internal Tu personalizationRows;
internal qX requestJson;
private bool failed=false;
private WjX personalizationList=new WjX("[");
}
}
