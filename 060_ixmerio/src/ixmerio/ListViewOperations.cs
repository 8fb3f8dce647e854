/*
 * Builds and sends list view requests (AddView, DeleteView, GetView, GetViewCollection and
 * UpdateView) through the inherited SOAP client. Callers first store the list name, view id, view
 * name, type, fields and query through the short setters, then call one of the five action
 * methods. Each action method records an action code, checks the fields its request needs and
 * hands over to Execute, which checks the list name and writes the parameters for that code. jj
 * returns the request fields, action and row limit to their defaults, and eO serves extra
 * properties such as RowLimit, StoreViews and indexed view data.
 */
using System;
using System.Collections.Generic;

namespace ixmerio { 
  internal class ListViewOperations : ixmerio.SoapClientBase {
    public ListViewOperations() : this(null, null) {
    }
    public ListViewOperations(object source) : this(source, null) {
    }
    /// <summary>
    /// Sent as makeViewDefault on add and as the DefaultView attribute on update; jj sets it back
    /// to false.
    /// </summary>
    private bool isDefaultView = false;
    private ixmerio.TextBuffer listName = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer viewName = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer viewId = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer viewUrl = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer viewType = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer viewFields = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer query = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer responsePath = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer calendarViewData = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer calendarViewStyles = new ixmerio.TextBuffer();
    private ixmerio.TextBuffer rawEntry = new ixmerio.TextBuffer();
    /// <summary>
    /// Per-view result lists that eO reads by index; only GetViewCollection with storeViews set
    /// touches them here, and jj leaves them as they are.
    /// </summary>
    private ixmerio.StringList viewIds = new ixmerio.StringList();
    private ixmerio.StringList viewNames = new ixmerio.StringList();
    private ixmerio.StringList viewTypes = new ixmerio.StringList();
    private ixmerio.StringList viewUrls = new ixmerio.StringList();
    private ixmerio.StringList viewDefaults = new ixmerio.StringList();
    private ixmerio.ServiceClientOwner owner = null;
    /// <summary>
    /// Action code read by Execute: 1 add, 2 delete, 3 get, 4 get collection, 5 update. The value 0
    /// set by jj matches no case.
    /// </summary>
    private int action = 0;
    /// <summary>
    /// Starts at 0, but jj, run from the constructor, sets it to 100; the RowLimit property can
    /// change it.
    /// </summary>
    private int rowLimit = 0;
    /// <summary>
    /// Not reset by jj, so a StoreViews setting carries over between requests.
    /// </summary>
    private bool storeViews = false;
    /// <summary>
    /// The source is kept as owner only when it is a ServiceClientOwner; any other object is ignored. jj runs last
    /// so every field starts from its reset state.
    /// </summary>
    public ListViewOperations(object source, object settings) : base(settings) {
      bool isOwner = source is ixmerio.ServiceClientOwner;
      if (isOwner) {
        this.owner = (ixmerio.ServiceClientOwner)(source);
      }
      this.jj();
    }
    public string R() {
      return this.listName.M();
    }
    public string U() {
      return this.query.M();
    }
    public string T() {
      return this.viewName.M();
    }
    public string L() {
      return this.viewId.M();
    }
    public string n() {
      return this.viewType.M();
    }
    public string V() {
      return this.viewFields.M();
    }
    public void P(string value) {
      this.listName.y(value);
    }
    public void G(string value) {
      this.query.y(value);
    }
    public void w(string value) {
      this.viewName.y(value);
    }
    public void s(string value) {
      this.viewId.y(value);
    }
    public void h(string value) {
      this.viewType.y(value);
    }
    public void x(string value) {
      this.viewFields.y(value);
    }
    public bool I() {
      return this.isDefaultView;
    }
    public void B(bool value) {
      this.isDefaultView = value;
    }
    /// <summary>
    /// Each check below throws WebServiceException with its own code (901 to 906) when the field is empty, before
    /// any request is built.
    /// </summary>
    private void CheckList() {
      bool isEmpty = this.listName.K() == 0;
      if (isEmpty) {
        throw new ixmerio.WebServiceException(903, "List not specified.");
      }
    }

