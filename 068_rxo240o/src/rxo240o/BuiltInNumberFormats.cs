using System;

namespace rxo240o
{
    /// <summary>
    /// Built-in number format tables: Q maps a built-in format id to its format code, and M maps a
    /// format code to a category name.
    /// </summary>
    internal sealed class BuiltInNumberFormats
    {
        public static Jfg<string, string> Q;
        public static Jfg<string, string> M;

        static BuiltInNumberFormats()
        {
            Q = new Jfg<string, string>();
            M = new Jfg<string, string>();
            E();
            s();
        }

        /// <summary>
        ///  Initialize the default format map.
        /// </summary>
        private static void E()
        {
            Q.Clear();

            // Id 0 maps to an empty code, and M maps both the empty code and "0" to General.
            Q.y("0", "");
            Q.y("1", "0");
            Q.y("2", "0.00");
            Q.y("3", "#,##0");
            Q.y("4", "#,##0.00");
            Q.y("9", "0%");
            Q.y("10", "0.00%");
            Q.y("11", "0.00E+00");
            Q.y("12", "# ?/?");
            Q.y("13", "# ??/??");
            Q.y("14", "m/d/yyyy");
            Q.y("15", "d-mmm-yy");
            Q.y("16", "d-mmm");
            Q.y("17", "mmm-yy");
            Q.y("18", "h:mm AM/PM");
            Q.y("19", "h:mm:ss AM/PM");
            Q.y("20", "h:mm");
            Q.y("21", "h:mm:ss");
            Q.y("22", "m/d/yyyy h:mm");
            Q.y("31", "yyyy/m/d");
            Q.y("37", "#,##0_);(#,##0)");
            Q.y("38", "#,##0_);[Red](#,##0)");
            Q.y("39", "#,##0.00_);(#,##0.00)");
            Q.y("40", "#,##0.00_);[Red](#,##0.00)");
            Q.y("45", "mm:ss");
            Q.y("46", "[h]:mm:ss");
            Q.y("47", "mm:ss.0");
            Q.y("48", "##0.0E+0");
            Q.y("49", "@");
        }

