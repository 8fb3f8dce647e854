namespace ft220W
{
    using System;
    internal sealed class ScriptKeyword : TNN, TXU
    {
        private string keywordName;
        private CacheKeyword cache;
        private dQo exceptionHandlers = new dQo();
        private string scriptCode;
        private dQh languageSnippets = new dQh();
        public string efk = "*";
        public dQo efl = new dQo();
        public string efm;
        private TXs node;
        private bool hasDeclaredInfo = true;
        private string methods;
        private TNh info;
        private Tsg finallyBlock;
        private string fileName;
        private string assignedName;
        private TXh executeHandler;
        private TXh finallyHandler;
        private TXB exceptionHandler;
        private dQo allowDirectives = new dQo();
        public ScriptKeyword()
            : base()
        {
            this.keywordName = efi.k("");
            return;
        }

        public ScriptKeyword(TXs element)
            : base()
        {
            this.node = element;
            this.keywordName = efi.A(element);
            this.fileName = this.node.T.ebf;
            if (this.node.n() != null)
            {
                TNg.Q(this.node.n());
                if (!(this.node.n().q is ScriptKeyword))
                {
                    throw new TXk(this.eg(), this.eg() + " can not be used here.", this.node);
                }
            }

            var attributes = this.node.ebl.A();
            while (attributes.VI())
            {
                var attribute = (TXl)attributes.eZ();
                var name = attribute.Q();
                var value = attribute.F();
                if (dEU.R(name, "method"))
                {
                    this.methods = value.ToLower();
                }
                else if (name.StartsWith("lang"))
                {
                    this.efm = value;
                }
                else if (name.Equals("js"))
                {
                    this.scriptCode = value;
                    this.efm = "js";
                }
                else if (name.StartsWith("python"))
                {
                    this.scriptCode = value;
                    this.efm = name;
                }
                else if (dEU.R(name, "operation"))
                {
                    this.efk = value;
                }
                else
                {
                    throw new TXk(this.eg(), "Unknown attribute \"" + name + "\".", this.node);
                }
            }

            return;
        }

        public bool A(RestrictKeyword directive)
        {
            if (directive.x != 0)
            {
                return false;
            }

            this.allowDirectives.D(directive);
            return true;
        }

        public void oY(TNv context)
        {
            var single = this.FindSingleChildScript();
            if (single != null)
            {
                single.oY(context);
                return;
            }

            context.GN(this.node.ebo);
            context.D(this);
            try
            {
                ScriptKeyword.x(this, context);
            }
            catch (ENT error)
            {
                context.y(this, error);
                throw;
            }
            finally
            {
                context.C(this);
            }

            return;
        }

        public static void x(ScriptKeyword script, TNv context)
        {
            if (script.info == null)
            {
                script.info = new TNh(script.eg(), Tls.O(script.fileName));
                script.info.edf = true;
                script.hasDeclaredInfo = false;
            }

            if (script.info.U == null || script.info.U.Equals(""))
            {
                script.info.U = Tls.O(script.fileName);
            }

            if (context.edl.dxi.Q(Tls.O(script.fileName)) == null)
            {
                context.edl.dxi.i(Tls.O(script.fileName), script.info);
            }

            var allowed = true;
            var allFlagged = true;
            if (script.allowDirectives.B() > 0)
            {
                allowed = false;
            }

            var message = "";
            {
                var directives = script.allowDirectives.A();
                while (directives.VI())
                {
                    var directive = (RestrictKeyword)directives.eZ();
                    if (directive.P(context))
                    {
                        allowed = true;
                        break;
                    }

                    if (!Tls.Q(directive.R()))
                    {
                        message = directive.R();
                    }

                    if (!Tls.Q(directive.B()))
                    {
                        directive.B();
                    }
                }
                var remaining = script.allowDirectives.A();
                while (remaining.VI())
                {
                    if (!((RestrictKeyword)remaining.eZ()).M)
                    {
                        allFlagged = false;
                        break;
                    }
                }

                var session = TmR.j();
                if (!allowed)
                {
                    if (session != null && session.i() != null)
                    {
                        if (session.J() == null || !session.R())
                        {
                            if (session.i().y() < 400 || session.i().y() == 401)
                            {
                                session.i().B(401, ("Access denied. ") + message);
                            }

                            throw new TXC(new TXk(TNm.O(script.eg(), "restrict"), ("Authentication is required for access to this resource. ") + message, script.node));
                        }

                        session.i().B(403, ("Forbidden."));
                        throw new TXk(TNm.O(script.eg(), "restrict"), ("User [" + (Tls.Q(session.J()) ? "No User" : session.J()) + "] is not allowed to access to this resource. ") + message, script.node);
                    }

                    throw new TXk(TNm.O(script.eg(), "restrict"), "This user is not allowed access to the requested resource." + message, script.node);
                }

                if (!allFlagged)
                {
                    var userName = "";
                    if (session != null && session.N() != null)
                    {
                        userName = Tls.O(session.N().O()).ToLower();
                        if (Tls.O(script.fileName.ToLower()).Equals(userName))
                        {
                            session.i().B(401, "Access denied");
                            session.i().l();
                        }
                    }
                }
            }
            var requestMethod = context.G().lU("");
            if (script.methods != null && requestMethod != null)
            {
                var allowedMethods = Tso.A(script.methods, ",", true, false);
                var matched = false;
                var index = 0;
                while (index < allowedMethods.Length)
                {
                    if (oCm.VV(allowedMethods[index], requestMethod))
                    {
                        matched = true;
                    }

                    index++;
                }

                if (!matched)
                {
                    return;
                }
            }

            if (oCm.Ah(script.info.cy()))
            {
                var methodList = "";
                var childIndex = 0;
                while (childIndex < script.efl.B())
                {
                    var child = (ScriptKeyword)script.efl.A(childIndex);
                    if (child.methods != null && !child.methods.Equals(""))
                    {
                        if (!methodList.Equals(""))
                        {
                            methodList += ", ";
                        }

                        methodList += child.methods;
                    }

                    childIndex++;
                }

                script.info.t(methodList);
            }

            if (script.node == null || script.node.n() == null || script.node.n().k().Equals(TNm.O(script.eg(), "connector")) || script.efk.Equals("*") || script.fileName.Equals(script.efk))
            {
                if (context.edl.l != null && context.edl.l.Equals("info"))
                {
                    if (script.info != null)
                    {
                        script.info.F(context);
                    }
                    else
                    {
                        var format = context.edl.D;
                        if (format != null && (format.Equals("iqy") || format.Equals("wsdl")))
                        {
                            var defaultInfo = new TNh(script.eg(), "rsbscript");
                            defaultInfo.F(context);
                        }
                        else
                        {
                            throw new TXk(script.eg(), "Info is not available for the called operation.", script.node);
                        }
                    }

                    context.edl.l = null;
                    return;
                }

                try
                {
                    if (script.cache != null)
                    {
                        script.cache.oY(context);
                        if (script.cache.B())
                        {
                            return;
                        }
                    }

                    if (script.hasDeclaredInfo)
                    {
                        var inputData = default(TNC);
                        if (script.fileName != null)
                        {
                            if (script.fileName.EndsWith(".rsd") || script.fileName.EndsWith(".rsc"))
                            {
                                inputData = script.info.y(context.C(), context);
                            }
                            else
                            {
                                inputData = script.info.n(context.C(), context);
                            }
                        }
                        else
                        {
                            inputData = script.info.n(context.C(), context);
                        }

                        var input = context.x("_input");
                        var current = context.G();
                        var nsIndex = 0;
                        while (nsIndex >= 0 && nsIndex < script.info.ect.B())
                        {
                            var prefix = (string)script.info.ect.A(nsIndex);
                            var uri = (string)script.info.ecu.A(nsIndex);
                            current.YT(prefix, uri);
                            nsIndex++;
                        }

                        if (context.Qe().k)
                        {
                            input.op(null);
                            input.A();
                        }

                        input.oe(inputData);
                    }

                    if (script.efm == null)
                    {
                        try
                        {
                            script.j(context);
                        }
                        catch (TYp)
                        {
                        }
                        catch (ENT scriptError)
                        {
                            if (!script.t(scriptError, context))
                            {
                                throw;
                            }
                        }
                        catch (System.Exception systemError)
                        {
                            var wrapped = new ENT("system", TXp.P(systemError));
                            if (!script.t(wrapped, context))
                            {
                                throw wrapped;
                            }
                        }
                    }
                    else
                    {
                        var functionName = "";
                        if (script.node == null)
                        {
                            throw new ENT(script.eg(), "Compiled script doesn't support language attribute.");
                        }

                        if (script.efm.IndexOf('.') == (-1))
                        {
                            functionName = script.efm + "Execute";
                        }
                        else
                        {
                            functionName = script.efm;
                        }

                        var code = new dEB();
                        script.AppendLanguageSnippets(code, script.efm);
                        var children = script.node.O();
                        if (script.scriptCode == null || script.scriptCode.Equals(""))
                        {
                            var childEnumerator = children.A();
                            while (childEnumerator.VI())
                            {
                                var child = (TXs)childEnumerator.eZ();
                                if (child.q is PrintKeyword)
                                {
                                    var textBlock = (PrintKeyword)child.q;
                                    textBlock.eew = true;
                                    var text = PrintKeyword.k(textBlock, null);
                                    code.lT(text);
                                }
                            }
                        }
                        else
                        {
                            code.lT(script.scriptCode);
                        }

                        var callArgs = new TNC();
                        callArgs.Yc(script.eg(), code.ToString());
                        callArgs.Yc("_rsbfile", context.edl.g);
                        if (script.info != null)
                        {
                            callArgs.Yc(TNm.O(script.eg(), "defaultprefix"), script.info.B());
                        }

                        var current = context.G();
                        callArgs.oe(current);
                        context.C(functionName, null, null, null, callArgs);
                    }

                    if (script.cache != null)
                    {
                        script.cache.i(context, null);
                    }
                }
                catch (System.Exception error)
                {
                    if (script.cache != null)
                    {
                        script.cache.i(context, error);
                    }

                    throw;
                }
                finally
                {
                    script.W(context);
                }
            }

            return;
        }

        protected internal void j(TNv context)
        {
            if (this.executeHandler != null)
            {
                this.executeHandler(context);
                return;
            }

            if (this.node == null)
            {
                return;
            }

            var children = this.node.O().A();
            while (children.VI())
            {
                var keyword = (TNN)((TXs)children.eZ()).q;
                if (keyword != null)
                {
                    keyword.oY(context);
                }
            }

            return;
        }

        protected internal void W(TNv context)
        {
            if (this.finallyHandler != null)
            {
                this.finallyHandler(context);
                return;
            }

            if (this.finallyBlock != null)
            {
                this.finallyBlock.oY(context);
            }

            return;
        }

        protected internal bool t(ENT error, TNv context)
        {
            if (this.exceptionHandler != null)
            {
                return this.exceptionHandler(error, context);
            }

            var caught = false;
            var index = 0;
            while (index < this.exceptionHandlers.B())
            {
                var handler = (TYz)this.exceptionHandlers.A(index);
                handler.R(error);
                handler.oY(context);
                if (caught = handler.m())
                {
                    break;
                }

                index++;
            }

            return caught;
        }

        private void AppendLanguageSnippets(dEB code, string language)
        {
            if (this.node.n() != null)
            {
                var parent = this.node.n();
                if (parent.q != null && parent.q is ScriptKeyword)
                {
                    ((ScriptKeyword)parent.q).AppendLanguageSnippets(code, language);
                }
            }

            if (this.languageSnippets.Q(language) != null)
            {
                code.lT((string)this.languageSnippets.Q(language));
            }

            return;
        }

        public CacheKeyword C()
        {
            if (this.node == null)
            {
                return null;
            }

            var children = this.node.O();
            if (this.cache == null && children.B() == 1 && (((TXs)children.A(0)).q is ScriptKeyword))
            {
                return ((ScriptKeyword)((TXs)children.A(0)).q).C();
            }

            return this.cache;
        }

        public TNh y()
        {
            if (this.node != null)
            {
                var children = this.node.O();
                if (this.info == null && children.B() == 1 && (((TXs)children.A(0)).q is ScriptKeyword))
                {
                    return ((ScriptKeyword)((TXs)children.A(0)).q).y();
                }

                if (this.info == null)
                {
                    return this.info;
                }

                var methodList = "";
                var index = 0;
                while (index < this.efl.B())
                {
                    var child = (ScriptKeyword)this.efl.A(index);
                    if (child.methods != null && !child.methods.Equals(""))
                    {
                        if (!methodList.Equals(""))
                        {
                            methodList += ", ";
                        }

                        methodList += child.methods;
                        this.info.t(child.methods, child.node);
                    }

                    index++;
                }

                this.info.t(methodList);
            }

            return this.info;
        }

        public string n()
        {
            return this.fileName;
        }

        public void oh(TXs child)
        {
            if (child.q is TYz)
            {
                this.node.n(child);
                this.exceptionHandlers.D(child.q);
                return;
            }

            if (child.q is TNB)
            {
                if (this.info == null)
                {
                    this.info = ((TNB)child.q).n();
                    if (this.info != null && (!Tls.Q(this.info.edd) || !Tls.Q(this.info.Q)))
                    {
                        this.A(new RestrictKeyword(this.info.edd, this.info.Q, this.A()));
                    }
                }
                else
                {
                    throw new TXk(this.eg(), TNm.O(this.eg(), "info") + " can not be repeated within a " + this.eg() + " section.", this.node);
                }

                this.node.n(child);
                return;
            }

            if (child.q is ScriptKeyword)
            {
                var script = (ScriptKeyword)child.q;
                this.efl.D(script);
                return;
            }

            if (child.q is CacheKeyword)
            {
                if (this.cache == null)
                {
                    this.cache = (CacheKeyword)child.q;
                }
                else
                {
                    throw new TXk(this.eg(), TNm.O(this.eg(), "cache") + " can not be repeated within a " + this.eg() + " section.", this.node);
                }

                this.node.n(child);
                return;
            }

            if (child.q is RestrictKeyword)
            {
                if (this.A((RestrictKeyword)child.q))
                {
                    this.node.n(child);
                }
            }
            else
            {
                if (child.q is Tsg)
                {
                    if (this.finallyBlock == null)
                    {
                        this.finallyBlock = (Tsg)child.q;
                    }
                    else
                    {
                        throw new TXk(this.eg(), TNm.O(this.eg(), "finally") + " can not be repeated within a " + this.eg() + " section.", this.node);
                    }

                    this.node.n(child);
                    return;
                }

                if (child.q is IncludeKeyword)
                {
                    var snippet = (IncludeKeyword)child.q;
                    var language = snippet.E();
                    if (language != null)
                    {
                        var text = snippet.O();
                        if (text != null)
                        {
                            if (this.languageSnippets.ContainsKey(language))
                            {
                                this.languageSnippets.i(language, (string)this.languageSnippets.Q(language) + text);
                            }
                            else
                            {
                                this.languageSnippets.i(language, text);
                            }
                        }
                    }
                }
            }

            return;
        }

        private ScriptKeyword FindSingleChildScript()
        {
            var children = this.node.O();
            if (this.info == null && children.B() == 1 && (((TXs)children.A(0)).q is ScriptKeyword))
            {
                return (ScriptKeyword)((TXs)children.A(0)).q;
            }

            return null;
        }

        public string eg()
        {
            return this.keywordName;
        }

        internal static TNm efi = new global::ft220W.TNm("script", ("mirorel:script"), ("api:script"), ("arc:script"), global::System.Array.Empty<global::System.String>());
        public void og(TlC writer)
        {
            if ((object)writer is Tlp)
            {
                this.WriteCompiled((Tlp)(object)writer);
                return;
            }

            if ((object)writer is Tll)
            {
                this.WriteAspNet((Tll)(object)writer);
                return;
            }

            if ((object)writer is TlY)
            {
                this.WriteServlet((TlY)(object)writer);
                return;
            }

            writer.E(this.eg());
            return;
        }

        private void WriteCompiled(Tlp writer)
        {
            var single = this.FindSingleChildScript();
            if (single != null)
            {
                single.WriteCompiled(writer);
                return;
            }

            ((TlC)writer).R(this.eg()).i();
            var variable = writer.R("MIRORELRootKeyWord", new object[] {this.eg(), this.methods, this.efm, this.scriptCode, this.efk});
            if (this.node.O().B() > 0 || this.exceptionHandlers.B() > 0 || this.finallyBlock != null)
            {
                writer.H((int)1).O("/*@*/) {/*@*/").i().s();
                this.m(writer, true);
                this.F(writer, true);
                this.C(writer, true);
                writer.L().O("/*@*/}/*@*//*#)#*/");
            }
            else
            {
                writer.H((int)1).O("/*#, null, null, null#*/)");
            }

            writer.v();
            writer.O(variable).O(".setFileBeingParsed(getFileBeingParsed())").v();
            writer.O(variable).O(".setWorkingDirectory(getWorkingDirectory())").v();
            if (this.y() != null)
            {
                this.WriteInfo(writer, variable);
            }

            if (this.cache != null)
            {
                this.WriteCache(writer, variable);
            }

            if (this.allowDirectives.B() > 0)
            {
                this.WriteAllowDirectives(writer, variable);
            }

            ((TlC)writer).A("MIRORELRootKeyWord.Exec({0}, {1})", new string[] {variable, writer.n()}).v();
            return;
        }

        private void WriteAspNet(Tll writer)
        {
            if (!oCm.Ah(this.methods))
            {
                var methodNames = dEU.E(this.methods, ",");
                if (methodNames != null && methodNames.Length != 0)
                {
                    writer.O("if (");
                    var index = 0;
                    while (index < methodNames.Length)
                    {
                        if (index > 0)
                        {
                            writer.i().O(" || ");
                        }

                        writer.O("Request.HttpMethod.Equals(\"" + methodNames[index].ToUpper() + "\", StringComparison.InvariantCultureIgnoreCase)");
                        index++;
                    }

                    writer.O(") {").i().s();
                }
            }

            this.A(writer, true);
            if (!oCm.Ah(this.methods))
            {
                writer.L().O("}").i();
            }

            return;
        }

        private void WriteServlet(TlY writer)
        {
            if (!oCm.Ah(this.methods))
            {
                var methodNames = dEU.E(this.methods, ",");
                if (methodNames != null && methodNames.Length != 0)
                {
                    writer.O("if (");
                    var index = 0;
                    while (index < methodNames.Length)
                    {
                        if (index > 0)
                        {
                            writer.i().O(" || ");
                        }

                        writer.O("request.getMethod().equalsIgnoreCase(\"" + methodNames[index].ToUpper() + "\")");
                        index++;
                    }

                    writer.O(") {").i().s();
                }
            }

            this.j(writer, true);
            if (!oCm.Ah(this.methods))
            {
                writer.L().O("}").i();
            }

            return;
        }

        public void m(Tlp writer, bool inline)
        {
            var single = this.FindSingleChildScript();
            if (single != null)
            {
                single.m(writer, inline);
                return;
            }

            var children = this.node.O();
            if (children.B() > 0)
            {
                if (inline)
                {
                    writer.O("/*#, delegate#*//*@*/");
                }
                else
                {
                    writer.O("/*#override#*/").i();
                }

                writer.O("protected void exec");
                if (inline)
                {
                    writer.O("/*@*/");
                    writer.k();
                }

                writer.O("(MIRORELIntContext ");
                writer.P().O(") throws MIRORELException {").i().s();
                if (!inline)
                {
                    var preventCsrf = this.info != null ? this.info.P("PreventCSRF", "true") : "false";
                    if (dEU.R(preventCsrf, "true"))
                    {
                        writer.O("MIRORELHttpContext context = WebHttpContext.current();\n    if (context != null && ctx.eitem.executingScript.size() <= 1) {\n      MIRORELHttpRequest request = context.getRequest();\n      if (request != null) {\n        if (checkIsCSRF(request.getHeaderValue(\"referer\"), request.getHeaderValue(\"host\"))) {\n          MIRORELHttpResponse response = context.getResponse();\n          if (response != null) {\n            response.setStatusCode(403);\n          }\n          return;\n        }\n      }\n    }");
                        writer.i();
                    }
                }

                var childEnumerator = children.A();
                while (childEnumerator.VI())
                {
                    var keyword = (TNN)((TXs)childEnumerator.eZ()).q;
                    if (keyword != null)
                    {
                        keyword.og(writer);
                    }
                }

                writer.L().O("}").i().i();
                if (inline)
                {
                    writer.u();
                }
            }
            else if (inline)
            {
                writer.O("/*#, null#*/");
            }

            return;
        }

        public void A(Tll writer, bool inline)
        {
            var single = this.FindSingleChildScript();
            if (single != null)
            {
                single.A(writer, inline);
                return;
            }

            if (!inline)
            {
                writer.O(writer.n()).O(".Execute(\"" + Tls.O(this.fileName) + "\", delegate(MIRORELContext ").O(writer.k()).O(") {").i().s();
            }

            var children = this.node.O().A();
            while (children.VI())
            {
                var keyword = (TNN)((TXs)children.eZ()).q;
                if (keyword != null)
                {
                    keyword.og(writer);
                }
            }

            if (!inline)
            {
                writer.u();
                writer.L().O("})").v();
            }

            return;
        }

        public void j(TlY writer, bool inline)
        {
            var single = this.FindSingleChildScript();
            if (single != null)
            {
                single.j(writer, inline);
                return;
            }

            if (!inline)
            {
                writer.O(writer.n()).O(".execute(\"" + Tls.O(this.fileName) + "\", new MIRORELCallback() {").i().s();
                writer.O("public void callback(MIRORELContext ").O(writer.k()).O(") throws Exception {").i().s();
            }

            var children = this.node.O().A();
            while (children.VI())
            {
                var keyword = (TNN)((TXs)children.eZ()).q;
                if (keyword != null)
                {
                    keyword.og(writer);
                }
            }

            if (!inline)
            {
                writer.u();
                writer.L().O("}").i();
                writer.L().O("})").v();
            }

            return;
        }

        public void F(Tlp writer, bool inline)
        {
            var single = this.FindSingleChildScript();
            if (single != null)
            {
                single.F(writer, inline);
                return;
            }

            if (this.exceptionHandlers.B() > 0)
            {
                if (inline)
                {
                    writer.O("/*#, delegate#*//*@*/");
                }
                else
                {
                    writer.O("/*#override#*/").i();
                }

                writer.O("protected boolean processException");
                if (inline)
                {
                    writer.O("/*@*/");
                    writer.k();
                }

                writer.O("(MIRORELException " + writer.D("exr") + ", MIRORELIntContext ");
                writer.P().O(") throws MIRORELException {").i().s();
                writer.O("boolean " + writer.D("caughtEx")).O(" = false").v();
                writer.O("/*##if !OFFICE365#*/").i();
                var index = 0;
                while (index < this.exceptionHandlers.B())
                {
                    ((TYz)this.exceptionHandlers.A(index)).og(writer);
                    index++;
                }

                writer.O("/*##endif#*/").i();
                writer.O("return caughtEx").v();
                writer.L().O("}").i().i();
                writer.B("caughtEx");
                writer.B("exr");
                if (inline)
                {
                    writer.u();
                }
            }
            else if (inline)
            {
                writer.O("/*#, null#*/");
            }

            return;
        }

        public void C(Tlp writer, bool inline)
        {
            var single = this.FindSingleChildScript();
            if (single != null)
            {
                single.C(writer, inline);
                return;
            }

            if (this.finallyBlock != null)
            {
                if (inline)
                {
                    writer.O("/*#, delegate#*//*@*/");
                }
                else
                {
                    writer.O("/*#override#*/").i();
                }

                writer.O("protected void execFinally");
                if (inline)
                {
                    writer.O("/*@*/");
                    writer.k();
                }

                writer.O("(MIRORELIntContext ");
                writer.P().O(") throws MIRORELException {").i().s();
                this.finallyBlock.og(writer);
                writer.L().O("}").i().i();
                if (inline)
                {
                    writer.u();
                }
            }
            else if (inline)
            {
                writer.O("/*#, null#*/");
            }

            return;
        }

        private void WriteInfo(Tlp writer, string variable)
        {
            if (this.y() != null)
            {
                var infoVariable = writer.R("MIRORELInfoImpl", new object[] {this.info.cE(), this.info.F()});
                writer.v();
                writer.O(infoVariable).O(".setDefaultValidate(true)").v();
                writer.O(infoVariable).O(".deserializeFromString(").A(this.info.cR()).O(")").v();
                writer.O(infoVariable).O(".setMethods(").A(this.info.cy()).O(")").v();
                ((TlC)writer).A("{0}.setInfo({1})", new string[] {variable, infoVariable}).v();
            }

            return;
        }

        private void WriteCache(Tlp writer, string variable)
        {
            if (this.cache != null)
            {
                ((TlC)writer).A("{0}.setCache({1})", new string[] {variable, this.cache.x(writer)}).v();
            }

            return;
        }

        private void WriteAllowDirectives(Tlp writer, string variable)
        {
            var directives = this.allowDirectives.A();
            while (directives.VI())
            {
                var directive = (RestrictKeyword)directives.eZ();
                ((TlC)writer).A("{0}.addAllowDirective({1})", new string[] {variable, directive.n(writer)}).v();
            }

            return;
        }

        public void C(string name)
        {
            this.assignedName = name;
            return;
        }

        public string A()
        {
            return this.fileName;
        }

        public void k(string name)
        {
            this.fileName = name;
            if (this.cache != null)
            {
                this.cache.W(name);
            }

            if (this.allowDirectives != null)
            {
                var index = 0;
                while (index < this.allowDirectives.B())
                {
                    ((RestrictKeyword)this.allowDirectives.v(index)).C(name);
                    index++;
                }
            }

            return;
        }
    }

    internal sealed class SelectKeyword : TNN, TXU
    {
        internal static TNm g = new global::ft220W.TNm("select", ("mirorel:select"), ("api:select"), ("arc:select"), new[] {"switch"});
        private string keywordName;
        private Tsk valueExpr;
        private Tsk attrExpr;
        private TsR defaultCase;
        private TXs node;
        public SelectKeyword(TXs element)
            : base()
        {
            this.node = element;
            this.keywordName = g.A(element);
            var attributes = this.node.ebl.A();
            while (attributes.VI())
            {
                var attribute = (TXl)attributes.eZ();
                var name = attribute.Q();
                var value = attribute.F();
                if (dEU.R(name, "value"))
                {
                    this.valueExpr = new Tsk(value, this.node);
                }
                else if (dEU.R(name, "attr"))
                {
                    this.attrExpr = new Tsk(value, this.node);
                }
                else
                {
                    throw new TXk(this.eg(), "Unknown attribute " + name + ".", this.node);
                }
            }

            if (this.valueExpr == null && this.attrExpr == null)
            {
                throw new TXk(this.eg(), "The parameter value OR attr must be specified for " + this.eg() + ".", this.node);
            }

            if (this.valueExpr != null && this.attrExpr != null)
            {
                throw new TXk(this.eg(), "Both value OR attr cannot be specified for " + this.eg() + ".", this.node);
            }

            return;
        }

        public void oY(TNv context)
        {
            var matched = false;
            context.GN(this.node.ebo);
            context.D(this);
            try
            {
                var selected = SelectKeyword.E(this, context);
                try
                {
                    if (selected != null)
                    {
                        var children = this.node.O().A();
                        while (children.VI())
                        {
                            var child = (TXs)children.eZ();
                            if (child.q is CaseKeyword)
                            {
                                var caseBlock = (CaseKeyword)child.q;
                                if (caseBlock.W(selected, context))
                                {
                                    try
                                    {
                                        try
                                        {
                                            caseBlock.oY(context);
                                        }
                                        catch (TXT)
                                        {
                                        }
                                    }
                                    finally
                                    {
                                        matched = true;
                                    }
                                }
                            }
                        }
                    }

                    if (!matched && this.defaultCase != null)
                    {
                        this.defaultCase.oY(context);
                    }
                }
                catch (TYp)
                {
                }
            }
            catch (ENT error)
            {
                context.y(this, error);
                throw;
            }
            finally
            {
                context.C(this);
            }

            return;
        }

        public static string E(SelectKeyword select, TNv context)
        {
            var selected = default(string);
            if (select.valueExpr != null)
            {
                selected = select.valueExpr.G(context);
            }
            else
            {
                var attr = select.attrExpr.G(context);
                var dot = attr.IndexOf('.');
                if (dot != (-1))
                {
                    selected = context.L((string)dEU.L(attr, 0, dot)).lU(dEU.s(attr, (int)(dot + 1)));
                }
                else
                {
                    selected = context.C().lU(dEU.s(attr, (int)(dot + 1)));
                }
            }

            return selected;
        }

        public void oh(TXs child)
        {
            if (child.q is TsR)
            {
                this.node.n(child);
                this.defaultCase = (TsR)child.q;
            }

            return;
        }

        public string eg()
        {
            return this.keywordName;
        }

        public void og(TlC writer)
        {
            if ((object)writer is Tlp)
            {
                this.WriteCompiled((Tlp)(object)writer);
                return;
            }

            writer.E(this.eg());
            return;
        }

        private void WriteCompiled(Tlp writer)
        {
            if (this.node != null)
            {
                writer.y(this.node).i();
            }

            var foundVariable = default(string);
            if (this.defaultCase != null)
            {
                foundVariable = writer.D("foundMatch");
                ((TlC)writer).A("boolean {0} = false", new string[] {foundVariable}).v();
            }

            var matchVariable = writer.D("matchStr");
            writer.O("String " + matchVariable + " = MIRORELSelectKeyWord.Exec(");
            writer.A("MIRORELSelectKeyWord", new object[] {this.eg(), this.valueExpr, this.attrExpr}).O(", ");
            writer.P().O(")").v();
            ((TlC)writer).A("if ({0} != null) ", new string[] {matchVariable}).O("{").i().s();
            var children = this.node.O().A();
            while (children.VI())
            {
                var child = (TXs)children.eZ();
                if (child.q is CaseKeyword)
                {
                    ((CaseKeyword)child.q).H(writer, matchVariable, foundVariable);
                }
            }

            writer.L().O("}").i();
            if (this.defaultCase != null)
            {
                ((TlC)writer).A("if (!{0}) ", new string[] {foundVariable}).O("{").i().s();
                this.defaultCase.og(writer);
                writer.L().O("}").i();
            }

            return;
        }
    }

    internal sealed class SetcKeyword : SetKeyword
    {
        internal static TNm O = new global::ft220W.TNm("setc", ("mirorel:setc"), ("api:setc"), ("arc:setc"), global::System.Array.Empty<global::System.String>());
        private string keywordName;
        public SetcKeyword(TXs element)
            : base(element)
        {
            this.keywordName = SetcKeyword.O.A(element);
            return;
        }

        public override string eg()
        {
            return this.keywordName;
        }

        protected internal override string oe(TNv context)
        {
            var result = "";
            if (this.K == null && this.o != null)
            {
                result = this.o.P();
            }
            else if (this.K != null)
            {
                result = this.K;
            }

            return result;
        }
    }

    internal class SetKeyword : TNN
    {
        internal static TNm N = new global::ft220W.TNm("set", ("mirorel:set"), ("api:set"), ("arc:set"), global::System.Array.Empty<global::System.String>());
        private string keywordName;
        private Tsk attrExpr;
        private Tsk copyFromExpr;
        private Tsk itemExpr;
        private Tsk namespaceExpr;
        protected internal TXs o;
        protected internal string K;
        public SetKeyword(TXs element)
            : base()
        {
            this.o = element;
            this.keywordName = SetKeyword.N.A(element);
            var item = default(string);
            var attr = default(string);
            var value = default(string);
            var ns = default(string);
            var copyFrom = default(string);
            var attributes = this.o.ebl.A();
            while (attributes.VI())
            {
                var attribute = (TXl)attributes.eZ();
                var name = attribute.Q();
                var text = attribute.F();
                if (name.Equals("item"))
                {
                    item = text;
                }
                else if (name.Equals("attr"))
                {
                    attr = text;
                }
                else if (name.Equals("value"))
                {
                    value = text;
                }
                else if (name.Equals("ns"))
                {
                    ns = text;
                }
                else if (name.Equals("copyfrom"))
                {
                    copyFrom = text;
                }
                else
                {
                    throw new TXk(this.eg(), "Unknown attribute \"" + name + "\".", this.o);
                }
            }

            this.Initialize(item, attr, value, ns, copyFrom);
            return;
        }

        public SetKeyword(string name, string item, string attr, string value, string ns, string copyFrom)
            : base()
        {
            this.keywordName = name;
            this.Initialize(item, attr, value, ns, copyFrom);
            return;
        }

        private void Initialize(string item, string attr, string value, string ns, string copyFrom)
        {
            if (item != null)
            {
                this.itemExpr = new Tsk(item, this.o);
            }

            if (attr != null)
            {
                this.attrExpr = new Tsk(attr, this.o);
            }

            if (value != null)
            {
                this.K = value;
            }

            if (ns != null)
            {
                this.namespaceExpr = new Tsk(ns, this.o);
            }

            if (copyFrom != null)
            {
                this.copyFromExpr = new Tsk(copyFrom, this.o);
            }

            if (this.attrExpr == null && this.itemExpr == null)
            {
                throw new TXk(this.eg(), "The 'attr' or the 'item' parameter  must be specified.", this.o);
            }

            if (this.copyFromExpr != null && this.attrExpr != null)
            {
                throw new TXk(this.eg(), "You cannot copy an item into an attribute.", this.o);
            }

            return;
        }

        public void oY(TNv context)
        {
            context.GN(this.o.ebo);
            context.D(this);
            try
            {
                SetKeyword.B(this, context);
            }
            catch (ENT error)
            {
                context.y(this, error);
                throw;
            }
            finally
            {
                context.C(this);
            }

            return;
        }

        public static void B(SetKeyword setter, TNv context)
        {
            var target = default(TNC);
            if (setter.itemExpr != null)
            {
                target = context.L(setter.itemExpr.G(context));
            }
            else
            {
                target = context.v();
            }

            var attrName = default(string);
            if (setter.attrExpr != null)
            {
                attrName = setter.attrExpr.G(context);
            }

            if (attrName != null)
            {
                var value = setter.oe(context);
                var dot = attrName.IndexOf('.');
                if (setter.itemExpr != null && dot != (-1))
                {
                    throw new TXk(setter.eg(), "You can either specify an item name using the item parameter or as part of the attr not both. Item parameter specified is " + setter.itemExpr.G(context) + " and attr parameter specified is " + attrName + ".", setter.o);
                }

                if (dot != (-1))
                {
                    context.L((string)dEU.L(attrName, 0, dot)).YY(dEU.s(attrName, (int)(dot + 1)), value);
                }
                else
                {
                    target.YY(attrName, value);
                }
            }

            if (setter.namespaceExpr != null)
            {
                var nsInfo = new TlN(setter.namespaceExpr.G(context));
                if (nsInfo != null)
                {
                    target.YT(nsInfo.t, nsInfo.e);
                }
                else
                {
                    throw new TXk(setter.eg(), "Invalid namespace: " + setter.namespaceExpr.G(context), setter.o);
                }
            }

            if (setter.copyFromExpr != null)
            {
                var source = context.A(setter.copyFromExpr.G(context));
                if (source == null)
                {
                    throw new TXk(setter.eg(), "The item " + setter.copyFromExpr.G(context) + " does not exist.", setter.o);
                }

                target.YI(source, true);
            }

            return;
        }

        protected internal virtual string oe(TNv context)
        {
            var result = "";
            if (this.K == null && this.o != null)
            {
                var previousStream = default(IProviderStream);
                try
                {
                    var buffer = new MemoryProviderStream();
                    previousStream = context.Qo();
                    context.GD(buffer);
                    var children = this.o.O().A();
                    while (children.VI())
                    {
                        var keyword = (TNN)((TXs)children.eZ()).q;
                        if (keyword != null)
                        {
                            keyword.oY(context);
                        }
                    }

                    result = Tso.i(buffer.j());
                }
                finally
                {
                    context.GD(previousStream);
                }
            }
            else if (this.K != null)
            {
                result = new Tsk(this.K, this.o).G(context);
            }

            return result;
        }

        public virtual string eg()
        {
            return this.keywordName;
        }

        public void og(TlC writer)
        {
            if ((object)writer is Tlp)
            {
                this.n((Tlp)(object)writer, "MIRORELSetKeyWord");
                return;
            }

            writer.E(this.eg());
            return;
        }

        protected internal void n(Tlp writer, string keywordClass)
        {
            if (this.o != null)
            {
                writer.y(this.o).i();
            }

            if (this.K == null && this.o != null)
            {
                var streamVariable = writer.D("");
                writer.O("OutputStream " + streamVariable + " = null").v();
                writer.O("try {").i().s();
                writer.O("ByteArrayOutputStream memStream = new ByteArrayOutputStream()").v();
                writer.O(streamVariable + " = ");
                writer.P().O(".getTemplateStream()").v();
                writer.P().O(".setTemplateStream(memStream)").v();
                var children = this.o.O().A();
                while (children.VI())
                {
                    var keyword = (TNN)((TXs)children.eZ()).q;
                    if (keyword != null)
                    {
                        keyword.og(writer);
                    }
                }

                var streamValue = new global::ft220W.Tlm();
                streamValue.i = "streamVal";
                writer.O("String streamVal = Utilities.getString(memStream.toByteArray())").v();
                writer.O("MIRORELSetcKeyWord").O(".Exec(");
                writer.A("MIRORELSetcKeyWord", new object[] {this.eg(), this.itemExpr, this.attrExpr, streamValue, this.namespaceExpr, this.copyFromExpr}).O(", ");
                writer.P().O(")").v().L();
                writer.O("} finally {").i().s();
                writer.P().O(".setTemplateStream(" + streamVariable + ")").v().L();
                writer.O("}").i();
            }
            else if (this.K != null)
            {
                writer.O(keywordClass).O(".Exec(");
                writer.A(keywordClass, new object[] {this.eg(), this.itemExpr, this.attrExpr, this.K, this.namespaceExpr, this.copyFromExpr}).O(", ");
                writer.P().O(")").v();
            }

            return;
        }
    }
}
