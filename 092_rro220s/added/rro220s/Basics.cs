using System;
using System.Collections.Generic;

namespace rro220s
{
    /// <summary>Error of the script engine: its code (e.g. "mirorel:parse", which catch sections match) and its text.</summary>
    internal class ScriptEngineException : Exception
    {
        private string code;

        public ScriptEngineException(string code, string message) : base(message)
        {
            this.code = code;
        }

        /// <summary>The error's code.</summary>
        public string Code
        {
            get { return this.code; }
        }

        /// <summary>The error's text.</summary>
        public string O()
        {
            return this.Message;
        }
    }

    /// <summary>String helpers.</summary>
    internal static class StringHelpers
    {
        /// <summary>Equal ignoring letter case; two nulls are equal, null and a text are not.</summary>
        public static bool J(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The text from start up to (not including) end.</summary>
        public static string L(string text, int start, int end)
        {
            return text.Substring(start, end - start);
        }

        /// <summary>The text from start to its end.</summary>
        public static string H(string text, int start)
        {
            return text.Substring(start);
        }

        /// <summary>The buffer's text from start up to (not including) end.</summary>
        public static string O(TextBuffer text, int start, int end)
        {
            return L(text.ToString(), start, end);
        }
    }

    /// <summary>List of the engine.</summary>
    internal class huY<T> : List<T>
    {
        /// <summary>How many elements the list holds.</summary>
        public int PN()
        {
            return this.Count;
        }

        /// <summary>The element at index.</summary>
        public T f(int index)
        {
            return this[index];
        }
    }

    /// <summary>Gives schema names and schema texts (SchemaTextSource, from an ISchemaDefinition).</summary>
    internal interface ISchemaTextSource
    {
    }

    /// <summary>One "name=value" part of a query string.</summary>
    internal sealed class QueryStringPart
    {
        private string name;
        private string value;

        private QueryStringPart(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>Splits a query ("?a=1&amp;b=2", the '?' optional) at separator; a part with no '=' has an empty value.</summary>
        public static QueryStringPart[] A(string query, char separator)
        {
            List<QueryStringPart> parts = new List<QueryStringPart>();
            if (!string.IsNullOrEmpty(query))
            {
                if (query[0] == '?')
                    query = query.Substring(1);
                foreach (string part in query.Split(separator))
                {
                    if (part.Length == 0)
                        continue;
                    int eq = part.IndexOf('=');
                    parts.Add(eq < 0 ? new QueryStringPart(Decode(part), "") : new QueryStringPart(Decode(part.Substring(0, eq)), Decode(part.Substring(eq + 1))));
                }
            }
            return parts.ToArray();
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        /// <summary>True when the part is named name (any letter case).</summary>
        public bool lV(string name)
        {
            return StringHelpers.J(this.name, name);
        }

        /// <summary>The decoded value.</summary>
        public string B()
        {
            return this.value;
        }
    }

    /// <summary>Time helpers.</summary>
    internal static class TimeHelpers
    {
        private const long EpochTicks = 621355968000000000L;

        /// <summary>.NET ticks to milliseconds since 1970-01-01 (the engine's time values).</summary>
        public static long d(long ticks)
        {
            return (ticks - EpochTicks) / TimeSpan.TicksPerMillisecond;
        }
    }

    /// <summary>A file store reached by URI (AzureStorageLocation: Azure storage; the rro220s side of MelmeTro.RSSLocation).</summary>
    internal interface IFileLocation
    {
    }
}
