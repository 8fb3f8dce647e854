namespace fbo220A {
	using System;
	using System.Collections.Generic;
	using System.Data;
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
		private readonly BusinessCentralDataConnection connection;
		private readonly List<HeaderItem> headers = new List<HeaderItem>();

		public HttpConnection(BusinessCentralDataConnection connection) {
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
		/// The $filter of a WHERE clause, as far as the service keeps every row it names (the row filter applies the whole
		/// clause after): AND (of the parts that can be sent), OR, comparisons of a column with a value of the column's
		/// type (types: its DbType by column name; null types the value by the literal), IS [NOT] NULL and IN lists; null
		/// where nothing can be sent (NOT, LIKE, a range on text, a value not of the column's type, other criteria).
		/// </summary>
		public static string Filter(SqlExpression node, IDictionary<string, DbType> types) {
			if (node is SqlCondition) {
				SqlCondition condition = (SqlCondition)node;
				string left = Filter(condition.GetLeft(), types), right = Filter(condition.GetRight(), types);
				if (condition.GetLogicOp() == SqlLogicalOperator.And) {
					return left == null ? right : right == null ? left : "(" + left + " and " + right + ")";
				}
				return left == null || right == null ? null : "(" + left + " or " + right + ")";
			}
			SqlCriteria criteria = node as SqlCriteria;
			DbType type = DbType.Object;
			if (criteria != null && criteria.GetLeft() is SqlGeneralColumn && (types == null || types.TryGetValue(((SqlGeneralColumn)criteria.GetLeft()).GetColumnName(), out type))) {
				string column = ((SqlGeneralColumn)criteria.GetLeft()).GetColumnName();
				DbType? typed = types == null ? (DbType?)null : type;
				switch (criteria.GetOperator()) {
					case ComparisonType.EQUAL: return Term(column + " eq ", Literal(criteria.GetRight(), typed, false));
					case ComparisonType.NOT_EQUAL: return Term(column + " ne ", Literal(criteria.GetRight(), typed, false));
					case ComparisonType.BIGGER: return Term(column + " gt ", Literal(criteria.GetRight(), typed, true));
					case ComparisonType.BIGGER_EQUAL: return Term(column + " ge ", Literal(criteria.GetRight(), typed, true));
					case ComparisonType.SMALLER: return Term(column + " lt ", Literal(criteria.GetRight(), typed, true));
					case ComparisonType.SMALLER_EQUAL: return Term(column + " le ", Literal(criteria.GetRight(), typed, true));
					case ComparisonType.IS: return column + " eq null";
					case ComparisonType.IS_NOT: return column + " ne null";
					case ComparisonType.IN:
						if (criteria.GetRight() is SqlExpressionList) {
							List<string> items = new List<string>();
							foreach (SqlExpression item in ((SqlExpressionList)criteria.GetRight()).GetExprList()) {
								items.Add(Term(column + " eq ", Literal(item, typed, false)));
							}
							return items.Contains(null) ? null : "(" + string.Join(" or ", items) + ")";
						}
						break;
				}
			}
			return null;
		}

		private static string Term(string comparison, string literal) {
			return literal == null ? null : comparison + literal;
		}

		/// <summary>
		/// An OData literal of a column of type (null: by the value): numbers and flags as they are, GUIDs bare, dates as
		/// dates, text quoted ('' for '); null where the value is not of the type (or a range is on text or a GUID).
		/// </summary>
		public static string Literal(SqlExpression expression, DbType? type, bool range) {
			SqlValue value = expression.Evaluate();
			string text = Convert.ToString(value.GetOriginalValue(), CultureInfo.InvariantCulture);
			Guid guid;
			DateTime date;
			decimal number;
			bool flag;
			if (value.GetValueType() == SqlValueType.NULL) {
				return "null";
			}
			switch (type) {
				case null:
					switch (value.GetValueType()) {
						case SqlValueType.NUMBER: return text;
						case SqlValueType.BOOLEAN: return value.GetValueAsBool(false) ? "true" : "false";
					}
					return Guid.TryParse(text, out guid) ? text : "'" + text.Replace("'", "''") + "'";
				case DbType.String: return range || value.GetValueType() != SqlValueType.STRING ? null : "'" + text.Replace("'", "''") + "'";
				case DbType.Guid: return !range && Guid.TryParse(text, out guid) ? text : null;
				case DbType.Boolean: return bool.TryParse(text, out flag) ? (flag ? "true" : "false") : null;
				case DbType.Date:
				case DbType.DateTime:
					if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date) || (type == DbType.Date && date.TimeOfDay.Ticks != 0)) {
						return null;
					}
					return date.ToString(type == DbType.Date ? "yyyy-MM-dd" : "yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
				case DbType.Byte: case DbType.Int16: case DbType.Int32: case DbType.Int64: case DbType.Decimal: case DbType.Double: case DbType.Single:
					return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number.ToString(CultureInfo.InvariantCulture) : null;
			}
			return null;
		}
	}
}
