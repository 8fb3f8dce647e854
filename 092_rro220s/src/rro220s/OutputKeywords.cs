/*
 * Implements the print, push and render keywords of a script engine, along with a proxy that
 * forwards item operations to the context's current item and a writer that turns pushed items into
 * feed text. Each keyword's constructor reads its element's attributes into expressions or flags.
 * At run time, Ng registers the keyword with the context, calls a static worker, reports any
 * ScriptEngineException to context.S and unregisters it afterwards. Nx emits compiled code when it
 * is given a CompiledScriptWriter and otherwise writes only the keyword name. Print writes
 * evaluated text as bytes, push hands an item to the context, and render runs a template in a
 * child context that shares state with its parent.
 */
namespace rro220s {
    /// <summary>
    /// Holds no item of its own. Every override calls context.M() again on each call, so each
    /// operation goes to whatever item M returns at that moment rather than to one fixed when the
    /// proxy was built.
    /// </summary>
    internal sealed class CurrentItemProxy : ScriptItem {
        private ScriptContext context = null;
        /// <summary>
        /// The context is kept as given; if it is null, every member throws a
        /// NullReferenceException on its first call.
        /// </summary>
        public CurrentItemProxy(ScriptContext context) {
            this.context = context;
        }
        public override void tm(string name, string value) {
            this.context.M().tm(name, value);
        }
        public override void Fw(ScriptItem other) {
            this.context.M().Fw(other);
        }
        public override void wV(string name, string value) {
            this.context.M().wV(name, value);
        }
        public override void Ft(string name) {
            this.context.M().Ft(name);
        }
        public override void Fa() {
            this.context.M().Fa();
        }
        public override ScriptItem wI(string name, bool flag) {
            return this.context.M().wI(name, flag);
        }
        public override void wj(ScriptItem other, bool flag) {
            this.context.M().wj(other, flag);
        }
        public override string we(string name, bool flag) {
            return this.context.M().we(name, flag);
        }
        public override string Yr(string name, bool flag, int index) {
            return this.context.M().Yr(name, flag, index);
        }
        public override int wb(string name, bool flag) {
            return this.context.M().wb(name, flag);
        }
        public override ScriptList tq(string name, bool flag) {
            return this.context.M().tq(name, flag);
        }
        public override string wz(string name, bool flag) {
            return this.context.M().wz(name, flag);
        }
        public override ItemAttributes FI() {
            return this.context.M().FI();
        }
        public override string Fr(string name) {
            return this.context.M().Fr(name);
        }
        public override AttributeNameList FV() {
            return this.context.M().FV();
        }
        public override ScriptList th(string name, bool flag) {
            return this.context.M().th(name, flag);
        }
        public override void tw(string name, string value) {
            this.context.M().tw(name, value);
        }
        public override bool tD(string name, string value) {
            return this.context.M().tD(name, value);
        }
        public override void tY(string name, string value) {
            this.context.M().tY(name, value);
        }
        public override void ts(string name, string value) {
            this.context.M().ts(name, value);
        }
        public override void ts(string name, ScriptList values) {
            this.context.M().ts(name, values);
        }
        public override void Fu(ItemAttributes values) {
            this.context.M().Fu(values);
        }
    }
    /// <summary>
    /// Gathers raw text from element.coh and AppendContent, then at run time writes it either
    /// verbatim or as an evaluated expression.
    /// </summary>
    internal sealed class PrintKeyword : IScriptKeyword {
        /// <summary>
        /// Content longer than this is emitted in compiled code as appended pieces of at most this
        /// many characters. For example, a length of 70000 gives pieces at offsets 0, 32768 and
        /// 65536, and the last piece is 3464 long.
        /// </summary>
        private const int ChunkSize = 32768;
        /// <summary>
        /// Built from content on the first non-literal evaluation and reused after that, so text
        /// appended later does not reach it.
        /// </summary>
        private ScriptExpression compiledContent;
        private ScriptElement element;
        private string keywordName = null;
        private TextBuffer content = new TextBuffer();
        internal bool literal = false;
        internal bool printToFeed = false;
        public PrintKeyword(ScriptElement element) {
            this.element = element;
            this.keywordName = Descriptor.A(element);
            content.Ps(element.coh);
            ListIterator attributes = element.j.Po();
            while (attributes.PF()) {
                ElementAttribute attribute = (ElementAttribute)attributes.PN();
                string name = attribute.E();
                string value = attribute.J();
                // Only "printtofeed" and "literal" are accepted. Any other attribute name fails
                // construction with a KeywordException.
                if (StringHelpers.J(name, "printtofeed")) {
                    // The value is lowercased before the comparison, so "True" and "TRUE" both set
                    // the flag, while "yes" or "1" leave it false. If the attribute is repeated,
                    // the last value wins.
                    printToFeed = value.ToLower().Equals("true");
                } else if (StringHelpers.J(name, "literal")) {
                    literal = value.ToLower().Equals("true");
                } else {
                    throw new KeywordException(this.FN(), "Unknown attribute \"" + name + "\".", element);
                }
            }
        }
        /// <summary>
        /// Adds text after the element's own content; Evaluate and WriteCompiled both read the
        /// combined buffer.
        /// </summary>
        internal void AppendContent(string text) {
            content.Ps(text);
        }
        public void Ng(ScriptContext context) {
            // Registers this keyword with the context before running and always removes it in the
            // finally block. Only ScriptEngineException failures go to context.S before being rethrown.
            context.Cq(element.A);
            context.U(this);
            try {
                U(this, context);
            } catch (ScriptEngineException ex) {
                context.S((IScriptKeyword)this, ex);
                throw;
            } finally {
                context.X((IScriptKeyword)this);
            }
        }
        /// <summary>
        /// A null result from evaluation prints nothing. Every exception in this method, including
        /// one from the writes, is wrapped in a KeywordException that names this keyword and its element.
        /// </summary>
        public static void U(PrintKeyword keyword, ScriptContext context) {
            try {
                byte[] bytes = GetBytes(keyword, context, DeN.n);
                if (bytes == null) {
                    return;
                }
                // When W() returns null, the main stream is skipped, but the feed can still
                // receive the same bytes below.
                ScriptStream output = context.W();
                if (output != null) {
                    output.Na(bytes);
                }
                // The same byte array goes to both destinations, so the feed gets exactly what the
                // main stream got.
                if (keyword.printToFeed && context.g != null) {
                    context.g.Na(bytes);
                }
            } catch (System.Exception ex) {
                throw new KeywordException(keyword.FN(), ErrorTexts.B(ex), keyword.element);
            }
        }
        internal static byte[] GetBytes(PrintKeyword keyword, ScriptContext context, bool flag) {
            string text = Evaluate(keyword, context);
            if (text == null) {
                return null;
            }
            // The flag chooses which TextByteHelpers method turns the text into bytes. The Ng path always
            // passes DeN.n.
            return flag ? TextByteHelpers.H(text) : TextByteHelpers.M(text);
        }
        /// <summary>
        /// A literal keyword returns its content untouched, without any expression processing.
        /// Otherwise the expression is compiled once and then evaluated with M(context) on every
        /// call, so its dynamic parts are recomputed on each run.
        /// </summary>
        internal static string Evaluate(PrintKeyword keyword, ScriptContext context) {
            if (keyword.literal) {
                return keyword.content.ToString();
            }
            if (keyword.compiledContent == null) {
                keyword.compiledContent = new ScriptExpression(keyword.content.ToString(), keyword.element, false);
            }
            return keyword.compiledContent.M(context);
        }
        public string FN() {
            return this.keywordName;
        }
        /// <summary>
        /// Writes compiled code through a CompiledScriptWriter; any other writer receives only the
        /// keyword name through X.
        /// </summary>
        public void Nx(CodeWriter target) {
            CompiledScriptWriter writer = target as CompiledScriptWriter;
            if (writer != null) {
                WriteCompiled(writer);
            } else {
                target.X(this.FN());
            }
        }
        /// <summary>
        /// Emits the raw content through p, followed by a call to the print helper. Non-literal
        /// content whose expression reports n() as false is evaluated once, here, and then emitted
        /// as literal text.
        /// </summary>
        private void WriteCompiled(CompiledScriptWriter writer) {
            writer.p(content.ToString()).E();
            TextBuffer text = content;
            bool isLiteral = literal;
            if (!isLiteral) {
                ScriptExpression expression = new ScriptExpression(text.ToString(), element, false);
                // For example, content "abc" with no dynamic parts is emitted as the literal "abc"
                // with isLiteral true, so the compiled call does no evaluation.
                if (!expression.n()) {
                    writer.p("No Dynamic content, the compiled code is optimized.").E();
                    isLiteral = true;
                    // Evaluation with a null context happens only on this path, where n() has
                    // reported no dynamic content.
                    text = new TextBuffer(expression.M(null));
                }
            }
            // Short text goes inline as the second argument. Longer text is first accumulated into
            // a generated string variable, and the BufferVariable holding that variable's name is
            // passed in its place.
            if (text.p() <= ChunkSize) {
                writer.J("MIRORELPrintKeyWord.Exec(");
                // The argument order is name, text, printToFeed, isLiteral; the buffered branch
                // below keeps the same order.
                writer.d("MIRORELPrintKeyWord", new object[] { this.FN(), text.ToString(), printToFeed, isLiteral }).J(", ");
                writer.R().J(")").T();
            } else {
                BufferVariable buffer = new BufferVariable();
                buffer.B = writer.C("buffer");
                writer.J("String ").J(buffer.B).J(" = \"\"").T();
                // Math.Min clamps the end of the last piece to the text length, so no piece runs
                // past the end.
                for (int offset = 0; offset < text.p(); offset += ChunkSize) {
                    writer.J(buffer.B).J(" += ").G(StringHelpers.O(text, offset, System.Math.Min(text.p(), offset + ChunkSize))).T();
                }
                writer.J("MIRORELPrintKeyWord.Exec(");
                writer.d("MIRORELPrintKeyWord", new object[] { this.FN(), buffer, printToFeed, isLiteral }).J(", ");
                writer.R().J(")").T();
            }
        }
        /// <summary>
        /// Lists the names this keyword answers to; Descriptor.A(element) picks the one used in
        /// messages.
        /// </summary>
        internal static KeywordDescriptor Descriptor = new KeywordDescriptor("print", "mirorel:print", "api:print", "arc:print", new string[0]);
    }
    /// <summary>
    /// Collects formatter output into buffer and flushes it right after each non-empty chunk, so
    /// the buffer holds at most one chunk between calls. Null or empty formatter output skips the
    /// flush entirely.
    /// </summary>
    internal sealed class FeedResponseWriter : IResponseWriter, IItemReceiver {
        private IFeedFormatter formatter = null;
        private TextBuffer buffer = new TextBuffer();
        public FeedResponseWriter(IFeedFormatter formatter) {
            this.formatter = formatter;
        }
        public void Yo(ScriptContext context, ScriptItem item) {
            // Each item is wrapped in a new FormatterItemView, and FV(false) is called on it
            // before it is formatted.
            FormatterItemView wrapper = new FormatterItemView(item);
            wrapper.FV(false);
            string text = this.formatter.Nm(wrapper);
            if (!string.IsNullOrEmpty(text)) {
                buffer.Ps(text);
                Flush(context);
            }
        }
        public void Nr(ScriptContext context) {
            // Takes its text from formatter.Fw() with no item, and then flushes it like any other
            // chunk.
            string text = this.formatter.Fw();
            if (!string.IsNullOrEmpty(text)) {
                buffer.Ps(text);
                Flush(context);
            }
        }
        /// <summary>
        /// Encodes the buffer with TextByteHelpers.M. When context.g is null the text is discarded, but the
        /// buffer is still reset.
        /// </summary>
        private void Flush(ScriptContext context) {
            try {
                byte[] bytes = TextByteHelpers.M(buffer.ToString());
                if (context.g != null) {
                    context.g.Na(bytes);
                    // FP is called after every chunk is written, not only at the end of the
                    // output.
                    context.g.FP();
                }
                // The reset runs only when the encoding and the writes succeed. If either one
                // throws, the old text stays in the buffer and goes out again with the next chunk.
                buffer = new TextBuffer();
            } catch (System.Exception ex) {
                // Any write failure becomes an ScriptEngineException carrying the cause text from ErrorTexts.B.
                throw new ScriptEngineException("mirorel:repsonse", "Unable to write to the response.The write failed because of the following error." + ErrorTexts.B(ex));
            }
        }
        /// <summary>
        /// Rethrows the given exception unchanged; this writer formats no error output of its own.
        /// </summary>
        public void wm(ScriptContext context, ScriptEngineException exception) {
            throw exception;
        }
        public void Nl(ScriptContext context) {
            // Formats the item returned by context.J(), passing null as the second argument to wh.
            string text = this.formatter.wh(new FormatterItemView(context.J()), null);
            if (!string.IsNullOrEmpty(text)) {
                buffer.Ps(text);
                Flush(context);
            }
        }
    }
    /// <summary>
    /// Pushes an item to the context, chosen by name or taken from context.E(), optionally with a
    /// meta item around the push. G reads item, meta and encoding; title and description are only
    /// passed along in the compiled output.
    /// </summary>
    internal sealed class PushKeyword : IScriptKeyword {
        private ScriptExpression encoding;
        private ScriptExpression description;
        private ScriptExpression item;
        private ScriptExpression meta;
        private ScriptExpression title;
        /// <summary>
        /// Kept on the instance and overwritten on every run.
        /// </summary>
        private ScriptItem pushedItem;
        private ScriptElement element;
        private string keywordName = null;
        public PushKeyword(ScriptElement element) {
            this.element = element;
            keywordName = Descriptor.A(element);
            ListIterator attributes = this.element.j.Po();
            while (attributes.PF()) {
                ElementAttribute attribute = (ElementAttribute)attributes.PN();
                string name = attribute.E();
                string value = attribute.J();
                // "item" and "title" use StringHelpers.J, while the remaining names are matched by
                // lowercase prefix. So "description", "metadata" and "encoding" are all accepted,
                // and "itemx" fails as unknown.
                if (StringHelpers.J(name, "item")) {
                    this.item = new ScriptExpression(value, this.element);
                } else if (StringHelpers.J(name, "title")) {
                    title = new ScriptExpression(value, this.element);
                } else if (name.ToLower().StartsWith("desc")) {
                    description = new ScriptExpression(value, this.element);
                } else if (name.ToLower().StartsWith("meta")) {
                    meta = new ScriptExpression(value, this.element);
                } else if (name.ToLower().StartsWith("encod")) {
                    encoding = new ScriptExpression(value, this.element);
                } else {
                    throw new KeywordException(this.FN(), "Unknown attribute " + name + ".", this.element);
                }
            }
        }
        public void Ng(ScriptContext context) {
            context.Cq(this.element.A);
            context.U(this);
            try {
                G(this, context);
            } catch (ScriptEngineException ex) {
                context.S((IScriptKeyword)this, ex);
                throw;
            } finally {
                context.X((IScriptKeyword)this);
            }
        }
        public static void G(PushKeyword keyword, ScriptContext context) {
            // The encoding attribute is evaluated and compared to "evdefen" ignoring case. When
            // it matches, a marker attribute is set on the pushed item.
            bool useEvdeFen = keyword.encoding != null && keyword.encoding.M(context).ToLower().Equals("evdefen");
            if (keyword.item != null) {
                // The item expression is evaluated to a name and looked up with context.J. If the
                // lookup fails, the expression is evaluated a second time to build the error
                // message.
                keyword.pushedItem = context.J(keyword.item.M(context));
                if (keyword.pushedItem == null) {
                    throw new KeywordException(keyword.FN(), "No such item " + keyword.item.M(context), keyword.element);
                }
                // When context.m.chy is set and neither EngineSettings flag 40 nor 41 is on, a copy is pushed
                // and the original is cleared with Ft("*"). This keeps one item from being pushed
                // and then changed under the feed.
                if (context.m.chy && !EngineSettings.K(40) && !EngineSettings.K(41)) {
                    ScriptItem copy = ScriptItem.W(keyword.pushedItem, true);
                    keyword.pushedItem.Ft("*");
                    keyword.pushedItem = copy;
                }
            } else {
                // Without an item attribute, the item returned by context.E() is pushed unchanged,
                // with no copy step.
                keyword.pushedItem = context.E();
            }
            if (useEvdeFen) {
                // The marker is set after the copy step, so it lands on the item actually pushed
                // and not on the cleared original.
                keyword.pushedItem.ts("_evdefen_description", "true");
            }
            ScriptItem metaItem = null;
            if (keyword.meta != null) {
                // A meta name that does not resolve gives null and is silently skipped, unlike a
                // missing item, which throws.
                metaItem = context.J(keyword.meta.M(context));
            }
            if (metaItem != null) {
                context.Cr(metaItem);
            }
            // Cr and L bracket the CL call. L runs only when Cr ran, and it runs even if CL
            // throws.
            try {
                context.CL(keyword.pushedItem);
            } finally {
                if (metaItem != null) {
                    context.L();
                }
            }
        }
        public string FN() {
            return keywordName;
        }
        public void Nx(CodeWriter target) {
            CompiledScriptWriter writer = target as CompiledScriptWriter;
            if (writer != null) {
                WriteCompiled(writer);
            } else {
                target.X(this.FN());
            }
        }
        /// <summary>
        /// Emits a call to the push helper with the name and the five expressions. Children are
        /// compiled into a generated execChildren method, and without children a null delegate is
        /// written.
        /// </summary>
        private void WriteCompiled(CompiledScriptWriter writer) {
            if (this.element != null) {
                writer.f(this.element).E();
            }
            writer.J("MIRORELPushKeyWord.Exec(");
            writer.d("MIRORELPushKeyWord", new object[] { this.FN(), this.item, title, description, meta, encoding });
            ScriptList children = this.element.R();
            if (children.PN() > 0) {
                writer.E(1).J("/*@*/) {/*@*/").E().i();
                writer.J("/*@*/protected void execChildren/*@*//*#, delegate#*/(MIRORELIntContext ").J(writer.f()).J(") throws MIRORELException {").E().i();
                ListIterator iterator = children.Po();
                while (iterator.PF()) {
                    ScriptElement child = (ScriptElement)iterator.PN();
                    // Children whose con is null are skipped, so only children that carry a
                    // keyword are written into the generated method.
                    IScriptKeyword keyword = (IScriptKeyword)child.con;
                    if (keyword != null) {
                        keyword.Nx(writer);
                    }
                }
                writer.B().J("}").E();
                writer.p();
                writer.B().J("/*@*/}/*@*//*#)#*/");
            } else {
                writer.E(1).J("/*#, null#*/)");
            }
            writer.J(", ");
            writer.R().J(")").T();
        }
        internal static KeywordDescriptor Descriptor = new KeywordDescriptor("push", "mirorel:push", "api:push", "arc:push", new string[0]);
    }
    /// <summary>
    /// Loads a template and runs it in a child context created with context.T. Output goes to a
    /// file, a memory buffer or the parent's stream, and catch and finally sections are attached
    /// through NI.
    /// </summary>
    internal sealed class RenderKeyword : IScriptKeyword, ISectionedKeyword, IItemReceiver {
        private ScriptElement element;
        private ScriptExpression input;
        private ScriptExpression output;
        private ScriptExpression target;
        private string keywordName = null;
        private ScriptExpression templatePath = null;
        private ScriptExpression templateData = null;
        private ScriptExpression saveAs = null;
        internal FinallySection finallyBlock = null;
        private ScriptList catchBlocks = new ScriptList();
        private string errorMessage = null;
        private ScriptEngineException pendingException = null;
        /// <summary>
        /// One item per keyword. It is added first to every run's _input item and is also passed to
        /// DwF.X when the template path is resolved.
        /// </summary>
        private ScriptItem inputItem = new ScriptItem("mirorel:render input item");
        private string onError = null;
        private string workingDirectory = null;
        /// <summary>
        /// When false, LoadTemplate replaces the working directory with DwF.U of the resolved
        /// template path.
        /// </summary>
        private bool runLocal = true;
        public RenderKeyword(ScriptElement element) {
            this.element = element;
            keywordName = Descriptor.A(element);
            workingDirectory = this.element.coo.coc;
            catchBlocks = new ScriptList();
            ListIterator attributes = element.j.Po();
            while (attributes.PF()) {
                ElementAttribute attribute = (ElementAttribute)attributes.PN();
                string name = attribute.E();
                string value = attribute.J();
                // The exact names are checked before the prefixes, so "templatedata" never falls
                // into the "template" prefix case. "runlocal" is matched case-sensitively, on the
                // name as written.
                if (StringHelpers.J(name, "templatedata")) {
                    templateData = new ScriptExpression(value, this.element);
                } else if (StringHelpers.J(name, "in") || StringHelpers.J(name, "input")) {
                    this.input = new ScriptExpression(value, this.element);
                } else if (StringHelpers.J(name, "out") || StringHelpers.J(name, "output")) {
                    output = new ScriptExpression(value, this.element);
                } else if (StringHelpers.J(name, "to")) {
                    target = new ScriptExpression(value, this.element);
                } else if (StringHelpers.J(name, "saveas")) {
                    saveAs = new ScriptExpression(value, this.element);
                } else if (name.StartsWith("runlocal")) {
                    // Lowercased "true" or "1" enables it; any other value disables it, even
                    // though the default is true.
                    runLocal = value.ToLower().Equals("true") || value.ToLower().Equals("1");
                } else if (StringHelpers.J(name, "onerror")) {
                    onError = value;
                } else if (name.ToLower().StartsWith("template")) {
                    templatePath = new ScriptExpression(value, this.element);
                } else {
                    throw new KeywordException(this.FN(), "Unknown keyword parameter " + name + ".", this.element);
                }
            }
            // One of template or templatedata must be given. When both are given, LoadTemplate
            // uses templatedata.
            if (templatePath == null && templateData == null) {
                throw new KeywordException(this.FN(), "The parameter template must be specified.", this.element);
            }
            if (errorMessage != null) {
                throw new KeywordException(this.FN(), errorMessage, this.element);
            }
        }
        public void Ng(ScriptContext context) {
            context.Cq(this.element.A);
            context.U(this);
            try {
                B(this, context);
            } catch (ScriptEngineException ex) {
                context.S((IScriptKeyword)this, ex);
                throw;
            } finally {
                context.X((IScriptKeyword)this);
            }
        }
        public static void B(RenderKeyword keyword, ScriptContext context) {
            ScriptContext renderContext = null;
            ScriptStream stream = null;
            try {
                IRunnableScript template = keyword.LoadTemplate(context);
                // B(...) is called on m.p before each template run and L() after it; this check
                // rejects the render once K() on m.p exceeds 200.
                if (context.m.p.K() > 200) {
                    throw new KeywordException(keyword.FN(), "Unable to render template because scripts circular references.", keyword.element);
                }
                // Picks the output: a file stream for saveAs; a memory stream when there is a
                // target or onError contains "clear"; otherwise the parent's pB() stream is used
                // directly. The keyword itself is the child's item receiver, and its Yo ignores
                // every item it receives.
                if (keyword.saveAs != null) {
                    string directory = keyword.workingDirectory;
                    string path = DwF.X(context, directory, keyword.saveAs.M(context));
                    try {
                        // Only FileNotFoundException is turned into a KeywordException here; other
                        // failures from opening the file propagate as they are.
                        stream = new FileScriptStream(path);
                    } catch (System.IO.FileNotFoundException ex) {
                        throw new KeywordException(keyword.FN(), "Unable to render template because: " + ex.Message + ".", keyword.element);
                    }
                    renderContext = context.T((IItemReceiver)keyword, (ScriptStream)null, stream);
                } else if (keyword.target != null || (keyword.onError != null && ScriptTextHelpers.ap(keyword.onError, "clear"))) {
                    stream = new MemoryScriptStream();
                    renderContext = context.T((IItemReceiver)keyword, (ScriptStream)null, stream);
                } else {
                    renderContext = context.T((IItemReceiver)keyword, (ScriptStream)null, context.pB());
                }
                // The child shares m and crm with the parent. Names listed in m.cht that are
                // present in the parent's r are then copied into the child's r.
                renderContext.m = context.m;
                renderContext.crm = context.crm;
                for (int index = 0; index < renderContext.m.cht.PN(); index++) {
                    string name = (string)context.m.cht.f(index);
                    if (context.r.p(name) != null) {
                        renderContext.r.G(name, context.r.p(name));
                    }
                }
                // The child's "_input" item gets inputItem first and then each named input, in the
                // order given. A name that does not resolve throws before the template runs.
                ScriptItem inputs = renderContext.d("_input");
                inputs.Fw(keyword.inputItem);
                if (keyword.input != null) {
                    ScriptList names = DwF.jh(ScriptTextHelpers.ni(keyword.input.M(context)), null);
                    for (int index = 0; index < names.PN(); index++) {
                        ScriptItem source = context.J((string)names.T(index));
                        if (source == null) {
                            throw new KeywordException(keyword.FN(), "Item " + (string)names.T(index) + " used as an input item does not exist.", keyword.element);
                        }
                        inputs.Fw(source);
                    }
                }
                if (keyword.output != null) {
                    ScriptList names = DwF.jh(ScriptTextHelpers.ni(keyword.output.M(context)), null);
                    for (int index = 0; index < names.PN(); index++) {
                        // Each output item is registered in the child's r under its coz, so the
                        // template writes into the parent's own item objects.
                        ScriptItem result = context.O((string)names.T(index));
                        renderContext.r.G(result.coz, result);
                    }
                }
                context.m.p.B(template.Fj());
                try {
                    try {
                        template.Fl(renderContext);
                        // Buffered output is written only after Fl returns normally, so with
                        // onError "clear" a failing template leaves nothing in the parent's
                        // output. Empty or null output is never written.
                        if (stream is MemoryScriptStream) {
                            byte[] rendered = ((MemoryScriptStream)stream).M();
                            try {
                                if (rendered != null && rendered.Length > 0) {
                                    if (keyword.target == null) {
                                        context.pB().Na(rendered);
                                    } else {
                                        string targetName = keyword.target.M(context);
                                        // For example, target "a.b" writes field "b" on item
                                        // O("a"). Both "b" and ".b", where the dot sits at index
                                        // 0, write the whole name as a field on context.E().
                                        int dot = targetName.IndexOf('.');
                                        ScriptItem targetItem = null;
                                        if (dot > 0) {
                                            targetItem = context.O(StringHelpers.L(targetName, 0, dot));
                                            targetName = StringHelpers.H(targetName, dot + 1);
                                        } else {
                                            targetItem = context.E();
                                        }
                                        // The rendered bytes are turned into text with
                                        // TextByteHelpers.G before being stored through tY.
                                        targetItem.tY(targetName, TextByteHelpers.G(rendered));
                                    }
                                }
                            } catch (System.Exception ex) {
                                throw new KeywordException(keyword.FN(), ErrorTexts.B(ex), keyword.element);
                            }
                        }
                    } catch (EndCallException) {
                    } catch (ScriptEngineException ex) {
                        // If no catch block handles the exception, it becomes pending. If a catch
                        // block itself throws, handled stays false, so the original exception
                        // replaces the one from the catch block.
                        bool handled = false;
                        try {
                            handled = keyword.RunCatches(ex, context);
                        } catch (ScriptEngineException inner) {
                            keyword.pendingException = inner;
                        }
                        if (!handled) {
                            keyword.pendingException = ex;
                        }
                    }
                } finally {
                    // m.p is popped before the finally section runs. The inner finally then
                    // rethrows the pending exception even when the finally section throws, and the
                    // pending one takes the place of the finally section's exception.
                    context.m.p.L();
                    try {
                        keyword.RunFinally(context);
                    } finally {
                        if (keyword.pendingException != null) {
                            ScriptEngineException pending = keyword.pendingException;
                            // Cleared before the throw so the instance, which is reused across
                            // runs, does not carry it into the next run.
                            keyword.pendingException = null;
                            throw pending;
                        }
                    }
                }
            } finally {
                // Only streams opened here are closed; in the pB() case stream stays null, so the
                // parent's stream is left open. IOException from closing is ignored.
                if (stream != null) {
                    try {
                        stream.FF();
                    } catch (System.IO.IOException) {
                    }
                }
            }
        }
        protected internal void RunFinally(ScriptContext context) {
            if (finallyBlock != null) {
                finallyBlock.Ng(context);
            }
        }
        /// <summary>
        /// Runs the catch sections in the order NI added them, handing each the exception through
        /// NV. It stops at the first one whose H() is true and returns false when none reports
        /// true.
        /// </summary>
        protected internal bool RunCatches(ScriptEngineException exception, ScriptContext context) {
            for (int index = 0; index < catchBlocks.PN(); index++) {
                CatchSection block = (CatchSection)catchBlocks.T(index);
                block.NV(exception);
                block.Ng(context);
                if (block.H()) {
                    return true;
                }
            }
            return false;
        }
        private IRunnableScript LoadTemplate(ScriptContext context) {
            IRunnableScript template = null;
            if (templateData != null) {
                string data = templateData.M(context);
                ScriptDocument inline = new ScriptDocument((string)null);
                inline.p(workingDirectory, (string)null, data, (string)null, (string)null);
                template = inline;
            } else {
                string directory = workingDirectory;
                string path = templatePath.M(context);
                bool useDocumentTemplate = false;
                if (path.StartsWith("template://")) {
                    useDocumentTemplate = true;
                    path = StringHelpers.H(path, "template://".Length);
                }
                if (path.StartsWith("compiled://")) {
                    path = StringHelpers.H(path, "compiled://".Length);
                }
                path = DwF.X(path, inputItem);
                // Paths ending in .xlsx or .xltx are also loaded as document templates.
                if (!useDocumentTemplate && path != null && (path.EndsWith(".xlsx") || path.EndsWith(".xltx"))) {
                    useDocumentTemplate = true;
                }
                // Keeps the path as it was before '~' expansion or directory joining, and is used
                // only in the missing-file message.
                string originalPath = path;
                if (path.IndexOf('~') != -1) {
                    path = DwF.jB(context, path);
                } else if (directory != null) {
                    path = DwF.X(context, directory, path);
                }
                if (!runLocal) {
                    directory = DwF.U(path);
                }
                if (useDocumentTemplate) {
                    // A stream from context.L is used when one is available, with the directory
                    // taken from the path itself. Otherwise the document is built from the path
                    // and directory and loaded through y().
                    ScriptStream stream = context == null ? null : context.L(path);
                    if (stream != null) {
                        DocumentTemplate document = new DocumentTemplate(path, new PathParts(path).v());
                        document.Ps(stream);
                        template = document;
                    } else {
                        DocumentTemplate document = new DocumentTemplate(path, directory);
                        document.y();
                        template = document;
                    }
                } else {
                    // Loading is tried through three DwF.d calls, the first only when EngineSettings flag 1
                    // is off. A file is read from disk only when all of them return null, and a
                    // missing file gives an error naming the unresolved path.
                    if (!EngineSettings.K(1)) {
                        template = DwF.d(context, path, directory);
                    }
                    if (template == null) {
                        template = DwF.d(context, path, directory, path);
                    }
                    if (template == null) {
                        template = DwF.d(context, path, directory);
                    }
                    if (template == null) {
                        ScriptDocument file = new ScriptDocument(path, directory);
                        if (!file.W()) {
                            throw new ScriptEngineException("mirorel:parse", "The file '" + originalPath + "' does not exist.");
                        }
                        file.M();
                        template = file;
                    }
                }
            }
            return template;
        }
        /// <summary>
        /// Catch sections are appended in order, and only one finally section is allowed. Any other
        /// child does not throw here; it only sets errorMessage.
        /// </summary>
        public void NI(ScriptElement child) {
            if (child.con is CatchSection) {
                this.element.O(child);
                catchBlocks.B(child.con);
            } else if (child.con is FinallySection) {
                if (finallyBlock != null) {
                    throw new KeywordException(KeywordDescriptor.B(this.FN(), "script"), KeywordDescriptor.B(this.FN(), "finally") + " can not be repeated within a " + KeywordDescriptor.B(this.FN(), "script") + " section.", this.element);
                }
                finallyBlock = (FinallySection)child.con;
                this.element.O(child);
            } else {
                errorMessage = "Only " + KeywordDescriptor.B(this.FN(), "catch") + " or " + KeywordDescriptor.B(this.FN(), "finally") + " may be used within " + this.FN() + ".";
            }
        }
        /// <summary>
        /// Items pushed inside the rendered template reach this receiver and are discarded.
        /// </summary>
        public void Yo(ScriptContext context, ScriptItem item) {
        }
        public string FN() {
            return keywordName;
        }
        public void Nx(CodeWriter target) {
            CompiledScriptWriter writer = target as CompiledScriptWriter;
            if (writer != null) {
                this.WriteCompiled(writer);
            } else {
                target.X(this.FN());
            }
        }
        /// <summary>
        /// Emits the render helper call. Catch sections become a generated execCatches method
        /// returning a caughtEx flag, and the finally section becomes execFinally; each missing
        /// part is written as a null argument.
        /// </summary>
        private void WriteCompiled(CompiledScriptWriter writer) {
            if (this.element != null) {
                writer.f(this.element).E();
            }
            writer.J("MIRORELRenderKeyWord.Exec(");
            // The last argument is the literal text "getWorkingDirectory()", which the writer
            // emits as generated code.
            writer.d("MIRORELRenderKeyWord", new object[] { this.FN(), templatePath, templateData, this.input, output, target, saveAs, onError, runLocal, "getWorkingDirectory()" });
            if (finallyBlock != null || catchBlocks.PN() > 0) {
                writer.E(1).J("/*@*/) {/*@*/").E().i();
                if (catchBlocks.PN() > 0) {
                    writer.J("/*@*/protected boolean execCatches/*@*//*#, delegate#*/(MIRORELException " + writer.C("exr") + ", MIRORELIntContext ").J(writer.f()).J(") throws MIRORELException {").E().i();
                    writer.J("boolean ").J(writer.C("caughtEx")).J(" = false").T();
                    for (int index = 0; index < catchBlocks.PN(); index++) {
                        CatchSection block = (CatchSection)catchBlocks.T(index);
                        block.Nx(writer);
                    }
                    writer.J("return ").J(writer.T("caughtEx")).T();
                    writer.B().J("}").E();
                    ((CodeWriter)writer).y("caughtEx");
                    ((CodeWriter)writer).y("exr");
                    writer.p();
                } else {
                    writer.J("/*#, null#*/");
                }
                if (finallyBlock != null) {
                    writer.J("/*@*/protected void execFinally/*@*//*#, delegate#*/(MIRORELIntContext ").J(writer.f()).J(") throws MIRORELException {").E().i();
                    finallyBlock.Nx(writer);
                    writer.B().J("}").E();
                    writer.p();
                } else {
                    writer.J("/*#, null#*/");
                }
                writer.B().J("/*@*/}/*@*//*#)#*/");
            } else {
                writer.E(1).J("/*#, null, null#*/)");
            }
            writer.J(", ");
            writer.R().J(")").T();
        }
        /// <summary>
        /// Lists the names this keyword answers to; Descriptor.A(element) picks the one used in
        /// messages.
        /// </summary>
        internal static KeywordDescriptor Descriptor = new KeywordDescriptor("render", "mirorel:render", "api:render", "arc:render", new string[0]);
    }
}
