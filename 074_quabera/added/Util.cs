using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace quabera {
	/// <summary>
	/// The part's text helpers: jF is "null or empty", Og compares ignoring case, OH gives a default for an empty
	/// value, Oa/Om read a bool/int with a default, pm/pY split, pS/pL format, Hm is an error's message.
	/// </summary>
	internal static class CT {
		public static bool jF(string a) { return string.IsNullOrEmpty(a); }
		public static bool Og(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
		public static string OH(string a, string b) { return jF(a) ? b : a; }
		public static string jk(string a) { return a == null ? null : a.ToLowerInvariant(); }
		public static string Hm(Exception e) { return e == null ? null : e.Message; }

		public static bool Oa(string a, bool b) {
			bool r;
			return bool.TryParse(a, out r) ? r : b;
		}

		public static int Om(string a, int b) {
			int r;
			return int.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : b;
		}

		public static string[] pm(string a, string b) {
			return a == null ? new string[0] : a.Split(new string[] { b }, StringSplitOptions.None);
		}

		public static string[] pY(string a, char b) {
			return a == null ? new string[0] : a.Split(b);
		}

		public static xdd<string> Hr(string[] a) {
			xdd<string> r = new xdd<string>();
			foreach(string s in a) {
				r.Add(s);
			}
			return r;
		}

		public static string pS(string a, params object[] b) { return string.Format(CultureInfo.InvariantCulture, a, b); }
		public static string pL(string a, params object[] b) { return string.Format(CultureInfo.InvariantCulture, a, b); }
		public static string XR(string a, string b, string c) { return a == null ? null : a.Replace(b, c); }

		public static bool Xl(string a, string b, bool ignoreCase) {
			return a != null && b != null && a.IndexOf(b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		public static bool XS(string a, string b, bool ignoreCase) { return Xl(a, b, ignoreCase); }

		public static bool XX(string a, string b, bool ignoreCase) {
			return a != null && b != null && a.StartsWith(b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static bool Xt(string[] a, string b, bool ignoreCase) {
			foreach(string s in a) {
				if(string.Equals(s, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}

		public static string Hi(byte[] a) { return a == null ? "" : Encoding.UTF8.GetString(a); }
	}

	/// <summary>Substrings with a start and an end index (H), from an index (S), equality ignoring case (o).</summary>
	internal static class QKV {
		public static string H(string a, int start, int end) { return a.Substring(start, end - start); }
		public static string S(string a, int start) { return a.Substring(start); }
		public static bool o(string a, string b) { return CT.Og(a, b); }
		public static string m(TextBuilder a, int start, int end) { return H(a.ToString(), start, end); }
	}

	/// <summary>The engine's string builder: ga appends, v is the length, P the last place of a text, B cuts to a length.</summary>
	internal sealed class TextBuilder : rxo240o.JZB {
		public TextBuilder ga(string a) {
			We(a);
			return this;
		}

		public int v() { return F(); }
		public int P(string a) { return ToString().LastIndexOf(a, StringComparison.Ordinal); }
		public void B(int length) { G(length); }
	}

	/// <summary>The part's name for the engine's list: Vs is the count, Q the items, m walks them.</summary>
	internal class xdd<T> : ItemList<T>, System.Collections.IList {
		int System.Collections.IList.Add(object value) { Add((T)value); return Count() - 1; }
		bool System.Collections.IList.Contains(object value) { return Contains((T)value); }
		int System.Collections.IList.IndexOf(object value) { return IndexOf((T)value); }
		void System.Collections.IList.Insert(int index, object value) { Insert(index, (T)value); }
		void System.Collections.IList.Remove(object value) { Remove((T)value); }
		object System.Collections.IList.this[int index] { get { return this[index]; } set { this[index] = (T)value; } }
		bool System.Collections.IList.IsFixedSize { get { return false; } }
		bool System.Collections.IList.IsReadOnly { get { return false; } }
		void System.Collections.ICollection.CopyTo(Array array, int index) { CopyTo((T[])array, index); }
		int System.Collections.ICollection.Count { get { return Count(); } }
		object System.Collections.ICollection.SyncRoot { get { return this; } }
		bool System.Collections.ICollection.IsSynchronized { get { return false; } }

		public int Vs() { return Count(); }
		public T[] Q() { return ToArray(typeof(T)); }
		public ListEnumerator<T> m() { return new ListEnumerator<T>(this); }
	}

	/// <summary>Row limits: akc reads every row.</summary>
	internal static class RowLimits {
		public const int akc = -1;
	}

	/// <summary>A second list name of the part (results gathered for the source connection).</summary>
	internal class QVm<T> : xdd<T> {
	}

	/// <summary>The engine's enumerator over a list; the callers dispose it.</summary>
	internal sealed class ListEnumerator<T> : rxo240o.JZl<T> {
		public ListEnumerator(IEnumerable<T> items) : base(items) { }
	}

	/// <summary>The engine's forward iterator over the keys of a map: gE moves on to the next key, ga is that key.</summary>
	internal sealed class KeyIterator : rxo240o.JZh {
		private object key;
		public KeyIterator(System.Collections.IEnumerable keys) : base(keys) { }

		public bool gE() {
			if(!WD()) {
				return false;
			}
			key = We();
			return true;
		}

		public object ga() { return key; }
	}

	/// <summary>The part's name for the engine's map: T(key) reads (default when missing), T(key, value) puts, D walks the keys.</summary>
	internal class xZY<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public xZY() { }
		public xZY(IEqualityComparer<TKey> comparer) : base(comparer) { }
		public TValue T(TKey key) { return Get(key); }
		public void T(TKey key, TValue value) { Put(key, value); }
		public void f(TKey key, TValue value) { Put(key, value); }
		public int j() { return Count; }

		public KeyIterator D() { return new KeyIterator(new List<TKey>(Keys)); }

		public KeyIterator H() { return D(); }
	}

	/// <summary>A map of column names (ignoring case) to values or paths: the statement's column values, filters and column maps.</summary>
	internal class ColumnValueMap : xZY<string, object> {
		public ColumnValueMap() : base(StringComparer.OrdinalIgnoreCase) { }
	}

	/// <summary>The provider's error: a code (j()) and a message (the engine's exception base).</summary>
	internal class Tw : rxo240o.hU {
		public Tw(string code, string message) : base(code, message) { }
		public Tw(string code, string message, Exception inner) : base(code, message, inner) { }
	}

	/// <summary>An error of a statement's run, made from a message or from the error that stopped it.</summary>
	internal class SV : Tw {
		public SV(string message) : base("", message) { }
		public SV(Exception e) : base(e is Tw ? ((Tw)e).j() : "", CT.Hm(e), e) { }
	}

	/// <summary>The service answered 404: the item is not there.</summary>
	internal class xBS : Tw {
		public xBS(string message) : base("404", message) { }
	}

	/// <summary>A message table: d gives the text for a message of a kind (the key when it maps no text).</summary>
	internal interface IMessageTable {
		string d(string kind, string message);
	}

	/// <summary>Makes the provider's errors through a message table; t is the kind of a plain message.</summary>
	internal static class ErrorFactory {
		public static readonly string t = "message";

		public static Tw S(IMessageTable table, string code, string message, object[] args) {
			string text = table.d(t, message);
			return new Tw(code, (args == null || args.Length == 0) ? text : CT.pS(text, args));
		}
	}

	/// <summary>The message of the error that stopped a call (the inner one of a reflection call).</summary>
	internal static class InnerErrorMessage {
		public static string w(Exception e) {
			while(e is System.Reflection.TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			return CT.Hm(e);
		}
	}

	/// <summary>A date read from text: m reads any date, w one of the listed formats, j a date that may be null; li writes it.</summary>
	internal sealed class DateParser {
		private readonly DateTime? value;
		private DateParser(DateTime? value) { this.value = value; }

		public static DateParser m(string a) {
			return new DateParser(DateTime.Parse(a, CultureInfo.InvariantCulture));
		}

		public static DateParser w(string a, string formats) {
			return new DateParser(DateTime.ParseExact(a, CT.pm(formats, ","), CultureInfo.InvariantCulture, DateTimeStyles.None));
		}

		public static DateParser j(string a, bool utc, bool allowNull) {
			return (CT.jF(a) && allowNull) ? new DateParser(null) : m(a);
		}

		public string li(string format) {
			return value.HasValue ? value.Value.ToString(format, CultureInfo.InvariantCulture) : null;
		}
	}
}
