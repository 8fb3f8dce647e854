namespace rxo240o {
    /// <summary>Shared utilities.</summary>
    internal class NMg {
        /// <summary>Converts an Excel textual column reference: 'AA' to its logical index.</summary>
        public static int o(string reference) {
            int index = 0;
            for (int i = 0; i < reference.Length; i++) {
                // Bijective base-26: "A" is 1, "Z" 26, "AA" 27; the final decrement makes "A" 0
                // and "AA" 26. Only uppercase letters are expected.
                index = index * 26 + reference[i] - 'A' + 1;
            }

            index--;
            return index;
        }
        /// <summary>Converts a logical column index to an Excel textual column reference: 'AA'.</summary>
        public static string q(int index) {
            JZB builder = new JZB();
            index++;
            while (index > 0) {
                // A remainder of 0 stands for 'Z', as there is no zero digit; e.g. index 25
                // becomes 26, giving "Z", and index 26 becomes 27, giving "AA".
                int digit = index % 26;
                digit = digit == 0 ? 26 : digit;
                index = (index - digit) / 26;
                builder.fB(0, ((char)('A' + digit - 1)).ToString());
            }

            return builder.ToString();
        }
        /// <summary>Parses a cell reference such as 'B3' into a zero-based row (high 32 bits) and column (low 32 bits).</summary>
        public static long d(string reference) {
            int column = 0;
            int row = 0;
            int i = 0;
            while (i < reference.Length) {
                int ch = reference[i];
                if (ch >= 'a' && ch <= 'z') {
                    column = column * 26 + ch - 'a' + 1;
                }
                else if (ch >= 'A' && ch <= 'Z') {
                    column = column * 26 + ch - 'A' + 1;
                }
                else {
                    // Column letters end at the first non-letter; letters of either case count.
                    break;
                }

                i++;
            }

            column--;
            while (i < reference.Length) {
                int ch = reference[i];
                i++;
                // Non-digit characters after the letters are skipped rather than rejected.
                if (ch >= '0' && ch <= '9') {
                    row = row * 10 + ch - '0';
                }
            }

            // "B3" gives row 2 and column 1; a reference with no digits yields row -1, and with no
            // letters column -1.
            row--;
            // Masking keeps negative values from spreading their sign into the other half of the
            // packed result.
            return (row & 4294967295L) << 32 | column & 4294967295L;
        }
        /// <summary>Converts an Excel date value to .NET DateTime.</summary>
        public static System.DateTime y(double serial, bool use1904) {
            // Serials above this limit would overflow DateTime, so they clamp to MaxValue.
            if (serial > 2.95846599e+06) {
                return System.DateTime.MaxValue;
            }

            if (use1904) {
                // The 1904 date system starts 1462 days later.
                serial += 1462d;
            }

            // Serials below 60 predate the fictitious 29 Feb 1900 and are shifted one day so they
            // line up with later dates.
            if (serial < 60d) {
                // Excel wrongly treats 1900 as a leap year.
                serial++;
            }

            return u(serial);
        }
        /// <summary>Attempts to convert a string into a double.</summary>
        public static bool q(string text, double[] result) {
            return double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result[0]);
        }
        /// <summary>Converts an OLE automation date value to .NET DateTime.</summary>
        public static System.DateTime u(double serial) {
            int msPerDay = 86400000;
            long ticksPerMs = 10000L;
            long ticksPerDay = 864000000000L;
            int epochDays = 693593;
            long epochTicks = epochDays * ticksPerDay;
            // Rounds to the nearest millisecond, away from zero for negative serials.
            long ms = (long)(serial * msPerDay + (serial >= 0d ? 0.5 : -0.5));
            if (ms < 0L) {
                // For negative serials the time-of-day part counts forward from the day start, as
                // in OLE dates; e.g. -0.25 is treated as 6 a.m. on the day before day 0.
                ms -= ms % msPerDay * 2L;
            }

            // 693593 days is 30 Dec 1899, the OLE epoch, expressed in DateTime days.
            ms += epochTicks / ticksPerMs;
            ms *= ticksPerMs;
            return new System.DateTime(ms);
        }
        /// <summary>Converts an XLSX cell type to a portable one.</summary>
        public static string t(string cellType) {
            if (PY.FM(cellType)) {
                return "string";
            }

            if (cellType.Equals("date")) {
                return "datetime";
            }

            // Only "n", "b" and "date" get specific types; errors ("e") and anything else read as
            // strings.
            if (cellType.Equals("n")) {
                return "double";
            }

            if (cellType.Equals("b")) {
                return "bool";
            }

            if (cellType.Equals("e")) {
                return "string";
            }

            return "string";
        }
        /// <summary>Converts an XLS cell type to a portable one.</summary>
        public static string o(int cellType, bool isDate) {
            switch (cellType) {
            case 0:
                return "string";
            case 1:
                return isDate ? "datetime" : "double";
            case 2:
                return "bool";
            case 3:
                return "string";
            case 4:
                return "string";
            case 6:
                return "datetime";
            default:
                return "string";
            }
        }
        /// <summary>Converts a portable cell type to an ODBC one.</summary>
        public static int j(string type) {
            if (PY.FM(type)) {
                return 0;
            }

            if (PY.Er(type, "double") || PY.Er(type, "datetime")) {
                return 1;
            }

            if (PY.Er(type, "bool")) {
                return 2;
            }

            return 0;
        }
        /// <summary>Formats a number parsed with the invariant '.' separator for the given culture, or returns the text unchanged.</summary>
        public static string d(string text, System.Globalization.CultureInfo culture) {
            double[] number = new double[1];
            if (q(text, number)) {
                return number[0].ToString((string)null, culture.NumberFormat);
            }

            return text;
        }
        /// <summary>Formats a raw cell value according to the given column type.</summary>
        public static string b(string value, string type, bool use1904, System.Globalization.CultureInfo culture) {
            double[] number = new double[1];
            if (PY.Er(type, "double")) {
                if (q(value, number)) {
                    return number[0].ToString((string)null, culture.NumberFormat);
                }

                return value;
            }

            if (PY.Er(type, "bool")) {
                // Any value other than "0" counts as TRUE.
                return value.Equals("0") ? "FALSE" : "TRUE";
            }

            if (PY.Er(type, "datetime")) {
                if (q(value, number)) {
                    System.DateTime date = y(number[0], use1904);
                    // Dates are written as "yyyy-MM-ddTHH:mm:ss.S" text; unparsable values pass
                    // through unchanged.
                    return dateFormat.We(date);
                }

                return value;
            }

            return DecodeEscapes(value);
        }
        /// <summary>Replaces unknown row/col numbers with the provided ones.</summary>
        public static CellArea H(CellArea target, CellArea defaults) {
            if (target.y()) {
                target = defaults;
            }
            else {
                if (target.x < 0) {
                    target.x = defaults.x;
                }

                if (target.h < 0) {
                    target.h = defaults.h;
                }

                if (target.f < 0) {
                    target.f = defaults.f;
                }

                if (target.drm < 0) {
                    target.drm = defaults.drm;
                }
            }

            return target;
        }
        /// <summary>Trims an object and then outputs it to a string.</summary>
        public static string I(object value) {
            if (value == null) {
                return null;
            }

            return value.ToString().Trim();
        }
        /// <summary>Decodes _xHHHH_ escape sequences; other text between underscores is kept as is.</summary>
        private static string DecodeEscapes(string value) {
            if (value == null) {
                return value;
            }

            bool inEscape = false;
            int start = -1;
            JZB builder = new JZB();
            for (int i = 0; i < value.Length; i++) {
                char ch = value[i];
                if (ch != '_') {
                    if (!inEscape) {
                        builder.We(ch);
                    }

                    continue;
                }

                if (!inEscape) {
                    inEscape = true;
                    start = i + 1;
                    continue;
                }

                // A valid escape has exactly five characters between underscores: 'x' and four hex
                // digits.
                if (i - start == 5 && value[start] == 'x') {
                    try {
                        string hex = value.Substring(start + 1, i - (start + 1));
                        long code = int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
                        // The parsed code is cast straight to a single UTF-16 character.
                        builder.We((char)code);
                        inEscape = false;
                        continue;
                    } catch (System.Exception) {
                        // Not a valid hex escape; the text is kept below.
                    }
                }

                // Anything else between underscores is written back with both underscores intact.
                inEscape = false;
                builder.We("_");
                builder.We(value.Substring(start, i - start));
                builder.We("_");
            }

            // An unmatched trailing underscore is kept with the text after it.
            if (inEscape) {
                builder.We("_");
                builder.We(value.Substring(start, value.Length - start));
            }

            return builder.ToString();
        }
        /// <summary>Validates string connection properties.</summary>
        public static void k(string name, OperationContext settings) {
            if (PY.FM(settings.vh(name))) {
                throw new hU("CoreException", "A value must be specified for [" + name + "]");
            }
        }
        /// <summary>Validates table definition properties.</summary>
        public static void w(string name, OperationRecord definition) {
            if (PY.FM(definition.vR(name))) {
                throw new hU("CoreException", "A value must be specified for [" + name + "]");
            }
        }
        /// <summary>Validates numeric table definition properties.</summary>
        public static void p(string name, OperationRecord definition) {
            // Zero counts as unset, so a definition cannot use 0 for a required numeric value.
            if (definition.vA(name) == 0) {
                throw new hU("CoreException", "A value must be specified for [" + name + "]");
            }
        }
        private static DatePatternFormat dateFormat = new DatePatternFormat("yyyy-MM-dd'T'HH:mm:ss.S");
    }
}
