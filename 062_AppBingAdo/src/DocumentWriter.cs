/*
 * Drives an XmlParser and a DocumentWriterSettings object, both built with this instance as their
 * owner, and passes listener calls and named settings between them and the caller. Most getters
 * and setters forward straight to the parser. StreamFile feeds text to the parser, either from a
 * file or stream in chunks or from the content string in one call. The parser's callbacks come
 * back through the Notify methods and Hf and are relayed to the optional listener. Named settings
 * are read or written through Op, which routes each name to the parser, the settings object or a
 * field here.
 */
namespace App.BingAdo {
    using System;
    using System.IO;
    /// <remarks>This class implements the XML engine.</remarks>
    internal sealed class DocumentWriter : XmlComponentBase, IXmlParserEvents, IXmlParserErrors {
        /// <summary>This is the XML parser reference.</summary>
        private XmlParser parser;
        /// <summary>This is the output helper reference.</summary>
        private DocumentWriterSettings formatter;
        /// <summary>This is the active flag.</summary>
        private bool active;
        /// <summary>This is the current XML declaration.</summary>
        private XmlDeclaration declaration = new XmlDeclaration();
        /// <summary>This is the XML content to parse when no input is set.</summary>
        private string content = "";
        /// <summary>This is the XML string buffer.</summary>
        private System.Text.StringBuilder buffer = new System.Text.StringBuilder();
        /// <summary>This is the input file path.</summary>
        private string filePath = "";
        /// <summary>This is the source text.</summary>
        private string sourceText = "";
        /// <summary>This is set if the input stream was opened
        /// by this driver.</summary>
        private bool ownsInput = false;
        /// <summary>This is the currently opened input stream.</summary>
        private XmlStream input = null;
        /// <summary>This is the current output stream.</summary>
        private XmlStream output = null;
        /// <summary>This is the close input stream after process flag.</summary>
        private bool closeInputStream = true;
        /// <summary>This is the close output stream after process flag.</summary>
        private bool closeOutputStream = true;
        private bool writePending = false;
        /// <summary>This is the include XML declaration flag.</summary>
        private bool includeXmlDeclaration = true;
        /// <summary>This is the listener that receives the parser events.</summary>
        private IDocumentWriterListener listener = null;
        /// <summary>
        /// The listener is taken only when param implements IDocumentWriterListener; any other
        /// object, including null, leaves it null, so every event and error callback is then
        /// dropped.
        /// </summary>
        public DocumentWriter(Object param, Object pgd) 
            : base(pgd) {
            if (param is IDocumentWriterListener) {
                listener = (IDocumentWriterListener) param;
            }
            // The parser and settings object must exist before Reset runs, because Reset calls
            // into both of them.
            parser = new XmlParser(this, pgd);
            formatter = new DocumentWriterSettings(this, pgd);
            // A ConfigException from Reset is swallowed here so that construction always
            // completes.
            try {
                Reset();
            } catch (ConfigException) {
                // Possibly could not reset an open file, but this
                // would not be a problem.
            }
        }

        /// <summary>
        /// The flag is forwarded to the parser first, then the settings object, then the base
        /// class.
        /// </summary>
        public override void lf(bool orh) {
            parser.lf(orh);
            formatter.lf(orh);
            base.lf(orh);
        }

        public void SetWriterFlag(bool daL) {
            parser.vA(daL);
        }

        /// <summary>
        /// The content string is parsed only when StreamFile finds no input stream and no usable
        /// file path.
        /// </summary>
        public void SetContent(String val) {
            content = val;
        }

        /// <summary>
        /// The old builder is replaced rather than cleared, so a builder obtained earlier keeps its
        /// old text.
        /// </summary>
        public void SetBuffer(String val) {
            buffer = new System.Text.StringBuilder();
            buffer.Append(val);
        }

        public void SetFilePath(String fileName) {
            filePath = fileName;
        }

        public void SetSourceText(String val) {
            sourceText = val;
        }

        public void SetActive(bool value) {
            active = value;
        }

