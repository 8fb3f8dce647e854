/*
 * Adjusts the connection settings before authentication and passes them on. A JsonRecord from
 * context.mx() is filled by RQ from context.mm(). A jwt_cert_store_type of GOOGLEJSON becomes
 * PEMKEY_FILE, and GOOGLEJSONBLOB becomes PEMKEY_BLOB; both also set use_google_json_key to true.
 * Any other store type leaves the record as it was. context.VN then receives the given command and
 * the record.
 */
using System;

namespace AnalyticsConnector
{
	class JwtAuthenticator : AuthenticatorBase
	{
		public static String NamespaceDeclaration = "<ns prefix='ggl' name='http://www.vendor.example/ns?GoogleauthOps/v1/' />";
		public static String EmailInputDescriptor = "<input name=email            desc='The email adress used to authenticate with Google. ClientLogin required parameter.' />";
		public static String PasswordInputDescriptor = "<input name=password         desc='The password used to authenticate with Google. ClientLogin required parameter.' />";


		public static void Authenticate(IExecutionContext context, IAnalyticsCommand objService)
		{
			JsonRecord hashResults = context.mx();
			ConnectionStringParser2.RQ(context.mm(), hashResults, false);
			string certStoreType = hashResults.mP("jwt_cert_store_type");
			if (ConnectionStringParser2.yi(certStoreType, "GOOGLEJSON"))
			{
				hashResults.Em("jwt_cert_store_type", "PEMKEY_FILE");
				hashResults.Em("use_google_json_key", "true");
			}
			else if (ConnectionStringParser2.yi(certStoreType, "GOOGLEJSONBLOB"))
			{
				hashResults.Em("jwt_cert_store_type", "PEMKEY_BLOB");
				hashResults.Em("use_google_json_key", "true");
			}

			context.VN(objService, hashResults);
		}

	}
}
