using System;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// Cell reference and format helpers of the workbook layer. Rows and columns here are 1-based as in
	/// the sheet's A1 references (column A is 1).
	/// </summary>
	internal static class CellReferences {
		/// <summary>The error values a cell can show.</summary>
		private static readonly string[] ErrorValues = { "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A", "#GETTING_DATA" };

		/// <summary>
		/// Splits a cell reference ("B3", "$B$3", "B", "3") into { row, column }; a missing part is -1.
		/// </summary>
		public static int[] e(string reference) {
			int row = -1;
			int column = -1;
			string text = (reference ?? "").Replace("$", "").Trim();
			int i = 0;
			int letters = 0;
			while (i < text.Length && char.IsLetter(text[i])) {
				letters = letters * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
				i++;
			}
			if (i > 0) {
				column = letters;
			}
			if (i < text.Length) {
				row = int.Parse(text.Substring(i), System.Globalization.CultureInfo.InvariantCulture);
			}
			return new int[] { row, column };
		}

		/// <summary>{ row, column } of the reference in buffer[offset .. offset + length).</summary>
		public static int[] c(char[] buffer, int offset, int length) {
			return e(new string(buffer, offset, length));
		}

		/// <summary>{ row, column } of a cell reference such as "B3"; a reference without both throws.</summary>
		public static int[] j(string reference) {
			int[] cell = e(reference);
			if (cell[0] < 0 || cell[1] < 0) {
				throw new FormatException("Invalid cell reference: " + reference);
			}
			return cell;
		}

		/// <summary>
		/// { first column, last column, first row, last row } of an area reference such as "A1:C5" (a single
		/// cell gives the same first and last).
		/// </summary>
		public static int[] X(string reference) {
			string[] parts = (reference ?? "").Split(':');
			int[] first = e(parts[0]);
			int[] last = parts.Length > 1 ? e(parts[1]) : first;
			return new int[] { first[1], last[1], first[0], last[0] };
		}

		/// <summary>
		/// The area reference of a range (first column O, last column w, first row m, last row f); a last
		/// row before the first (0 when not known) leaves the end open: "A2:C".
		/// </summary>
		public static string lj(CellPosition range) {
			return G(range.O) + range.m + ":" + G(range.w) + (range.f >= range.m ? range.f.ToString(System.Globalization.CultureInfo.InvariantCulture) : "");
		}

		/// <summary>Whether a range is present and names a real area.</summary>
		public static bool z(CellPosition range) {
			return range != null && range.O >= 1 && range.w >= range.O && range.m >= 1;
		}

		/// <summary>The letters of a column number: 1 is A, 27 is AA.</summary>
		public static string G(int column) {
			StringBuilder letters = new StringBuilder();
			while (column > 0) {
				int digit = (column - 1) % 26;
				letters.Insert(0, (char)('A' + digit));
				column = (column - 1) / 26;
			}
			return letters.ToString();
		}

		/// <summary>The column number of column letters: A is 1, AA is 27.</summary>
		public static int y(string letters) {
			return e(letters)[1];
		}

		/// <summary>
		/// Whether a value is a calculation error of a cell that holds a formula (the first argument, empty
		/// when the cell has none).
		/// </summary>
		public static bool H(string formula, string value) {
			if (PY.FM(formula) || value == null) {
				return false;
			}
			foreach (string error in ErrorValues) {
				if (string.Equals(error, value.Trim(), StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The value kind of a number format, for reading by the cell's style.</summary>
		public static int k(string format) {
			return w(format);
		}

		/// <summary>
		/// The value kind of a number format: 5 date, 6 date and time, 17 time, 16 text ("@"), 11 whole
		/// number ("0", "#,##0"), 8 other number; 0 for General or no format (the value's own text decides).
		/// </summary>
		public static int w(string format) {
			if (PY.FM(format) || string.Equals(format, "General", StringComparison.OrdinalIgnoreCase)) {
				return 0;
			}
			bool date = false;
			bool time = false;
			bool digits = false;
			bool fraction = false;
			bool inQuotes = false;
			bool inBrackets = false;
			string section = format.Split(';')[0];
			for (int i = 0; i < section.Length; i++) {
				char ch = section[i];
				if (inQuotes) {
					inQuotes = ch != '"';
					continue;
				}
				if (inBrackets) {
					if (ch == ']') {
						inBrackets = false;
					}
					else if ("hms".IndexOf(char.ToLowerInvariant(ch)) >= 0) {
						time = true;
					}
					continue;
				}
				switch (char.ToLowerInvariant(ch)) {
					case '"':
						inQuotes = true;
						break;
					case '[':
						inBrackets = true;
						break;
					case '\\':
					case '_':
					case '*':
						i++;
						break;
					case 'y':
					case 'd':
						date = true;
						break;
					case 'h':
					case 's':
						time = true;
						break;
					case 'm':
						// m is a month unless it follows an hour or comes before seconds.
						if (time || section.IndexOf('s', i) > 0 && section.IndexOf('y', i) < 0 && section.IndexOf('d', i) < 0) {
							time = true;
						}
						else {
							date = true;
						}
						break;
					case '0':
					case '#':
					case '?':
						digits = true;
						break;
					case '.':
						fraction = fraction || digits || i + 1 < section.Length && (section[i + 1] == '0' || section[i + 1] == '#');
						break;
					case '@':
						return 16;
				}
			}
			if (date && time) {
				return 6;
			}
			if (date) {
				return 5;
			}
			if (time) {
				return 17;
			}
			if (digits) {
				return (fraction || section.IndexOf('%') >= 0 || section.IndexOf("E+", StringComparison.OrdinalIgnoreCase) >= 0) ? 8 : 11;
			}
			return 0;
		}

		/// <summary>A sheet name as a reference writes it, without its quotes ('My Sheet' is My Sheet, '' one ').</summary>
		public static string V(string sheet) {
			if (sheet != null && sheet.Length >= 2 && sheet[0] == '\'' && sheet[sheet.Length - 1] == '\'') {
				return sheet.Substring(1, sheet.Length - 2).Replace("''", "'");
			}
			return sheet;
		}

		/// <summary>A sheet name as a reference writes it: quoted when it holds anything but letters, digits, '_' and '.'.</summary>
		public static string n(string sheet) {
			if (PY.FM(sheet)) {
				return sheet;
			}
			foreach (char ch in sheet) {
				if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.') {
					return "'" + sheet.Replace("'", "''") + "'";
				}
			}
			return sheet;
		}
	}
}
