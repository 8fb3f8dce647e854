using System.Text;

namespace rxo240o {
	/// <summary>
	/// The string builder of part 068: We(value) appends and returns the builder, F() gives the
	/// length, E(index) a character.
	/// </summary>
	public class JZB {
		private readonly StringBuilder sb;

		public JZB() {
			sb = new StringBuilder();
		}

		public JZB(int capacity) {
			sb = new StringBuilder(capacity);
		}

		public JZB We(string value) {
			sb.Append(value);
			return this;
		}

		public JZB We(int value) {
			sb.Append(value);
			return this;
		}

		public JZB We(char value) {
			sb.Append(value);
			return this;
		}

		/// <summary>The length of the text built so far.</summary>
		public int F() {
			return sb.Length;
		}

		/// <summary>The character at index.</summary>
		public char E(int index) {
			return sb[index];
		}

		/// <summary>Sets the length; G(0) empties the builder.</summary>
		public void G(int length) {
			sb.Length = length;
		}

		/// <summary>Inserts value at index.</summary>
		public JZB fB(int index, string value) {
			sb.Insert(index, value);
			return this;
		}

		public override string ToString() {
			return sb.ToString();
		}
	}
}