        /// <summary>
        /// Initialize the excel format map.
        /// </summary>
        private static void s()
        {
            M.Clear();
            // Keys must match the stored code text exactly, including backslash escapes and XML
            // entities such as &quot;.
            M.y("", "General");
            M.y("0", "General");
            M.y("0.00%", "Percentage");
            M.y("0.00E+00", "Scientific");
            M.y("# ?/?", "Fraction");
            M.y("# ??/??", "Fraction");
            M.y("m/d/yyyy", "Date&Time");
            M.y("d-mmm-yy", "Date&Time");
            M.y("d-mmm", "Date&Time");
            M.y("yyyy/m/d", "Date&Time");
            M.y("0.00;[Red]0.00", "Number");
            M.y("0.00_);\\(0.00\\)", "Number");
            M.y("0.00_);[Red]\\(0.00\\)", "Number");
            M.y("#,##0.00;[Red]#,##0.00", "Number");
            M.y("&quot;$&quot;#,##0.00", "Currency");
            M.y("&quot;$&quot;#,##0.00;[Red]&quot;$&quot;#,##0.00", "Currency");
            M.y("mmm-yy", "Date&Time");
            M.y("[$-F800]dddd\\,\\ mmmm\\ dd\\,\\ yyyy", "Date&Time");
            M.y("m/d;@", "Date&Time");
            M.y("m/d/yy;@", "Date&Time");
            M.y("mm/dd/yy;@", "Date&Time");
            M.y("[$-409]d\\-mmm;@", "Date&Time");
            M.y("[$-409]d\\-mmm\\-yy;@", "Date&Time");
            M.y("[$-409]mmm\\-yy;@", "Date&Time");
            M.y("[$-409]mmmm\\-yy;@", "Date&Time");
            M.y("[$-409]mmmm\\ d\\,\\ yyyy;@", "Date&Time");
            M.y("[$-409]m/d/yy\\ h:mm\\ AM/PM;@", "Date&Time");
            M.y("h:mm AM/PM", "Date&Time");
            M.y("h:mm:ss AM/PM", "Date&Time");
            M.y("h:mm", "Date&Time");
            M.y("m/d/yy\\ h:mm;@", "Date&Time");
            M.y("[$-409]mmmmm;@", "Date&Time");
            M.y("[$-409]mmmmm\\-yy;@", "Date&Time");
            M.y("[$-409]d\\-mmm\\-yy;@", "Date&Time");
            M.y("m/d/yyyy;@", "Date&Time");
            M.y("yyyy/m/d;@", "Date&Time");
            M.y("[$-409]d\\-mmm\\-yyyy;@", "Date&Time");
            M.y("[$-F400]h:mm:ss\\ AM/PM", "Date&Time");
            M.y("h:mm;@", "Date&Time");
            M.y("[$-409]h:mm\\ AM/PM;@", "Date&Time");
            M.y("h:mm:ss;@", "Date&Time");
            M.y("[$-409]h:mm:ss\\ AM/PM;@", "Date&Time");
            M.y("mm:ss.0;@", "Date&Time");
            M.y("[h]:mm:ss;@", "Date&Time");
            M.y("[$-40C]d\\-mmm;@", "Date&Time");
            M.y("#\\ ???/???", "Fraction");
            M.y("#\\ ?/2", "Fraction");
            M.y("#\\ ?/4", "Fraction");
            M.y("#\\ ?/8", "Fraction");
            M.y("#\\ ??/16", "Fraction");
            M.y("#\\ ?/10", "Fraction");
            M.y("#\\ ??/100", "Fraction");
            M.y("00000", "Special");
            M.y("0.00", "Number");
            M.y("00000\\-0000", "Special");
            M.y("[&lt;=9999999]###\\-####;\\(###\\)\\ ###\\-####", "Special");
            M.y("000\\-00\\-0000", "Special");
            M.y("h:mm:ss", "Date&Time");
            M.y("m/d/yyyy h:mm", "Date&Time");
            M.y("#,##0", "Number");
            M.y("#,##0_);(#,##0)", "Number");
            M.y("#,##0_);[Red](#,##0)", "Number");
            M.y("#,##0.00_);(#,##0.00)", "Number");
            M.y("#,##0.00", "Number");
            M.y("#,##0.00_);[Red](#,##0.00)", "Number");
            M.y("_(* #,##0_);_(* \\(#,##0\\);_(* &quot;-&quot;_);_(@_)", "Number");
            M.y("_(&quot;$&quot;* #,##0_);_(&quot;$&quot;* \\(#,##0\\);_(&quot;$&quot;* &quot;-&quot;_);_(@_)", "Currency");
            M.y("_(* #,##0.00_);_(* \\(#,##0.00\\);_(* &quot;-&quot;??_);_(@_)", "Number");
            M.y("_(&quot;$&quot;* #,##0.00_);_(&quot;$&quot;* \\(#,##0.00\\);_(&quot;$&quot;* &quot;-&quot;??_);_(@_)", "Currency");
            M.y("mm:ss", "Date&Time");
            M.y("[h]:mm:ss", "Date&Time");
            M.y("mm:ss.0", "Date&Time");
            M.y("##0.0E+0", "Scientific");
            M.y("@", "Text");
            M.y("&quot;$&quot;#,##0_);\\(&quot;$&quot;#,##0\\)", "Currency");
            M.y("&quot;$&quot;#,##0_);[Red]\\(&quot;$&quot;#,##0\\)", "Currency");
            M.y("&quot;$&quot;#,##0.00_);\\(&quot;$&quot;#,##0.00\\)", "Currency");
            M.y("&quot;$&quot;#,##0.00_);[Red]\\(&quot;$&quot;#,##0.00\\)", "Currency");
            M.y("&quot;¥&quot;#,##0.00", "Currency");
            M.y("0%", "Percentage");
            M.y("[$-409]dd\\-mmm\\-yy;@", "Date&Time");
            M.y("0.0000", "Number");
            M.y("0.0", "Number");
            M.y("0.000", "Number");
            M.y("0.00000", "Number");
            M.y("0.000000", "Number");
            M.y("0.0000000", "Number");
            M.y("0.00000000", "Number");
            M.y("&quot;$&quot;#,##0.00;\\-&quot;$&quot;#,##0.00", "Currency");
            M.y("\\$#,##0_);\\(\\$#,##0\\)", "Currency");
            M.y("\\$#,##0_);[Red]\\(\\$#,##0\\)", "Currency");
            M.y("\\$#,##0.00_);[Red]\\(\\$#,##0.00\\)", "Currency");
            M.y("#,##0_-\\ &quot;\\&quot;;#,##0\\-\\ &quot;\\&quot;", "Currency");
            M.y("#,##0_-\\ &quot;\\&quot;;[Red]#,##0\\-\\ &quot;\\&quot;", "Currency");
            M.y("#,##0.00_-\\ &quot;\\&quot;;#,##0.00\\-\\ &quot;\\&quot;", "Currency");
            M.y("#,##0.00_-\\ &quot;\\&quot;;[Red]#,##0.00\\-\\ &quot;\\&quot;", "Currency");
            M.y("###.#", "Number");
        }

        /// <summary>
        /// Gets a default format.
        /// </summary>
        /// <param name="value">Index of the format.</param>
        /// <returns>If found, return the value of format, else return null.</returns>
        public static string y(string value)
        {
            return Q.ContainsKey(value) ? Q.y(value) : null;
        }

        /// <summary>
        /// Maps a built-in format id to a numeric category code; unknown ids and 0 give -99. Throws
        /// if the value is not an integer.
        /// </summary>
        public static int E(string value)
        {
            int num = int.Parse(value);
            switch (num)
            {
                case 0: return -99;
                case 49: return 16;
                // Ids 1, 3, 37 and 38 are the whole-number formats, 2, 4 and 39 to 48 the decimal,
                // percent, scientific and fraction ones, and 14 to 31 the dates.
                case 1: case 3: case 37: case 38: return 11;
                case 2: case 4: case 9: case 10: case 11: case 12: case 13: case 39: case 40: case 48: return 8;
                case 14: case 15: case 16: case 17: case 31: return 5;
                case 18: case 19: case 20: case 21: case 45: case 46: case 47: return 17;
                case 22: return 6;
            }
            return -99;
        }
    }
}
