using System;
using System.Data.Common;
using System.Globalization;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// Writes a connection string: t(key, value) adds a pair (the value quoted where it needs it), a() gives the text.
	/// </summary>
	internal class ConnectionStringWriter {
		private readonly StringBuilder sb = new StringBuilder();

		public void t(string key, object value) {
			string text = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
			DbConnectionStringBuilder.AppendKeyValuePair(sb, key, text);
		}

		public string a() {
			return sb.ToString();
		}
	}
}