        public void SetIncludeIndent(bool cs) {
            parser.vO(cs);
        }

        public int GetIndentLevel() {
            int i = parser.cj();
            return (i);
        }

        public XmlItemList GetNamespaces() {
            XmlItemList list = parser.cW();
            return (list);
        }

        public String GetNamespacePrefix() {
            String cstr = parser.cM();
            return (cstr);
        }

        public void ValidateNameSetter(String val) {
            if (XmlStringUtil.EG(val) == false) {
                throw new ConfigException(702, "Not yet implemented.");
            }
        }

        public String GetVersion() {
            String str = parser.ci();
            return (str);
        }

        public String GetEncodingName() {
            string str = parser.cU();
            return (str);
        }

        public void SetNodeName(string val) {
            parser.vc(val);
        }

        public String GetLocalName() {
            String str = parser.cr();
            return (str);
        }

        public String GetFullName() {
            String str = parser.cg();
            return (str);
        }

        public void ValidatePrefix(String val) {
            if (XmlStringUtil.EG(val) == false) {
                throw new ConfigException(702, "Not yet implemented.");
            }
        }

        public void ValidateNamespace(String val) {
            if (XmlStringUtil.EG(val) == false) {
                throw new ConfigException(702, "Not yet implemented.");
            }
        }

        public void ValidateLocalName(String val) {
            if (XmlStringUtil.EG(val) == false) {
                throw new ConfigException(702, "Not yet implemented.");
            }
        }

        public XmlItemList GetAttributeList() {
            XmlItemList list = parser.ce();
            return (list);
        }

        /// <summary>
        /// Clears the input sources, the active flag and the pending flag, and restores the
        /// declaration and the include-declaration default of true. The close-after-process flags,
        /// the listener and the input and output stream references keep their values.
        /// </summary>
        public void Reset() {
            content = "";
            buffer = new System.Text.StringBuilder();
            filePath = "";
            sourceText = "";
            declaration.Reset();
            active = false;
            ownsInput = false;
            writePending = false;
            includeXmlDeclaration = true;
            parser.cB();
            this.formatter.a();
        }

        /// <summary>
        /// When a file path is set, it takes precedence over any input stream already assigned.
        /// Read failures surface as ConfigException 305, with the file path in the message.
        /// </summary>
        public void StreamFile() {
            TextReader reader = null;
            // In this branch the parser state is not reset first, unlike the streaming path below.
            if (this.input == null && i(filePath) <= 0) {
                // No input stream or file - parse the content instead.
                parser.vY(content);
                return;
            }
            try {
                parser.cB();
                // Opening the file overwrites any stream already assigned, and the driver then
                // owns the new stream and closes it afterwards.
                if (i(filePath) > 0) {
                    this.input = new FileReadStream(filePath);
                    this.ownsInput = true;
                } else {
                    // An externally supplied stream is closed after processing only when
                    // CloseInputStreamAfterProcess is true, which is its default.
                    this.ownsInput = this.closeInputStream;
                }
                reader = StreamTextReader.E(this.input, XmlEncoding.u());
                // The text goes to the parser in pieces of up to 131072 characters, and a split
                // can fall anywhere. For example, 300000 characters arrive as three calls of
                // 131072, 131072 and 37856.
                char[] carray = new char[128 * 1024];
                int nchars;
                while ((nchars = reader.Read(carray, 0, carray.Length)) > 0) {
                    String str = new String(carray, 0, nchars);
                    parser.vY(str);
                }
            } catch (IOException ex) {
                throw new ConfigException(305, "Can't read file \"" + filePath + "\": "
                        + ConfigException.ExceptionMessage(ex));
            } finally {
                // Only a stream owned by the driver is closed. A failure while closing is ignored
                // so it cannot replace the read result or an exception already in flight. The
                // field is cleared so the next call does not reuse the closed stream.
                if (this.ownsInput && this.input != null) {
                    try {
                        this.input.TO();
                    } catch (IOException) {
                        // Ignore...
                    }
                    this.input = null;
                }
            }
        }

