using System;
using System.Data.CData.QuickBooksOnline;

namespace rno220O
{
	internal class DeleteObjectHandler : ServiceOperationBase, IRequestHandler
	{

		public void br(OperationContext rSet) // execute
		{
			ServiceOperationBase.HttpExchange response;
			bool hasrowcount = dK.To(rSet.jd("FROMRECORDCOUNTER"), false);

			if (!hasrowcount)
			{
				rSet.jj(new RecordCounterOperation(this));
			}
			else
			{
				U = rSet;
				this.C = rSet.jh();
				dK.UX(rSet.jj(), this.C, false);
				response = new ServiceOperationBase.HttpExchange(U.jj());

				this.isBatch = dK.Tl(this.C.jW("isBatchOperation"), "true");
				try
				{
					this.B(response, rSet, this.C, false);
				}
				finally
				{
					response.E.D();
				}
			}
		}

		public string B(ServiceOperationBase.HttpExchange response, OperationContext subrSet, NamedValueSet subrecreq, bool limitQueryResults)
		{
			U = subrSet;
			this.C = subrecreq;
			string nextr = "";

			if (limitQueryResults)
			{
				u(true, true);
			}
			else
			{
				H(true);
			}
			NamedValueMap varriables = new NamedValueMap();

			string baseurl = dK.jV(this.C.jW("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : this.C.jW("CustomBaseURL");
			if (!dK.jV(this.C.jW("usesandbox")) && dK.To(this.C.jW("usesandbox"), false)) {
				baseurl = "https://sandbox-quickbooks.api.intuit.com";
			}
			string idField = dK.xl(this.C.jW("entityname"), "EntityName is required for this operation.");
			string idValue = dK.xl(this.C.jW("id"), "Id is required for this operation.");

			string uriPath = baseurl + "/v3/company/" + dK.jd(this.C.jW("realmid")) + "/" + idField.ToLower() + "/" + dK.jp(idValue);
			varriables.B("minorversion", dK.TB(this.C.jW("minorversion"), "8"));

			string postbody = "";

			// Get the record first and save the SyncToken.
			string syncToken = this.C.jW("synctoken");

			if (dK.jV(syncToken) && !this.isBatch)
			{
				try
				{
					nextr = u(response, "GET", uriPath, varriables,
						this.C.jW("qbedition"), postbody, I);

					/// This query will construct the XML message we will push to the Delete API-Call
					XmlNodeExtractor queryProcessor = new XmlNodeExtractor(U);
					queryProcessor.o("/IntuitResponse", idField, nextr);
					if (queryProcessor.C().S() < 1)
					{
						throw new OperationException ("Unable to locate a match for the specified " + idField + " Id.");
					}

					int bIndex = nextr.IndexOf("<" + idField + " ");
					if (bIndex == -1)
					{
						bIndex = nextr.IndexOf("<" + idField + ">");
					}
					
					bIndex = SubstringHelpers.Y(nextr, bIndex + 1).IndexOf(">") + bIndex + 2;
					int iIndex = nextr.IndexOf ("</" + idField + ">");
					string objectData = SubstringHelpers.G(nextr, bIndex, iIndex);
					postbody = "<" + idField + " xmlns=\"http://schema.intuit.com/finance/v3\">\r\n" + objectData + "</" + idField + ">\r\n";

					if (limitQueryResults)
					{
						return postbody;
					}
				}
				catch(System.Exception ex) {
					if (limitQueryResults)
					{
						return dK.KZ(ex) + " ErrorBatchDelete";
					}
					throw new OperationException(dK.KZ(ex));
				}
			}
			else
			{
				if (!this.isBatch)
				{
					postbody = "<" + idField + " xmlns=\"http://schema.intuit.com/finance/v3\">\r\n"+
						"  <Id>" + dK.jp(idValue) + "</Id>\r\n"+
						"  <SyncToken>" + dK.jp(this.C.jW("synctoken")) + "</SyncToken>\r\n"+
						"</" + idField + ">\r\n";
				}
			}

			varriables.B("operation", "delete");
			uriPath = baseurl + "/v3/company/" + dK.jd(this.C.jW("realmid")) + "/" + idField.ToLower();
			response.p.hF("application/xml");
			S.mS("application/xml");

			if (this.isBatch)
			{
				uriPath = this.C.jW("batchUrl");
				postbody = this.C.jW("postDataBatch");
			}

			response.a();
			nextr = u(response, "POST", uriPath, varriables,
				this.C.jW("qbedition"), postbody, I);

			ChangeResponseReader processor = new ChangeResponseReader(U);
			if (this.isBatch)
			{
				processor.J("/IntuitResponse/BatchItemResponse", idField, nextr);
			}
			else
			{
				processor.J("/IntuitResponse", idField, nextr);
			}

			return "";
		}

		public string T(OperationContext rSet, NamedValueSet subrecreq)
		{
			return this.B(new ServiceOperationBase.HttpExchange(subrecreq), rSet, subrecreq, true);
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
	}
}
