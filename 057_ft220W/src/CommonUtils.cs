/*
 * Checks and copies the required connection properties into the settings, builds the API base URL
 * and attaches a session token. A new token is requested only when the connection has no _session
 * yet.
 */
using System;

using EvdeFen.Sql;

namespace ft220W {
	internal class CommonUtils {
		public static void ApplySettings(ENQ context, ENI settings) {
			IDataConnection connection = (IDataConnection)context.aK("connection");
			oYo.L(settings, connection);
			if (!oCm.Ah(connection.GetConnectionProperty("user"))) {
				settings.Tf("User", connection.GetConnectionProperty("user"));
			} else {
				// User, Password, url and ActDatabase are each required; the else branch of each
				// throws error 500 naming the property.
				throw ScriptErrors.E("500", "The connection property {0} is required", new object[]{"User"});
			}
			if (!oCm.Ah(connection.GetConnectionProperty("password"))) {
				settings.Tf("Password", connection.GetConnectionProperty("password"));
			} else {
				throw ScriptErrors.E("500", "The connection property {0} is required", new object[]{"Password"});
			}
			if (!oCm.Ah(connection.GetConnectionProperty("PageSize"))) {
				settings.Tf("PageSize", connection.GetConnectionProperty("PageSize"));
			}
			string url;
			if (!oCm.Ah(connection.GetConnectionProperty("url"))) {
				url = connection.GetConnectionProperty("url");
				// Only one trailing '/' is removed, so the pieces added below are not joined by a
				// double slash.
				if (url.EndsWith("/")) {
					url = dEU.L(url, 0, url.Length - 1);
				}
			} else {
				throw ScriptErrors.E("500", "The connection property {0} is required", new object[]{"Url"});
			}
			if (!oCm.Ah(connection.GetConnectionProperty("ActDatabase"))) {
				settings.Tf("Db", connection.GetConnectionProperty("ActDatabase"));
			} else {
				throw ScriptErrors.E("500", "The connection property {0} is required", new object[]{"ActDatabase"});
			}
			// Example: with ActCloudName X, url becomes url/X-api/act.web.api; without it,
			// url/act.web.api.
			if (!oCm.Ah(connection.GetConnectionProperty("ActCloudName"))) {
				string cloudName = connection.GetConnectionProperty("ActCloudName");
				settings.Tf("ActCloudName", cloudName);
				url = url + "/" + cloudName + "-api";
			}
			url += "/act.web.api";
			settings.Tf("Url", url);
			settings.Tf("base_url", url);
			settings.Tf("authscheme", "basic");
			// The token is stored on the connection, so later calls reuse it. Any failure while
			// getting it is rethrown as error 401 with the original message.
			if (oCm.Ah(connection.GetConnectionProperty("_session"))) {
				try {
					string token = RequestToken(context, settings);
					connection.SetConnectionProperty("_session", token);
					settings.Tf("token", token);
				} catch (Exception ex) {
					throw ScriptErrors.E("401", ex.Message, new object[0]);
				}
			} else {
				settings.Tf("token", connection.GetConnectionProperty("_session"));
			}
		}
		/// <summary>
		/// Copies settings into fresh settings and runs AuthorizationConfig, returning the first
		/// result's token.
		/// </summary>
		public static string RequestToken(ENQ context, ENI settings) {
			ENI authSettings = context.dS();
			oCm.Rl(settings, authSettings, true);
			return context.Tc((ENJ)new AuthorizationConfig(), authSettings)[0].hr("token");
		}
	}
}