    private void CheckViewName() {
      bool isEmpty = this.viewName.K() == 0;
      if (isEmpty) {
        throw new ixmerio.WebServiceException(901, "ViewName not specified.");
      }
    }

    private void CheckViewId() {
      bool isEmpty = this.viewId.K() == 0;
      if (isEmpty) {
        throw new ixmerio.WebServiceException(902, "ViewId not specified.");
      }
    }

    private void CheckViewFields() {
      bool isEmpty = this.viewFields.K() == 0;
      if (isEmpty) {
        throw new ixmerio.WebServiceException(904, "ViewFields not specified.");
      }
    }

    private void CheckViewType() {
      // The view type must match one of three names through x, otherwise 906 is thrown; AddView
      // and UpdateView both run this check.
      bool isValid = this.viewType.x("Calendar") || this.viewType.x("Grid") || this.viewType.x("Html");
      if (!isValid) {
        throw new ixmerio.WebServiceException(906, "Invalid ViewType. ViewType must be one of the values \"Calendar\", \"Grid\" or \"Html\".");
      }
    }

    /// <summary>
    /// Turns the comma-separated viewFields into markup, so "Title,Created" yields
    /// &lt;ViewFields&gt;&lt;FieldRef Name="Title" /&gt;&lt;FieldRef Name="Created"
    /// /&gt;&lt;/ViewFields&gt;. The opening tag goes in through y, the call the setters use to
    /// store a value, and each later piece goes in through E.
    /// </summary>
    private void BuildViewFields(ixmerio.TextBuffer builder) {
      ixmerio.TextSplitter fields = new ixmerio.TextSplitter(this.viewFields.M(), ",");
      builder.y("<ViewFields>");
      while (fields.c()) {
        builder.E("<FieldRef Name=\"");
        builder.E(fields.R());
        builder.E("\" />");
      }
      builder.E("</ViewFields>");
    }

    /// <summary>
    /// With the default row limit of 100 this writes &lt;RowLimit
    /// Paged='TRUE'&gt;100&lt;/RowLimit&gt;. Execute reads the view fields markup out with M before
    /// calling this on the same buffer.
    /// </summary>
    private void BuildRowLimit(ixmerio.TextBuffer builder) {
      builder.y("<RowLimit Paged='TRUE'>");
      builder.s(this.rowLimit);
      builder.E("</RowLimit>");
    }

    /// <summary>
    /// Writes name='value' with a leading space only when YCB.K reports a non-empty value, and
    /// escapes the value with SecurityElement.Escape; for DisplayName "A&amp;B" it appends "
    /// DisplayName='A&amp;amp;B'".
    /// </summary>
    private void AppendAttribute(string name, string value, ixmerio.TextBuffer builder) {
      bool hasValue = (((YCB)(this)).K(value) > 0);
      if (hasValue) {
        builder.E(" ");
        builder.E(name);
        builder.E("='");
        builder.E(System.Security.SecurityElement.Escape(value));
        builder.E("'");
      }
    }

    /// <summary>
    /// Collects the view attributes for UpdateView. DefaultView is always written, as TRUE or
    /// FALSE, while Name (taken from the view id), Type, DisplayName and Url are left out when
    /// empty. The joined string goes to n with the element name View and an empty third argument.
    /// </summary>
    private void BuildViewProperties() {
      ixmerio.TextBuffer attributes = new ixmerio.TextBuffer();
      this.AppendAttribute("Name", this.viewId.M(), attributes);
      this.AppendAttribute("DefaultView", (this.isDefaultView ? "TRUE" : "FALSE"), attributes);
      this.AppendAttribute("Type", this.viewType.M(), attributes);
      this.AppendAttribute("DisplayName", this.viewName.M(), attributes);
      this.AppendAttribute("Url", this.viewUrl.M(), attributes);
      this.n("View", attributes.M(), "");
    }

