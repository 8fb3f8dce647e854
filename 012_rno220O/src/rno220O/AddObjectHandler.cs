using System;
using System.Data.CData.QuickBooksOnline;

namespace rno220O
{
	internal class AddObjectHandler : ServiceOperationBase, IRequestHandler
	{

		public void br(OperationContext rSet) // execute
		{
			U = rSet;
			ServiceOperationBase.HttpExchange response;
			bool hasrowcount = dK.To(U.jd("FROMRECORDCOUNTER"), false);
			if (!hasrowcount)
			{
				U.qO(new RecordCounterOperation(this), U.jj());
				return;
			}
			this.C = rSet.jh();
			dK.UX(rSet.jj(), this.C, false);
			response = new ServiceOperationBase.HttpExchange(U.jj());
			isBatch = dK.Tl(this.C.jW("isBatchOperation"), "true");
			try
			{
				Process(response);
			}
			finally
			{
				response.V();
			}
		}
		
		private string PostRequest(ServiceOperationBase.HttpExchange response)
		{
			return BuildAndPost(response, false, U, this.C);
		}
		
		public string o(ServiceOperationBase.HttpExchange response, bool limitQueryResults, OperationContext subrSet, NamedValueSet subcreq)
		{
			return BuildAndPost(response, limitQueryResults, subrSet, subcreq);
		}

		private string BuildAndPost(ServiceOperationBase.HttpExchange response, bool limitQueryResults, OperationContext subrSet, NamedValueSet subcreq)
		{
			U = subrSet;
			this.C = subcreq;
			string result, nextq;
			NamedValueMap varriables;
			string postdata = "<" + this.C.jW("entityname") + " xmlns=\"http://schema.intuit.com/finance/v3\">\r\n" + L() + "</" + this.C.jW("entityname") + ">\r\n";
			if (limitQueryResults)
			{
				result = postdata;
				return result;
			}
			nextq = "";
			H(true);
			varriables = new NamedValueMap();

			string baseurl = dK.jV(this.C.jW("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : this.C.jW("CustomBaseURL");
			if (!dK.jV(this.C.jW("usesandbox")) && dK.To(this.C.jW("usesandbox"), false)) {
				baseurl = "https://sandbox-quickbooks.api.intuit.com";
			}

			string uriPath = baseurl + "/v3/company/" + dK.jd(this.C.jW("realmid")) + "/" + this.C.jW("entityname").ToLower();
			varriables.B("minorversion", dK.TB(U.jd("minorversion"), "8"));
			if (isBatch)
			{
				uriPath = this.C.jW("batchUrl");
				postdata = this.C.jW("postDataBatch");
			}
			response.p.hF("application/xml");
			S.mS("application/xml");
			nextq = u(response, "POST", uriPath, varriables,
				this.C.jW("qbedition"), postdata, I);

			result = nextq;
			return result;
		}

		private void Process(ServiceOperationBase.HttpExchange response)
		{
			string retr = PostRequest(response);
			ChangeResponseReader processor = new ChangeResponseReader(U);
			if (!dK.jV(this.C.jW("pushonaggregate")))
			{
				processor.H(this.C.jW("pushonaggregate"));
			}
			if (!dK.jV(this.C.jW("linekey")))
			{
				processor.L(this.C.jW("linekey"));
			}
			if (isBatch)
			{
				processor.J("/IntuitResponse/BatchItemResponse", this.C.jW("entityname"), retr);
			}
			else
			{
				processor.J("/IntuitResponse", this.C.jW("entityname"), retr);
			}
		}

		private bool isBatch = false;

		public string bt()
		{
			return "";
		}
		
		protected internal override int hb()
		{
			int result = 0;
			return result;
		}
	} // AddObjectHandler
} // rno220O
