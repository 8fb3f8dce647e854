using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PostgresDriver {
  /// <summary>
  /// Text checks and conversions of the driver.
  /// </summary>
  internal static class StringChecks {
    /// <summary>Null or empty.</summary>
    public static bool JY(string a) {
      return string.IsNullOrEmpty(a);
    }

    public static bool IsNullOrEmpty(string a) {
      return string.IsNullOrEmpty(a);
    }

    public static bool IsEmpty(string a) {
      return string.IsNullOrEmpty(a);
    }

    /// <summary>Equal ignoring case (two nulls are equal).</summary>
    public static bool iR(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public static bool EqualsIgnoreCase(string a, string b) {
      return iR(a, b);
    }

    /// <summary>"true"/"yes"/"on"/"1" or "false"/"no"/"off"/"0"; anything else gives b.</summary>
    public static bool ih(string a, bool b) {
      if (JY(a)) {
        return b;
      }
      switch (a.Trim().ToLowerInvariant()) {
        case "true":
        case "yes":
        case "on":
        case "1":
          return true;
        case "false":
        case "no":
        case "off":
        case "0":
          return false;
        default:
          return b;
      }
    }

    /// <summary>The integer in a, or b when there is none.</summary>
    public static int ij(string a, int b) {
      int r;
      return a != null && int.TryParse(a.Trim(), out r) ? r : b;
    }

    /// <summary>The integer in a, or 0.</summary>
    public static int dz(string a) {
      return ij(a, 0);
    }

    public static int rS(string a) {
      return ij(a, 0);
    }

    /// <summary>a split at each b (null for null).</summary>
    public static string[] YX(string a, string b) {
      return a == null ? null : a.Split(new string[] { b }, StringSplitOptions.None);
    }

    /// <summary>a split at each b (null for null).</summary>
    public static string[] YL(string a, char b) {
      return a == null ? null : a.Split(b);
    }

    /// <summary>a split at each separator, the parts trimmed when trim is set and empty parts
    /// kept only when keepEmpty is set.</summary>
    public static string[] X(string a, bool trim, string separator, bool keepEmpty) {
      if (a == null) {
        return null;
      }
      List<string> r = new List<string>();
      foreach (string part in a.Split(new string[] { separator }, StringSplitOptions.None)) {
        string p = trim ? part.Trim() : part;
        if (p.Length > 0 || keepEmpty) {
          r.Add(p);
        }
      }
      return r.ToArray();
    }

    /// <summary>The list holds b (ignoring case when c is set).</summary>
    public static bool fP(string[] a, string b, bool c) {
      foreach (string x in a) {
        if (string.Equals(x, b, c ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>Equal (case counts).</summary>
    public static bool iv(string a, string b) {
      return string.Equals(a, b, StringComparison.Ordinal);
    }

    /// <summary>Blank-padded character text without its trailing blanks.</summary>
    public static string df(string a) {
      return a == null ? null : a.TrimEnd(' ');
    }

    /// <summary>string.Format.</summary>
    public static string YG(string format, params object[] args) {
      return string.Format(format, args);
    }

    /// <summary>Base64 of the bytes.</summary>
    public static string Jc(byte[] a) {
      return Convert.ToBase64String(a);
    }

    /// <summary>Base64 of the UTF-8 text.</summary>
    public static string Ja(string a) {
      return Convert.ToBase64String(Encoding.UTF8.GetBytes(a));
    }

    /// <summary>The bytes of Base64 text.</summary>
    public static byte[] dJ(string a) {
      return Convert.FromBase64String(a);
    }

    /// <summary>a names an existing file.</summary>
    public static bool a(string a) {
      return !JY(a) && a.IndexOfAny(Path.GetInvalidPathChars()) < 0 && File.Exists(a);
    }

    /// <summary>The text of a certificate given as a file name or as text.</summary>
    public static string ik(string text, bool b) {
      return a(text) ? File.ReadAllText(text) : text;
    }

    /// <summary>Null as empty text.</summary>
    public static string rx(string a) {
      return a ?? "";
    }

    /// <summary>The exception's message.</summary>
    public static string dn(Exception a) {
      return a == null ? "" : a.Message;
    }
  }

  /// <summary>
  /// Substrings and comparisons of the driver.
  /// </summary>
  internal static class StringHelper {
    /// <summary>Equal ignoring case.</summary>
    public static bool o(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The text from index start up to index end.</summary>
    public static string o(string a, int start, int end) {
      return a.Substring(start, end - start);
    }

    /// <summary>The text from index start.</summary>
    public static string g(string a, int start) {
      return a.Substring(start);
    }

    public static string Substring(string a, int start) {
      return a.Substring(start);
    }
  }

  /// <summary>
  /// Array helpers of the driver.
  /// </summary>
  internal static class ArrayHelper {
    private static readonly System.Security.Cryptography.RandomNumberGenerator Random = System.Security.Cryptography.RandomNumberGenerator.Create();

    /// <summary>A random non-negative integer.</summary>
    public static int r() {
      byte[] b = new byte[4];
      lock (Random) {
        Random.GetBytes(b);
      }
      return BitConverter.ToInt32(b, 0) & int.MaxValue;
    }

    /// <summary>Copies count bytes from a at offset to b at bOffset.</summary>
    public static void U(byte[] a, int offset, byte[] b, int bOffset, int count) {
      Array.Copy(a, offset, b, bOffset, count);
    }
  }

  /// <summary>
  /// Byte array helpers of the driver.
  /// </summary>
  internal static class ByteStore {
    /// <summary>a followed by b.</summary>
    public static byte[] eP(byte[] a, byte[] b) {
      byte[] r = new byte[a.Length + b.Length];
      Array.Copy(a, r, a.Length);
      Array.Copy(b, 0, r, a.Length, b.Length);
      return r;
    }

    // The store's two sets of routines (the buffer adapters): bytes written at a position, read
    // back in order from the start; each set keeps its own bytes.
    private sealed class Store {
      private readonly MemoryStream data = new MemoryStream();
      private long readPosition;

      public void Write(long position, byte[] buffer, int offset, int count) {
        lock (this) {
          data.Position = position;
          data.Write(buffer, offset, count);
        }
      }

      public long Read(byte[] buffer, int offset, int count) {
        lock (this) {
          data.Position = readPosition;
          int n = data.Read(buffer, offset, count);
          readPosition += n;
          return n;
        }
      }
    }

    private static readonly Store primary = new Store();
    private static readonly Store secondary = new Store();

    /// <summary>Writes count bytes of buffer at position of the primary store.</summary>
    public static void P(long position, byte[] buffer, int offset, int count) {
      primary.Write(position, buffer, offset, count);
    }

    /// <summary>Reads up to count bytes of the primary store; the number read.</summary>
    public static long ad(byte[] buffer, int offset, int count) {
      return primary.Read(buffer, offset, count);
    }

    /// <summary>Writes count bytes of buffer at position of the secondary store.</summary>
    public static void B(long position, byte[] buffer, int offset, int count) {
      secondary.Write(position, buffer, offset, count);
    }

    /// <summary>Reads up to count bytes of the secondary store; the number read.</summary>
    public static long ac(byte[] buffer, int offset, int count) {
      return secondary.Read(buffer, offset, count);
    }
  }

  /// <summary>
  /// Exception text for the logs.
  /// </summary>
  internal static class ExceptionText {
    public static string r(Exception a) {
      return a == null ? "" : a.ToString();
    }
  }

  internal static class ExceptionFormatter {
    public static string S(Exception a) {
      return a == null ? "" : a.ToString();
    }
  }

  /// <summary>
  /// An enumerator that callers dispose: the engine's (JZl), under the driver's name, with m() for MoveNext.
  /// </summary>
  internal sealed class SequenceEnumerator<T> : rxo240o.JZl<T> {
    public SequenceEnumerator(IEnumerable<T> items) : base(items) {
    }

    /// <summary>Moves to the next item (MoveNext).</summary>
    public bool m() {
      return MoveNext();
    }
  }

  /// <summary>
  /// The driver's names for the engine list's and map's operations.
  /// </summary>
  internal static class CollectionNames {
    /// <summary>Inserts b at index a.</summary>
    public static void X<T>(this ItemList<T> list, int a, T b) {
      List<T> all = new List<T>(list);
      all.Insert(a, b);
      list.Clear();
      foreach (T t in all) {
        list.Add(t);
      }
    }

    /// <summary>The items as an array.</summary>
    public static T[] B<T>(this ItemList<T> list) {
      return new List<T>(list).ToArray();
    }

    public static SequenceEnumerator<T> GetIterator<T>(this ItemList<T> list) {
      return new SequenceEnumerator<T>(list);
    }

    public static SequenceEnumerator<T> Enumerate<T>(this ItemList<T> list) {
      return new SequenceEnumerator<T>(list);
    }

    public static SequenceEnumerator<T> m<T>(this ItemList<T> list) {
      return new SequenceEnumerator<T>(list);
    }

    /// <summary>The number of items.</summary>
    public static int Ge<T>(this ItemList<T> list) {
      return list.Count();
    }

    /// <summary>The item at index a.</summary>
    public static T qG<T>(this ItemList<T> list, int a) {
      return list.Get(a);
    }

    /// <summary>The number of entries.</summary>
    public static int r<K, V>(this KeyValueMap<K, V> map) {
      return map.Count;
    }

    /// <summary>The values.</summary>
    public static ICollection<V> U<K, V>(this KeyValueMap<K, V> map) {
      return map.Values;
    }

    public static ICollection<V> K<K, V>(this KeyValueMap<K, V> map) {
      return map.Values;
    }

    /// <summary>Puts b under a.</summary>
    public static void Ak<K, V>(this KeyValueMap<K, V> map, K a, V b) {
      map[a] = b;
    }

    /// <summary>The value under a (the default when there is none).</summary>
    public static V a<K, V>(this KeyValueMap<K, V> map, K a) {
      V v;
      return map.TryGetValue(a, out v) ? v : default(V);
    }

    /// <summary>Removes a.</summary>
    public static void L<K, V>(this KeyValueMap<K, V> map, K a) {
      map.Remove(a);
    }

    /// <summary>The keys.</summary>
    public static K[] y<K, V>(this KeyValueMap<K, V> map) {
      return new List<K>(map.Keys).ToArray();
    }

    /// <summary>The values as an array.</summary>
    public static V[] B<K, V>(this KeyValueMap<K, V> map) {
      return new List<V>(map.Values).ToArray();
    }
  }

  /// <summary>
  /// A text builder whose appends chain (CM and Append).
  /// </summary>
  internal sealed class SqlBuilder2 {
    private readonly StringBuilder text;

    public SqlBuilder2() {
      text = new StringBuilder();
    }

    public SqlBuilder2(string a) {
      text = new StringBuilder(a);
    }

    public SqlBuilder2 CM(object a) {
      text.Append(a);
      return this;
    }

    public SqlBuilder2 CM(string a) {
      text.Append(a);
      return this;
    }

    public SqlBuilder2 CM(char a) {
      text.Append(a);
      return this;
    }

    public SqlBuilder2 Append(object a) {
      text.Append(a);
      return this;
    }

    public int Length() {
      return text.Length;
    }

    /// <summary>The length.</summary>
    public int r() {
      return text.Length;
    }

    /// <summary>Cuts the text to length a.</summary>
    public void a(int a) {
      text.Length = a;
    }

    public override string ToString() {
      return text.ToString();
    }
  }
}
