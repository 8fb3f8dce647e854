/*
 * Assembles the BatchRequestItem of OAuth options for Azure connections. CreateOAuthOptions takes
 * an item from context.Qv(), passes it with context.Qh() to StringHelper2.Nv, and hands it to
 * ConfigureOptions. ConfigureOptions casts the context's "connection" entry to IDataConnection,
 * gives FP the AzureEnvironment value and the two error paths, then runs the password-grant step
 * and then the AzureADOpenID step. GrantType is given to FP only under the AzurePassword scheme,
 * and scope with endpoint version 2.0 only under AzureADOpenID. The four endpoint getters return
 * null, and OAuthCallbackAuthenticator overrides two of them. A separate static method builds a
 * JWT assertion string from the connection's certificate properties.
 */
using System;

namespace App.Cryptography {
	//class AzureAuthenticator
	internal class AzureAuthenticator
	{
		public virtual BatchRequestItem CreateOAuthOptions(IRequestContext context) {
			//Get the error codes so that we don't fail before the server sends back an appropriate error.
			BatchRequestItem parameters = context.Qv();
			StringHelper2.Nv(context.Qh(), parameters, true);

			// ConfigureOptions returns the same item it was given, so the result is the item from
			// Qv after all the Azure steps have run on it.
			BatchRequestItem returncmd = ConfigureOptions(context, parameters);
			return returncmd;
		}

		public virtual BatchRequestItem ConfigureOptions(IRequestContext context, BatchRequestItem parameters) {
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)context.Qe("connection");
			// StringHelper2.vJ gets the AzureEnvironment property with "GLOBAL" as its second
			// argument, and its result goes to FP under the same key.
			string environment = StringHelper2.vJ(connection.GetConnectionProperty("AzureEnvironment"), "GLOBAL");
			parameters.FP("AzureEnvironment", environment);
			ColumnInfoReader.D(parameters, connection);
			//had to add these in here again since the ResourceProperties haven't been processed before this.
			StringHelper2.va(parameters, new String[] { "/json/error_description" }, new String[] { "/json/error_codes" });
			
			// ApplyPasswordGrant runs before ApplyAzureAdOpenId, which then inspects
			// parameters.QS("") together with the connection's authscheme; neither returns a
			// value, and both act only on parameters.
			ApplyPasswordGrant(context, parameters);
			ApplyAzureAdOpenId(connection, parameters);
			return parameters;
		}

		/// <summary>
		/// Returns null; OAuthCallbackAuthenticator overrides GetTokenUrl and GetScope to return an
		/// empty string, while this getter and GetRedirectUrl stay null there too.
		/// </summary>
		public virtual string GetAuthEndpoint() {
			string returncmd = null;
			return returncmd;
		}

		public virtual string GetTokenUrl() {
			string returncmd = null;
			return returncmd;
		}
		
		public virtual string GetScope() {
			string returncmd = null;
			return returncmd;
		}
		
		public virtual string GetRedirectUrl() {
			string returncmd = null;
			return returncmd;
		}


		/// <summary>
		/// Acts only when the connection's authscheme passes the vw check against "AzurePassword",
		/// and otherwise leaves parameters untouched. The connection is fetched again from the
		/// context rather than passed in.
		/// </summary>
		public void ApplyPasswordGrant(IRequestContext context, BatchRequestItem parameters) {
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)context.Qe("connection");
			if(StringHelper2.vw(connection.GetConnectionProperty("authscheme"), "AzurePassword")) {
				BatchRequestItem resourceParameters = context.Qv();
				BatchRequestItem grantParameters = context.Qv();
				ColumnInfoReader.D(grantParameters, connection);
				grantParameters.FP("user", connection.GetConnectionProperty("user"));
				// The boolean from SamlGrantHelper.R picks the grant: true gives GrantType saml_1
				// and hands resourceParameters to Nv with parameters, and false gives password,
				// with resourceParameters not used further.
				if(SamlGrantHelper.R(grantParameters, resourceParameters, connection)) {
							parameters.FP("GrantType", "saml_1");
							StringHelper2.Nv(resourceParameters, parameters, false);
				}
				else {
					parameters.FP("GrantType", "password");
				}
			}
		}

		public void ApplyAzureAdOpenId(EvdeFen.Sql.IDataConnection connection, BatchRequestItem parameters) {
		  // The scheme tested comes from vJ applied to parameters.QS("") and the connection's
		  // authscheme property, not from the property alone.
		  string authScheme = StringHelper2.vJ(parameters.QS(""), connection.GetConnectionProperty("authscheme"));
		  if(StringHelper2.vw(authScheme, "AzureADOpenID")) {
		    if(StringHelper2.lp(connection.GetConnectionProperty(ConnectionPropertyNames.E))) {
		      // Throws before any scope is written, so this method adds neither scope nor
		      // oauthendpointversion in that case.
		      throw new AuthException("300", "When connecting using the AzureADOpenID Authentication, the AzureTenant must be specified!");
		    }
		    string scope = connection.GetConnectionProperty("scope");
		    parameters.FP("scope", StringHelper2.vJ(scope, "openid offline_access"));
		    parameters.FP("oauthendpointversion", "2.0");
		  }
		}

		/// <summary>
		/// Static and free of instance state; OAuthJWTSubject gets "*" as vJ's second argument, and
		/// a certificate property passing the lp check throws AuthException "300" before the
		/// builder is created.
		/// </summary>
		public static string CreateJwtAssertion(EvdeFen.Sql.IDataConnection connection) {

			int certType = StringHelper2.YN(connection.GetConnectionProperty("OAuthJWTCertType"));
			string certificate = connection.GetConnectionProperty("oauthjwtcert");
			string certPassword = connection.GetConnectionProperty("OAuthJWTCertPassword");
			string subject = StringHelper2.vJ(connection.GetConnectionProperty("OAuthJWTSubject"), "*");


			if(StringHelper2.lp(certificate)) {
				throw new AuthException("300", "To connect with Azure AD Certificate Authentication, JWT connection properties are required.");
			}

			string token = null;
			JwtTokenBuilder builder = new JwtTokenBuilder(null, new object()); 
			builder.V(2);
			builder.g(certType, certificate, certPassword, subject);
			token = builder.J();

			// The token passes through YF first, then mw, then mC.
			string assertion = StringHelper2.mC(StringHelper2.mw((StringHelper2.YF(token))));		//need to unencode the chars
			String returncmd = assertion;
			return returncmd;
		}
	} //'class AzureAuthenticator
} //'namespace App.Cryptography
