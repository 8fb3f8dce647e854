/*
 * Checks the connection properties before each operation. It makes sure a URL exists, building one
 * from UrlFormat and the user when none is set and OAuth is not in use. It then chooses API-key or
 * basic sign-in and registers the remaining optional properties with their defaults.
 */
using EvdeFen.Sql;

namespace ew220P
{
	internal class ConnectionSettingsValidator : ConnectionSettingsValidatorBase
	{
		public static string O = "ApiKey";
		public static string y = "FlexibleSchema";
		public static string UrlFormat = "https://{0}.cloudant.com";

		public static string K = "ListViews";

		public override void xW(OperationContext metaData, IDataConnection connection, NamedValues properties) {
			
			g(metaData, connection, properties);
			bool ct; 
			ct = g("user");
			bool ap;
			ap = g("password");

			bool z = b("url", false, true);

			if (!z) {
				if (vm.RP(connection.GetConnectionProperty("authscheme"), "OAuth")) {
				throw AfS.b("500", "To authenticate with OAuth, you must set the URL connection property.");
				} else {
				if (ct) {
					properties.pR("url", vm.kn(UrlFormat, properties.Rj("user")));
				} else {
					throw AfS.b("500", "URL or User connection properties are required.");
				}
			}
			}

			// An ApiKey wins even when User and Password are also set; basic sign-in needs both of
			// them.
			if (g(O)) {
				this.cgw = ConnectionSettingsValidatorBase.SignInKind.ApiKey;
				this.J();
			} else if (ct && ap) {
				this.cgw = ConnectionSettingsValidatorBase.SignInKind.Basic;
				properties.pR("authscheme", "basic");
			} else {
				// For example, a User without a Password gets the second message, and neither of
				// them gets the first.
				if (!ct && !ap) {
					throw AfS.b("500", "One of User and Password or URL and APIKey must be set.");
				} else {
					throw AfS.b("500", "To authenticate, you must set both User and Password.");
				}
			}

			g("PageSize");
			g("RowScanDepth");
			g("FlattenArrays");
			g("FlattenObjects");
			g(y);
			this.f("SeparatorCharacter", false, null, false, ".");
			this.f(K, false, null, false, "false");
		}
	}}
