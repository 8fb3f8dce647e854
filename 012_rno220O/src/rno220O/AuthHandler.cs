using System;
using System.Data.CData.QuickBooksOnline;

namespace rno220O
{
	internal class AuthHandler : IRequestHandler
	{

		public string bt()
		{
			return null;
		}
		
		public void br(OperationContext rSet) // execute
		{
			if (dK.x())
			{
				dK.xK(rSet, null);
			}

			if (dK.jV(rSet.jd("client_id")) || dK.jV(rSet.jd("client_secret")))
			{
				throw new OperationException("OAuth Client ID and OAuth Client Secret must be specified.");
			}

			
			OAuthAuthorizationState helper = new OAuthAuthorizationState(rSet);
			
			string authMode = dK.TB(rSet.jd("authmode"), "Web").ToUpper();
			
			helper.DT("QuickBooks Authorization Successful!");
			helper.Dm("QuickBooks Authorization Failed!");

			try
			{
				if (authMode.Equals("APP"))
				{
					OAuthAuthorizer.C(helper, rSet, true, 1); // Application
				}
				else
				{
					OAuthAuthorizer.C(helper, rSet, true, 0); // Web/browser
				}
			}
			catch(CodedException gdEx)
			{
				string status = helper.xy();
				string contentType = helper.xb();
				if(!dK.jV(status) && !dK.jV(contentType))
					ThrowResponseError(rSet, status, contentType);
				throw gdEx;
			}

			NamedValueMap results = helper.xC();
			
			long expiresIn = 3600;
			
			rSet.qh("expiresin", expiresIn.ToString());
			rSet.qh("oauthaccesstoken", helper.m());

			if (results != null && results.ContainsKey("refresh_token"))
			{
				rSet.qh("oauthrefreshtoken", (string)results.C("refresh_token"));
			}

			if (helper.xe().ContainsKey("realmId"))
			{
				string compid = (string)helper.xe().C("realmId");
				if ("https://oauth.provider.example/oauth/".Equals(helper.o()))
				{
					compid = dK.KF(compid);
				}
				rSet.qh("companyid", compid);
			}
			else
			{
				if (!dK.jV(rSet.jd("companyid")))
				{
					rSet.qh("companyid", rSet.jd("companyid"));
				}
			}
			rSet.jP();
		} // br
		
		private static void ThrowResponseError(OperationContext rSet, string status, string traceResponseBody)
		{
			bool tryParse = true;
			XhG<NamedValueSet> obj = null;

			if (traceResponseBody.Contains("application/json"))
			{
				ResponseRowReader instream = new ResponseRowReader(rSet);
				instream.T(status, "/json");
				obj = instream.w();
			}
			else if (traceResponseBody.Contains("text/plain"))
			{
				throw new CodedException("", status);
			}
			else
			{
				tryParse = false;
			}

			if (tryParse && obj != null && obj.Fh() > 0)
			{
				NamedValueSet resp = obj.qy(0);
				string strexcp = "";
				if (resp.jW("error") != null)
				{
					strexcp += resp.jW("error");
					if (resp.jW("error_description") != null)
					{
						strexcp = strexcp + " => " + resp.jW("error_description");
					}
				}
				if (!"".Equals(strexcp))
				{
					throw new CodedException("", strexcp);
				}
			}
		}
	} // AuthHandler
} // rno220O
