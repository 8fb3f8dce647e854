using System;
namespace uj220e {
    //
    //include directive class represents an include directive found within the source code
    //
    internal sealed class IncludeDirective : ScriptNode
    {
        private ScriptElement element;
        private FileAttribute file;
        private string name = null;
        private NamedObjectMap cache = new NamedObjectMap();
        private string language = null;
        private string workingDirectory = null;

        //
        //Creates a new include directive
        //
        public IncludeDirective(ScriptElement styles) : base()
        {  
            element = styles;
            name = e.b(styles);
            workingDirectory = element.ccl.cca;
            KeyWalker enumeration = styles.ccd.I();
            bool resolveLocal = false;
            while (enumeration.Gk())
            {
                ElementAttribute attr = (ElementAttribute)enumeration.GT();
                string attrName = attr.u();
                string attrValue = attr.M();
                // Only the file and document prefixes are compared in lower case; resolvelocal and
                // language must match as written.
                if (attrName.ToLower().StartsWith("file") || attrName.ToLower().StartsWith("document"))
                {
                    //A relative path to the location of the document to include.
                    file = new FileAttribute(attrValue, element);
                }
                else if (attrName.StartsWith("resolvelocal"))
                {
                    // Any value other than "true", in any case, leaves local resolution off.
                    if (attrValue.ToLower().Equals("true"))
                    {
                        resolveLocal = true;
                    }
                } 
                else if (attrName.StartsWith("language"))
                {
                    //Name of the scripting language used in the document to include.
                    language = attrValue;
                } else {
                    // An unrecognised attribute fails construction rather than being ignored.
                    throw new DirectiveException(jT(), "Unknown attribute " + attrName + ".", element); 
                }
            }
            // A language requires a non-empty file, because that file is what gets checked.
            if (language != null && (file == null || file.ToString().Equals("")))
            {
                throw new DirectiveException(jT(), "The file to be included must be specified when language is set.", element);
            }
            // Local resolution happens once, at construction, with no context, and only when no
            // language is set.
            if (resolveLocal && language == null && file != null)
            {
              ScriptDocument cached = LoadDocument(null, file.ToString(), true);
              if (cached != null)
              {
                element.M().cck = cached.ji();
              }
            }
        }
        
        //
        //Executes the include directive within the script engine
        //
        public void Br(ScriptRun context)
        {
            // With a language set, the included file is only parsed for error checking and never
            // executed.
            if (language != null)
            {
                //only parsed by engine to check for errors
                return;
            }
            context.Jv(element.f);
            //context needed for attribution	    
            context.u(this);
            // Every path leaves the directive through v, and a failure is passed to t before it is
            // rethrown unchanged.
            try {
              y(this, context);  
            }
            catch (ProviderException sue)
            {
                context.t(this,sue);
                throw;
            }
            finally {
                context.v(this);
            }
        }
                
        //
        //Executes an include directive within the script engine.
        //
                
        public static void y(IncludeDirective node, ScriptRun context)
        {
            if (node.language != null)
            {
                //only parsed by engine to check for errors
                return;
            }
            // LoadDocument returns null for an empty resource, and then nothing runs.
            ScriptDocument stylesLexDoc = node.LoadDocument(context, node.file.v(context), false);
            if (stylesLexDoc != null)
            {
                // Nesting limit: once the stack holds more than 200 entries, a further include
                // fails, so circular includes stop here and do not overflow.
                if (context.n.bvy.o() > 200)
                {
                    throw new DirectiveException(node.jT(), "Unable to include file because scripts circular references.", node.element);
                }
                // The push here and the pop in the finally block keep the stack balanced even when
                // the included script throws.
                context.n.bvy.N(stylesLexDoc.ji());
                try {
                    stylesLexDoc.jS(context); //execute the target lexical document in the current context
                }
                finally {
                    context.n.bvy.R();
                }
            }
        }
                
        //
        //Gets the language attribute of the include directive.
        //
        public string N()
        {
            return language;
        }
        
        //
        //Gets the contents of the file specified in the include directive.
        //
        public string u()
        {
            string result = ScriptFiles.I(null, workingDirectory, file.ToString());
            // Entries here are keyed by the resolved path, while LoadDocument keys its entries by
            // the unresolved resource, so the two lookups do not share entries.
            if (cache.ContainsKey(result))
            {
                return ((string)cache.J(result));
            }
            string str = null;
            try {
                str = ScriptFiles.W(null, result);
            } catch (ProviderException ioe) {
                throw new DirectiveException(jT(), "Unable to read the file specified in include." + ErrorMessageText.N(ioe), element);
            }
            cache.X(result, str);
            return str;
        }

