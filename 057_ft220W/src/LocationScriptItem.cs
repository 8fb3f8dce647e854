using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using System.Security.Permissions;

namespace ft220W 
{
 ///	 <summary>
 ///	 This class represents a script item that is loaded from a location.
 ///	 </summary>
 internal class LocationScriptItem : TXv, TXw
 {
  private string location;
  private TXw parentItem;
  private TNv executionContext;
  private TNC prevQuery;
  private TNC prevData;
  private TNC prevInput;
  private bool pushed;
  protected internal TgE ees;
  private string strippedLocation = "";
  protected internal dQo c = new dQo();
  protected internal TNC eet = new TNC();
  ///	  <summary>
  ///	  Creates a new script item.
  ///	  </summary>
  ///	  <param name="connection">
  ///	  The connection to use when executing
  ///	  </param>
  ///	  <param name="location">
  ///	  The location of the script item.
  ///	  </param>
  ///	  <param name="id">
  ///	  The id of the item
  ///	  </param>
  public LocationScriptItem(TNv connection , string location , string id) {
   bool resource = false;
   bool compiled = false;
   bool database = false;
   bool template = false;
   // Prefixes are tested in order and only the first match is stripped. A location with no known
   // prefix is used as given.
   if (location.StartsWith("resource://")) {
    strippedLocation = dEU.s(location , "resource://".Length);
    resource = true;
   }
   else
   if (location.StartsWith("jar://")) {
    strippedLocation = dEU.s(location , "jar://".Length);
   }
   else
   if (location.StartsWith("compiled://")) {
    strippedLocation = dEU.s(location , "compiled://".Length);
    compiled = true;
   }
   else
   if (location.StartsWith("database://")) {
    strippedLocation = dEU.s(location , "database://".Length);
    database = true;
   }
   else
   if (location.StartsWith("template://")) {
    strippedLocation = dEU.s(location , "template://".Length);
    template = true;
   }
   else {
    strippedLocation = location;
   }
   // The query part of the location is parsed into eet here; the returned value, not
   // strippedLocation, is what the loaders below use.
   this.location = Tls.P(strippedLocation , eet);
   if (!template && this.location != null) {
    if (this.location.EndsWith(".xlsx") || this.location.EndsWith(".xltx")) {
     template = true;
    }
   }
   // Precedence is compiled, database, template, connection text, existing file, registered
   // compiled class, and last a resource.
   if (compiled) {
    this.ees = new CompiledScript(this.location , id);
   }
   else if (database) {
    // Database scripts are built from text fetched through the connection under the stripped
    // location, not from a file.
    this.ees = new TsN((string) null);
    ((TsN) this.ees).B(null , this.location , Tls.lA(connection , strippedLocation) , null , null);
   }
   else if (template) {
    IProviderStream templateData = connection==null?null:connection.R(this.location);
    if (templateData!=null) {
     this.ees = new TmU(this.location , new dQE(this.location).G());
     ((TmU) this.ees).P(templateData);
    } else {
     this.ees = new TmU(this.location , id);
     ((TmU) this.ees).i();
    }
   } else if (!resource) {
    string resourceText = connection==null?null:connection.k(this.location);
    if (resourceText != null) {
     this.ees = new TsN((string) null);
     string resourceType = new dQE(this.location).G();
     ((TsN) this.ees).B(resourceType , this.location , resourceText , null , null);
    } else if (new dQE(this.location).m()) {
     if (Tls.Q(id)) {
      this.ees = new TsN(this.location);
     } else {
      this.ees = new TsN(this.location , id);
     }
     ((TsN) this.ees).D();
    } else {
     string nodeName = Tls.TO(this.location);
     // A compiled class is used only when the connection's library resolves the dotted name built
     // from the node name; otherwise the location is loaded as a script file.
     if (connection != null && connection.F().Ya(TlC.s(nodeName) + "." + TlC.v(nodeName) , 5) != null) {
      this.ees = new CompiledScript(nodeName , id);
     } else {
      if (Tls.Q(id)) {
       this.ees = new TsN(this.location);
      } else {
       this.ees = new TsN(this.location , id);
      }
      ((TsN) this.ees).D();
     }
    }
   } else {
    this.ees = new TsN((string) null);
    ((TsN) this.ees).B(null , this.location , Tls.P(this.location) , null , null);
   }

  }
  ///	  <summary>
  ///	  Creates a new script item.
  ///	  </summary>
  ///	  <param name="connection">
  ///	  The connection to use when executing
  ///	  </param>
  ///	  <param name="location">
  ///	  The location of the script item.
  ///	  </param>
  public LocationScriptItem(TNv connection , string location) : this(connection, location, null) {}
  /// <summary>
  /// The query is re-parsed from strippedLocation, so any query given in the original location is
  /// replaced rather than merged.
  /// </summary>
  public void oJ(string queryString) {
   eet = new TNC();
   Tls.P(strippedLocation + queryString , eet);
  }
  ///	  <summary>
  ///	  Executes the script item.
  ///	  </summary>
  ///	  <param name="context">
  ///	  The context to use when executing.
  ///	  </param>
  ///	  <param name="childMode">
  ///	  True if the item is executed as a child item. In this case the
  ///	  current output and form id are carried over.
  ///	  </param>
  public virtual void XK(TNv context, bool childMode) {
   // Start binds a compiled item to its target before ees.eh() is used below.
   Start(context);
   IProviderStream prevFormId = null;
   IProviderStream prevOut = null;
   // The caller's input, query, parent item and data are saved here because XI later pushes
   // results through them.
   prevInput = context.v();
   prevQuery = context.C();
   parentItem = context.L();
   prevData = context.G();
	 this.executionContext = context;
   // Entered here and balanced by the call in the finally block, so it is undone even when the
   // script throws.
   this.executionContext.edl.L.k(ees.eh());
   if (childMode) {
    prevOut = context.edr;
    prevFormId = context.Qo();
   }
   TNv runningContext = this.executionContext.R((TXw) this , prevOut , prevFormId);
   runningContext.edl = this.executionContext.edl;
   // Only keys listed in edl.b are copied into the new context, and only those with a non-null
   // value.
   for (int i=0; i < runningContext.edl.b.B(); i++) {
    string _key = (string) this.executionContext.edl.b.v(i);
    if (this.executionContext.w.Q(_key) != null)
     runningContext.w.i(_key, this.executionContext.w.Q(_key));
   }
   TNC input = runningContext.x("_input");
   // The item's own query parameters are merged before the caller's query, so that order decides
   // which value a name ends up with.
   input.oe(eet);
   input.oe(prevQuery);
   runningContext.QK();
   runningContext.edq = context.edq;
   // The debug list is reset on every run so results from an earlier run are not reported again.
   c = new dQo();
   try {
    ees.oo(runningContext);
    if (c != null && c.B() > 0)
    {
     ees.eh().C().A(context , c);
    }
   }
   finally {
    // pushed is set by XI; the context push made there is popped once the run ends.
    if (pushed) {
     this.executionContext.QJ();
     pushed = false;
    }
    this.executionContext.edl.L.R();
    // In child mode the output and form id the child left behind are handed back to the caller
    // even on failure.
    if (childMode) {
     context.edr = runningContext.edr;
     context.GD(runningContext.Qo());
    }
   }
  }
  ///	  <summary>
  ///	  Executes the script item.
  ///	  </summary>
  ///	  <param name="context">
  ///	  The context to use when executing.
  ///	  </param>
  ///	  <param name="data">
  ///	  A list of items containing initial data. This data item replaces
  ///	  the current input query.
  ///	  </param>
  public virtual void XI(TNv context, TNC data) {
   // Results reach the parent through the saved input item, which is cleared before and after each
   // push so no attributes carry over.
   prevInput.op(null);
   prevInput.YI(data, false);
   TNC queryObjectToReplace = context.A();
   TNC dataContainer = context.G();
   // The current data is merged into the query item only when the two are different objects, so an
   // item is never merged into itself.
   if (queryObjectToReplace != dataContainer) {
    queryObjectToReplace.oe(dataContainer);
   }
	 this.executionContext.Gh(queryObjectToReplace);
   pushed = true;
   parentItem.XI(this.executionContext , prevInput);
   prevInput.op(null);
   if (ees.eh() != null && ees.eh().C() != null) {
    CacheKeyword debug = ees.eh().C();
    if (!debug.B() && debug.dyh) {
     // The first recorded result is preceded by a copy of the data the run started with.
     if (c.B() == 0) {
      c.Add(TNC.F(prevData,false));
     }
     c.Add(TNC.F(data,false));
    }
   }
  }
  public TNh of(TNv context) {
   Start(context);
   return ees.eh().y();
  }
  private void Start(TNv context) {
   TgE itemtoRun = ees;
   if (itemtoRun is CompiledScript)
   {
    CompiledScript scriptitem = (CompiledScript) itemtoRun;
    if (!scriptitem.F()) {
     scriptitem.i(context);
    }
   }
  }
 }
}
