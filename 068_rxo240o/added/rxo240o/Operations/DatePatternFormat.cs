using System;
using System.Globalization;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// A date format given as a pattern of the form "yyyy-MM-dd'T'HH:mm:ss.S" (text in single quotes is literal, a run
	/// of S is the milliseconds as a number of at least that many digits): We(date) writes a date in it.
	/// </summary>
	internal class DatePatternFormat {
		private readonly string pattern;

		public DatePatternFormat(string pattern) {
			this.pattern = pattern;
		}

		public string We(DateTime date) {
			StringBuilder sb = new StringBuilder();
			int i = 0;
			while(i < pattern.Length) {
				char c = pattern[i];
				if(c == '\'') {
					int end = pattern.IndexOf('\'', i + 1);
					if(end < 0) {
						end = pattern.Length;
					}
					sb.Append(pattern, i + 1, end - i - 1);
					i = end + 1;
				} else if(c == 'S') {
					int run = 0;
					while(i < pattern.Length && pattern[i] == 'S') {
						run++;
						i++;
					}
					sb.Append(date.Millisecond.ToString(new string('0', run), CultureInfo.InvariantCulture));
				} else if(char.IsLetter(c)) {
					int start = i;
					while(i < pattern.Length && pattern[i] == c) {
						i++;
					}
					string field = pattern.Substring(start, i - start);
					// A one-letter field needs the '%' prefix to be read as a custom format, not a standard one.
					sb.Append(date.ToString(field.Length == 1 ? "%" + field : field, CultureInfo.InvariantCulture));
				} else {
					sb.Append(c);
					i++;
				}
			}
			return sb.ToString();
		}
	}
}
