/*
 * Tests a connection by configuring from the context and running one GET search request, limited
 * to 1 row, through BingResponseHandler; GetBody always returns an empty string.
 */
namespace App.BingAdo
{
internal class BingConnectionTester : BingApiBase, IScriptOperation {
	public void Execute(ScriptContext context)
	{
		Configure(context, true);
		Request.Set("requesttype", "GET");
		Request.Set("limit", "1");
		Request.Set("url", BingApiBase.BaseUrl + "search?q=usa");
		context.Run(new BingResponseHandler(), Request);
	}

	public string GetBody() {
		string body = "";
		return body;
	}
}
}
