using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace bp220M
{
    /// <summary>String and value helpers the operations call.</summary>
    internal static class Ad
    {
        /// <summary>True when the text is null or empty.</summary>
        public static bool dw(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>Equal, ignoring letter case (two nulls are equal).</summary>
        public static bool su(string first, string second)
        {
            return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The text as a boolean ("true", "yes", "1"); fallback when empty.</summary>
        public static bool sm(string text, bool fallback)
        {
            if (dw(text)) return fallback;
            text = text.Trim();
            return su(text, "true") || su(text, "yes") || text == "1";
        }

        /// <summary>The text as an integer; fallback when it is none.</summary>
        public static int sJ(string text, int fallback)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        /// <summary>The text, or fallback when it is null.</summary>
        public static string sb(string text, string fallback)
        {
            return text ?? fallback;
        }

        /// <summary>The text split at each separator.</summary>
        public static string[] xJ(string text, string separator)
        {
            return text.Split(new[] { separator }, StringSplitOptions.None);
        }

        /// <summary>"true" or "false".</summary>
        public static string dM(bool value)
        {
            return value ? "true" : "false";
        }

        /// <summary>The name in lower case, "" for none (option sets are registered under lower-case names).</summary>
        public static string dY(string name)
        {
            return name == null ? "" : name.Trim().ToLowerInvariant();
        }

        /// <summary>Copies the attributes of from into to; an attribute to already holds is kept unless overwrite.</summary>
        public static void kX(ScriptItem from, ScriptItem to, bool overwrite)
        {
            foreach (KeyValuePair<string, List<string>> attribute in from.Attributes())
            {
                if (overwrite || to.HF(attribute.Key) == null)
                    to.Set(attribute.Key, attribute.Value);
            }
        }

        /// <summary>The UTF-8 bytes of the text in base64.</summary>
        public static string vc(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }

    /// <summary>Equal names, ignoring letter case.</summary>
    internal static class msA
    {
        public static bool A(string first, string second)
        {
            return Ad.su(first, second);
        }
    }

    /// <summary>A text builder.</summary>
    internal sealed class TextBuilder
    {
        private readonly StringBuilder text = new StringBuilder();

        public TextBuilder DH(string value)
        {
            text.Append(value);
            return this;
        }

        public int w()
        {
            return text.Length;
        }

        public char R(int index)
        {
            return text[index];
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }

    /// <summary>The part's list: the engine's ItemList with the names the part calls.</summary>
    internal class vbm<T> : ItemList<T>
    {
        public int mP()
        {
            return Count();
        }

        public T sH(int index)
        {
            return Get(index);
        }

        public msd<T> Y()
        {
            return new msd<T>(GetEnumerator());
        }
    }

    /// <summary>An enumerator over a vbm.</summary>
    internal sealed class msd<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> inner;

        public msd(IEnumerator<T> inner)
        {
            this.inner = inner;
        }

        public T Current { get { return inner.Current; } }
        object System.Collections.IEnumerator.Current { get { return inner.Current; } }
        public bool MoveNext() { return inner.MoveNext(); }
        public void Reset() { inner.Reset(); }
        public void Dispose() { inner.Dispose(); }
    }

    /// <summary>The part's map: the engine's KeyValueMap with the names the part calls.</summary>
    internal class vzr<TKey, TValue> : KeyValueMap<TKey, TValue>
    {
        public void R(TKey key, TValue value)
        {
            Put(key, value);
        }

        public TValue i(TKey key)
        {
            return Get(key);
        }
    }

    /// <summary>A map of names to values that keeps the order in which names were added.</summary>
    internal sealed class OrderedMap : KeyValueMap<object, object>
    {
        private readonly List<object> order = new List<object>();

        public void b(object key, object value)
        {
            if (!ContainsKey(key)) order.Add(key);
            this[key] = value;
        }

        public object S(object key)
        {
            return Get(key);
        }

        /// <summary>The keys, in the order they were added.</summary>
        public mHF c()
        {
            return new mHF(new List<object>(order));
        }
    }

    /// <summary>Walks the keys of an OrderedMap: Do moves on, DI is the key reached.</summary>
    internal sealed class mHF
    {
        private readonly List<object> keys;
        private int index = -1;

        public mHF(List<object> keys)
        {
            this.keys = keys;
        }

        public bool Do()
        {
            return ++index < keys.Count;
        }

        public object DI()
        {
            return keys[index];
        }
    }

    /// <summary>A name/value pair of a request path (j the name, n the value).</summary>
    internal sealed class PathParameter
    {
        public string j;
        public string n;

        public PathParameter(string name, string value)
        {
            j = name;
            n = value;
        }
    }

    /// <summary>A byte buffer that reads as UTF-8 text.</summary>
    internal sealed class Utf8Buffer
    {
        private byte[] data = new byte[0];

        public int j()
        {
            return data.Length;
        }

        /// <summary>Appends the bytes of other.</summary>
        public void O(Utf8Buffer other)
        {
            byte[] joined = new byte[data.Length + other.data.Length];
            Buffer.BlockCopy(data, 0, joined, 0, data.Length);
            Buffer.BlockCopy(other.data, 0, joined, data.Length, other.data.Length);
            data = joined;
        }

        /// <summary>Replaces the bytes.</summary>
        public void w(byte[] bytes)
        {
            data = bytes ?? new byte[0];
        }

        public string h()
        {
            return Encoding.UTF8.GetString(data);
        }
    }

    /// <summary>Random bytes.</summary>
    internal static class IIT
    {
        public static byte[] A(int count)
        {
            byte[] bytes = new byte[count];
            using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return bytes;
        }
    }

    /// <summary>Writes an Int64 into count bytes of a buffer and reads it back.</summary>
    internal abstract class Int64Codec
    {
        public abstract void ll(Int64 value, byte[] buffer, Int32 offset, Int32 count);

        public abstract Int64 qq(byte[] buffer, Int32 offset, Int32 count);
    }

    /// <summary>Int64 codecs: S/z big-endian (most significant byte first), N/Sy little-endian.</summary>
    internal static class emK
    {
        public static void S(long value, byte[] buffer, int offset, int count)
        {
            for (int index = count - 1; index >= 0; index--, value >>= 8)
                buffer[offset + index] = (byte)value;
        }

        public static long z(byte[] buffer, int offset, int count)
        {
            long value = 0;
            for (int index = 0; index < count; index++)
                value = (value << 8) | buffer[offset + index];
            return value;
        }

        public static void N(long value, byte[] buffer, int offset, int count)
        {
            for (int index = 0; index < count; index++, value >>= 8)
                buffer[offset + index] = (byte)value;
        }

        public static long Sy(byte[] buffer, int offset, int count)
        {
            long value = 0;
            for (int index = count - 1; index >= 0; index--)
                value = (value << 8) | buffer[offset + index];
            return value;
        }
    }

    /// <summary>A date and time (held in UTC) as the service writes it.</summary>
    internal sealed class ServiceDateTime
    {
        private DateTimeOffset value;

        public ServiceDateTime()
        {
            value = DateTimeOffset.UtcNow;
        }

        private ServiceDateTime(DateTimeOffset value)
        {
            this.value = value;
        }

        /// <summary>The date read from text; for an empty text the earliest one (1970-01-01 UTC), so a search from it misses no row.</summary>
        public static ServiceDateTime j(string text)
        {
            return Ad.dw(text) ? new ServiceDateTime(DateTimeOffset.FromUnixTimeSeconds(0)) : v(text, false, true);
        }

        /// <summary>The current time.</summary>
        public static ServiceDateTime w()
        {
            return new ServiceDateTime(DateTimeOffset.UtcNow);
        }

        /// <summary>The date read from text (any invariant form; no offset counts as local unless assumeUtc).</summary>
        public static ServiceDateTime v(string text, bool exact, bool assumeUtc)
        {
            DateTimeOffset parsed;
            DateTimeStyles styles = assumeUtc ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal;
            if (!DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, styles, out parsed))
                throw ErrorMessageCatalog.K("500", "The value '{0}' is not a valid date.", text);
            return new ServiceDateTime(parsed.ToUniversalTime());
        }

        /// <summary>The same time in UTC.</summary>
        public ServiceDateTime V()
        {
            return new ServiceDateTime(value.ToUniversalTime());
        }

        /// <summary>Adds months.</summary>
        public void ns(int months)
        {
            value = value.AddMonths(months);
        }

        /// <summary>Adds days.</summary>
        public void U(int days)
        {
            value = value.AddDays(days);
        }

        /// <summary>Adds seconds.</summary>
        public void nj(int seconds)
        {
            value = value.AddSeconds(seconds);
        }

        public string Tn(string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>An error of the provider: a code and a message.</summary>
    internal class eH : Exception
    {
        public string Code;

        public eH(string code, string message) : base(message)
        {
            Code = code;
        }
    }

    /// <summary>An error the service answered.</summary>
    internal class Kg : eH
    {
        public Kg(string code, string message) : base(code, message)
        {
        }
    }

    /// <summary>A catalogue of localized messages (ErrorMessageCatalog).</summary>
    internal interface IMessageSource
    {
        string C(string language, string message);
    }

    /// <summary>Builds errors from a message catalogue.</summary>
    internal static class ErrorFactory
    {
        /// <summary>The language the catalogues localize to.</summary>
        public static readonly string e = "ko";

        public static eH k(IMessageSource catalogue, string code, string message, params object[] args)
        {
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            string text = catalogue.C(language, message);
            return new eH(code, args == null || args.Length == 0 ? text : string.Format(CultureInfo.InvariantCulture, text, args));
        }
    }

    /// <summary>The script tables of ScriptResources (names compare ignoring case).</summary>
    internal sealed class ScriptMap<TKey, TValue> : KeyValueMap<TKey, TValue>
    {
        public ScriptMap() : base((IEqualityComparer<TKey>)StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    internal partial class ScriptResources
    {
        /// <summary>Scripts by set (the service name, REST, SOAP), then by file name.</summary>
        public static ScriptMap<string, ScriptMap<string, string>> Scripts;
    }
}
