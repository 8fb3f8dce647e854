using System.Text;

namespace rxo240o {
	/// <summary>
	/// The text buffer of part 068 that its settings and records keep their values in: p(value) sets
	/// it, m() reads it (empty when unset), G() clears it, d() gives its length, t(value, length) appends;
	/// RH tests its start, Ry(n) drops its first n characters.
	/// </summary>
	internal class SAS {
		private readonly StringBuilder text = new StringBuilder();

		public SAS() { }

		public SAS(string value) {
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

		public override string ToString() {
			return m();
		}
	}
}
