using System;
using System.Data.CData.QuickBooksOnline;

using System.IO.Compression;

/// Download the user selected attachment as Base64

namespace rno220O
{
	internal class DownloadAttachmentHandler : ServiceOperationBase, IRequestHandler, IResponseRowHandler
	{

		public void br(OperationContext rSet) // execute
		{
			
			U = rSet;
			
			H(true);
			
			string baseurl = dK.jV(U.jd("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : U.jd("CustomBaseURL");
			if (!dK.jV(U.jd("usesandbox")) && dK.To(U.jd("usesandbox"), false)) {
				baseurl = "https://sandbox-quickbooks.api.intuit.com";
			}

			bool tryRest = true;
			string realmId = U.jd("realmid");
			string attachmentId = U.jd("AttachmentId");
			string folder = U.jd("DownloadFolder");
			
			baseurl = baseurl + "/v3/company/" + realmId;
			NamedValueSet args = U.jj();
			ServiceOperationBase.HttpExchange response = new ServiceOperationBase.HttpExchange(args);
			
			string urispec = dK.jd("SELECT * FROM Attachable WHERE Id = '" + (attachmentId ?? "").Replace("'", "\\'") + "'")
				.Replace("*", "%2A").Replace("%3d", "%3D");
			string uriPath = baseurl + "/query?query=" + urispec;
			if (tryRest)
			{
				string oauth = OAuthAuthorizer.H(S, "GET", uriPath);
				response.p.T("Authorization", oauth);
			}
			response.p.p("application/json");
			response.p.Lr(uriPath);
			
			ResponseRowReader processor = new ResponseRowReader(rSet);
			processor.C(this);
			processor.f(false);
			processor.u(response.E.H());
			processor.by("json");
			response.E.T();
			
			processor.T(response.w(), "/json/QueryResponse/Attachable");
			
			response = new ServiceOperationBase.HttpExchange(args);
			response.p.Lr(downloadUri);
			response.E.T();
			string localName = System.IO.Path.GetFileName(fileName ?? "");
			FileDownloadWriter.w(U, response.x(), System.IO.Path.Combine(folder ?? "", localName), 2);
			
			U.qh("Base64EncodedData", dK.Kb(response.x()));
			U.qh("FileName", fileName);
			
			rSet.jP();
			
		} // execute
		
		public string bt()
		{
			return null;
		}
		
		public void e(OperationContext irRs) // parseOutputData
		{
			NamedValueSet qfRq = irRs.jU();
			fileName = qfRq.jW("FileName");
			downloadUri = qfRq.jW("TempDownloadUri");
		}

		public void g(XhG<NamedValueSet> rSFHU) // parsePagedOutputData
		{}
		
		private string fileName = "";
		private string downloadUri = "";

	} // DownloadAttachmentHandler
} // rno220O
