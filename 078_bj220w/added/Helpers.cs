using System;

namespace bj220w {
    /// <summary>
    /// The part's shared helpers that its files call: text comparisons and defaults, replacing, reading a flag,
    /// an error's source name and message, and finding an exception's cause of a type.
    /// </summary>
    internal static class gp {
        /// <summary>Compares two texts without regard to case; null only equals null.</summary>
        public static bool vS(string left, string right) {
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }

        public static bool vS(object left, object right) {
            return vS(left == null ? null : left.ToString(), right == null ? null : right.ToString());
        }

        /// <summary>The engine's list as the part's list (the same list when it is one; null stays null).</summary>
        public static VBA<T> Of<T>(global::ItemList<T> list) {
            if (list == null || list is VBA<T>) {
                return (VBA<T>)list;
            }
            VBA<T> copy = new VBA<T>();
            copy.Q(list);
            return copy;
        }

        /// <summary>The engine's map as the part's map (the same map when it is one; null stays null).</summary>
        public static NjI<TKey, TValue> Of<TKey, TValue>(global::KeyValueMap<TKey, TValue> map) {
            if (map == null || map is NjI<TKey, TValue>) {
                return (NjI<TKey, TValue>)map;
            }
            NjI<TKey, TValue> copy = new NjI<TKey, TValue>();
            foreach (System.Collections.Generic.KeyValuePair<TKey, TValue> entry in map) {
                copy.Put(entry.Key, entry.Value);
            }
            return copy;
        }

        /// <summary>The engine's map of lists as the part's map of lists (null stays null).</summary>
        public static NjI<TKey, VBA<T>> Of<TKey, T>(global::KeyValueMap<TKey, global::ItemList<T>> map) {
            if (map == null) {
                return null;
            }
            NjI<TKey, VBA<T>> copy = new NjI<TKey, VBA<T>>();
            foreach (System.Collections.Generic.KeyValuePair<TKey, global::ItemList<T>> entry in map) {
                copy.Put(entry.Key, Of(entry.Value));
            }
            return copy;
        }

        public static bool Va(string value) {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>The value, or the default when it is null.</summary>
        public static string vf(string value, string defaultValue) {
            return value ?? defaultValue;
        }

        /// <summary>Reads "true"/"false" (any case); anything else gives the default.</summary>
        public static bool vb(string value, bool defaultValue) {
            bool result;
            return bool.TryParse(value, out result) ? result : defaultValue;
        }

        public static string pa(string value, string oldValue, string newValue) {
            return value == null ? null : value.Replace(oldValue, newValue);
        }

        /// <summary>The name an error gives as its source: the type of the object that raises it.</summary>
        public static string mD(object source) {
            return source == null ? null : source.GetType().Name;
        }

        public static string mh(Exception ex) {
            return ex == null ? null : ex.Message;
        }

        /// <summary>Whether the exception or one of its inner exceptions is of the type.</summary>
        public static bool Eq(Exception ex, Type type) {
            return EK(ex, type) != null;
        }

        /// <summary>The exception, or the first of its inner exceptions, that is of the type; else null.</summary>
        public static Exception EK(Exception ex, Type type) {
            for (Exception current = ex; current != null; current = current.InnerException) {
                if (type.IsInstanceOfType(current)) {
                    return current;
                }
            }
            return null;
        }





























        /// <summary>Splits a text at the first separator (one part when there is none).</summary>
        internal static string[] ig(string text, string separator) {
            int index = text.IndexOf(separator, StringComparison.Ordinal);
            return index < 0 ? new string[] { text } : new string[] { text.Substring(0, index), text.Substring(index + separator.Length) };
        }

        /// <summary>A field name as the lookups key it (lower case).</summary>
        internal static string Vy(string name) {
            return name == null ? null : name.ToLowerInvariant();
        }

        /// <summary>Compares two names without regard to case.</summary>
        internal static int iD(string first, string second) {
            return string.Compare(first, second, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A text with its placeholders {0}, {1}, ... filled with the values.</summary>
        internal static string im(string template, params object[] values) {
            return string.Format(template, values);
        }

        /// <summary>An identifier in its normalized form (lower case, spaces as underscores).</summary>
        internal static string Vc(string name) {
            return name == null ? null : name.Replace(' ', '_').ToLowerInvariant();
        }

        /// <summary>Splits a text at a separator, trimming the parts (and dropping empty ones when asked).</summary>
        internal static string[] ph(string text, bool dropEmpty, char separator) {
            if (text == null) {
                return new string[0];
            }
            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            foreach (string part in text.Split(separator)) {
                string trimmed = part.Trim();
                if (!dropEmpty || trimmed.Length > 0) {
                    parts.Add(trimmed);
                }
            }
            return parts.ToArray();
        }

        /// <summary>A name with the characters a column name cannot hold replaced by underscores.</summary>
        internal static string BV(string name) {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            foreach (char c in name ?? "") {
                result.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            }
            return result.ToString();
        }

        /// <summary>A name not yet used (the name, else the name with a number), recorded as used when asked.</summary>
        internal static string G(VBA<string> usedNames, string name, bool record) {
            string candidate = name;
            for (int index = 1; Contains(usedNames, candidate); index++) {
                candidate = name + index;
            }
            if (record) {
                usedNames.Add(candidate);
            }
            return candidate;
        }

        private static bool Contains(VBA<string> names, string name) {
            foreach (string item in names) {
                if (vS(item, name)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>A lookup key (lower case).</summary>
        internal static string Vp(string key) {
            return key == null ? null : key.ToLowerInvariant();
        }

        internal static byte[] mf(string key) {
            return System.Text.Encoding.UTF8.GetBytes(key);
        }

        internal static byte[] iY(string value, string encoding) {
            return System.Text.Encoding.GetEncoding(encoding).GetBytes(value);
        }

        internal static string Bw(byte[] data) {
            return Convert.ToBase64String(data);
        }

        internal static byte[] Bn(string base64) {
            return Convert.FromBase64String(base64);
        }

        internal static string ic(byte[] data, string encoding) {
            return System.Text.Encoding.GetEncoding(encoding).GetString(data);
        }

        internal static byte[] mi(string base64) {
            return Convert.FromBase64String(base64);
        }

        internal static string mj(byte[] data) {
            return Convert.ToBase64String(data);
        }

        /// <summary>A text resource of the assembly (null when it holds none of that name).</summary>
        internal static string Et(string folder, string resourceName) {
            using (System.IO.Stream stream = typeof(gp).Assembly.GetManifestResourceStream(folder + "." + resourceName)) {
                if (stream == null) {
                    return null;
                }
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream)) {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>A LIKE pattern as the matcher reads it (the same text).</summary>
        internal static string Ve(string pattern) {
            return pattern;
        }

        internal static string VD(int value) {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static long vE(string value, long defaultValue) {
            long result;
            return long.TryParse(value, out result) ? result : defaultValue;
        }

        internal static int vi(string value, int defaultValue) {
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }

        internal static bool vb(object value, bool defaultValue) {
            return vb(value == null ? null : value.ToString(), defaultValue);
        }

        internal static string pa(object value, string oldValue, string newValue) {
            return pa(value == null ? null : value.ToString(), oldValue, newValue);
        }

        internal static bool Va(object value) {
            return value == null || value.ToString().Length == 0;
        }
    }
}
