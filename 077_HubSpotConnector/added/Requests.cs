using System;
using System.Text;
using EvdeFen.Sql;

namespace HubSpotConnector {
	/// <summary>Message texts: L and Format put the values into a text's "{0}" places (a text without values stays as it is).</summary>
	internal static class Localizer {
		public static string L(string format, params object[] args) {
			return args == null || args.Length == 0 ? format : string.Format(format, args);
		}

		public static string Format(string format, params object[] args) {
			return L(format, args);
		}
	}

	/// <summary>One parameter of a request: T is the name it is sent under, Column the column it comes from.</summary>
	internal class RequestParameter {
		public string T;
		public string Value;
		public string Column;
		public string Kind;

		public RequestParameter(string name, string value) : this(name, value, name, "") {
		}

		public RequestParameter(string name, string value, string column, string kind) {
			T = name;
			Value = value;
			Column = column;
			Kind = kind;
		}
	}

	public partial class ColumnLookup {
		/// <summary>
		/// The request path from its segments: each "{Name}" is filled with the value of the parameter of that name (its
		/// column name when useColumnNames), which then leaves the list, so only the others go into the query string.
		/// </summary>
		internal static string n(ItemList<RequestParameter> parameters, string[] segments, bool useColumnNames, bool escapeValues, bool encodeQuery, bool skipEmpty) {
			StringBuilder path = new StringBuilder();
			foreach (string segment in segments) {
				path.Append(segment);
			}
			string text = path.ToString();
			for (int i = parameters.Count() - 1; i >= 0; i--) {
				RequestParameter parameter = parameters[i];
				string placeholder = "{" + (useColumnNames ? parameter.Column : parameter.T) + "}";
				int at = text.IndexOf(placeholder, StringComparison.OrdinalIgnoreCase);
				if (at < 0 || (skipEmpty && string.IsNullOrEmpty(parameter.Value))) {
					continue;
				}
				string value = escapeValues ? Uri.EscapeDataString(parameter.Value ?? "") : parameter.Value;
				text = text.Substring(0, at) + value + text.Substring(at + placeholder.Length);
				parameters.RemoveAt(i);
			}
			return text;
		}

		/// <summary>The parameters as a query string ("name=value" joined by "&amp;"), after a "?" when first.</summary>
		internal static string e(ItemList<RequestParameter> parameters, bool encode, bool first) {
			StringBuilder query = new StringBuilder();
			foreach (RequestParameter parameter in parameters) {
				query.Append(query.Length == 0 ? (first ? "?" : "") : "&");
				query.Append(encode ? Uri.EscapeDataString(parameter.T) : parameter.T).Append('=');
				query.Append(encode ? Uri.EscapeDataString(parameter.Value ?? "") : parameter.Value);
			}
			return query.ToString();
		}
	}
}

namespace HubSpotConnector {
	/// <summary>An address with query parameters added one by one (X); names and values are URL-encoded.</summary>
	public partial class UrlBuilder {
		private readonly System.Text.StringBuilder url;

		public UrlBuilder(string url) {
			this.url = new System.Text.StringBuilder(url);
		}

		/// <summary>Adds name=value after a "?" (the first) or a "&amp;"; a parameter without a value is not sent.</summary>
		public void X(string name, string value) {
			if (value == null) {
				return;
			}
			string text = url.ToString();
			url.Append(text.IndexOf('?') < 0 ? "?" : (text.EndsWith("?") || text.EndsWith("&") ? "" : "&"));
			url.Append(System.Uri.EscapeDataString(name)).Append('=').Append(System.Uri.EscapeDataString(value));
		}

		public override string ToString() {
			return url.ToString();
		}
	}
}
