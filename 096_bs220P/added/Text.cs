// The part's string and text-building helpers.
using System;
using System.Text;

namespace bs220P {
	internal partial class Cxg {
		public static bool V(string text, string other) { return text != null && text.Equals(other); }
		public static string C(string text, int start) { return text.Substring(start); }
		public static string C(string text, int start, int end) { return text.Substring(start, end - start); }
		public static string R(CxP text, int start) { return text.ToString().Substring(start); }
		public static string R(CxP text, int start, int end) { return text.ToString().Substring(start, end - start); }
		public static byte[] a(string text) { return Encoding.UTF8.GetBytes(text); }
	}

	// Text built piece by piece: JP appends, V() is the length, V(start, end) removes a range, q(length) cuts it.
	internal class CxP {
		private readonly StringBuilder text;
		public CxP() { text = new StringBuilder(); }
		public CxP(string value) { text = new StringBuilder(value); }
		public CxP JP(object value) { text.Append(value); return this; }
		public int V() { return text.Length; }
		public void V(int start, int end) { text.Remove(start, end - start); }
		public void q(int length) { text.Length = length; }
		public override string ToString() { return text.ToString(); }
	}
}
