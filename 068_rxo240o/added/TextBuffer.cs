using System.Text;

namespace rxo240o {
	/// <summary>
	/// The text buffer of part 068 that its settings and records keep their values in: p(value) sets
	/// it, m() reads it (empty when unset), G() clears it, d() gives its length, t(value, length) appends;
	/// RH tests its start, Ry(n) drops its first n characters; y(value) appends, Rq/Rd/Rw/Rp compare and search,
	/// E/qR trim, a(start, end) cuts, y() reads a number.
	/// </summary>
	internal partial class TextBuffer {
		private readonly StringBuilder text = new StringBuilder();

		public TextBuffer() { }

		public TextBuffer(string value) {
			p(value);
		}

		public void p(string value) {
			text.Length = 0;
			if(value != null) {
				text.Append(value);
			}
		}

		public string m() {
			return text.ToString();
		}

		public void G() {
			text.Length = 0;
		}

		public int d() {
			return text.Length;
		}

		/// <summary>
		/// Appends the first length characters of value.
		/// </summary>
		public void t(string value, int length) {
			text.Append(value, 0, length);
		}

		/// <summary>
		/// True when the text starts with prefix.
		/// </summary>
		public bool RH(string prefix) {
			return m().StartsWith(prefix, System.StringComparison.Ordinal);
		}

		/// <summary>
		/// Drops the first count characters.
		/// </summary>
		public void Ry(int count) {
			text.Remove(0, System.Math.Min(count, text.Length));
		}

		/// <summary>Appends value.</summary>
		public void y(string value) {
			text.Append(value);
		}

		/// <summary>The text read as a whole number (0 when it is none).</summary>
		public int y() {
			int value;
			return int.TryParse(m().Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		/// <summary>True when the text is value.</summary>
		public bool Rq(string value) {
			return string.Equals(m(), value, System.StringComparison.Ordinal);
		}

		/// <summary>True when the text ends with suffix.</summary>
		public bool Rd(string suffix) {
			return m().EndsWith(suffix, System.StringComparison.Ordinal);
		}

		/// <summary>Where value first stands in the text (-1 when it does not).</summary>
		public int Rw(string value) {
			return m().IndexOf(value, System.StringComparison.Ordinal);
		}

		/// <summary>Where c first stands in the text (-1 when it does not).</summary>
		public int Rp(char c) {
			return m().IndexOf(c);
		}

		/// <summary>Drops the blanks at both ends.</summary>
		public void E() {
			p(m().Trim());
		}

		/// <summary>Drops c at both ends (the quotes around a value).</summary>
		public void qR(char c) {
			p(m().Trim(c));
		}

		/// <summary>Keeps the characters from start up to end.</summary>
		public void a(int start, int end) {
			p(m().Substring(start, end - start));
		}

		public override string ToString() {
			return m();
		}
	}
}