        public bool CanWriteName(String fileName) {
            bool orA = parser.vj(fileName);
            return (orA);
        }

        public bool CanWriteValue(String fileName) {
            bool doO = parser.vP(fileName);
            return (doO);
        }

        /// <summary>
        /// Each branch follows the same pattern. When evtMask.N() is true it returns the current
        /// value as text, where booleans appear as "True" or "False". Otherwise it stores the value
        /// from J(), P() or c() and the method ends by returning an empty string. For example,
        /// "CloseStream" with N() false and J() true sets closeOutputStream to true and returns "".
        /// </summary>
        protected internal override String Op(XmlConfigLine evtMask) {
            if (evtMask.L("HTMLComments") 
                        || evtMask.L("ErrorOnEmptyAttr") 
                        || evtMask.L("CheckPendingException")
                        || evtMask.L("CurrentElementOffset")
                        || evtMask.L("ValidateLessThanSign")
                        || evtMask.L("AllowReservedCharacters")) {
                // These six names are handed to the parser's own Op whole, for both reading and
                // writing.
                return (parser.Op(evtMask));
            }
            if (evtMask.L("IgnoreBadAttributePrefixes")) {
                if (evtMask.N()) {
                    return ("" + parser.i());
                }
                parser.N(evtMask.J());
            } else if (evtMask.L("IgnoreBadElementPrefixes")) {
                if (evtMask.N()) {
                    return ("" + parser.h());
                }
                parser.Q(evtMask.J());
            } else if (evtMask.L("CacheContent")) {
                if (evtMask.N()) {
                    return ("" + parser.cT());
                }
                parser.vE(evtMask.J());
            } else if (evtMask.L("ResolveXPathOnSet")) {
                if (evtMask.N()) {
                    return ("" + parser.M());
                }
                parser.i(evtMask.J());
            } else if (evtMask.L("CustomNamespace")) {
                // For this name, the read form always yields an empty string.
                if (evtMask.N()) {
                    return ("");
                }
                parser.s(evtMask.P());
            } else if (evtMask.L("PreserveWhitespace")) {
                if (evtMask.N()) {
                    return ("" + parser.c());
                }
                parser.P(evtMask.J());
            } else {
                // HasXPath is answered only in the form where N() is false, using the P() text as
                // the argument. The other form falls through to the later checks.
                if (evtMask.L("HasXPath") && evtMask.N() == false) {
                    return ("" + parser.vj(evtMask.P()));
                }
                if (evtMask.L("AllowLeadingDigit")) {
                    if (evtMask.N()) {
                        return ("" + parser.cs());
                    }
                    parser.vB(evtMask.J());
                } else if (evtMask.L("FlushOnEOL")) {
                    if (evtMask.N()) {
                        return ("" + parser.ck());
                    }
                    parser.vD(evtMask.J());
                } else {
                    // XContents, like RawText further down, is answered only when N() is true. The
                    // other form continues down the chain and ends in base.Op.
                    if (evtMask.L("XContents") && evtMask.N()) {
                        return (parser.cq());
                    }
                    if (evtMask.L("CloseInputStreamAfterProcess")) {
                        if (evtMask.N()) {
                            return ("" + this.closeInputStream);
                        }
                        closeInputStream = evtMask.J();
                    } else if (evtMask.L("CloseStream") 
                                || evtMask.L("CloseOutputStreamAfterProcess")) {
                        if (evtMask.N()) {
                            return ("" + this.closeOutputStream);
                        }
                        closeOutputStream = evtMask.J();
                    } else if (evtMask.L("QuoteChar")) {
                        if (evtMask.N()) {
                            return ("" + formatter.M());
                        }
                        // Only the first character of the P() text is kept as the quote character.
                        formatter.b(evtMask.P()[0]);
                    } else if (evtMask.L("EOL")) {
                        if (evtMask.N()) {
                            return (formatter.t() ?? "");
                        }
                        formatter.F(evtMask.P());
                    } else if (evtMask.L("IncludeXMLDeclaration")) {
                        if (evtMask.N()) {
                            return ("" + this.includeXmlDeclaration);
                        }
                        includeXmlDeclaration = evtMask.J();
                    } else if (evtMask.L("Indent")) {
                        if (evtMask.N()) {
                            return (this.formatter.P() ?? "");
                        }
                        formatter.t(evtMask.P());
                    } else if (evtMask.L("ExtraSpaceChars")) {
                        if (evtMask.N()) {
                            return (parser.ca() ?? "");
                        }
                        parser.vk(evtMask.P());
                    } else if (evtMask.L("ExtraNameChars")) {
                        if (evtMask.N()) {
                            return (parser.cd() ?? "");
                        }
                        parser.vW(evtMask.P());
                    } else if (evtMask.L("Offset")) {
                        if (evtMask.N()) {
                            return ("" + parser.cO());
                        }
                    } else if (evtMask.L("IncludeElementPrefix")) {
                        if (evtMask.N()) {
                            return ("" + parser.F());
                        }
                        parser.D(evtMask.J());
                    } else if (evtMask.L("DisableEvalEntityEvent")) {
                        if (evtMask.N()) {
                            return ("" + parser.a());
                        }
                        parser.c(evtMask.J());
                    } else if (evtMask.L("FireAttributeEvent")) {
                        if (evtMask.N()) {
                            return ("" + parser.s());
                        }
                        parser.h(evtMask.J());
                    } else if (evtMask.L("StringProcessingOptions")) {
                        if (evtMask.N()) {
                            return ("" + parser.r());
                        }
                        parser.r(evtMask.c());
                    } else {
                        if (evtMask.L("RawText") && evtMask.N()) {
                            return (parser.X());
                        }
                        // Names not handled here go to the base class, which supplies the return
                        // value.
                        return (base.Op(evtMask));
                    }
                }
            }
            return ("");
        }

