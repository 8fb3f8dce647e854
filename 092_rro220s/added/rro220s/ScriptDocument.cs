using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace rro220s
{
    /// <summary>An attribute of an element: its name (E) and value (J).</summary>
    internal sealed class ElementAttribute
    {
        private string name;
        private string value;

        public ElementAttribute(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string E()
        {
            return this.name;
        }

        public string J()
        {
            return this.value;
        }
    }

    /// <summary>An element of a script: its name, attributes (j), text (coh), line (A), script (coo), children and keyword (con).</summary>
    internal sealed class ScriptElement
    {
        private ScriptList children = new ScriptList();

        public ScriptElement(string name, int line, ScriptDocument script)
        {
            this.Name = name;
            this.A = line;
            this.coo = script;
        }

        /// <summary>The element's name as written ("api:push"; "#text" for text).</summary>
        public string Name;

        /// <summary>The attributes (ElementAttribute).</summary>
        public ScriptList j = new ScriptList();

        /// <summary>The text the element holds.</summary>
        public string coh = "";

        /// <summary>The line the element starts on.</summary>
        public int A;

        /// <summary>The script the element is in.</summary>
        public ScriptDocument coo;

        /// <summary>The keyword made from the element; null for an element that is no keyword.</summary>
        public IScriptKeyword con;

        /// <summary>The children (ScriptElement) that run as the element's body.</summary>
        public ScriptList R()
        {
            return this.children;
        }

        /// <summary>Takes child out of the body (a section its keyword keeps apart).</summary>
        public void O(ScriptElement child)
        {
            this.children.Remove(child);
        }
    }

    /// <summary>Text of a script outside keywords (and the text of an element that is no keyword): written to the output with its references filled in.</summary>
    internal sealed class ScriptText : IScriptKeyword
    {
        private ScriptElement element;
        private ScriptExpression text;

        public ScriptText(ScriptElement element)
        {
            this.element = element;
            this.text = new ScriptExpression(element.coh, element, false);
        }

        public void Ng(ScriptContext context)
        {
            string value = this.text.M(context);
            ScriptStream output = context.W();
            if (output != null && !string.IsNullOrEmpty(value))
                output.Na(TextByteHelpers.M(value));
        }

        public string FN()
        {
            return "#text";
        }

        public void Nx(CodeWriter target)
        {
            target.J("MIRORELText.Exec(").G(this.element.coh).J(", ").J(target.L()).J(")").T();
        }
    }

    /// <summary>
    /// An expression of a script: text in which "[name]" stands for the first value of attribute name of the current
    /// input item and "[item.name]" for that of the item named item ("\[" is a plain "[").
    /// </summary>
    internal sealed class ScriptExpression
    {
        private string text;
        private ScriptElement element;
        private bool attribute;
        private List<KeyValuePair<bool, string>> parts;

        public ScriptExpression(string text, ScriptElement element) : this(text, element, true)
        {
        }

        /// <summary>An expression; attribute: it is an attribute's value (trimmed of surrounding white space) rather than body text.</summary>
        public ScriptExpression(string text, ScriptElement element, bool attribute)
        {
            this.text = text ?? "";
            this.element = element;
            this.attribute = attribute;
            this.parts = Parse(attribute ? this.text.Trim() : this.text);
        }

        /// <summary>The parts of text: (false, literal) and (true, reference).</summary>
        private static List<KeyValuePair<bool, string>> Parse(string text)
        {
            List<KeyValuePair<bool, string>> parts = new List<KeyValuePair<bool, string>>();
            StringBuilder literal = new StringBuilder();
            int index = 0;
            while (index < text.Length)
            {
                char c = text[index];
                if (c == '\\' && index + 1 < text.Length && (text[index + 1] == '[' || text[index + 1] == ']'))
                {
                    literal.Append(text[index + 1]);
                    index += 2;
                    continue;
                }
                int end = c == '[' ? text.IndexOf(']', index + 1) : -1;
                if (end < 0)
                {
                    literal.Append(c);
                    index++;
                    continue;
                }
                if (literal.Length > 0)
                    parts.Add(new KeyValuePair<bool, string>(false, literal.ToString()));
                literal.Length = 0;
                parts.Add(new KeyValuePair<bool, string>(true, text.Substring(index + 1, end - index - 1).Trim()));
                index = end + 1;
            }
            if (literal.Length > 0)
                parts.Add(new KeyValuePair<bool, string>(false, literal.ToString()));
            return parts;
        }

        /// <summary>Whether the expression holds a reference (its value depends on the context).</summary>
        public bool n()
        {
            foreach (KeyValuePair<bool, string> part in this.parts)
            {
                if (part.Key)
                    return true;
            }
            return false;
        }

        /// <summary>The value in context (references give "" without a context or when the attribute has no value).</summary>
        public string M(ScriptContext context)
        {
            StringBuilder value = new StringBuilder();
            foreach (KeyValuePair<bool, string> part in this.parts)
                value.Append(part.Key ? Reference(context, part.Value) : part.Value);
            return value.ToString();
        }

        private static string Reference(ScriptContext context, string name)
        {
            if (context == null)
                return "";
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                ScriptItem item = context.J(name.Substring(0, dot));
                if (item != null)
                    return item.wz(name.Substring(dot + 1), false);
            }
            return context.M().wz(name, false);
        }

        /// <summary>text with each "[name]" replaced by the first value of name in item.</summary>
        public static string Fill(string text, ScriptItem item)
        {
            StringBuilder value = new StringBuilder();
            foreach (KeyValuePair<bool, string> part in Parse(text))
                value.Append(part.Key ? (item == null ? "" : item.wz(part.Value, false)) : part.Value);
            return value.ToString();
        }

        public override string ToString()
        {
            return this.text;
        }
    }

    /// <summary>
    /// A script (a file, or inline text): XML whose elements named mirorel:, api: or arc: are keywords; text outside
    /// keywords (white space alone excepted) and elements that are no keywords are written out as they stand, with their
    /// references filled in.
    /// </summary>
    internal sealed class ScriptDocument : IRunnableScript
    {
        private static readonly string[] Prefixes = { "mirorel", "api", "arc" };
        private static Dictionary<string, KeyValuePair<DateTime, ScriptDocument>> cache = new Dictionary<string, KeyValuePair<DateTime, ScriptDocument>>(StringComparer.OrdinalIgnoreCase);

        private List<ScriptElement> body;

        /// <summary>The script's directory (its relative paths and operations are found from it).</summary>
        public string coc;

        /// <summary>The script's path (null for an inline script).</summary>
        public string cob;

        public ScriptDocument(string path)
        {
            this.cob = path;
            this.coc = path == null ? null : Path.GetDirectoryName(Path.GetFullPath(path));
        }

        public ScriptDocument(string path, string directory)
        {
            this.cob = path;
            this.coc = directory ?? (path == null ? null : Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        /// <summary>Makes this an inline script: data parsed, found from directory (path names it, null when none; cacheKey: kept under it for DwF.d, null when not).</summary>
        public void p(string directory, string path, string data, string title, string cacheKey)
        {
            this.coc = directory;
            if (path != null)
                this.cob = path;
            this.Title = title;
            this.body = this.Parse(data);
            if (cacheKey != null)
            {
                lock (cache)
                    cache[cacheKey] = new KeyValuePair<DateTime, ScriptDocument>(DateTime.MinValue, this);
            }
        }

        /// <summary>A title the host gave the script (p); null when none.</summary>
        public string Title;

        /// <summary>Whether the script's file exists.</summary>
        public bool W()
        {
            return this.cob != null && File.Exists(this.cob);
        }

        /// <summary>Reads and parses the script's file (kept for DwF.d until the file changes).</summary>
        public void M()
        {
            DateTime written = File.GetLastWriteTimeUtc(this.cob);
            this.body = this.Parse(File.ReadAllText(this.cob));
            lock (cache)
                cache[Path.GetFullPath(this.cob)] = new KeyValuePair<DateTime, ScriptDocument>(written, this);
        }

        /// <summary>The script kept under key (a file's full path, or an inline script's key) while its file is unchanged; null when none.</summary>
        internal static ScriptDocument Cached(string key)
        {
            KeyValuePair<DateTime, ScriptDocument> entry;
            lock (cache)
            {
                if (key == null || !cache.TryGetValue(key, out entry))
                    return null;
            }
            if (entry.Key != DateTime.MinValue && (!File.Exists(key) || File.GetLastWriteTimeUtc(key) != entry.Key))
                return null;
            return entry.Value;
        }

        public object Fj()
        {
            return this.cob ?? "inline script";
        }

        /// <summary>Runs the script's body; a response writer that receives the context's items (IResponseWriter) is told of its start, end and error.</summary>
        public void Fl(ScriptContext context)
        {
            if (this.body == null)
                throw new ScriptEngineException("mirorel:parse", "The script '" + this.Fj() + "' was not loaded.");
            IResponseWriter writer = context.Receiver as IResponseWriter;
            if (writer != null)
                writer.Nl(context);
            try
            {
                foreach (ScriptElement element in this.body)
                {
                    if (element.con != null)
                        element.con.Ng(context);
                }
            }
            catch (ScriptEngineException ex)
            {
                if (writer == null)
                    throw;
                writer.wm(context, ex);
            }
            if (writer != null)
                writer.Nr(context);
        }

        /// <summary>The keywords the elements may name.</summary>
        private static readonly KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>[] Keywords =
        {
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(PrintKeyword.Descriptor, e => new PrintKeyword(e)),
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(PushKeyword.Descriptor, e => new PushKeyword(e)),
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(RenderKeyword.Descriptor, e => new RenderKeyword(e)),
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(CallKeyword.Tags, e => new CallKeyword(e)),
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(CatchSection.Descriptor, e => new CatchSection(e)),
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(FinallySection.Descriptor, e => new FinallySection(e)),
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(FirstSection.Descriptor, e => new FirstSection(e)),
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(LastSection.Descriptor, e => new LastSection(e)),
            new KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>>(ElseSection.Descriptor, e => new ElseSection(e)),
        };

        private List<ScriptElement> Parse(string data)
        {
            data = data ?? "";
            if (data.TrimStart().StartsWith("<?xml"))
                data = data.Substring(data.IndexOf("?>", StringComparison.Ordinal) + 2);
            string wrapped = "<mirorel:script xmlns:mirorel=\"urn:mirorel\" xmlns:api=\"urn:api\" xmlns:arc=\"urn:arc\">" + data + "</mirorel:script>";
            XElement root;
            try
            {
                root = XElement.Parse(wrapped, LoadOptions.SetLineInfo | LoadOptions.PreserveWhitespace);
            }
            catch (XmlException ex)
            {
                throw new ScriptEngineException("mirorel:parse", "The script '" + this.Fj() + "' is not well formed: " + ex.Message);
            }
            List<ScriptElement> body = new List<ScriptElement>();
            foreach (XNode node in root.Nodes())
            {
                ScriptElement element = this.Build(node);
                if (element != null)
                    body.Add(element);
            }
            return body;
        }

        private static int LineOf(XObject node)
        {
            IXmlLineInfo info = node;
            return info.HasLineInfo() ? info.LineNumber : 0;
        }

        private static string NameOf(XElement element)
        {
            string prefix = element.GetPrefixOfNamespace(element.Name.Namespace);
            return string.IsNullOrEmpty(prefix) ? element.Name.LocalName : prefix + ":" + element.Name.LocalName;
        }

        private static bool IsKeywordPrefix(string prefix)
        {
            return Array.Exists(Prefixes, p => p == prefix);
        }

        private static string Content(XElement element)
        {
            StringBuilder text = new StringBuilder();
            foreach (XNode node in element.Nodes())
                text.Append(node is XText ? ((XText)node).Value : node.ToString(SaveOptions.DisableFormatting));
            return text.ToString();
        }

        private ScriptElement Text(string text, int line)
        {
            ScriptElement element = new ScriptElement("#text", line, this);
            element.coh = text;
            element.con = new ScriptText(element);
            return element;
        }

        /// <summary>The element for node (null for white space, comments and processing instructions).</summary>
        private ScriptElement Build(XNode node)
        {
            XText text = node as XText;
            if (text != null)
                return text.Value.Trim().Length == 0 ? null : this.Text(text.Value, LineOf(text));
            XElement source = node as XElement;
            if (source == null)
                return null;
            string name = NameOf(source);
            int colon = name.IndexOf(':');
            if (colon < 0 || !IsKeywordPrefix(name.Substring(0, colon)))
                return this.Text(source.ToString(SaveOptions.DisableFormatting), LineOf(source));
            Func<ScriptElement, IScriptKeyword> make = null;
            foreach (KeyValuePair<KeywordDescriptor, Func<ScriptElement, IScriptKeyword>> keyword in Keywords)
            {
                if (keyword.Key.Matches(name))
                    make = keyword.Value;
            }
            ScriptElement element = new ScriptElement(name, LineOf(source), this);
            if (make == null)
                throw new KeywordException(name, "Unknown keyword " + name + ".", element);
            foreach (XAttribute attribute in source.Attributes())
            {
                if (!attribute.IsNamespaceDeclaration)
                    element.j.Add(new ElementAttribute(attribute.Name.LocalName, attribute.Value));
            }
            if (PrintKeyword.Descriptor.Matches(name))
            {
                element.coh = Content(source);
            }
            else
            {
                StringBuilder own = new StringBuilder();
                foreach (XNode child in source.Nodes())
                {
                    if (child is XText)
                        own.Append(((XText)child).Value);
                    ScriptElement built = this.Build(child);
                    if (built != null)
                        element.R().Add(built);
                }
                element.coh = own.ToString();
            }
            element.con = make(element);
            ISectionedKeyword parent = element.con as ISectionedKeyword;
            if (parent != null)
            {
                foreach (object child in element.R().ToArray())
                    parent.NI((ScriptElement)child);
            }
            return element;
        }
    }

    /// <summary>A path's parts.</summary>
    internal sealed class PathParts
    {
        private string path;

        public PathParts(string path)
        {
            this.path = path;
        }

        /// <summary>The directory of the path.</summary>
        public string v()
        {
            return Path.GetDirectoryName(this.path);
        }
    }

    /// <summary>
    /// A document template (.xlsx, .xltx): its bytes are read from a stream (Ps) or its file (y), but it can't be rendered,
    /// since no part holds the workbook template engine.
    /// </summary>
    internal sealed class DocumentTemplate : IRunnableScript
    {
        private string path;
        private string directory;
        private byte[] bytes;

        public DocumentTemplate(string path, string directory)
        {
            this.path = path;
            this.directory = directory;
        }

        /// <summary>Reads the template from stream.</summary>
        public void Ps(ScriptStream stream)
        {
            this.bytes = stream.ReadAll();
        }

        /// <summary>Reads the template from its file.</summary>
        public void y()
        {
            if (!File.Exists(this.path))
                throw new ScriptEngineException("mirorel:parse", "The file '" + this.path + "' does not exist.");
            this.bytes = File.ReadAllBytes(this.path);
        }

        public object Fj()
        {
            return this.path;
        }

        public void Fl(ScriptContext context)
        {
            throw new ScriptEngineException("mirorel:render", "The document template '" + this.path + "' can't be rendered: workbook templates (.xlsx, .xltx) are not supported.");
        }
    }
}
