using System;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>An error of an expression that names no column the query has.</summary>
    internal class RB : Exception {
        public RB(string message) : base(message) {
        }
    }

    internal partial class gO {
        public gO(Exception inner) : base(inner.Message, inner) {
        }
    }

    internal static partial class gV {
        /// <summary>The part's error of a function: the function's name as its source and the formatted message.</summary>
        internal static uT K(FunctionErrors y, string function, string message, object[] args) {
            return new uT(function, K(y, message, args));
        }
    }

    internal static partial class pj {
        internal static Exception T(string source, string message, Exception ex) {
            return new uT(source, message, ex);
        }
    }

    internal partial class NDg {
        /// <summary>The time now in milliseconds (for the caches' time stamps).</summary>
        internal static long K() {
            return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
        }
    }

    internal partial class Ngu {
        /// <summary>Whether a value reads as true ("true", "yes", "1", any case).</summary>
        internal static bool F(string value) {
            return value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("yes", StringComparison.OrdinalIgnoreCase) || value == "1");
        }
    }

    internal partial class NLO {
        /// <summary>Removes an item from the script's context by name: the context holds no named items (z).</summary>
        internal void h(string item) {
        }
    }

    internal partial class NLg {
        /// <summary>Whether the walk is done (no page is left).</summary>
        internal bool d() {
            return done;
        }

        private bool done;
    }

    internal abstract partial class RequestBuilderBase {
        /// <summary>The table's information (from the table catalog).</summary>
        public void E(object tableInfo) {
            T = tableInfo;
        }

        /// <summary>The statement the request is built for.</summary>
        public void N(SqlStatement statement) {
            clo = statement;
        }
    }

    internal partial class Nju {
        /// <summary>Adds the correlation's columns to the collector's list of outer columns.</summary>
        internal void J(Njj collector) {
            this.collector = collector;
        }

        private Njj collector;
    }

    internal abstract partial class EvaluatorNodeBase {
        public void eM(VZR oldChild, IExpressionNode newChild) {
            eM(oldChild, newChild as VZR);
        }
    }

    /// <summary>Tells where an expression can be worked out: NyR.L for one the service cannot take.</summary>
    internal sealed class ExpressionLocator {
        public NyR S(SqlExpression expression) {
            return expression is SqlSubQueryExpression ? NyR.L : NyR.R;
        }
    }

    /// <summary>Where an expression is worked out: L locally, R by the service.</summary>
    internal sealed class NyR {
        public static readonly NyR L = new NyR();
        public static readonly NyR R = new NyR();
    }

    /// <summary>
    /// The columns of a result by position: the catalog (X), schema (J), table (y) and name (a), the table's
    /// position (K), the column's ordinal (C) and data type (Q); h is the column size.
    /// </summary>
    internal sealed class VBE {
        private readonly ColumnInfo[] columns;

        public VBE(ColumnInfo[] columns) {
            this.columns = columns ?? new ColumnInfo[0];
        }

        public int Q() {
            return columns.Length;
        }

        public string X(int index) { return columns[index].GetCatalogName(); }
        public string J(int index) { return columns[index].GetSchemaName(); }
        public string y(int index) { return columns[index].GetTableName(); }
        public string a(int index) { return columns[index].GetColumnName(); }
        public int K(int index) { return 0; }
        public int C(int index) { return index; }
        public int Q(int index) { return columns[index].GetDataType(); }
        public int h(int index) { return columns[index].GetColumnSize(); }
    }

    internal sealed partial class TZ {
    }
}

namespace bj220w {
    /// <summary>
    /// Password encryption of a value: r encrypts a text with a password (AES, key from the password), K decrypts it.
    /// </summary>
    internal static class Bg {
        private static readonly byte[] Salt = System.Text.Encoding.UTF8.GetBytes("bj220w.Bg");

        private static System.Security.Cryptography.Aes Create(string password) {
            System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
            using (System.Security.Cryptography.Rfc2898DeriveBytes derive = new System.Security.Cryptography.Rfc2898DeriveBytes(password ?? "", Salt, 1000)) {
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
            }
            return aes;
        }