        //
        //Loads a lexical document (i.e. a document that can be executed within the script engine) specified by the resource attribute
        //	
        //Return null if unable to load the script document, otherwise the loaded document.
        //
        private ScriptDocument LoadDocument(ScriptRun context, string resource, bool scriptOnly)
        {
            try {
                string s = resource;
                string resource2 = resource;
                //cached value or the resource
                if (cache.ContainsKey(resource2))
                {
                    // A repeated resource returns the first result without resolving again, so
                    // each resource loads once per directive.
                    return ((ScriptDocument)cache.J(resource2));
                }
                // An empty or null resource yields null and is never cached.
                if (resource != null && !resource.Equals(""))
                {
                    string cachedDir = workingDirectory;
                    if (resource.StartsWith("compiled://"))
                    {
                        // The prefix is stripped before resolution, so it is not part of the
                        // lookup path.
                        resource = resource.Substring("compiled://".Length);
                    }
                    // A path containing '~' is resolved by Vu and also replaces the value passed
                    // to y; other paths are resolved against the working directory when one is
                    // known.
                    if (resource.IndexOf('~') != -1)
                    {
                        resource = ScriptFiles.Vu(context, resource);
                        s = resource;
                    }
                    else
                    {
                        if (cachedDir != null)
                        {
                            //convert from a relative path into a URI
                            resource = ScriptFiles.I(context, cachedDir, resource);
                        }
                        //else cannot perform relative lookups
                    }
                    string source = resource;
                   
                    string uri = ScriptFiles.t(resource);
                    // In script-only mode, the working directory replaces the computed uri.
                    if (scriptOnly)
                    {
                        uri = cachedDir;
                    }
                    ScriptDocument built1 = null;
                    // Lookup order: u (skipped when ScriptFeatures.M(1) holds), then y, then u again, and
                    // finally a newly built ScriptFileDocument.
                    if (!ScriptFeatures.M(1))
                    {
                        built1 = ScriptFiles.u(context, source, uri);
                    }
                    if (built1 == null)
                    {
                        built1 = ScriptFiles.y(context, resource, workingDirectory, s);
                    }
                    if (built1 == null)
                    {
                        built1 = ScriptFiles.u(context, source, uri);
                    }
                    if (built1 == null)
                    {
                        ScriptFileDocument cacheFactory = new ScriptFileDocument(source, uri);
                        cacheFactory.M();  
                        built1 = cacheFactory;
                    }
                    if (built1 is ScriptFileDocument)
                    {
                        // A freshly built document and this element are linked in both directions.
                        if (element != null)
                        {
                            ScriptElement cachedDocument = ((ScriptFileDocument) built1).c;
                            element.t(cachedDocument);
                            cachedDocument.J(element);
                        }
                    }
                    //cache it
                    cache.X(resource2, built1);
                    return built1;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception exc)
            {
                // Any failure, including a null file, is wrapped with the resource text as it was
                // at that point.
                throw new DirectiveException(jT(), "Could not include file " + resource + ". " + ErrorMessageText.N(exc), element);

            }
        }

        //
        //Returns the name of the node.
        //
        public override string jT()
        {
            return name;
        }
        
        //
        // Prints out the node. Used for debugging.
        //
	    public override void Bh(PrintedText consumer)
	    {
		    // CodePrinter consumers get the node written as code, and all others get only its name.
		    if (consumer is CodePrinter) {
			    WriteCode((CodePrinter)consumer);
		    }
		    else {
			    consumer.y(jT());
		    }
	    }
	    
	    //
	    //This method prints out the node as code.
	    //
	    private void WriteCode(CodePrinter consumer)
	    {
		    if (element != null) {
			    consumer.l(element).y();
		    }
		    consumer.J("MIRORELIncludeKeyWord").J(".Exec(");	
		    consumer.u("MIRORELIncludeKeyWord", jT(), file, language, "getWorkingDirectory()").J(", ");
		    consumer.v().J(")").s();
	    }

        //
        //Keywords of the include directive.
        //
        internal static DirectiveNames e = new DirectiveNames("include", "mirorel:include", "api:include", "arc:include");
    }
}
