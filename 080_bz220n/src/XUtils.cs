/*
 * Validates connection settings and copies them into props. url is always required; accesstoken is
 * required for the "token" scheme, and user and password for the "basic" scheme. When the
 * connection holds no "_session", one is stored: the access token if set, otherwise a token
 * fetched by getAuthToken. Later calls on the same connection reuse that session.
 */
using System;
using System.Data.SqlClient;
using System.Security.Principal;
using System.Transactions;
using System.Security;
using System.Windows.Forms;
using EvdeFen.Sql;   

namespace bz220n
{
	internal class XUtils
	{
		private XUtils()
		{
		}

		public static void determineAuthentication(OperationContext view, NamedValues props)
		{
			var connection = (MagentoConnection)view.MM("connection");
			eN.c(props, (IDataConnection)connection);
            var authscheme = connection.GetConnectionProperty("authscheme");
            var isbasic = pq.Np(authscheme, "basic");
            var istoken = pq.Np(authscheme, "token");
            var url = connection.GetConnectionProperty("url");
            const string msg = "Connection property {0} is required.";

            if (!pq.Lb(url))
            {

                // Only one trailing slash is removed, so "x/" becomes "x" while "x//" keeps one
                // slash.
                if (url.EndsWith("/"))
                {
                    url = url.Substring(0, url.Length-1);
                }

                props.Ag("url", url);
            }
            else
            {
                throw ProviderErrors.i("500", msg,
                                new object[] { "url" });
            }


			var accesstoken = connection.GetConnectionProperty("accesstoken");

			if (pq.Lb(accesstoken) && istoken)
			{
                throw ProviderErrors.i("500", msg,
                                new object[] { "accesstoken" });
            }
			
			// user and password are required only when the scheme matched "basic"; for any other
			// scheme, empty values are just not copied.
			if (!pq.Lb(connection.GetConnectionProperty("user"))){
				props.Ag("user", connection.GetConnectionProperty("user"));
			}
			else{
				if (isbasic)
				{
                    throw ProviderErrors.i("500", msg,
                                    new object[] { "user" });
                }
			}

			if (!pq.Lb(connection.GetConnectionProperty("password"))){
				props.Ag("password", connection.GetConnectionProperty("password"));
			}
			else{
				if (isbasic)
				{
                    throw ProviderErrors.i("500", msg,
                                    new object[] { "password" });
                }
			}

			if (!pq.Lb(connection.GetConnectionProperty("PageSize")))
            {
				props.Ag("PageSize", connection.GetConnectionProperty("PageSize"));
			}

            if (!pq.Lb(connection.GetConnectionProperty("StoreCode")))
            {
				props.Ag("StoreCode", connection.GetConnectionProperty("StoreCode"));
			}

			if (pq.Lb(connection.GetConnectionProperty("_session")))
			{
				// An access token takes precedence, and the token endpoint is called only when
				// none is configured.
				connection.SetConnectionProperty("_session", pq.Lb(accesstoken) ? getAuthToken(view, props, url, connection.GetConnectionProperty("user"), connection.GetConnectionProperty("password")) : accesstoken);
			}
		}

		private static string getAuthToken(OperationContext view, NamedValues revprop, string url, string username, string password)
		{
			// The request gets its own properties, built from revprop with pq.ys, so setting the
			// token-request fields leaves the caller's props untouched.
			NamedValues authview = view.MF();
			pq.ys(revprop, authview, true);
			authview.Ag("isTokenRequest", "true");
			authview.Ag("requesttype", "POST");
			authview.Ag("postData", getXML(username, password));
			authview.Ag("url", url + "/rest/V1/integration/admin/token");

			NamedValues[] tokenresponse = view.CI(new MagentoRequestOperation(), authview);
            // Only the first response row is read, and every "\n" is removed from its token value.
            var token = pq.yj(tokenresponse[0].Mk("token"), "\n", "");

            return token;    
		}
		
		/// <summary>
		/// Builds the token request body, writing username and password under /json with the same
		/// type code 1.
		/// </summary>
		protected internal static string getXML(string username, string password){
			JsonPathWriter jsonbuilder = new JsonPathWriter();
            jsonbuilder.w("/json/username", username, 1);
			jsonbuilder.w("/json/password", password, 1);
			var json = jsonbuilder.ToString();
            return json;
		}
	}
}