        internal static byte[] r(string password, string value) {
            using (System.Security.Cryptography.Aes aes = Create(password))
            using (System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor()) {
                byte[] plain = System.Text.Encoding.UTF8.GetBytes(value ?? "");
                return encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        internal static string K(string password, byte[] value) {
            using (System.Security.Cryptography.Aes aes = Create(password))
            using (System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor()) {
                return System.Text.Encoding.UTF8.GetString(decryptor.TransformFinalBlock(value, 0, value.Length));
            }
        }
    }
}

namespace bj220w {
    /// <summary>
    /// Column types by name: E gives the name of a DbType number, J the number of a name ("string" when unknown),
    /// Q makes the column of a result from its parts.
    /// </summary>
    internal static class VOW {
        internal static string E(int dataType) {
            return ((System.Data.DbType)dataType).ToString().ToLowerInvariant();
        }

        internal static int J(string typeName) {
            System.Data.DbType type;
            return Enum.TryParse(typeName, true, out type) ? (int)type : (int)System.Data.DbType.String;
        }

        internal static ColumnInfo Q(string catalog, string schema, string table, string name, string size, int ordinal, string typeName, bool isKey, bool isNullable, object reference, string description, string extra1, string extra2, bool isReadOnly, object extraInfo, bool isHidden) {
            int columnSize;
            int.TryParse(size, out columnSize);
            return new MetaInfo(ordinal, catalog, schema, table, table, name, name, J(typeName), 0, columnSize, 0, 0, false, false, isHidden, isNullable, isReadOnly, isKey, false, description, null, null);
        }
    }
}

namespace bj220w {
    /// <summary>
    /// A date and time of the part's date functions: its parts (T year, h month, O day, LL day of year, n day of
    /// the week from 0, LX hour, LU minute, LP second, Lm millisecond), K adds months, Q and S add days,
    /// vR formats it; L, r and z read one from text (z in a time zone, to UTC).
    /// </summary>
    internal sealed class up {
        private DateTime value;

        public up(DateTime dateTime) {
            value = dateTime;
        }

        public up(int year, int month, int day) : this(new DateTime(year, month, day)) {
        }

        public up(int year, int month, int day, int hour, int minute, int second) : this(new DateTime(year, month, day, hour, minute, second)) {
        }

        public up(int year, int month, int day, int hour, int minute, int second, int millisecond) : this(new DateTime(year, month, day, hour, minute, second, millisecond)) {
        }

        internal static up L(string dateText) {
            return new up(DateTime.Parse(dateText, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>A date from text; as universal time when asked, else as written.</summary>
        internal static up r(string text, bool toUniversal, bool assumeLocal) {
            DateTime parsed = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture, assumeLocal ? System.Globalization.DateTimeStyles.AssumeLocal : System.Globalization.DateTimeStyles.None);
            return new up(toUniversal ? parsed.ToUniversalTime() : parsed);
        }

        /// <summary>A date written in a time zone (its id), as universal time; the text as written when there is no zone.</summary>
        internal static up z(string text, string timeZone) {
            DateTime parsed = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(timeZone)) {
                return new up(parsed);
            }
            TimeZoneInfo zone = TimeZoneInfo.FindSystemTimeZoneById(timeZone);
            return new up(TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(parsed, DateTimeKind.Unspecified), zone));
        }

        internal int T() { return value.Year; }
        internal int h() { return value.Month; }
        internal int O() { return value.Day; }
        internal int LL() { return value.DayOfYear; }
        internal int n() { return (int)value.DayOfWeek; }
        internal int LX() { return value.Hour; }
        internal int LU() { return value.Minute; }
        internal int LP() { return value.Second; }
        internal int Lm() { return value.Millisecond; }
        internal DateTime Le() { return value; }

        internal void K(int months) { value = value.AddMonths(months); }
        internal void Q(int days) { value = value.AddDays(days); }
        internal void S(int days) { value = value.AddDays(days); }