        /// <summary>
        /// The Notify methods and Hf below each pass their arguments unchanged to the listener when
        /// one exists, and do nothing otherwise.
        /// </summary>
        public void NotifyPrefixDeclared(String name) {
            if (listener != null) {
                listener.IO(name);
            }
        }

        public void NotifyNameValue(String name, String value) {
            if (listener != null) {
                listener.Wm(name, value);
            }
        }

        public void NotifyTextEnd(String name) {
            if (listener != null) {
                listener.II(name);
            }
        }

        public void NotifyTextStart(String content) {
            if (listener != null) {
                listener.Im(content);
            }
        }

        public void NotifyAttributeList(String name, String[] path) {
            if (listener != null) {
                listener.WT(name, path);
            }
        }

        public void NotifyNodeOpen(String tag,
                    String atName, String atValue,
                    bool subMatch) {
            if (listener != null) {
                listener.RW(tag, atName, atValue, subMatch);
            }
        }

        public void NotifyNodeClose(String tag,
                    String content, String tagPath, bool subMatch) {
            if (listener != null) {
                listener.RH(tag, content, tagPath, subMatch);
            }
        }

        public void NotifyNodeStart(String tag) {
            if (listener != null) {
                listener.Ix(tag);
            }
        }

        public void NotifyNodeText(String comment) {
            if (listener != null) {
                listener.IT(comment);
            }
        }

        public void NotifyPair(String pi, String content) {
            if (listener != null) {
                listener.WI(pi, content);
            }
        }

        public void NotifyChild(String entity) {
            if (listener != null) {
                listener.Iq(entity);
            }
        }

        /// <summary>
        /// Parser errors are reported only through the listener, so with no listener an error code
        /// and text are lost.
        /// </summary>
        public override void Hf(int errcode, String errstr) {
            if (listener != null) {
                listener.WO(errcode, errstr);
            }
        }

        public void NotifyDocumentEnd(String content) {
            if (listener != null) {
                listener.IC(content);
            }
        }
    }

}
