using System;
using System.Data.CData.QuickBooksOnline;

/// See Doc: https://developer.intuit.com/app/developer/qbo/docs/api/accounting/all-entities/changedatacapture

namespace rno220O
{
	internal class ChangeDataCaptureHandler : ServiceOperationBase, IRequestHandler, IResponseRowHandler
	{

		public void br(OperationContext rSet) // execute
		{
			U = rSet;
			string entityName = U.jd("EntityName");
			string lookBackTime = U.jd("LookBackTime");
			
			H(true);

			string baseurl = dK.jV(U.jd("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : U.jd("CustomBaseURL");
			if (!dK.jV(U.jd("useSandbox")) && dK.To(U.jd("useSandbox"), false)) {
				baseurl = "https://sandbox-quickbooks.api.intuit.com";
			}
			string uriPath = baseurl + "/v3/company/" + dK.jd(U.jd("realmId")) + "/cdc?entities=" + entityName + "&changedSince=" + dK.jd(lookBackTime).ToUpper();
			
			ServiceOperationBase.HttpExchange response = new ServiceOperationBase.HttpExchange(rSet.jj());
			try {
				string nextr = l(response, "GET", uriPath, null, null, null, this.I, "application/json");
				ResponseRowReader processor = new ResponseRowReader(rSet);
				processor.R(true);
				processor.bg(false);
				processor.f(false);
				processor.C(this);
				processor.u(response.E.H());
				processor.Z(5000);
				processor.by("json");
				processor.T(nextr, rSet.jd("getDeletedXPath"));
			}
			finally {
				response.V();
			}
			
		}

		public void g(XhG<NamedValueSet> rSFHU) // parsePagedOutputData
		{
			bool pagined = false;
			string nextr = null;
			if (rSFHU.Fh() >= 1000) {
				pagined = true;
				nextr = rSFHU.qy(rSFHU.Fh() - 1).jW("MetaData_LastUpdatedTime");
			}
			//Copy the parent result row to the clone
			if (rSFHU.Fh() > 0)
			{
				U.jU().Ur(true);
				U.jU().Ul(rSFHU.qy(0).je());
			}
			ListEnumerator<NamedValueSet> rows = rSFHU.D();
			try
			{
				while (rows.MoveNext())
				{
					NamedValueSet result = rows.Current;
					U.jU().UM(result.jg());
					if (pagined) {
						U.qh("rows@next", nextr);
					}
					U.jP();
				}
			}
			finally
			{
				if (rows != null)
				{
					((IDisposable)rows).Dispose();
				}
			}
		}
		
		public void e(OperationContext irRs){}

		public string bt()
		{
			return null;
		}
		
	} // ChangeDataCaptureHandler
} // rno220O
