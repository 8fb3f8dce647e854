/*
 * Copies a Smartsheet connection's properties into a settings record under the keys the request
 * code reads, applying fallbacks and fixed values. Access token, callback URL, client id and
 * secret, pool key and page size are written only when a value passes its check. The OAuth
 * endpoints, API version and base URL are constants. The call to IM.n runs first, before any of
 * the writes below.
 */
using EvdeFen.Sql;

namespace bs220P {
    internal class ConnectionSettingsCopier {
        public static void n(OperationContext context, Record settings, SmartsheetDataConnection connection) {
            IM.n(settings, connection);
            int pageSize;
            bool condition;
            condition = WK.hq(connection.GetConnectionProperty("OAuthAccessToken"));
            if (!condition) {
                settings.tP("AccessToken", connection.GetConnectionProperty("OAuthAccessToken"));
            }

            // Callback URL is chosen in this order: a CallbackUrl already in settings, then the
            // connection's CallbackUrl, then a fixed local default.
            condition = WK.hq(settings.Pi("CallbackUrl"));
            if (!condition) {
                settings.tP("callback_url", settings.Pi("CallbackUrl"));
            } else {
                condition = WK.hq(connection.GetConnectionProperty("CallbackUrl"));
                if (!condition) {
                    settings.tP("callback_url", connection.GetConnectionProperty("CallbackUrl"));
                } else {
                    settings.tP("callback_url", "http://localhost:33333");
                }
            }

            condition = WK.hq(connection.GetConnectionProperty("OAuthClientId"));
            if (!condition) {
                settings.tP("client_id", connection.GetConnectionProperty("OAuthClientId"));
            }

            condition = WK.hq(connection.GetConnectionProperty("OAuthClientSecret"));
            if (!condition) {
                settings.tP("client_secret", connection.GetConnectionProperty("OAuthClientSecret"));
            }

            // The authorization and token endpoints and the API version are fixed here and are not
            // read from connection properties.
            settings.tP("authorize_url", "https://app.smartsheet.com/b/authorize");
            settings.tP("access_token_url", "https://api.smartsheet.com/2.0/token");
            settings.tP("version", "2.0");
            // With the PersonalAccessToken scheme, the personal token replaces the OAuth token
            // written above. If the personal token is absent, the OAuth token is written again. If
            // both are absent, AccessToken keeps whatever was set earlier.
            condition = WK.hf(connection.GetConnectionProperty("authscheme"), "PersonalAccessToken");
            if (condition) {
                condition = WK.hq(connection.GetConnectionProperty("PersonalAccessToken"));
                if (!condition) {
                    settings.tP("AccessToken", connection.GetConnectionProperty("PersonalAccessToken"));
                } else {
                    condition = WK.hq(connection.GetConnectionProperty("OAuthAccessToken"));
                    if (!condition) {
                        settings.tP("AccessToken", connection.GetConnectionProperty("OAuthAccessToken"));
                    }

                }
            }

            settings.tP("PreferredDateFormats", connection.GetConnectionProperty("PreferredDateFormats"));
            // UseSimpleColumnNames is tried first. When WK.hB on that value, with default false,
            // yields false, the UseSimpleNames property replaces it.
            settings.tP("UseSimpleNames", connection.GetConnectionProperty("UseSimpleColumnNames"));
            condition = WK.hB(settings.Pi("UseSimpleNames"), false);
            if (!condition) {
                settings.tP("UseSimpleNames", connection.GetConnectionProperty("UseSimpleNames"));
            }

            settings.tP("RowScanDepth", connection.GetConnectionProperty("RowScanDepth"));
            settings.tP("TypeDetectionScheme", connection.GetConnectionProperty("TypeDetectionScheme"));
            settings.tP("BaseUrl", "https://api.smartsheet.com/2.0/");
            settings.tP("Tables", connection.GetConnectionProperty("Tables"));
            settings.tP("Views", connection.GetConnectionProperty("Views"));
            settings.tP("UseFullFilePathsAsTableNames", connection.GetConnectionProperty("UseFullFilePathsAsTableNames"));
            condition = WK.hq(connection.GetConnectionProperty("connectionpoolkey"));
            if (!condition) {
                settings.tP("connectionpoolkey", connection.GetConnectionProperty("connectionpoolkey"));
            }

            // PageSize is written only when it is within 1..20000. For example, 500 is stored as
            // "500", while 0 or 25000 leaves the key unset.
            pageSize = connection.Fd("PageSize", 0);
            condition = pageSize <= 0 || pageSize > 20000;
            if (!condition) {
                settings.tP("PageSize", pageSize + "");
            }

        }

    }

}
