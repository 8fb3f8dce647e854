using System.Globalization;

namespace rxo240o {
	/// <summary>
	/// Message formatting of part 068: F(format, args) fills the {n} places of a message.
	/// </summary>
	internal static class MessageFormatter {
		public static string F(string format, params object[] args) {
			return string.Format(CultureInfo.CurrentCulture, format, args);
		}
	}
}
