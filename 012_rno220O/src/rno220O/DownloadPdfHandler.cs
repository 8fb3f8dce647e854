using System;
using System.Data.CData.QuickBooksOnline;

namespace rno220O
{
	internal class DownloadPdfHandler : ServiceOperationBase, IRequestHandler
	{

		public void br(OperationContext rSet) // execute
		{
			U = rSet;
			
			H(true);
			
			string txnid = U.jd("TxnId");
			if (dK.jV(txnid)) {
				throw new CodedException("QBOnlineDownloadPDF", "TxnId must be set");
			}
			if (dK.jV(U.jd("TxnType"))) {
				throw new CodedException("QBOnlineDoqnloadPDF", "TxnType must be set");
			}
			string txntype = U.jd("TxnType").ToLower();
			if (!txntype.Equals("invoice") && !txntype.Equals("salesreceipt") && !txntype.Equals("estimate")) {
				throw new CodedException("QBOnlineDoqnloadPDF", "Invalid TxnType. Options are invoice, estimate or salesreceipt");
			}
			if (dK.jV(U.jd("DownloadFolder"))) {
				throw new CodedException("QBOnlineDoqnloadPDF", "DownloadFolder must be set");
			}
			string pdffile = U.jd("DownloadFolder") + "/" + txntype + txnid + ".pdf";
			
			string baseurl = dK.jV(U.jd("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : U.jd("CustomBaseURL");
			if (!dK.jV(U.jd("usesandbox")) && dK.To(U.jd("usesandbox"), false)) {
				baseurl = "https://sandbox-quickbooks.api.intuit.com";
			}
			bool tryRest = true;
			string realmId = U.jd("realmid");
			
			baseurl = baseurl + "/v3/company/" + realmId + "/";
			NamedValueSet args = U.jj();
			ServiceOperationBase.HttpExchange response = new ServiceOperationBase.HttpExchange(args);
			
			string uriPath = baseurl + txntype + "/" + txnid + "/pdf";
			if (tryRest)
			{
				string oauth = OAuthAuthorizer.H(S, "GET", uriPath);
				response.p.T("Authorization", oauth);
			}
			response.p.p("application/pdf");
			response.p.Lr(uriPath);
			response.E.T();
			
			FileDownloadWriter.w(U, response.x(), pdffile, 2);
			U.qh("result", "Success");
			U.qh("Base64EncodedData", dK.Kb(response.x()));
			U.qh("pdffile", pdffile);
			rSet.jP();
		}

		public string bt()
		{
			return "";
		}

	} // DownloadPdfHandler
} // rno220O