        internal string vR(string format) {
            return value.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace bj220w {
    /// <summary>
    /// A block cipher (AES): y sets the key, J the IV, Q the mode (1 CBC, else ECB), F the padding (3 PKCS7,
    /// else none); X takes the input, p switches to decrypting, K gives the output.
    /// </summary>
    internal sealed class yRK {
        private byte[] key;
        private byte[] iv;
        private System.Security.Cryptography.CipherMode mode = System.Security.Cryptography.CipherMode.CBC;
        private System.Security.Cryptography.PaddingMode padding = System.Security.Cryptography.PaddingMode.PKCS7;
        private byte[] input = new byte[0];
        private bool decrypt;

        internal void Q(int cipherMode) { mode = cipherMode == 1 ? System.Security.Cryptography.CipherMode.CBC : System.Security.Cryptography.CipherMode.ECB; }
        internal void F(int paddingMode) { padding = paddingMode == 3 ? System.Security.Cryptography.PaddingMode.PKCS7 : System.Security.Cryptography.PaddingMode.None; }
        internal void y(byte[] value) { key = value; }
        internal void J(byte[] value) { iv = value; }
        internal void X(byte[] value) { input = value; }
        internal void p() { decrypt = true; }

        internal byte[] K() {
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create()) {
                aes.Mode = mode;
                aes.Padding = padding;
                aes.Key = key;
                if (iv != null) {
                    aes.IV = iv;
                }
                using (System.Security.Cryptography.ICryptoTransform transform = decrypt ? aes.CreateDecryptor() : aes.CreateEncryptor()) {
                    return transform.TransformFinalBlock(input, 0, input.Length);
                }
            }
        }
    }

    /// <summary>Encrypts (r) and decrypts (L) bytes with a key (AES, the key's SHA-256 as the AES key).</summary>
    internal sealed class qm {
        private static System.Security.Cryptography.Aes Create(byte[] key) {
            System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create()) {
                aes.Key = sha.ComputeHash(key);
            }
            aes.IV = new byte[16];
            return aes;
        }

        internal byte[] r(byte[] key, byte[] plain) {
            using (System.Security.Cryptography.Aes aes = Create(key))
            using (System.Security.Cryptography.ICryptoTransform transform = aes.CreateEncryptor()) {
                return transform.TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        internal byte[] L(byte[] key, byte[] encrypted) {
            using (System.Security.Cryptography.Aes aes = Create(key))
            using (System.Security.Cryptography.ICryptoTransform transform = aes.CreateDecryptor()) {
                return transform.TransformFinalBlock(encrypted, 0, encrypted.Length);
            }
        }
    }
}

namespace bj220w {
    /// <summary>
    /// A compiled EXPR expression: K keeps the expression, G works it out with the arguments put in for their
    /// placeholders ([0], [1], ...); a placeholder with no argument is an RB error.
    /// </summary>
    internal sealed class RN {
        private readonly string expression;

        private RN(string expression) {
            this.expression = expression;
        }

        internal static RN K(string expr) {
            if (string.IsNullOrWhiteSpace(expr)) {
                throw new ArgumentException("The expression is empty.");
            }
            return new RN(expr);
        }

        internal string G(string[] args) {
            string text = System.Text.RegularExpressions.Regex.Replace(expression, @"\[(\d+)\]", match => {
                int index = int.Parse(match.Groups[1].Value);
                if (index >= args.Length) {
                    throw new RB("The expression names the argument [" + index + "], which is not given.");
                }
                return "'" + (args[index] ?? "").Replace("'", "''") + "'";
            });
            object value = new System.Data.DataTable().Compute(text, null);
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Reads a table name (catalog.schema.name, any part quoted) from a tokenizer.</summary>
    internal static class VXI {
        internal static SqlTable y(SqlTokenizer tokenizer) {
            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            while (tokenizer.HasMoreTokens()) {
                SqlToken token = tokenizer.NextToken();
                if (token.Equals(".")) {
                    continue;
                }
                parts.Add(token.Value);
                if (!tokenizer.HasMoreTokens() || !tokenizer.LookaheadToken(1).Equals(".")) {
                    break;
                }
            }
            string name = parts.Count > 0 ? parts[parts.Count - 1] : null;
            string schema = parts.Count > 1 ? parts[parts.Count - 2] : null;
            string catalog = parts.Count > 2 ? parts[parts.Count - 3] : null;
            return new SqlTable(catalog, schema, name);
        }
    }
}
