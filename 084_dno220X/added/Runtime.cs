using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace dno220X
{
    /// <summary>Text helpers (Java-style substring and comparisons).</summary>
    internal static class qGJ
    {
        /// <summary>The text from <paramref name="start"/> up to (not including) <paramref name="end"/>.</summary>
        public static string x(string text, int start, int end) { return text.Substring(start, end - start); }
        public static string Ha(string text, int start) { return text.Substring(start); }
        public static bool Hu(string first, string second) { return string.Equals(first, second, StringComparison.OrdinalIgnoreCase); }
        public static int HI(string first, string second) { return string.Compare(first, second, StringComparison.OrdinalIgnoreCase); }
        public static string[] HB(string text, string separator) { return text.Split(new[] { separator }, StringSplitOptions.None); }
    }

    /// <summary>
    /// The part's table of connection property names. The names are kept hidden in the first commit;
    /// none is decoded here: every entry is null.
    /// </summary>
    internal static class Bnw
    {
        public static readonly string B = null, D = null, F = null, G = null, H = null, I = null, L = null,
            LE = null, LH = null, LI = null, LO = null, LQ = null, LR = null, LS = null, LV = null, LW = null, LX = null,
            Lc = null, Lg = null, Lk = null, Lm = null, Ln = null, Lp = null, Lt = null, Ly = null, N = null,
            S = null, U = null, V = null, W = null, c = null, cwh = null, cwi = null, d = null,
            f = null, j = null, k = null, l = null, m = null, n = null, o = null, p = null, s = null, t = null, z = null;

        /// <summary>Hidden number entry (the API version): not decoded.</summary>
        public static readonly double O = 0;

        /// <summary>Hidden lists of names: not decoded.</summary>
        public static readonly string[] C = null, J = null, P = null, R = null;
    }

    /// <summary>The error the provider raises, with its code.</summary>
    internal class Ew : Exception
    {
        private readonly string code;

        public Ew(string code, string message) : base(message) { this.code = code; }
        public Ew(string code, string message, Exception inner) : base(message, inner) { this.code = code; }

        /// <summary>The error code.</summary>
        public string x() { return code; }

        /// <summary>The error message.</summary>
        public string g() { return Message; }
    }

    /// <summary>An error about a value the query gives.</summary>
    internal class QueryValueException : Exception
    {
        public QueryValueException(string message) : base(message) { }
        public QueryValueException(Exception inner) : base(inner.Message, inner) { }
    }

    /// <summary>Makes the provider's errors.</summary>
    internal static class BnT
    {
        public static Ew O(string code, string format, params object[] args)
        {
            return new Ew(code, args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }

    /// <summary>Makes the engine-facing errors.</summary>
    internal static class dB
    {
        public static Ew d(string code, string format, params object[] args) { return BnT.O(code, format, args); }
        public static string g(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }
    }

    /// <summary>Log levels.</summary>
    internal static class LogLevel
    {
        public const int SEVERE = 1;
    }

    /// <summary>Path helpers.</summary>
    internal static class qTv
    {
        /// <summary>The directory separator.</summary>
        public static string A() { return System.IO.Path.DirectorySeparatorChar.ToString(); }
    }

    /// <summary>A list of values (a multi-valued cell, a parsed line).</summary>
    internal class qTM : List<object>
    {
        public object C(int index) { return this[index]; }
        public object b(int index) { return this[index]; }
        public int p() { return Count; }
        public void O(object value) { Add(value); }
        public void r(int index, object value) { this[index] = value; }
        public void x() { Clear(); }
        public void x(object value, int index) { this[index] = value; }
    }

    /// <summary>A map of keys to values.</summary>
    internal class qGf : Hashtable
    {
        public qGf() : base(StringComparer.OrdinalIgnoreCase) { }

        public void O(object key, object value) { this[key] = value; }
        public object e(object key) { return this[key]; }
        public int T() { return Count; }
    }

    /// <summary>Walks the keys of a map.</summary>
    internal class qTC
    {
        private readonly IEnumerator items;

        public qTC(IEnumerable items) { this.items = items.GetEnumerator(); }

        /// <summary>Whether there is a next key.</summary>
        public bool sG() { return items.MoveNext(); }

        /// <summary>The next key.</summary>
        public object sN() { return items.Current; }
    }

    /// <summary>A date and time.</summary>
    internal class EG
    {
        private DateTime value;

        public EG(DateTime value) { this.value = value; }
        public EG(int year, int month, int day, int hour, int minute, int second) { value = new DateTime(year, month, day, hour, minute, second); }

        /// <summary>Reads a date from text.</summary>
        public static EG C(string text, bool utc, bool lenient)
        {
            var styles = utc ? DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal : DateTimeStyles.None;
            return new EG(DateTime.Parse(text, CultureInfo.InvariantCulture, styles));
        }

        /// <summary>Reads a date from text in the given format ("" for any).</summary>
        public static EG Q(string text, string format)
        {
            return string.IsNullOrEmpty(format) ? C(text, false, true) : new EG(DateTime.ParseExact(text, Net(format), CultureInfo.InvariantCulture));
        }

        /// <summary>Now.</summary>
        public static EG x() { return new EG(DateTime.UtcNow); }

        /// <summary>The date in the given time zone.</summary>
        public static EG Lc(EG date, string timeZone)
        {
            return new EG(TimeZoneInfo.ConvertTime(date.value, TimeZoneInfo.FindSystemTimeZoneById(timeZone)));
        }

        /// <summary>The same date.</summary>
        public EG m() { return new EG(value); }

        public void U(int days) { value = value.AddDays(days); }

        /// <summary>Moves the date by whole days.</summary>
        public void b(int days) { value = value.AddDays(days); }

        /// <summary>Moves the time by whole hours.</summary>
        public void C(int hours) { value = value.AddHours(hours); }
        public DateTime wx() { return value; }
        public int wE() { return value.Hour; }
        public int ww() { return value.Minute; }
        public int wg() { return value.Second; }

        /// <summary>Seconds since 1970 (UTC).</summary>
        public long wf() { return (long)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }

        /// <summary>The date as text in a Java-style format ("" for the round-trip form).</summary>
        public string tG(string format)
        {
            return string.IsNullOrEmpty(format) ? value.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) : value.ToString(Net(format), CultureInfo.InvariantCulture).Replace("''", "");
        }

        private static string Net(string format) { return System.Text.RegularExpressions.Regex.Replace(format, "Z(?=(?:[^']*'[^']*')*[^']*$)", "zzz"); }
    }
}

namespace dno220X
{
    /// <summary>An operation that the data-access layer runs.</summary>
    internal interface IProviderOperation
    {
        /// <summary>The operation's description.</summary>
        string fI();

        /// <summary>Runs the operation over the context's settings; its rows go to the context.</summary>
        void ft(qAx context);
    }

    /// <summary>
    /// A row of named values; a name may hold several values (a list cell). The names map to positions in the
    /// cells (sc, shared by rows that take it with sE: a name added to one is known to the others).
    /// </summary>
    internal class qKl
    {
        private qGf names = new qGf();
        private qTM values = new qTM();
        private bool hasSchema;

        /// <summary>The names, each with its position.</summary>
        public qGf sc() { return names; }

        /// <summary>Takes (shares) the names of another row.</summary>
        public void sE(qGf source) { names = source; }

        /// <summary>The cells, by position (a cell is a text or a <see cref="qTM"/>).</summary>
        public qTM sY() { return values; }

        /// <summary>Takes the cells of another row.</summary>
        public void sk(qTM source) { values = new qTM(); values.AddRange(source); }

        public bool st() { return hasSchema; }
        public void sV(bool value) { hasSchema = value; }

        /// <summary>The names in the order of their positions.</summary>
        public string[] sJ()
        {
            var list = new List<KeyValuePair<string, int>>();
            foreach (DictionaryEntry item in names) list.Add(new KeyValuePair<string, int>((string)item.Key, (int)item.Value));
            list.Sort((a, b) => a.Value != b.Value ? a.Value.CompareTo(b.Value) : string.CompareOrdinal(a.Key, b.Key));
            return list.ConvertAll(item => item.Key).ToArray();
        }

        /// <summary>The names that match a pattern ("*", or a prefix ending in "*").</summary>
        public string[] sL(string pattern)
        {
            if (pattern == "*")
            {
                return sJ();
            }
            string prefix = pattern.EndsWith("*") ? pattern.Substring(0, pattern.Length - 1) : null;
            return Array.FindAll(sJ(), n => prefix != null ? n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) : string.Equals(n, pattern, StringComparison.OrdinalIgnoreCase));
        }

        private int IndexOf(string name)
        {
            object index = name == null ? null : names[name];
            return index == null ? -1 : (int)index;
        }

        private object Cell(string name)
        {
            int i = IndexOf(name);
            return i < 0 || i >= values.Count ? null : values[i];
        }

        /// <summary>How many values the name holds.</summary>
        public int sf(string name)
        {
            int i = IndexOf(name);
            if (i < 0 || i >= values.Count) return 0;
            var list = values[i] as qTM;
            return list != null ? list.Count : 1;
        }

        /// <summary>The first value of the name, or null.</summary>
        public string sY(string name) { return HR(name, 0); }

        /// <summary>The value at an index, or null.</summary>
        public string HR(string name, int index)
        {
            object cell = Cell(name);
            var list = cell as qTM;
            if (list == null) return index == 0 ? (string)cell : null;
            return index < list.Count ? (string)list[index] : null;
        }

        private int Place(string name)
        {
            int i = IndexOf(name);
            if (i < 0)
            {
                i = Math.Max(values.Count, names.Count);
                names.O(name, i);
            }
            while (values.Count <= i) values.Add(null);
            return i;
        }

        /// <summary>Sets the name to one value (a row keeps no value without a name).</summary>
        public void HD(string name, string value)
        {
            if (name != null) values[Place(name)] = value;
        }

        /// <summary>Adds a value to the name.</summary>
        public void Hs(string name, string value)
        {
            if (sf(name) == 0) { HD(name, value); return; }
            YD(name, value, sf(name));
        }

        /// <summary>Sets the value at an index.</summary>
        public void YD(string name, string value, int index)
        {
            if (name == null) return;
            if (index == 0 && sf(name) <= 1) { HD(name, value); return; }
            int i = Place(name);
            var list = values[i] as qTM;
            if (list == null) { list = new qTM(); if (values[i] != null) list.Add(values[i]); values[i] = list; }
            while (list.Count <= index) list.Add(null);
            list[index] = value;
        }

        /// <summary>Removes the name (its value stays in place for the other names of its position).</summary>
        public void sX(string name)
        {
            int i = IndexOf(name);
            if (i < 0) return;
            names.Remove(name);
            if (i < values.Count) values[i] = null;
        }
    }

    /// <summary>The context an operation runs in: its settings, shared items, the row it builds and where rows go.</summary>
    internal class qAx : qAy
    {
        private readonly qKl settings;
        private readonly Dictionary<string, object> items;
        private readonly IRowReceiver handler;
        private qKl current = new qKl();

        public qAx(qKl settings, Dictionary<string, object> items, IRowReceiver handler)
        {
            this.settings = settings ?? new qKl();
            this.items = items ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            this.handler = handler;
        }

        /// <summary>A setting's (first) value.</summary>
        public string Do(string name) { return settings.sY(name); }
        public int DG(string name) { return settings.sf(name); }
        public string XN(string name, int index) { return settings.HR(name, index); }
        public void XG(string name, string value) { settings.HD(name, value); }
        public void YX(string name, string value, int index) { settings.YD(name, value, index); }

        /// <summary>A shared item (connection, state store).</summary>
        public object DI(string name) { object value; return items.TryGetValue(name, out value) ? value : null; }
        public void DI(string name, object value) { items[name] = value; }

        /// <summary>The row being built.</summary>
        public qKl DB() { return current; }

        /// <summary>A new empty row.</summary>
        public qKl Da() { return new qKl(); }

        /// <summary>The settings (input values) of the call.</summary>
        public qKl DP() { return settings; }

        /// <summary>Sends the row being built and starts the next one.</summary>
        public void Du()
        {
            if (handler != null) handler.fG(current);
            current = new qKl();
        }

        /// <summary>Runs an operation over the given settings; its rows go where this context's rows go.</summary>
        public void XP(IProviderOperation operation, qKl input) { tu(operation, input, handler, null); }

        /// <summary>Sends a row.</summary>
        public void Push(qKl row) { if (handler != null) handler.fG(row); }

        /// <summary>Sends a row with an info line.</summary>
        public void Xo(string name, string message)
        {
            var row = new qKl();
            row.HD(name, message);
            Push(row);
        }

        /// <summary>Runs an operation over the given settings, with this context's items; returns its rows.</summary>
        public qKl[] Xm(IProviderOperation operation, qKl input)
        {
            var rows = new Collector();
            operation.ft(new qAx(input, items, rows));
            return rows.Rows.ToArray();
        }

        /// <summary>Runs an operation over the given settings, with this context's items; its rows go to the handler.</summary>
        public void YH(IProviderOperation operation, qKl input, IRowReceiver target) { tu(operation, input, target, null); }

        /// <summary>A call of an operation over the given settings, run when its rows are read.</summary>
        public qKM Xu(IProviderOperation operation, qKl input) { return new qKM(this, operation, input); }

        /// <summary>Runs an operation over the given settings; its rows go to the handler.</summary>
        public void tu(IProviderOperation operation, qKl input, IRowReceiver target, qKl output)
        {
            var context = new qAx(input, items, target);
            context.current = output ?? new qKl();
            operation.ft(context);
        }

        private sealed class Collector : IRowReceiver
        {
            public readonly List<qKl> Rows = new List<qKl>();
            public void fG(qKl row) { Rows.Add(row); }
        }
    }
}
