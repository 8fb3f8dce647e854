/*
 * Reads one file. The URL, headers and token are built as in the delete operation, but a GET is
 * signed and sent through AdlsGen2Client.X. X returns nothing; the client is built with this
 * class's handler field, which X hands to the connection.
 */
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	/// ADLSGen2 Get Operation
	internal class AdlsGen2GetOperation : MIRORELOperation
	{
		private y handler;
		private AdlsGen2Client client;

		public void Exec(MIRORELContext context)
		{
			MIRORELItem input = OgK.a();
			Vn.Cn(context.GetInputItem(), input, true); 

			string uri = input.GetAttr ("uri");
			AdlsGen2Helper.Hw pathInfo = AdlsGen2Helper.Hw.J (uri);
			string account = Vn.Or (pathInfo.V, input.GetAttr("account"));
			string baseUrl = AdlsGen2Helper.N(uri, account);            
			
			//Setting token.
			string accessKey = input.GetAttr("accesskey");           
			
			string relativePath = AdlsGen2Helper.P(pathInfo.F, pathInfo.dcq, false);
			
			EnO h = AdlsGen2Helper.E();
			
			string url = baseUrl + relativePath;			
			
			string token = AdlsGen2Helper.g(accessKey, account, url, "GET", "", "", h);
			input.SetAttr("token", token);

			// A new client is made for each Exec call and kept in the client field.
			client = new AdlsGen2Client(this.handler);
			client.X(input, url, "GET", h);			
		}

		public string Info()
		{
			string s = null;
			return s;
		}
	}
}
