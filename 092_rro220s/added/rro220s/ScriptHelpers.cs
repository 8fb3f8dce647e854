using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace rro220s
{
    /// <summary>Texts and bytes.</summary>
    internal static class TextByteHelpers
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>The UTF-8 bytes of text (what a call's formatter writes into a template).</summary>
        public static byte[] H(string text)
        {
            return Utf8.GetBytes(text);
        }

        /// <summary>The UTF-8 bytes of text (what print and a feed write to the response).</summary>
        public static byte[] M(string text)
        {
            return Utf8.GetBytes(text);
        }

        /// <summary>The text of UTF-8 bytes.</summary>
        public static string G(byte[] bytes)
        {
            return Utf8.GetString(bytes);
        }
    }

    /// <summary>Error texts.</summary>
    internal static class ErrorTexts
    {
        /// <summary>The text of an error.</summary>
        public static string B(Exception exception)
        {
            return exception.Message;
        }
    }

    /// <summary>Text helpers of scripts.</summary>
    internal static class ScriptTextHelpers
    {
        /// <summary>Equal ignoring letter case.</summary>
        public static bool ap(string a, string b)
        {
            return StringHelpers.J(a, b);
        }

        /// <summary>The text trimmed (null gives "").</summary>
        public static string ni(string text)
        {
            return text == null ? "" : text.Trim();
        }
    }

    /// <summary>A reference to an attribute, "[item.]name[#]": its name p, the attribute V, Y when it ends in "#", Q when it holds a character no name may hold.</summary>
    internal sealed class AttributeReference
    {
        public string p;
        public string V;
        public bool Y;
        public bool Q;
    }

    /// <summary>
    /// Reads the rows a call returns from a saved feed (its "return" attribute): an RSS or Atom file, or any XML whose
    /// root holds one element per row. Row 0 is the feed's own item (the channel's fields), rows 1... its items, each
    /// with an attribute per child element (or attribute) of the row.
    /// </summary>
    internal sealed class SavedFeedReader
    {
        /// <summary>The format read: XML.</summary>
        public static int A = 1;
        /// <summary>Which elements are rows: the feed's items (RSS item, Atom entry), else every child of the root.</summary>
        public static int h = 1;

        private string script;
        private string operation;
        private List<ScriptItem> rows = new List<ScriptItem>();

        public SavedFeedReader(string script, string operation)
        {
            this.script = script;
            this.operation = operation;
        }

        /// <summary>The format (A).</summary>
        public int l;
        /// <summary>Which elements are rows (h).</summary>
        public int cpw;
        /// <summary>The file.</summary>
        public string F;
        /// <summary>The file must exist (else there are no rows).</summary>
        public bool U;

        /// <summary>Reads the rows.</summary>
        public void B(ScriptContext context)
        {
            this.rows.Clear();
            if (!File.Exists(this.F))
            {
                if (this.U)
                    throw new ScriptEngineException("mirorel:call", "The saved result '" + this.F + "' of " + this.script + " (" + this.operation + ") does not exist.");
                return;
            }
            XElement root = XDocument.Load(this.F).Root;
            XElement channel = root;
            foreach (XElement child in root.Elements())
            {
                if (child.Name.LocalName == "channel")
                    channel = child;
            }
            ScriptItem feed = new ScriptItem(this.operation);
            List<XElement> items = new List<XElement>();
            foreach (XElement child in channel.Elements())
            {
                string name = child.Name.LocalName;
                if (name == "item" || name == "entry")
                    items.Add(child);
                else if (!child.HasElements)
                    feed.tw(name, child.Value);
            }
            if (items.Count == 0)
                items.AddRange(channel.Elements());
            this.rows.Add(feed);
            foreach (XElement element in items)
            {
                ScriptItem row = new ScriptItem(this.operation);
                foreach (XAttribute attribute in element.Attributes())
                {
                    if (!attribute.IsNamespaceDeclaration)
                        row.tw(attribute.Name.LocalName, attribute.Value);
                }
                foreach (XElement field in element.Elements())
                    row.tw(field.Name.LocalName, field.Value);
                this.rows.Add(row);
            }
        }

        /// <summary>How many rows were read (the feed's own item included).</summary>
        public int p()
        {
            return this.rows.Count;
        }

        /// <summary>The row at index.</summary>
        public ScriptItem p(int index)
        {
            return this.rows[index];
        }
    }

    /// <summary>Helpers of the script engine.</summary>
    internal static partial class DwF
    {
        /// <summary>Whether text is null or empty.</summary>
        public static bool A(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>The text in lower case.</summary>
        public static string G(string text)
        {
            return text.ToLowerInvariant();
        }

        /// <summary>
        /// The operation named name for a script in directory: a type of the add-in assemblies (ServiceLoader.S: "MelmeTro.name",
        /// "name", its full name).
        /// </summary>
        public static ICallOperation G(ScriptContext context, string directory, string name)
        {
            if (context.d() == null)
                throw new ScriptEngineException("mirorel:load_operation", "The operation '" + name + "' could not be found.");
            return new ServiceLoader().S(name, context);
        }

        /// <summary>The reference text names; null for an empty text.</summary>
        public static AttributeReference wR(string text)
        {
            if (A(text))
                return null;
            AttributeReference reference = new AttributeReference();
            string name = text.Trim();
            if (name.EndsWith("#"))
            {
                reference.Y = true;
                name = name.Substring(0, name.Length - 1);
            }
            reference.Q = name.Length == 0 || name.IndexOfAny(new[] { ' ', '/', '?', '&', '=', '*', '[', ']', '"', '\'' }) >= 0;
            reference.p = name;
            int dot = name.LastIndexOf('.');
            reference.V = dot < 0 ? name : name.Substring(dot + 1);
            return reference;
        }

        /// <summary>The number text holds (0 when it holds none).</summary>
        public static int Z(string text)
        {
            int value;
            return int.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>Whether text is a whole number.</summary>
        public static bool wU(string text)
        {
            int value;
            return int.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>The SSL protocols a list names ("TLS1.2,TLS1.3") as SslProtocols flags.</summary>
        public static int tJ(string text)
        {
            int protocols = 0;
            foreach (object item in jh(text, null))
            {
                string name = G((string)item).Replace(" ", "").Replace("v", "");
                switch (name)
                {
                    case "tls1":
                    case "tls1.0": protocols |= 192; break;
                    case "tls1.1": protocols |= 768; break;
                    case "tls1.2": protocols |= 3072; break;
                    case "tls1.3": protocols |= 12288; break;
                    default: throw new ScriptEngineException("mirorel:ssl", "Unknown SSL protocol " + item + ".");
                }
            }
            return protocols;
        }

        /// <summary>The attributes of item as a query ("a=1&amp;b=2"), those whose names begin with "_" left out.</summary>
        public static string J(ScriptItem item)
        {
            StringBuilder query = new StringBuilder();
            foreach (object name in item.FV())
            {
                string text = (string)name;
                if (text.StartsWith("_"))
                    continue;
                foreach (object value in item.tq(text, false))
                {
                    if (query.Length > 0)
                        query.Append('&');
                    query.Append(wQ(text)).Append('=').Append(wQ((string)value));
                }
            }
            return query.ToString();
        }

        /// <summary>text escaped for a URL.</summary>
        public static string wQ(string text)
        {
            return Uri.EscapeDataString(text);
        }

        /// <summary>The name of an item as written ("[name]" and " name " give "name").</summary>
        public static string wC(string text)
        {
            string name = (text ?? "").Trim();
            if (name.StartsWith("[") && name.EndsWith("]"))
                name = name.Substring(1, name.Length - 2).Trim();
            return name;
        }

        /// <summary>The name of a script from its path (its file name without extension).</summary>
        public static string v(string path)
        {
            return path == null ? null : Path.GetFileNameWithoutExtension(path);
        }

        private static bool IsAbsolute(string path)
        {
            return Path.IsPathRooted(path) || path.IndexOf("://", StringComparison.Ordinal) > 0;
        }

        /// <summary>path found from directory (an absolute path or URL as it is).</summary>
        public static string X(ScriptContext context, string directory, string path)
        {
            if (path == null || IsAbsolute(path) || directory == null)
                return path;
            return Path.Combine(directory, path);
        }

        /// <summary>path with each "[name]" filled from item.</summary>
        public static string X(string path, ScriptItem item)
        {
            return path == null ? null : ScriptExpression.Fill(path, item);
        }

        /// <summary>path with "~" standing for the application's directory.</summary>
        public static string jB(ScriptContext context, string path)
        {
            if (path == null || path.IndexOf('~') < 0)
                return path;
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            return path.Replace("~", baseDirectory);
        }

        /// <summary>The directory of path.</summary>
        public static string U(string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>The compiled script (a type of service 5) named as the script of path; null when none.</summary>
        public static IRunnableScript d(ScriptContext context, string path, string directory)
        {
            if (context == null || context.d() == null)
                return null;
            FoundType type = context.d().tP(v(path), 5);
            if (type == null || type.N == null || !typeof(IRunnableScript).IsAssignableFrom(type.N))
                return null;
            return (IRunnableScript)Activator.CreateInstance(type.N);
        }

        /// <summary>The script already read under key (a file's path while the file is unchanged, or an inline script's key); null when none.</summary>
        public static IRunnableScript d(ScriptContext context, string path, string directory, string key)
        {
            string full = key;
            if (key != null && !IsAbsolute(key))
                full = Path.GetFullPath(X(context, directory, key));
            return ScriptDocument.Cached(full) ?? ScriptDocument.Cached(key);
        }

        /// <summary>The parts of text between separators (null: ","), trimmed; empty parts left out.</summary>
        public static ScriptList jh(string text, string separator)
        {
            ScriptList parts = new ScriptList();
            if (text == null)
                return parts;
            foreach (string part in text.Split(new[] { separator ?? "," }, StringSplitOptions.None))
            {
                if (part.Trim().Length > 0)
                    parts.Add(part.Trim());
            }
            return parts;
        }
    }
}