    /// <summary>
    /// Runs after the public action method has set action and done its own checks. q is called and
    /// then the list is checked, so every action needs a list name; an action code outside 1 to 5
    /// builds nothing.
    /// </summary>
    private void Execute() {
      ixmerio.TextBuffer buffer = new ixmerio.TextBuffer();
      this.q();
      this.CheckList();
      int currentAction = this.action;
      switch (currentAction) {
          case 1:
            // AddView passes the display name as viewName, while the other actions send viewId
            // under that parameter name.
            this.R("AddView", this.responsePath);
            this.L("listName", this.listName.M());
            this.L("viewName", this.viewName.M());
            this.BuildViewFields(buffer);
            this.s("viewFields", buffer.M());
            this.s("query", this.query.M());
            this.BuildRowLimit(buffer);
            this.s("rowLimit", buffer.M());
            this.L("type", this.viewType.M());
            this.L("makeViewDefault", (this.isDefaultView ? "true" : "false"));
            this.E(this.p.M());
            break;
              
          case 2:
            this.R("DeleteView", this.responsePath);
            this.L("listName", this.listName.M());
            this.L("viewName", this.viewId.M());
            this.E(this.p.M());
            break;
              
          case 3:
            this.R("GetView", this.responsePath);
            this.L("listName", this.listName.M());
            this.L("viewName", this.viewId.M());
            // GetView registers the Query and ViewFields nodes under the response path as query
            // and viewfields, then reads from the View node through w.
            this.I(this.responsePath.M() + "/View/Query/", "query");
            this.I(this.responsePath.M() + "/View/ViewFields/", "viewfields");
            this.w(this.p.M(), this.responsePath.M() + "/View/");
            break;
              
          case 4:
            // The five view lists are passed through V only when StoreViews is set;
            // GetViewCollection then reads every child of Views through w.
            bool store = this.storeViews;
            if (store) {
              this.viewIds.V();
              this.viewNames.V();
              this.viewTypes.V();
              this.viewUrls.V();
              this.viewDefaults.V();
            }
            this.R("GetViewCollection", this.responsePath);
            this.L("listName", this.listName.M());
            this.w(this.p.M(), this.responsePath.M() + "/Views/*/");
            break;
              
          case 5:
            this.R("UpdateView", this.responsePath);
            this.L("listName", this.listName.M());
            this.L("viewName", this.viewId.M());
            // UpdateView sends the view attributes, then the query, fields and row limit.
            // makeViewDefault is not sent here, because the default flag goes out as the
            // DefaultView attribute.
            this.BuildViewProperties();
            this.s("query", this.query.M());
            this.BuildViewFields(buffer);
            this.s("viewFields", buffer.M());
            this.BuildRowLimit(buffer);
            this.s("rowLimit", buffer.M());
            this.E(this.p.M());
            break;
      }
    }
    /// <summary>
    /// Calls the base reset first and recreates any buffer that is null so the clears below can
    /// run. It then empties every buffer and restores isDefaultView false, action 0 and rowLimit
    /// 100.
    /// </summary>
    public override void jj() {
      base.jj();
      bool isMissing = this.listName == null;
      if (isMissing) {
        this.listName = new ixmerio.TextBuffer();
      }
      isMissing = this.viewName == null;
      if (isMissing) {
        this.viewName = new ixmerio.TextBuffer();
      }
      isMissing = this.viewId == null;
      if (isMissing) {
        this.viewId = new ixmerio.TextBuffer();
      }
      isMissing = this.viewUrl == null;
      if (isMissing) {
        this.viewUrl = new ixmerio.TextBuffer();
      }
      isMissing = this.viewType == null;
      if (isMissing) {
        this.viewType = new ixmerio.TextBuffer();
      }
      isMissing = this.rawEntry == null;
      if (isMissing) {
        this.rawEntry = new ixmerio.TextBuffer();
      }
      isMissing = this.viewFields == null;
      if (isMissing) {
        this.viewFields = new ixmerio.TextBuffer();
      }
      isMissing = this.query == null;
      if (isMissing) {
        this.query = new ixmerio.TextBuffer();
      }
      isMissing = this.responsePath == null;
      if (isMissing) {
        this.responsePath = new ixmerio.TextBuffer();
      }
      isMissing = this.calendarViewData == null;
      if (isMissing) {
        this.calendarViewData = new ixmerio.TextBuffer();
      }
      isMissing = this.calendarViewStyles == null;
      if (isMissing) {
        this.calendarViewStyles = new ixmerio.TextBuffer();
      }
      this.listName.c();
      this.viewName.c();
      this.viewId.c();
      this.viewUrl.c();
      this.viewType.c();
      this.viewFields.c();
      this.query.c();
      this.rawEntry.c();
      this.responsePath.c();
      this.calendarViewData.c();
      this.calendarViewStyles.c();
      this.isDefaultView = false;
      this.action = 0;
      this.rowLimit = 100;
    }
    /// <summary>
    /// action is set before the checks, so a failed check leaves the new code in place until the
    /// next action method or jj.
    /// </summary>
    public void bR() {
      this.action = 1;
      this.CheckViewName();
      this.CheckViewFields();
      this.CheckViewType();
      this.Execute();
    }
    /// <summary>
    /// Delete, get and update identify the view by viewId and need it set, while bL needs only the
    /// list name.
    /// </summary>
    public void bU() {
      this.action = 2;
      this.CheckViewId();
      this.Execute();
    }
    public void bT() {
      this.action = 3;
      this.CheckViewId();
      this.Execute();
    }
    public void bL() {
      this.action = 4;
      this.Execute();
    }
    public void bn() {
      this.action = 5;
      this.CheckViewId();
      this.CheckViewType();
      this.Execute();
    }
    /// <summary>
    /// RowLimit and StoreViews can be read or written: when c() holds, the current value is
    /// returned as text such as "100" or "True"; otherwise the new value is taken from the property
    /// and "" is returned. The other names here match only when c() holds.
    /// </summary>
    protected internal override string eO(ixmerio.ClientProperty property) {
      int index;
      string result;
      bool matches = property.F("RowLimit");
      if (matches) {
        matches = property.c();
        if (matches) {
          result = "" + (this.rowLimit);
          return result;
        }
        this.rowLimit = property.F();
        return "";
      }
      matches = property.F("CalendarViewData") && property.c();
      if (matches) {
        result = this.calendarViewData.M();
        return result;
      }
      matches = property.F("CalendarViewStyles") && property.c();
      if (matches) {
        result = this.calendarViewStyles.M();
        return result;
      }
      matches = property.F("StoreViews");
      if (matches) {
        matches = property.c();
        if (matches) {
          result = "" + (this.storeViews);
          return result;
        }
        this.storeViews = property.y();
        return "";
      }
      matches = property.F("ViewCount") && property.c();
      if (matches) {
        result = "" + (this.viewIds.D());
        return result;
      }
      // Indexed reads use property.q() as the index and return "" when it is greater than the
      // list's D() count.
      matches = property.F("ViewId") && property.c();
      if (matches) {
        index = property.q();
        matches = index <= this.viewIds.D();
        if (!matches) {
          return "";
        }
        result = this.viewIds.F(index);
        return result;
      }
      matches = property.F("ViewName") && property.c();
      if (matches) {
        index = property.q();
        matches = index <= this.viewNames.D();
        if (!matches) {
          return "";
        }
        result = this.viewNames.F(index);
        return result;
      }
      matches = property.F("ViewType") && property.c();
      if (matches) {
        index = property.q();
        matches = index <= this.viewTypes.D();
        if (!matches) {
          return "";
        }
        result = this.viewTypes.F(index);
        return result;
      }
      matches = property.F("ViewURL") && property.c();
      if (matches) {
        index = property.q();
        matches = index <= this.viewUrls.D();
        if (!matches) {
          return "";
        }
        result = this.viewUrls.F(index);
        return result;
      }
      matches = property.F("ViewIsDefault") && property.c(); 
      if (matches) {
        index = property.q();
        matches = index <= this.viewDefaults.D();
        if (!matches) {
          return "";
        }
        result = this.viewDefaults.F(index);
        return result;
      }
      matches = property.F("RawEntry") && property.c();
      if (matches) {
        result = this.rawEntry.M();
        return result;
      }
      result = base.eO(property);
      return result;
    }
  }
}
