using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace rto220B {
	/// <summary>
	/// The OAuth requests and signatures of the provider: L(oauth, method, url) gives a request's Authorization header
	/// (OAuth 1.0a HMAC-SHA1 over the method, address, query and form values with the client and token and their
	/// secrets; "Bearer token" for OAuth 2.0); f gets a request token and gives the address where the user authorizes
	/// it; L(oauth, context, ..., mode) gets the access token: for a token and verifier (mode 0), or with the client's
	/// credentials (OAuth 2.0). The sign-in in a browser with a local callback (mode 1) is not available here. A refused
	/// request keeps its answer and content type in the OAuth settings (uS, ug) and is an error.
	/// </summary>
	internal static class Jlx {
		public static string L(OAuthClient oauth, string method, string url) {
			if(oauth.P() == "2.0") {
				return "Bearer " + oauth.uI();
			}
			return Header(oauth, method, url, null);
		}

		public static string f(TwitterRequestClient oauth, OperationContext context, bool unused) {
			Dictionary<string, string> extra = new Dictionary<string, string>();
			extra["oauth_callback"] = oauth.ur();
			oauth.y("");
			oauth.R("");
			Dictionary<string, string> answer = Form(Request(oauth, oauth.a(), extra));
			oauth.y(Value(answer, "oauth_token"));
			oauth.R(Value(answer, "oauth_token_secret"));
			StringBuilder url = new StringBuilder(oauth.S() + "?oauth_token=" + TextHelpers.vb(oauth.uI(), true));
			foreach(System.Collections.DictionaryEntry parameter in oauth.uq()) {
				url.Append('&').Append(TextHelpers.vb(Convert.ToString(parameter.Key), true)).Append('=').Append(TextHelpers.vb(Convert.ToString(parameter.Value), true));
			}
			return url.ToString();
		}

		public static void L(OAuthClient oauth, OperationContext context, bool unused, int mode) {
			if(mode == 1) {
				throw new NotSupportedException("The OAuth sign-in in a browser is not available here: give the access token and its secret (OAuthAccessToken, OAuthAccessTokenSecret), or the AuthToken, AuthKey and Verifier of the web sign-in.");
			}
			if(oauth.P() == "2.0") {
				StringBuilder body = new StringBuilder();
				foreach(System.Collections.DictionaryEntry parameter in oauth.uq()) {
					body.Append(body.Length == 0 ? "" : "&").Append(TextHelpers.vb(Convert.ToString(parameter.Key), true)).Append('=').Append(TextHelpers.vb(Convert.ToString(parameter.Value), true));
				}
				string basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(TextHelpers.vb(oauth.z(), true) + ":" + TextHelpers.vb(oauth.uD(), true)));
				string answer = Send(oauth, oauth.n(), basic, body.ToString());
				Newtonsoft.Json.Linq.JToken token = JsonResponseReader.Parse(answer);
				oauth.y(JsonResponseReader.Text(token["access_token"]));
				oauth.w(Convert.ToString(oauth.uq().j("grant_type")));
				return;
			}
			Dictionary<string, string> extra = new Dictionary<string, string>();
			if(!TextHelpers.lk(oauth.g())) {
				extra["oauth_verifier"] = oauth.g();
			}
			Dictionary<string, string> tokens = Form(Request(oauth, oauth.n(), extra));
			oauth.y(Value(tokens, "oauth_token"));
			oauth.R(Value(tokens, "oauth_token_secret"));
		}

		private static string Request(OAuthClient oauth, string url, Dictionary<string, string> extra) {
			return Send(oauth, url, Header(oauth, "POST", url, extra), "");
		}

		private static string Send(OAuthClient oauth, string url, string authorization, string body) {
			RequestSettings settings = oauth.FO() ?? new RequestSettings(null);
			RequestSettings request = new RequestSettings(settings.Settings);
			request.Be(url);
			request.y(authorization);
			HttpRequestClient transfer = new HttpRequestClient(request);
			transfer.C(body);
			try {
				return new BodyTextReader().S(transfer, "POST");
			} catch(ProviderException error) {
				oauth.Vd(transfer.U());
				oauth.z(error.Message);
				throw;
			}
		}

		private static string Header(OAuthClient oauth, string method, string url, Dictionary<string, string> extra) {
			SortedDictionary<string, string> values = new SortedDictionary<string, string>(StringComparer.Ordinal);
			values["oauth_consumer_key"] = oauth.z();
			values["oauth_nonce"] = Guid.NewGuid().ToString("N");
			values["oauth_signature_method"] = "HMAC-SHA1";
			values["oauth_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
			values["oauth_version"] = "1.0";
			if(!TextHelpers.lk(oauth.uI())) {
				values["oauth_token"] = oauth.uI();
			}
			if(extra != null) {
				foreach(KeyValuePair<string, string> value in extra) {
					values[value.Key] = value.Value;
				}
			}
			Dictionary<string, string> header = new Dictionary<string, string>(values);
			List<string> pairs = new List<string>();
			foreach(KeyValuePair<string, string> value in values) {
				pairs.Add(Encode(value.Key) + "=" + Encode(value.Value));
			}
			int query = url.IndexOf('?');
			string address = query < 0 ? url : url.Substring(0, query);
			if(query >= 0) {
				pairs.AddRange(Pairs(url.Substring(query + 1)));
			}
			if(method == "POST" && !TextHelpers.lk(oauth.ua()) && (TextHelpers.lk(oauth.uh()) || TextHelpers.Z(oauth.uh(), "x-www-form-urlencoded", true))) {
				pairs.AddRange(Pairs(oauth.ua()));
			}
			pairs.Sort(StringComparer.Ordinal);
			string signatureBase = method.ToUpperInvariant() + "&" + Encode(address) + "&" + Encode(string.Join("&", pairs.ToArray()));
			using(HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode(oauth.uD()) + "&" + Encode(oauth.uF())))) {
				header["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)));
			}
			List<string> parts = new List<string>();
			foreach(KeyValuePair<string, string> value in header) {
				parts.Add(Encode(value.Key) + "=\"" + Encode(value.Value) + "\"");
			}
			return "OAuth " + string.Join(", ", parts.ToArray());
		}

		/// <summary>The name=value pairs of a query or form, each decoded and encoded again as the signature wants.</summary>
		private static List<string> Pairs(string text) {
			List<string> pairs = new List<string>();
			foreach(string pair in text.Split('&')) {
				if(pair.Length == 0) {
					continue;
				}
				int equals = pair.IndexOf('=');
				string name = equals < 0 ? pair : pair.Substring(0, equals);
				string value = equals < 0 ? "" : pair.Substring(equals + 1);
				pairs.Add(Encode(Uri.UnescapeDataString(name.Replace('+', ' '))) + "=" + Encode(Uri.UnescapeDataString(value.Replace('+', ' '))));
			}
			return pairs;
		}

		private static Dictionary<string, string> Form(string text) {
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach(string pair in (text ?? "").Trim().Split('&')) {
				int equals = pair.IndexOf('=');
				if(equals > 0) {
					values[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
				}
			}
			return values;
		}

		private static string Value(Dictionary<string, string> values, string name) {
			string value;
			return values.TryGetValue(name, out value) ? value : "";
		}

		private static string Encode(string value) {
			return Uri.EscapeDataString(value ?? "");
		}
	}
}
