using System.Text;

namespace rxo240o {
	/// <summary>
	/// Reads the key=value pairs of a connection string one at a time (F() gives null after the last): pairs are split
	/// at ';', key and plain value are trimmed, a value in single or double quotes runs to the closing quote (a doubled
	/// quote stands for one) and may hold ';'.
	/// </summary>
	internal class ConnectionStringReader {
		private readonly string text;
		private int pos;

		public ConnectionStringReader(string connectionString) {
			text = connectionString ?? "";
		}

		public ConnectionStringPair F() {
			while(pos < text.Length && (text[pos] == ';' || char.IsWhiteSpace(text[pos]))) {
				pos++;
			}
			if(pos >= text.Length) {
				return null;
			}
			int start = pos;
			while(pos < text.Length && text[pos] != '=' && text[pos] != ';') {
				pos++;
			}
			string key = text.Substring(start, pos - start).Trim();
			if(pos >= text.Length || text[pos] == ';') {
				return new ConnectionStringPair(key, null);
			}
			pos++; // '='
			while(pos < text.Length && text[pos] != ';' && char.IsWhiteSpace(text[pos])) {
				pos++;
			}
			if(pos < text.Length && (text[pos] == '"' || text[pos] == '\'')) {
				char quote = text[pos++];
				StringBuilder value = new StringBuilder();
				while(pos < text.Length) {
					char c = text[pos++];
					if(c == quote) {
						if(pos < text.Length && text[pos] == quote) {
							value.Append(quote);
							pos++;
							continue;
						}
						break;
					}
					value.Append(c);
				}
				while(pos < text.Length && text[pos] != ';') {
					pos++;
				}
				return new ConnectionStringPair(key, value.ToString());
			}
			start = pos;
			while(pos < text.Length && text[pos] != ';') {
				pos++;
			}
			return new ConnectionStringPair(key, text.Substring(start, pos - start).Trim());
		}
	}
}
