/*
 * Builds the settings for Azure AD OAuth sign-in from a connection. mr copies the context's values
 * into a new set and passes it to c, which adds the Azure environment setting, connection settings
 * and the error JSON paths, then applies R for the password or federated grant and G for OpenID
 * scope and endpoint version. Subclasses override mr and the getters that return null here. S
 * separately builds a token through JwtSigner from the certificate connection properties.
 */
using EvdeFen.Sql;

namespace ehp220I
{
	internal class OAuthApp
	{
		/// <summary>
		/// Response paths for the error description and the error codes, handed to FS.yG in c.
		/// </summary>
		private static string[] errorDescriptionPaths;
		private static string[] errorCodePaths;


		static OAuthApp()
		{
			errorDescriptionPaths = new string[1]{"/json/error_description"};
			errorCodePaths = new string[1]{"/json/error_codes"};
		}


		public virtual NamedValues mr(OperationContext context)
		{
			NamedValues settings = context.wm();
			FS.yt(context.ww(), settings, true);
			return this.c(context, settings);
		}

		public virtual NamedValues c(OperationContext context, NamedValues settings)
		{
			IDataConnection connection = (IDataConnection)context.wp("connection");
			string environment = FS.Sa(connection.GetConnectionProperty("AzureEnvironment"), "GLOBAL");
			settings.Uw("AzureEnvironment", environment);
			CatalogLookups.S(settings, connection);
			FS.yG(settings, errorDescriptionPaths, errorCodePaths);
			this.R(context, settings);
			this.G(connection, settings);
			return settings;
		}

		public virtual string ma()
		{
			return null;
		}

		public virtual string i()
		{
			return null;
		}

		public virtual string H()
		{
			return null;
		}

		public virtual string e()
		{
			return null;
		}

		public void R(OperationContext context, NamedValues settings)
		{
			IDataConnection connection = (IDataConnection)context.wp("connection");
			// Only the AzurePassword scheme is handled: when FederatedSignIn.G succeeds the grant
			// becomes saml_1 and its settings are merged in, otherwise the password grant is used.
			if (FS.SG(connection.GetConnectionProperty("authscheme"), "AzurePassword"))
			{
				NamedValues samlSettings = context.wm();
				NamedValues userSettings = context.wm();
				CatalogLookups.S(userSettings, connection);
				userSettings.Uw("user", connection.GetConnectionProperty("user"));
				if (FederatedSignIn.G(userSettings, samlSettings, connection))
				{
					settings.Uw("GrantType", "saml_1");
					FS.yt(samlSettings, settings, false);
				}
				else
				{
					settings.Uw("GrantType", "password");
				}
			}
		}

		public void G(IDataConnection iDataConnection, NamedValues settings)
		{
			// For AzureADOpenID a tenant is required (error code 300), the scope falls back to
			// "openid offline_access" and the endpoint version becomes 2.0.
			if (FS.SG(FS.Sa(settings.wD(""), iDataConnection.GetConnectionProperty("authscheme")), "AzureADOpenID"))
			{
				if (FS.iS(iDataConnection.GetConnectionProperty(AzureAdSignIn.E)))
				{
					throw new Nc("300", "When connecting using the AzureADOpenID Authentication, the AzureTenant must be specified!");
				}
				string scope = iDataConnection.GetConnectionProperty("scope");
				settings.Uw("scope", FS.Sa(scope, "openid offline_access"));
				settings.Uw("oauthendpointversion", "2.0");
			}
		}

		public static string S(IDataConnection iDataConnection)
		{
			int num = FS.rd(iDataConnection.GetConnectionProperty("OAuthJWTCertType"));
			string connectionProperty = iDataConnection.GetConnectionProperty("oauthjwtcert");
			string connectionProperty2 = iDataConnection.GetConnectionProperty("OAuthJWTCertPassword");
			// The subject falls back to "*".
			string sa = FS.Sa(iDataConnection.GetConnectionProperty("OAuthJWTSubject"), "*");
			// A missing certificate stops with code 300 before any signing happens.
			if (FS.iS(connectionProperty))
			{
				throw new Nc("300", "To connect with Azure AD Certificate Authentication, JWT connection properties are required.");
			}
			string text = null;
			JwtSigner jwt;
			jwt = new JwtSigner(null, new object());
			jwt.A(2);
			// The signer gets the cert type, certificate, password and subject, and the output of
			// Y() is passed through FS.rj, fg and fM before it is returned.
			jwt.K(num, connectionProperty, connectionProperty2, sa);
			text = jwt.Y();
			return FS.fM(FS.fg(FS.rj(text)));
		}
	}
}
