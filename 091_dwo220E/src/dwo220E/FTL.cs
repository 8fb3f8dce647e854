/*
 * Runs a GET on one ADLS Gen2 path. It parses the URI with FTB.Hw, builds the URL from the account
 * host and filesystem path, signs the same headers it sends, and streams the response through
 * FTx.X with this operation's handler.
 */
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	/// ADLSGen2 Get Operation
	internal class FTL : MIRORELOperation
	{
		private y handler;
		private FTx client;

		public void Exec(MIRORELContext context)
		{
			MIRORELItem input = OgK.a();
			Vn.Cn(context.GetInputItem(), input, true); 

			string uri = input.GetAttr ("uri");
			FTB.Hw pathInfo = FTB.Hw.J (uri);
			string account = Vn.Or (pathInfo.V, input.GetAttr("account"));
			string baseUrl = FTB.N(uri, account);            
			
			//Setting token.
			string accessKey = input.GetAttr("accesskey");           
			
			string relativePath = FTB.P(pathInfo.F, pathInfo.dcq, false);
			
			EnO h = FTB.E();
			
			string url = baseUrl + relativePath;			
			
			string token = FTB.g(accessKey, account, url, "GET", "", "", h);
			// The token must be stored on input before the request, because FTx reads the token
			// attribute when it sets headers.
			input.SetAttr("token", token);

			client = new FTx(this.handler);
			client.X(input, url, "GET", h);			
		}

		public string Info()
		{
			string s = null;
			return s;
		}
	}
}
