/*
 * Sends a test of a SendGrid campaign to the To address by posting to
 * campaigns/{Campaign_ID}/schedules/test, then emits a row whose Success column reflects failed.
 * When executor.d throws, failed is set and the text from executor.Q is parsed at /json/errors/,
 * so u then throws with the message column of the parsed row.
 */
using System;
using System.Diagnostics.CodeAnalysis;
namespace bg220w
{
internal class SendTestCampaignObject:ISendGridOperation,IResponseRowReceiver
{
public void jF(OperationContext context)
{
string to=context.Tq().Tl("To");;
string campaignId=context.Tq().Tl("Campaign_ID");;
string batchId=context.Tq().Tl("Campaign_ID")==null?"" :context.Tq().Tl("Campaign_ID");;
JsonResponseReader parser=new JsonResponseReader(context);;
parser.m(this);;
RequestSettings request=new RequestSettings(context.TT());;
HttpRequestClient client=new HttpRequestClient(request);;
pm executor=new pm();;
qWi.y(context,request);;
request.GH("https://api.sendgrid.com/v3/campaigns/"+campaignId+"/schedules/test");;
SendTestCampaignBodyWriter body=new SendTestCampaignBodyWriter();;
body.D(true);;
body.y("/json/to",to );;
// batch_id is added to the body only when batchId is not the empty string.
if(!batchId.Equals(""))
{
body.y("/json/batch_id",batchId );;
}
client.m(body.ToString());;
try
{
executor.d(client);;
}
catch(Exception)
{
failed=true;;
parser.Z(executor.Q(),@"/json/errors/");;
}
context.BH("Success",failed?"False":"True");;
context.Ts();;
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
private bool failed=false;
}
}
