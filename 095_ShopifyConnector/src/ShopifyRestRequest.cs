using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class ShopifyRestRequest : 
			HttpRequestBase 
	{
		private JsonPathParser parser;
		private HttpClientSession session;
		private TextEncoder encoder;
		private int callLimit;
		private System.Exception lastError = null;
		private ResponseBytes bodyPreview = new ResponseBytes();
		public int resultCount = 0;
		public int requestCount = 0;


		public void Send(IRequestContext nlc, String postData, string requestType, string url, string repeatElementXPath, IOperation iHandler){
			// UTF encoding so that all unicode characters are supported
			encoder = new TextEncoder("UTF8", this);

			/* Before we call the API we must ensure that we have not exceeded the limit of 40 requests */
			object limit = iZq.P(nlc, "CurrentLimit");
			callLimit = (limit == null) ? 0 : (int) limit;
			
			// There is a danger that we will exceed the burst limit, so pause if we get near to the limit
			if (callLimit >= 39)
			{
				try
				{
					// Sleep long enough for the call limit to be reset
					StringUtil.P(new object(), 10000);
				}
				catch (System.Exception)
				{
				}
			}
			HttpRequest httpR = new HttpRequest(nlc.Wr());
			ShopifyHelper.ApplyAuthHeaders((ConnectionInfo) nlc.Wr("connection"), httpR);
			httpR.tg("application/json");
			httpR.YX(url);
			session = new HttpClientSession(httpR);

			session.L(postData);

			/* Limit HTTP Wiretrace to very verbose levels */
			if (StringUtil.xq(nlc.Wv("verbosity"), 0) < 3)
			{
				// Below verbosity 3 the wire trace is capped at 10000.
				httpR.Ye(10000);
			}

			session.f(this);

			parser = new JsonPathParser(nlc);
			parser.P(true);
			parser.h(JsonPathParser.afl);
			parser.u(false);
			parser.Ql(false);
			parser.e("application/json; charset=utf-8");
			if (iHandler != null)
			{
				parser.Z(iHandler); //ask the integration if it wants to get involved in response handling
			}
			StringMap repeatElementMap = new StringMap();
			// The aggregatexpaths and aggregatenames lists are paired by index and lowercased.
			for (int instances = 0; instances < nlc.WC("aggregatexpaths"); instances++) {
				repeatElementMap.y(nlc.CE("aggregatexpaths", instances).ToLower(), nlc.CE("aggregatenames", instances).ToLower());
			}

			parser.Qr(repeatElementMap);


			ItemList<string> subRepeatElements = new ItemList<string>();
			for (int instances = 0; instances < nlc.WC("subRepeatElement"); instances++) {
				subRepeatElements.Add(nlc.CE("subRepeatElement" , instances));
			}                        
			parser.n(subRepeatElements);
			parser.F(new StringMap(), repeatElementXPath, true);

			try
			{
				session.S(requestType);
				
				/* Pagination */
				bool isHeaderLinkPagination = StringUtil.xf(nlc.Wv("isHeaderLinkPagination"), false);
				// With header link pagination the next page URL comes from the Link header; when
				// there is none, null is stored and paging stops.
				if (isHeaderLinkPagination) {
					/* Grab the link from the response header. */
					string headerLinkResponseValue = (String) session.e().X("link");
					string nextPageUrl = getPageUrl(headerLinkResponseValue);
					PageLog pageProvider = (PageLog) nlc.Wr("pageprovider");
					// Set the next page of data if there is one.
					pageProvider.gx(nextPageUrl);
				}
			}
			catch (ApiException ex)
			{

                StringMap httpResponse = session.e();
                String lStatusXml = bodyPreview.t();
                // An invalid shop and a missing resource both give 404 "Not Found."; only a valid
                // shop sends the x-shopid header, so its absence points to a bad shop URL.
                if (StringUtil.NV(ex).Contains("Not Found.") && !httpResponse.ContainsKey("x-shopid"))
                {
                    /* v8 error response for an Invalid shop, is a 404 with “Not Found.” as part of the body
					 * and no “x-shopid” header. Whereas a specific product response could also return a 404 with “Not Found.”
					 * yet will always return “x-shopid” header containing the valid “shop id” so need to check for this header
					 * as will occur for every response from Shopify on receipt of a valid request */
                    throw ShopifyExceptionFactory.Create("500", "A valid shopify shop with that url was not found.");
                }
                if (lStatusXml !=null && lStatusXml.Equals("{\"errors\":\"[API] Invalid Username provided for Basic Auth API access\"}"))
                {
                    throw ShopifyExceptionFactory.Create("500", "[API] Invalid AppId provided for Basic Auth API access");
                }
                else if (lStatusXml != null && (session.v() == 422 || session.v() == 400))
                {
                    /* extract validations from the xml, and make a nicer message for them */
                    parser.j(lStatusXml);
                    if (parser.T() > 0) {
						ThrowValidationErrors(parser.p());
                    } else {
                        throw ShopifyExceptionFactory.Create("500", StringUtil.Pa("Validation failed : {0}", "Oops, something went wrong: Unprocessable Entity"));
                    }
                }
                else if (session.v() == 500)
                {
                    // A 500 is treated as a throttle so it gets retried, with the values 4 and 250
                    // set on the exception.
                    ThrottleException throttleException = new ThrottleException(ex);
                    throttleException.e(4);
                    throttleException.c(250);
                    throw throttleException;
                }
				else if (session.v() == 520)
				{
					throw new ThrottleException(ex);
				}
                else if (StringUtil.xy(requestType, "Get") && session.v() == 404 && httpResponse.ContainsKey("x-shopid"))
                {
                    /* requested resource not present execute was successful though */
                    return;
                }
                else if (StringUtil.xy(requestType, "DELETE") && session.v() == 404)
                {
                    throw new NotFoundException("The resource you tried to delete was not found");
                }
                throw ex;
			}
			finally
			{
				// Always runs, so the session is closed and the latest call limit is stored even
				// when the request fails.
				session.o();
				iZq.h(nlc, "CurrentLimit", callLimit);
			}
			// Errors caught while decoding the body surface here, once the request has finished.
			if (this.lastError != null) throw new ApiException("ShopifyException", StringUtil.NV(this.lastError));
			resultCount = parser.T();
			parser.q();
		}
		
		/**
		 * Returns the next URL from the values in the link response header if one exists. Otherwise returns null.
		 */
		private String getPageUrl(String headerLinkResponseValue) {
			if (StringUtil.wy(headerLinkResponseValue)) {
				return null;
			}
			/* Split the links up, they are separated by commas. */
			string[] links = StringUtil.Px(headerLinkResponseValue, ',');
			foreach (string link in links) {
				/* If this doesn't contain the text we are looking for, there is no need to go any further. */
				if (!StringUtil.LV(link, "rel=\"next\"", false)) {
					continue;
				}
				/* It is important that we do not URLDecode the result of this as we will be adding our limit to the query string and it is already arranged in the correct format (e.g. since_id=34234234&...). */
				string[] sections=StringUtil.Px(link, ';');
				string uri = StringUtil.Lo(sections[0], ">", "");
				uri = StringUtil.Lo(uri, "<", "").Trim();
				return uri;
			}
			return null;
		}

		public override void Execute(IRequestContext nlc) {
			this.Send(nlc, nlc.Wv("postdata"), nlc.Wv("requesttype"), nlc.Wv("url"), nlc.Wv("repeatElementXPath"), null);
		}

		public override void OnHeaderLine(int anInt0, string anObject1) {
		}

		public override void i(string anObject0, int anInt1, string anObject2) {
		}

		public override void W(int anInt0, string anObject1) {
		}

		public override void i(int anInt0) {
		}

		public override void r(int anInt0, string anObject1) {
		}

		public override void OnHeaderValue(string anObject0, string anObject1) {
			// This header looks like "12/40"; only the used count before the slash is kept.
			if (StringUtil.xy(anObject0, "X-Shopify-Shop-Api-Call-Limit"))
			{
				string[] bits = StringUtil.Pq(anObject1, "/");
				if (bits !=null && bits.Length > 0)
				{
					try
					{
						callLimit = StringUtil.xq(bits[0], 0);
					}
					catch (ApiException)
					{
						//Problem parsing integer, so carry on with a limit of 0.
						callLimit = 0;
					}
				}
			}
		}

		public override void N(int anInt0, string anObject1, string anObject2) {
		}

		public override void E(string anObject0, bool[] aBoolean1) {
		}

		public override void b(string anObject0, string anObject1, string anObject2, String anObject3, String anObject4, bool aBoolean5) {
		}

		public override void g(Byte[] anObject0, string anObject1, string anObject2, String anObject3, bool[] aBoolean4) {
		}

		public override void N(string anObject0) {
		}

		public override void l(int anInt0) {
		}

		public override void l(string anObject0, int anInt1, string anObject2) {
		}

		public override void g(int anInt0, long anInt1, int anInt2, Byte[] anObject3) {
			if (anInt0 == 1)
			{
				try {
					// Keeps roughly the first 1 KB of the body, enough to match the error messages
					// above.
					if (bodyPreview.S() < 1024) {
						bodyPreview.j(anObject3);
					}
					this.encoder.Y(anObject3, 0, anObject3.Length);
				} catch (System.Exception e) {
					this.lastError = e;
				}

			}
		}

		public override void OnBodyChars(char[] anObject0, int anInt1, int anInt2) {
			parser.t(anObject0, anInt1, anInt2);
		}

		public void ThrowValidationErrors(ItemList<DataRecord> list) {
			TextBuilder resultText = new TextBuilder();
			DataRecord records;
			string fieldName;
			Enumerator<DataRecord> e = list.L();
			try {
				while (e.MoveNext()) {
				records = e.Current;
				string[] subElements = records.WU();
				for (int j = 0 ; j < subElements.Length; j++ ) {
					fieldName = subElements[j];
					if (!StringUtil.wy(records.WJ(fieldName))) {
						resultText.rW(StringUtil.Lo(fieldName,"errors_","")).rW(" => ").rW(records.WJ(fieldName)).rW(", ");
					}
				}

				// Removes the last ", " after the field errors, then adds any top-level errors
				// text.
				if (resultText.h() > 0) resultText.B(resultText.h()-2);
				subElements = records.WU("errors");
				for (int j = 0 ; j < subElements.Length; j++ ) {
					fieldName = subElements[j];
					resultText.rW(records.WJ(fieldName));
				}
				}
			} finally {
				if (e != null) {
					((IDisposable)e).Dispose();
				}
			}

			throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Validation failed : {0}", new string[] {resultText.ToString()}));

		}          
	}
}
