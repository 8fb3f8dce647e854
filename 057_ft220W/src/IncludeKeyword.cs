namespace ft220W {

internal sealed class IncludeKeyword : TNN {
    private string tagName;
    private TXs element;
    private Tsk fileExpression;
    private string language;
    private string workingDirectory;
    internal static TNm K = new TNm("include", "mirorel:include",
                             "api:include", "arc:include",
                             System.Array.Empty<string>());
    // Cached blocks included
    private dQh cache = new dQh();

    public IncludeKeyword(TXs source) : base() {
      element = source;
      tagName = K.A(source);

      workingDirectory = element.T.ebg;

      dQw attributes = element.ebl.A();
      bool resolveLocal = false;
      while (attributes.VI()) {
        TXl attribute = (TXl) attributes.eZ();
        string name = attribute.Q();
        string value = attribute.F();

        // "file" and "document" prefixes match in any case; "resolvelocal" and "language" must be
        // lowercase; any other attribute throws.
        if ((name.ToLower()).StartsWith("file") ||
            (name.ToLower()).StartsWith("document")) {
          fileExpression = new Tsk(value, element);
        } else if (name.StartsWith("resolvelocal")) {
          if (value.ToLower().Equals("true")) {
            resolveLocal = true;
          }
        } else if (name.StartsWith("language")) {
          language = value;
        } else {
          throw new TXk(eg(), "Unknown attribute " + name +
                                       ".", element);
        }
      }

      // A language include must name a file; execution then skips it entirely.
      if (language != null) {
        if (fileExpression == null || fileExpression.ToString().Equals("")) {
          throw new TXk(eg(), "The file to be included must be specified when language is set.", element);
        }
      }

      // With resolveLocal the script is loaded while parsing, with the working directory as root;
      // the loaded script's value is stored on the parent node.
      if (resolveLocal && language == null && fileExpression != null) {
        TgE included = O(null, fileExpression.ToString(), true);
        if (included != null) {
          element.n().q = included.eh();
        }
      }
    }

    public void oY(TNv context) {
      if (language != null) {
        return;
      }

      // Leave (C) runs in finally so enter and leave always pair, even when errors are rethrown.
      context.GN(element.ebo);
      context.D(this);
      try {
        A(this, context);
      } catch (ENT ex) {
        context.y(this, ex);
        throw;
      } finally {
        context.C(this);
      }
    }

    public static void A(IncludeKeyword include, TNv context) {
      if (include.language != null) {
        return;
      }
      TgE included = include.O(context, include.fileExpression.G(context), false);
      if (included != null) {
        // Caps nesting depth: more than 200 entries on this stack is taken as a circular include,
        // e.g. a script that includes itself.
        if (context.edl.L.t() > 200) {
          throw new TXk(include.eg(), "Unable to include file because scripts circular references.", include.element);
        }
        // Pushed before running so nested includes see the depth; the finally pops it even when
        // the script throws.
        context.edl.L.k(included.eh());
        try {
          included.oo(context);
        } finally {
          context.edl.L.R();
        }
      }
    }

    public string E() {
      return language;
    }

    public string O() {
      string path = Tls.u(
        null,
        workingDirectory,
        fileExpression.ToString());

      // Do not want to read repeatly the same file when there are more than
      // one include block for the same file.
      if (cache.ContainsKey(path)) {
        return (string) cache.Q(path);
      }

      string content = null;
      try {
        content = Tls.j(null, path);
      } catch (ENT e) {
        throw new TXk(eg(),
                                     "Unable to read the file specified in include." +
                                     TXp.P(e), element);
      }
      cache.i(path, content);
      return content;
    }

    private TgE O(TNv context, string file, bool ga) {
      try {
        string key = file;
        string cName = file;
        // if the included file was previously loaded, return cached.
        if (this.cache.ContainsKey(key)) {
          return (TgE) cache.Q(key);
        }
        if ((file != null) && (!file.Equals(""))) {
          string parentDir =
            workingDirectory;
          if (file.StartsWith("compiled://")) {
            file =
              dEU.s(file, 11);
          }

          // A path containing '~' goes through the other resolver and also becomes the cache name;
          // otherwise it is made relative to the working directory.
          if (file.IndexOf('~') != -1) {
            cName = file = Tls.lK(context, file);
          } else {
            if (parentDir != null) {
              file = Tls.u(context,
                                           parentDir,
                                           file);
            }
          }
          string path = file;
          string rootPath = Tls.A(file);
          if (ga) {
            rootPath = parentDir;
          }
          TgE result = null;

          // Depending on the flag, the first path loader is tried before or only after the second
          // lookup by name.
          if (!Tlz.B(1)) {
            result = Tls.L(context, path, rootPath);
          }

          if (result == null) {
            result = Tls.W(context, file, workingDirectory, cName);
          }

          if (result == null) {
            result = Tls.L(context, path, rootPath);
          }

          // If nothing loaded the script, a new TsN is built and its D() is called.
          if (result == null) {
            TsN compiled = new TsN(path, rootPath);
            compiled.D();
            result = compiled;
          }

          // A TsN's node is attached to this element in both directions.
          if ((object) result is TsN && element != null) {
            TXs ct = ((TsN) ((object)result)).a;
            element.s(ct);
            ct.P(element);
          }

          // Cache this included file so it does not need to be loaded repeatedly.
          cache.i(key, result);
          return result;
        }
      } catch (System.Exception e) {
        // Every failure during loading, including the nesting error, is rethrown as TXk carrying
        // the tag name and element.
        throw new TXk(eg(), "Could not include file " + file + ". " + TXp.P(e), element);
      }
      return null;
    }

    public string eg() {
      return tagName;
    }

    public void og(TlC codeOutputter) {
      if (codeOutputter is Tlp) {
        A((Tlp) codeOutputter);
      } else {
        codeOutputter.E(this.eg());
      }
    }

    private void A(Tlp codeOutputter) {
      if (element != null) {
        codeOutputter.y(element).i();
      }

      codeOutputter.O("MIRORELIncludeKeyWord").O(".Exec(");
      codeOutputter
        .A("MIRORELIncludeKeyWord", new object[] {eg(), fileExpression, language, "getWorkingDirectory()"})
        .O(", ")
        .P()
        .O(")")
        .v();
    }
  }
}
