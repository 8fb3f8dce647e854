/*
 * Deletes one file. It parses the uri into filesystem, path and account, builds base URL plus
 * relative path, signs a DELETE for it, stores the signature as the token attribute and sends it
 * through AdlsGen2Client.D, ignoring the returned text.
 */
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	/// ADLSGen2 Delete Operation
	internal class AdlsGen2DeleteOperation : MIRORELOperation
	{
		public void Exec(MIRORELContext context)
		{
			MIRORELItem input = OgK.a();
			Vn.Cn(context.GetInputItem(), input, true); 

			string uri = input.GetAttr ("uri");
			AdlsGen2Helper.Hw pathInfo = AdlsGen2Helper.Hw.J (uri);
			string account = Vn.Or (pathInfo.V, input.GetAttr ("account"));
			string baseUrl = AdlsGen2Helper.N (uri, account);
			
			//Setting token.
			string accessKey = input.GetAttr("accesskey");           
			
			string relativePath = AdlsGen2Helper.P(pathInfo.F, pathInfo.dcq, false);

			Vn.Fm (pathInfo.dcq, "URI cannot be null. Please specify a valid file.");
			
			EnO h = AdlsGen2Helper.E();

			string url = baseUrl + relativePath;			

			// The same header table h is signed and then sent, so the signed and sent x-ms-date
			// and x-ms-version agree.
			string token = AdlsGen2Helper.g (accessKey, account, url, "DELETE", "", "", h);
			input.SetAttr ("token", token);
			
			AdlsGen2Client t = new AdlsGen2Client ();
			t.D (input, url, "DELETE", h);
		}	

		public string Info()
		{
			string s = null;
			return s;
		}
	}
}
