/*
 * Defines the items of a keyword-driven script pipeline and the helpers they use. MapKeyword,
 * MatchKeyword, PrintKeyword and PushKeyword each read their settings from the attributes of a
 * source element and run against a TNv context through oY. When og is given a Tlp, each one writes
 * source text that calls the matching MIRORELxxxKeyWord.Exec instead. CompiledScript binds to a
 * TgE found by address and stamps an id and a name on it. Tgd formats exceptions and sends
 * labelled log records over a connection. TgF and Tgh resolve targets to TgB results through
 * project types, aliased imports, plain imports and finally a parent.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using System.Security.Permissions;

namespace ft220W
{
 ///	<summary>
 ///	This class represents a compiled mirorel script.
 ///	</summary>
 internal sealed class CompiledScript : TgE
 {
  private string adress;
  private string name;
  private string id;
  /// <summary>
  /// Stays null until i runs. F reports whether that has happened. eh and oo use target without a
  /// check, so i must be called first and must have found something.
  /// </summary>
  private TgE target;
  public CompiledScript(string item, string id) {
   this.name = item;
   this.id = id;
   // The lookup address is built the same way as the check in LocationScriptItem, so a name that passed there
   // resolves here.
   this.adress = TlC.s(item) + "." + TlC.v(item);
  }
  public bool F() {
   return target != null;
  }
  /// <summary>
  /// Resolves the target from the address built in the constructor, then hands it to Q. Q needs a
  /// non-null target, because it calls target.eh().
  /// </summary>
  public void i(TNv context) {
   this.target = context.GY(adress);
   Q(context, target, id, name);
  }
  public ScriptKeyword eh() {
   return target.eh();
  }
  public void oo(TNv context) {
   target.oo(context);
  }
  /// <summary>
  /// Rewrites name through Tls.u and then Tls.Tv, and derives id from the result. Any exception in
  /// the try block is swallowed. If the first call throws, the original id and name are written
  /// unchanged.
  /// </summary>
  public static void Q(TNv context, TgE target, string id, string name) {
   try {
    name = Tls.Tv(Tls.u(context, id, name));
    // The id becomes the directory part of the resolved name. For "a/b/c.mirorel" it is "a/b"; for a
    // name with no slash, or a leading slash only, it is empty.
    int pathEnd = name.LastIndexOf('/');
    if (pathEnd > 0) {
     id = dEU.L(name, 0, pathEnd);
    }
    else {
     id = "";
    }
   } catch (System.Exception) 
   {
   }
   // Runs even after a swallowed exception, so it writes whatever values the try block had
   // reached.
   target.eh().C(id);
   target.eh().k(name);
  }
 }
 /// <summary>
 /// Sends log records labelled with a script path through the TmT connection. G turns an exception
 /// into one "error" record and one "debug" record.
 /// </summary>
 internal sealed class Tgd
 {
  private TmT connection;
  internal Tgd(TmT c)
  {
   this.connection = c;
  }
  /// <summary>
  /// The same as G with an empty label, which j later turns into "~/".
  /// </summary>
  public void k(string text, System.Exception t) {
   G(string.Empty, text, t);
  }
  public void G(string s, string text, System.Exception t)
  {
   string msg = string.Empty;
   if (text!=null) {
    msg = msg + text + " \n";
   }
   // TXC exceptions are dropped completely. Neither the error record nor the debug record is sent,
   // even when text was given.
   if (t is TXC) {
    return;
   } else if (t is TXk ) {
    TXk rt = (TXk) t;
    msg = msg + rt.u() + ": " + rt.F() + " \n" + rt.B();
   } else if (t is ENT ) {
    ENT rt_0 = (ENT) t;
    msg = msg + rt_0.u() + ": " + rt_0.F();
   } else {
    msg += TXp.P(t);
   }
   j(s, "error", msg);
   // Starts with t's own trace, then walks the InnerException chain. A chain two levels deep
   // produces three traces, each inner one headed by its message.
   string _string = Tls.TQ(t);
   System.Exception _throwable = t;
   while (_throwable.InnerException != null) {
    _throwable = _throwable.InnerException;
    _string += global::System.Environment.NewLine;
    _string = _string + "InnerException: " + _throwable.Message + global::System.Environment.NewLine;
    _string += Tls.TQ(_throwable);
   }
   j(s, "debug", "StackTrace: " + _string);
  }
  public void j(string label, string type, string message) {
   // Null or empty messages are ignored before the label is normalized or anything is sent.
   if (message != null && message.Length > 0) {
    label = Tls.TO(label);
    // The label is normalized to a "~/" path. For example "scripts\a.mirorel" and "/scripts/a.mirorel"
    // both become "~/scripts/a.mirorel".
    label = label.Replace("\\", "/");
    if (label.StartsWith ("/")) {
     label = "~" + label;
    }
    if (!label.StartsWith("~")) {
     label = "~/" + label;
    }
    // A record is sent only when a connection exists and oCm.Ah(TNJ.t) is false.
    if (connection != null && !oCm.Ah(TNJ.t)) {
     // Each record carries five fields: script label, type ("error" or "debug"), message,
     // timestamp from m, and skipjul set to "true".
     TNC query = new TNC();
     query.Yc("script" , label);
     query.Yc("type" , type);
     query.Yc("message" , message);
     query.Yc("timestamp" , m());
     query.Yc("skipjul" , "true");
     if (connection != null) {
      connection.A(TNJ.t , query , null);
     }
    }
   }
  }
  public static string m() {
   // The pattern gives a date, a literal T, and then a 24-hour time with milliseconds.
   return new oCo().MM ("yyyy-MM-dd'T'HH:mm:ss.fff");
  }
  public static string i = TaY.Y;
 }
	 ///	 <summary>
 ///	 This class implements the 'mirorel:map' HTML-keyword.
 ///	 </summary>
 internal sealed class MapKeyword : TNN
 {
  /// <summary>
  /// Taken from the static descriptor o. eg returns it, and every error this keyword raises uses it
  /// as its first argument.
  /// </summary>
  private string desc;
  private Tsk from;
  private Tsk to;
  private Tsk map;
  internal dQh mapping;
  /// <summary>
  /// Holds the last evaluated map string, and mapping holds the pairs parsed from it. P re-parses
  /// only on first use or when map.O() is true. PrintKeyword treats O() as meaning the content is
  /// dynamic.
  /// </summary>
  internal string cachedMap;
  private TXs source;
  public MapKeyword(TXs source) {
   this.source = source;
   this.desc = o.A (source);
   dQw el = this.source.ebl.A();
   while (el.VI()) {
    TXl _node = (TXl)el.eZ();
    string name = _node.Q();
    string _string = _node.F();
    // "in…" and "out…" are accepted as aliases for from and to. An attribute repeated later
    // overwrites the earlier one.
    if (name.Equals("from") || name.StartsWith("in")) {
     from = new Tsk(_string , this.source);
    } else if (name.Equals("to") || name.StartsWith("out")) {
     this.to = new Tsk(_string , this.source);
    } else if (name.Equals("map")) {
     map = new Tsk(_string , this.source);
    } else  {
     throw new TXk(eg(), "Unknown attribute \"" + name + "\".", this.source);
    }
   }
   if (from == null || this.to == null || map == null) {
    throw new TXk(eg(), "The \"from\", \"to\" and \"map\" attributes must be specified.", this.source);
   }
  }
  /// <summary>
  /// Copies each element of the list named _from into result under the keys "_to#1", "_to#2" and so
  /// on. If no such list exists, nothing is copied.
  /// </summary>
  private static void i(string _from, string _to, TNC context, TNC result) {
   dQo dynamicList = context.Yb(_from , true);
   if (dynamicList == null) {
    return;
   }
   for (int j = 0; j < dynamicList.B(); j++)
   {
    result.YY(_to + "#" + (j + 1) , (string) dynamicList.A(j));
   }
  }
  /// <summary>
  /// Brackets the work with GN and D before and C in a finally block. An ENT is reported through y
  /// and rethrown. The other keywords follow the same pattern.
  /// </summary>
  public void oY(TNv runningContext) {
   runningContext.GN(this.source.ebo);
   runningContext.D(this);
   try {
    P(this , runningContext);
   } catch(ENT ex) {
    runningContext.y(this , ex);
    throw;
   } finally {
    runningContext.C(this);
   }
  }
  public static void P(MapKeyword item, TNv runningContext) {
   // Missing input is an error. The output item from L is used without a null check.
   TNC dataToMap = runningContext.A(item.from.G(runningContext));
   if (dataToMap == null) {
    throw new TXk(item.eg() , "The input item " + item.from.G(runningContext) + " could not be found." , item.source);
   }
   TNC resultData = runningContext.L(item.to.G(runningContext));
   if (item.cachedMap == null || item.map.O()) {
    item.cachedMap = item.map.G(runningContext);
    item.mapping = new dQh();
    string from = null;
    string to = "";
    int STATE_FROM = 1;
    int STATE_TO = 2;
    int state = STATE_FROM;
    // Tokenizes the map string. Letters, digits and : @ # _ * count as name characters, and so
    // does a '-' that is not followed by '>'. Any other character separates tokens. Tokens pair up
    // left, right, left, right. For example, "a:x -> b:y, c -> d" gives the pairs (a:x, b:y) and
    // (c, d).
    for (int charIndex = 0; charIndex < item.cachedMap.Length; charIndex++) {
     char c = item.cachedMap[charIndex];
     // A '-' in the last position is not added, because it has no next character.
     bool addChar = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == ':' || c == '@' || c == '#' || c == '_' || c == '*' || (c == '-' && charIndex + 1 < item.cachedMap.Length && item.cachedMap[charIndex + 1] != '>');
     if (addChar)
     {
      to += c.ToString();
      continue;
     }
     if (!to.Equals(string.Empty)) {
      if (state == STATE_FROM) {
       state = STATE_TO;
       from = to.ToString();
       to = string.Empty;
      } else {
       state = STATE_FROM;
       item.mapping.i(from , to);
       to = string.Empty;
      }
     }
    }
    // An odd number of tokens is rejected. A leftover token in the from state, or a pending left
    // token with no right one, raises "Invalid map string."
    if (!to.Equals(string.Empty)) {
     if (state != STATE_TO) {
      throw new TXk(item.eg() , "Invalid map string." , item.source);
     }
     item.mapping.i(from , to);
    } else if (state == STATE_TO) {
     throw new TXk(item.eg() , "Invalid map string." , item.source);
    }
   }
   // Checked at the top of each loop pass. Any pair that comes after a wildcard pair throws, while
   // pairs handled before it have already been copied.
   bool oneToOne = false;
   dQw itm = item.mapping.v();
   while (itm.VI())
   {
    if (oneToOne) {
     throw new TXk(item.eg(), "The map can have only one mapping if an aggregate map (foo:* -> bar:*) is used.", item.source);
    }
    string _from = (string) itm.eZ();
    string _to = (string) item.mapping.Q(_from);
    int fromWildIndex = _from.IndexOf('*');
    int toWildIndex = _to.IndexOf('*');
    // The right token is the source and the left token is the destination. For example, the pair
    // (dst, src) copies list src into dst#1, dst#2 and so on.
    if (toWildIndex != -1)
    {
     oneToOne = true;
     if (fromWildIndex == -1) {
      throw new TXk(item.eg(), "If the source maps to more than one attribute, the destination cannot be a single attribute.", item.source);
     }
     // Each attribute returned by lr for the right token is copied. Its destination name joins the
     // left token's text before its '*' with the part of att taken by dEU.s at the right token's
     // '*' position.
     dQo attrs = dataToMap.lr(_to);
     for (int j = 0; j < attrs.B(); j++)
     {
      string fromDestinationAttr = string.Empty;
      fromDestinationAttr += dEU.L(_from, 0, fromWildIndex);
      string att = (string) attrs.A(j);
      fromDestinationAttr += dEU.s(att, toWildIndex);
      i(att , fromDestinationAttr , dataToMap , resultData);
     }
    } else {
     i(_to , _from , dataToMap , resultData);
    }
   }
  }
  public string eg() {
   return desc;
  }
  /// <summary>
  /// A Tlp gets generated source text. Any other context is only told the description through E.
  /// </summary>
  public void og(TlC context) {
   if (context is Tlp ) {
    this.Q((Tlp) context);
    return;
   }
   context.E(eg());
  }
  /// <summary>
  /// Writes the source marker and then a single MIRORELMapKeyWord.Exec call. Its arguments are
  /// registered through A from the description and the three expressions, followed by P().
  /// </summary>
  private void Q(Tlp context) {
   if (source != null) {
    context.y(source).i();
   }
   context.O("MIRORELMapKeyWord.Exec(");
   context.A("MIRORELMapKeyWord",new object[] { eg(), from, to, map }).O(", ");
   context.P().O(")").v();
  }
  /// <summary>
  /// Descriptor with this keyword's four tag names and an empty array.
  /// </summary>
  internal static TNm o = new TNm("map" , "mirorel:map", "api:map", "arc:map", new string[] {});
 }
 ///	 <summary>
 ///	 This class implements the HTML keyword mirorel:match
 ///	 </summary>
 internal sealed class MatchKeyword : TNN, TXU
 {
  private string desc;
  /// <summary>
  /// 0 means exact, 1 means glob and 2 means regex. The constructor sets it from the type
  /// attribute, which defaults to "exact".
  /// </summary>
  private int matchType;
  private Tsk pattern;
  private Tsk value;
  private TXs source;
  private TNN elseChildItem;
  /// <summary>
  /// Cached between runs and rebuilt when it is still null or when the pattern expression is
  /// dynamic.
  /// </summary>
  private System.Text.RegularExpressions.Regex compiledPattern;
  public MatchKeyword(TXs source) {
   this.source = source;
   this.desc = E.A(source);
   this.elseChildItem = null;
   string type = "exact";
   dQw el = this.source.ebl.A();
   while (el.VI()) {
    TXl _node = (TXl)el.eZ();
    string name = _node.Q();
    string _string = _node.F();
    if (dEU.R(name , "pattern")) {
     pattern = new Tsk(_string , this.source);
    } else if (dEU.R(name , "type")) {
     type = _string;
    } else if (dEU.R(name , "value")) {
     value = new Tsk(_string , this.source);
    } else {
     throw new TXk(eg(), "Unknown attribute " + name + ".", this.source);
    }
   }
   if (value == null || pattern == null) {
    throw new TXk(eg(), "The attribute 'value' & 'pattern' must be specified for a " + eg() + ".", this.source);
   }
   // Compared with Equals, so "Exact" or "REGEX" falls through to the error.
   if (type.Equals("exact")) {
    matchType = 0;
    return;
   } else if (type.Equals("glob")) {
    matchType = 1;
    return;
   } else if (type.Equals("regex")) {
    matchType = 2;
    return;
   }
   throw new TXk(eg(), "The attribute 'type' can only be 'exact', 'glob' or 'regex'.", this.source);

  }
  public void oY(TNv runningContext) {
   runningContext.GN(this.source.ebo);
   runningContext.D(this);
   try {
    // On a match, runs the children of source in order and skips any whose q is null. Otherwise
    // only the else item registered through oh runs, if there is one.
    if (Q(this , runningContext)) {
      dQw allChildren = source.O().A();
      while (allChildren.VI())
      {
        TNN ci = (TNN)((TXs)allChildren.eZ()).q;
        if (ci!=null)
          ci.oY(runningContext);
      }
     } else {
     if (this.elseChildItem != null) {
       this.elseChildItem.oY(runningContext);
     }
    }
   } catch(ENT _throw) {
    runningContext.y(this , _throw);
    throw;
   } finally {
    runningContext.C(this);
   }
  }
  public static bool Q(MatchKeyword item, TNv runningContext) {
   bool match = false;
   string value = item.value.G(runningContext);
   string pattern = item.pattern.G(runningContext);
   switch (item.matchType) {
    case 0:
     // An ordinal, case-sensitive comparison of the evaluated pattern and value.
     if (pattern.Equals(value)) {
      match = true;
     }
     break;
    case 1:
     if (oCl.k(value , pattern)) {
      match = true;
     }
     break;
    case 2:
     if (item.compiledPattern == null || item.pattern.O()) {
      item.compiledPattern = new System.Text.RegularExpressions.Regex(pattern);
     }
     // Regex.Match is unanchored. For example, pattern "ab" matches the value "xaby", so anchors
     // must be written into the pattern.
     if (item.compiledPattern.Match(value).Success) {
      match = true;
     }
     break;
   }
   return match;
  }
  /// <summary>
  /// Only a child whose q is a Tsv is kept. It is passed to source.n and becomes the else branch,
  /// and a later call replaces an earlier one.
  /// </summary>
  public void oh(TXs item) {
   if (item.q is Tsv)
   {
    this.source.n(item);
    this.elseChildItem = (Tsv)item.q;
   }
  }
  public string eg() {
   return desc;
  }
  public void og(TlC context) {
   if (context is Tlp ) {
    this.k((Tlp) context);
    return;
   }
   context.E(eg());
  }
  /// <summary>
  /// Emits an if block around the Exec call, with each child's generated code inside. When an else
  /// item is set, it adds an else block holding that item's code.
  /// </summary>
  private void k(Tlp context) {
   if (source != null) {
    context.y(source).i();
   }
   context.O("if (MIRORELMatchKeyWord.Exec(");
   context.A("MIRORELMatchKeyWord", new object[] { eg(), pattern, matchType, value }).O(", ");
   context.P().O(")) {").i().s();
   dQw allChildren = source.O().A();
   while (allChildren.VI())
   {
     TNN ci = (TNN)((TXs)allChildren.eZ()).q;
     if (ci!=null)
       ci.og(context);
   }
   if (elseChildItem!=null)
   {
    context.L().O("} else {").i().s();
    elseChildItem.og(context);
   }
   context.L().O("}").i();
  }
  internal static TNm E = new TNm("match" , "mirorel:match", "api:match", "arc:match", new string[] {});
 }
	 /// <summary>
	 /// Resolves a target first as a type from the running project, then through tlib.
	 /// </summary>
	 internal sealed class TgF : TgU
 {
  private Tgv tlib;
  private ENl runningProject;
  public TgF(Tgv tlib, ENl runningProject)
  {
   this.tlib = tlib;
   this.runningProject = runningProject;
  }
  public void rN(string name, string classCodebase, string aliasName) {
  }
  /// <summary>
  /// A project type found by the name from oCm.AA is returned as a TgB with only l set. Otherwise,
  /// and always when there is no project, tlib.Yh decides.
  /// </summary>
  public TgB Ya(string target, int type) {
   if (runningProject != null) {
    System.Type _class = runningProject.hZ(oCm.AA(target));
    if (_class!=null)
     return new TgB(){l=_class};
   }
   return tlib.Yh( target ,  type);
  }
 }
	 ///	 <summary>
 ///	 A library suite that looks up targets in its imported libraries
 ///	 and then in its parent library.
 ///	 </summary>
 internal sealed class Tgh : TgU
 {
  private dQo tlibs;
  private Tgv localLibrary;
  private TgU parentLibrary;
  private dQo imports;
  ///	 <summary>
  ///	 a new TlibrarySuite with a specified parent
  ///	 </summary>
  public Tgh(TgU parentLibrary, Tgv localLibrary)
  {
   imports = new dQo();
   tlibs = new dQo();
   this.parentLibrary = parentLibrary;
   this.localLibrary = localLibrary;
  }
  /// <summary>
  /// A name that localLibrary.ol cannot find raises an ENT. Each library is kept only once in
  /// tlibs, while an import entry is added on every call where Tls.Q(codebase) is false. A null
  /// alias is stored as "".
  /// </summary>
  public void rN(string name , string codebase , string aliasName)
  {
   Tgv imported = localLibrary.ol(name);
   if (imported == null) {
    throw new ENT("mirorel:import" , "Could not find the library '" + name + "'.");
   }
   if (!tlibs.Contains(imported))
   {
    tlibs.Add(imported);
   }
   
   if (aliasName == null) {
    aliasName = "";
   }
   if (!Tls.Q(codebase)) {
    imports.Add(new ScriptImport(aliasName , codebase , imported));
   }
   
  }
  /// <summary>
  /// Plain lookup of the full target in tlibs, in the order they were added. The first non-null
  /// result wins.
  /// </summary>
  private TgB O(string target, int type) {
   for (int i = 0; i < tlibs.B(); i++)
   {
    TgB result = ((Tgv) tlibs.v(i)).Yh(target , type);
    if (result != null)
     return result;
   }
   return null;
  }
  /// <summary>
  /// Lookup order is aliased imports, then plain imports, then the parent. For example, "x.Foo.Bar"
  /// splits into prefix "x" and short name "Foo.Bar". A target with no dot, or with a leading dot,
  /// keeps prefix "", so only imports with an empty alias match it.
  /// </summary>
  public TgB Ya(string target, int type) {
   TgB result = null;
   string prefix = "";
   string shortName = target;
   int dotIndex = target.IndexOf('.');
   if (dotIndex > 0) {
    prefix = dEU.L(target , 0 , dotIndex);
    shortName = dEU.s(target , dotIndex + 1);
   }
   if (prefix != null) {
    result = v(prefix , shortName , type);
    if (result!=null) 
     return result;
   }
   
   result = O(target , type);
   if (result!=null) 
    return result;
   return parentLibrary.Ya( target , type);
   
  }
  private TgB v(string prefix, string shortName, int type) {
   // Walks the imports newest first, so a later import with the same alias is tried before an
   // earlier one. For example, alias "x" with codebase "c" asks that library for "c.Foo.Bar".
   for (int i = imports.B() - 1; i >= 0; i--)
   {
    ScriptImport import = (ScriptImport) imports.v(i);
    if (import.T.Equals(prefix)) {
     string newTarget = import.M + "." + shortName;
     TgB target_0 = import.q.Yh( newTarget , type);
     if (target_0!=null) 
      return target_0;
    }
   }
   return null;
  }
  /// <summary>
  /// T is the alias, M the codebase prefix added to short names, and q the library those lookups go
  /// to.
  /// </summary>
  internal sealed class ScriptImport
  {
   public Tgv q;
   public string M;
   public string T;
   public ScriptImport(string alias, string codebase, Tgv library) {
    this.T = alias;
    this.M = codebase;
    this.q = library;
   }
  }
 }
 internal sealed class TgB
 {
 	public System.Type l;
 	public string I;
 	public string W;
 }
	 ///	 <summary>
 ///	 This class implements the 'mirorel:print' HTML keyword.
 ///	 </summary>
 internal sealed class PrintKeyword : TNN
 {
  private string desc;
  private Tsk expression;
  /// <summary>
  /// Starts with the element's text from K and grows through E. The result is either printed as it
  /// is or evaluated as an expression.
  /// </summary>
  private dEB content = new dEB();
  internal bool printToFeed;
  internal bool literal;
  private TXs source;
  public PrintKeyword(TXs source) {
   this.source = source;
   desc = N.A(source);
   content.lT(this.source.K);
   dQw el = this.source.ebl.A();
   while (el.VI()) {
    TXl _node = (TXl)el.eZ();
    string name = _node.Q();
    string _string = _node.F();
    // Only the value "true", in any case, turns an option on. Anything else leaves it false.
    if (dEU.R(name , "printtofeed")) {
     printToFeed = _string.ToLower().Equals("true");
    } else if (dEU.R(name , "literal")) {
     literal = _string.ToLower().Equals("true");
    } else {
     throw new TXk(eg(), "Unknown attribute \"" + name + "\".", this.source);
    }
   }
  }
  internal void E(string A_0) {
   content.lT(A_0);
  }
  public void oY(TNv runningContext) {
   runningContext.GN(this.source.ebo);
   runningContext.D(this);
   try {
    A(this , runningContext);
   } catch(ENT _throw) {
    runningContext.y(this , _throw);
    throw;
   } finally {
    runningContext.C(this);
   }
  }
  /// <summary>
  /// Tal.a picks the encoding in k. The bytes go to the context's stream when there is one, and
  /// also to edr when printToFeed is set. Any exception is rewrapped as a TXk that carries this
  /// keyword's description.
  /// </summary>
  public static void A(PrintKeyword item, TNv runningContext) {
   try {
    byte[] byteData = k(item, runningContext, Tal.a);
    if (byteData == null) return;
    
    IProviderStream target = runningContext.i();
    if (target != null) {
     target.oa(byteData);
    }
    if (item.printToFeed && runningContext.edr != null) {
     runningContext.edr.oa(byteData);
    }
   } catch(System.Exception e) {
    throw new TXk(item.eg(), TXp.P(e), item.source);
   }
  }
  internal static byte[] k(PrintKeyword item, TNv runningContext, bool replace) {
   byte[] data = null;
   string stringToPrint = k(item, runningContext);
   if (stringToPrint!=null)
   {
    if (replace)
    {
     data = Tso.E(stringToPrint);
    } else {
     data = Tso.L(stringToPrint);
    }
   }
   return data;
  }
  /// <summary>
  /// Literal items return the content text as it is. Otherwise a Tsk is built from the content on
  /// the first call and reused, so text added through E after that is not seen.
  /// </summary>
  internal static string k(PrintKeyword item, TNv runningContext) {
   string result = string.Empty;
   if (item.literal) {
    result = item.content.ToString();
   } else {
    if (item.expression == null) {
     item.expression = new Tsk(item.content.ToString() , item.source, false);
    }
    result = item.expression.G(runningContext);
   }
   return result;
  }
  public string eg() {
   return desc;
  }
  public void og(TlC context) {
   if (context is Tlp ) {
    this.F((Tlp) context);
    return;
   }
   context.E(eg());
  }
  /// <summary>
  /// Writes the content through R first. A non-literal expression with no dynamic part is evaluated
  /// here with a null context and emitted as a literal.
  /// </summary>
  private void F(Tlp context) {
   ((TlC) context).R(content.ToString()).i();
   dEB printContent = content;
   bool literal = this.literal;
   if (!literal) {
    Tsk _string = new Tsk(printContent.ToString() , source, false);
    if (!_string.O()) {
     ((TlC) context).R("No Dynamic content, the compiled code is optimized.").i();
     literal = true;
     printContent = new dEB(_string.G(null));
    }
   }
   // Content longer than 32768 is emitted as a buffer variable built in chunks. For example, 70000
   // gives appends at 0, 32768 and 65536, and Math.Min ends the last chunk at 70000.
   if (printContent.i() > 32768) {
    Tlm s = new Tlm();
    s.i = context.D("buffer");
    context.O("String ").O(s.i).O(" = \"\"").v();
    for (int i = 0; i < printContent.i(); i += 32768) {
     context.O(s.i).O(" += ").A(dEU.i(printContent, i, System.Math.Min(printContent.i(), i + 32768))).v();
    }
    context.O("MIRORELPrintKeyWord.Exec(");
    context.A("MIRORELPrintKeyWord", new object[] { eg(), s, printToFeed, literal }).O(", ");
    context.P().O(")").v();
    return;
   }
   context.O("MIRORELPrintKeyWord.Exec(");
   context.A("MIRORELPrintKeyWord",new object[] { eg(), printContent.ToString(), printToFeed, literal }).O(", ");
   context.P().O(")").v();
  }
  internal static TNm N = new TNm("print" , "mirorel:print", "api:print", "arc:print", new string[] {});
 }
 ///	  <summary>
 ///	  This class implements the 'push' feature which
 ///	  is available in the HTML-pipeline. It pushes a query to be
 ///	  matched against mirorel scripts.
 ///	  </summary>
 internal sealed class PushKeyword : TNN
 {
  private string desc;
  /// <summary>
  /// The attributes are matched by name: item and title exactly through dEU.R, and desc…, meta… and
  /// encod… by lower-cased prefix. The title and description expressions are not evaluated by k;
  /// they are only passed to the generated code.
  /// </summary>
  private Tsk encodingExpression;
  private Tsk descriptionExpression;
  private Tsk itemExpression;
  private Tsk pageMetaExpression;
  private Tsk titleExpression;
  /// <summary>
  /// Instance state that is overwritten on every run. It holds the query that was last handed to
  /// Gf.
  /// </summary>
  private TNC currentInputQuery;
  private TXs source;
  ///	  <summary>
  ///	  Creates a new push
  ///	  </summary>
  ///	  <param name="source">
  ///	  The XML element to read the setting from.
  ///	  </param>
  public PushKeyword(TXs source) {
   this.source = source;
   desc = R.A(source);
   dQw el = this.source.ebl.A();
   while (el.VI()) {
    TXl _node = (TXl)el.eZ();
    string name = _node.Q();
    string _string = _node.F();
    if (dEU.R(name , "item")) {
     itemExpression = new Tsk(_string , this.source);
    } else if (dEU.R(name , "title")) {
     titleExpression = new Tsk(_string , this.source);
    } else if (name.ToLower().StartsWith("desc")) {
     descriptionExpression = new Tsk(_string , this.source);
    } else if (name.ToLower().StartsWith("meta")) {
     pageMetaExpression = new Tsk(_string , this.source);
    } else if (name.ToLower().StartsWith("encod")) {
     encodingExpression = new Tsk(_string , this.source);
    } else {
     throw new TXk(eg(), "Unknown attribute " + name + ".", this.source);
    }
   }
  }
  ///	  <summary>
  ///	  Executes the push item.
  ///	  </summary>
  ///	  <param name="runningContext">
  ///	  Context to use when executing
  ///	  </param>
  public void oY(TNv runningContext) {
   runningContext.GN(this.source.ebo);
   runningContext.D(this);
   try {
    k(this , runningContext);
   } catch(ENT _throw) {
    runningContext.y(this , _throw);
    throw;
   } finally {
    runningContext.C(this);
   }
  }
  public static void k(PushKeyword item, TNv runningContext) {
   bool cdata = false;
   // Any value that evaluates to "cdata", in any case, marks the query with _cdata_description.
   if (item.encodingExpression != null && item.encodingExpression.G(runningContext).ToLower().Equals("cdata")) {
    cdata = true;
   }
   if (item.itemExpression != null) {
    item.currentInputQuery = runningContext.Gu(item.itemExpression.G(runningContext));
    if (item.currentInputQuery == null) {
     throw new TXk(item.eg() , "No such item " + item.itemExpression.G(runningContext) , item.source);
    }
    // Under edl.n, and when neither Tlz.B(40) nor Tlz.B(41) is set, a copy is made through TNC.B.
    // The original gets op("*"), and the copy is used from then on.
    if (runningContext.edl.n && !Tlz.B(40) && !Tlz.B(41)) {
     TNC _new = TNC.B(item.currentInputQuery , true);
     item.currentInputQuery.op("*");
     item.currentInputQuery = _new;
    }
   } else {
    // Without an item attribute, the query comes from runningContext.v().
    item.currentInputQuery = runningContext.v();
   }
   if (cdata) {
    item.currentInputQuery.Yc("_cdata_description" , "true");
   }
   TNC tempQuery = null;
   if (item.pageMetaExpression != null) {
    tempQuery = runningContext.Gu(item.pageMetaExpression.G(runningContext));
   }
   // Gh is paired with QJ in the finally block, and only when a meta query was found. Each Gh call
   // therefore gets exactly one QJ, even when Gf throws.
   if (tempQuery!=null) {
    runningContext.Gh(tempQuery);
   }
   try {
    runningContext.Gf(item.currentInputQuery);
   } finally {
    if (tempQuery!=null) {
     runningContext.QJ();
    }
   }
  }
  ///	  <summary>
  ///	  Gets the description of the item.
  ///	  </summary>
  ///	  <returns>
  ///	  The description of the item.
  ///	  </returns>
  public string eg() {
   return desc;
  }
  ///	  <summary>
  ///	  Returns the sourcecode which simulates the execution
  ///	  of this KeyWord.
  ///	  </summary>
  public void og(TlC context) {
   if (context is Tlp ) {
    this.A((Tlp) context);
    return;
   }
   context.E(eg());
  }
  /// <summary>
  /// Emits one MIRORELPushKeyWord.Exec call with the five expressions. When the element has
  /// children, their generated code goes into an execChildren method inside the call, between the
  /// comment markers as written. Otherwise a null argument marker is emitted in that place.
  /// </summary>
  private void A(Tlp context) {
   if (source != null) {
    context.y(source).i();
   }
   context.O("MIRORELPushKeyWord.Exec(");
   context.A("MIRORELPushKeyWord",new object[] { eg(), itemExpression, titleExpression, descriptionExpression, pageMetaExpression, encodingExpression });
   dQo allChildren = source.O();
   if (allChildren.B() > 0) {
    context.H(1).O("/*@*/) {/*@*/").i().s();
    context.O("/*@*/protected void execChildren/*@*//*#, delegate#*/(MIRORELIntContext ").O(context.k()).O(") throws MIRORELException {").i().s();
    dQw allc = allChildren.A();
    while (allc.VI())
    {
      TNN ci = (TNN)((TXs)allc.eZ()).q;
      if (ci!=null)
        ci.og(context);
    }

    context.L().O("}").i();
    context.u();
    context.L().O("/*@*/}/*@*//*#)#*/");
   } else {
    context.H(1).O("/*#, null#*/)");
   }
   context.O(", ");
   context.P().O(")").v();
  }
  internal static TNm R = new TNm("push" , "mirorel:push", "api:push", "arc:push", new string[] {});
 }
}
