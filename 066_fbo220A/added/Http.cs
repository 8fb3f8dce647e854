namespace fbo220A {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Threading;
	using EvdeFen.Sql;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// The HTTP client of an operation: its extra headers (AddHeader) and its requests, signed in as the request's
	/// settings say (authscheme BASIC: User and the access key; else the OAuth bearer token).
	/// </summary>
	internal class HttpConnection {
		private readonly cg connection;
		private readonly List<HeaderItem> headers = new List<HeaderItem>();

		public HttpConnection(cg connection) {
			this.connection = connection;
		}

		public HeaderItem AddHeader() {
			HeaderItem header = new HeaderItem();
			headers.Add(header);
			return header;
		}

		/// <summary>
		/// Sends one request (the settings' customurlparams added to the address) and gives the answer's text. A
		/// 429 answer is tried again after the wait its retry header gives (three times at most); any other error
		/// answer raises a ProcedureException with the service's code and message.
		/// </summary>
		public string Send(string method, string url, string body, string contentType, ParameterSet settings) {
			string extra = settings.Get("customurlparams");
			if (!Utils.IsNullOrEmpty(extra)) {
				url += (url.IndexOf('?') < 0 ? "?" : "&") + extra;
			}
			for (int attempt = 0; ; attempt++) {
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = method;
				request.Accept = "application/json";
				request.UserAgent = settings.Get("useragent");
				request.Timeout = connection.Timeout() * 1000;
				if (Utils.EqualsIgnoreCase(settings.Get("authscheme"), "BASIC")) {
					string user = connection.GetConnectionProperty("User") + ":" + settings.Get("password");
					request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user));
				} else if (!Utils.IsNullOrEmpty(settings.Get("oauthaccesstoken"))) {
					request.Headers[HttpRequestHeader.Authorization] = "Bearer " + settings.Get("oauthaccesstoken");
				}
				foreach (HeaderItem header in headers) {
					request.Headers[header.Get("header:name")] = header.Get("header:value");
				}
				if (method == "PATCH" || method == "DELETE") {
					request.Headers[HttpRequestHeader.IfMatch] = "*";
				}
				if (body != null) {
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					request.ContentType = contentType;
					request.ContentLength = bytes.Length;
					using (Stream stream = request.GetRequestStream()) {
						stream.Write(bytes, 0, bytes.Length);
					}
				}
				try {
					using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
						return Read(response);
					}
				} catch (WebException e) {
					HttpWebResponse response = e.Response as HttpWebResponse;
					if (response == null) {
						throw new ProcedureException("", e.Message);
					}
					using (response) {
						string wait = response.Headers[settings.Get("retryHeaderTimeToWaitName") ?? "Retry-After"];
						if ((int)response.StatusCode == 429 && attempt < 3) {
							int seconds;
							int.TryParse(wait, out seconds);
							Thread.Sleep(TimeSpan.FromSeconds(seconds));
							continue;
						}
						throw Error((int)response.StatusCode, Read(response));
					}
				}
			}
		}

		private static string Read(HttpWebResponse response) {
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
				return reader.ReadToEnd();
			}
		}

		/// <summary>The service's error ({"error":{"code","message"}}), else the status and the answer's text.</summary>
		private static ProcedureException Error(int status, string text) {
			try {
				JToken error = OData.Parse(text)["error"];
				if (error != null) {
					return new ProcedureException((string)error["code"], (string)error["message"]);
				}
			} catch (JsonException) {
			}
			return new ProcedureException(status.ToString(CultureInfo.InvariantCulture), "HTTP " + status + ": " + text);
		}
	}

	/// <summary>OData helpers: JSON answers (dates kept as text), $filter from a WHERE clause, literals.</summary>
	internal static class OData {
		public static JObject Parse(string text) {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None }) {
				return JObject.Load(reader);
			}
		}

		/// <summary>A JSON value as text (objects and arrays as their JSON).</summary>
		public static string Text(JToken token) {
			JValue value = token as JValue;
			if (value == null) {
				return token.ToString(Formatting.None);
			}
			return value.Value == null ? null : Convert.ToString(value.Value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The $filter of a WHERE clause: AND, OR, NOT, comparisons of a column with a value, IS [NOT] NULL and IN
		/// lists; other criteria can not be sent.
		/// </summary>
		public static string Filter(SqlExpression node) {
			if (node is SqlCondition) {
				SqlCondition condition = (SqlCondition)node;
				string op = condition.GetLogicOp() == SqlLogicalOperator.And ? " and " : " or ";
				return "(" + Filter(condition.GetLeft()) + op + Filter(condition.GetRight()) + ")";
			}
			if (node is SqlConditionNot) {
				return "not (" + Filter(((SqlConditionNot)node).GetCondition()) + ")";
			}
			SqlCriteria criteria = node as SqlCriteria;
			if (criteria != null && criteria.GetLeft() is SqlGeneralColumn) {
				string column = ((SqlGeneralColumn)criteria.GetLeft()).GetColumnName();
				switch (criteria.GetOperator()) {
					case ComparisonType.EQUAL: return column + " eq " + Literal(criteria.GetRight());
					case ComparisonType.NOT_EQUAL: return column + " ne " + Literal(criteria.GetRight());
					case ComparisonType.BIGGER: return column + " gt " + Literal(criteria.GetRight());
					case ComparisonType.BIGGER_EQUAL: return column + " ge " + Literal(criteria.GetRight());
					case ComparisonType.SMALLER: return column + " lt " + Literal(criteria.GetRight());
					case ComparisonType.SMALLER_EQUAL: return column + " le " + Literal(criteria.GetRight());
					case ComparisonType.IS: return column + " eq null";
					case ComparisonType.IS_NOT: return column + " ne null";
					case ComparisonType.IN:
						if (criteria.GetRight() is SqlExpressionList) {
							List<string> items = new List<string>();
							foreach (SqlExpression item in ((SqlExpressionList)criteria.GetRight()).GetExprList()) {
								items.Add(column + " eq " + Literal(item));
							}
							return "(" + string.Join(" or ", items) + ")";
						}
						break;
				}
			}
			throw new MR("", "The criteria [" + node + "] can not be sent to the service.");
		}

		/// <summary>An OData literal: numbers and flags as they are, GUIDs bare, text quoted ('' for ').</summary>
		public static string Literal(SqlExpression expression) {
			SqlValue value = expression.Evaluate();
			switch (value.GetValueType()) {
				case SqlValueType.NULL: return "null";
				case SqlValueType.NUMBER: return Convert.ToString(value.GetOriginalValue(), CultureInfo.InvariantCulture);
				case SqlValueType.BOOLEAN: return value.GetValueAsBool(false) ? "true" : "false";
			}
			string text = value.GetValueAsString("");
			Guid guid;
			return Guid.TryParse(text, out guid) ? text : "'" + text.Replace("'", "''") + "'";
		}
	}
}
