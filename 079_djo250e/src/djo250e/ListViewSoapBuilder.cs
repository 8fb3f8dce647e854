/*
 * Builds SOAP request bodies for list-view web service calls. Setters store request values in text
 * buffers, and each public action method records an action code, checks the values it needs and
 * calls buildDoc, which writes that operation's parameters and the paths used to map the response.
 * ZG then serves properties such as ViewCount and indexed ViewName back to callers from five
 * per-view lists. rr empties the request buffers and action state, and the constructor runs it.
 */
using System;

namespace djo250e
{
    internal class ListViewSoapBuilder : ynB
    {
        /// <summary>
        /// Action codes kept in mActionType and switched on in buildDoc; rr resets the code to 0,
        /// which matches no case, so nothing operation-specific is written until an action method
        /// sets one.
        /// </summary>
        private const int ActionAdd = 1;
        private const int ActionDelete = 2;
        private const int ActionGet = 3;
        private const int ActionCollect = 4;
        private const int ActionUpdate = 5;

        public ListViewSoapBuilder() : this((object)null, (object)null)
        {
        }

        public ListViewSoapBuilder(object dataSource) : this(dataSource, (object)null)
        {
        }

        /// <summary>
        /// Request-side buffers filled by the setters and emptied by rr; SharedDocElem holds the
        /// display name, which AddView sends as viewName.
        /// </summary>
        private Gjn SharedDocElem = new Gjn();
        private Gjn ListNameElem = new Gjn();
        private Gjn ViewNameElem = new Gjn();
        private Gjn URLElem = new Gjn();
        private Gjn TypeElem = new Gjn();
        private Gjn ViewFieldsElem = new Gjn();
        private Gjn QueryElem = new Gjn();
        private Gjn ActionsElem = new Gjn();
        private Gjn CalendarViewDataElem = new Gjn();
        private Gjn CalendarViewStylesElem = new Gjn();
        private Gjn RawEntryElem = new Gjn();

        /// <summary>
        /// Per-view result lists that ZG reads by index; rr leaves them alone, and Collect calls
        /// M() on them only when StoreViews is set.
        /// </summary>
        private GjM mViewList = new GjM();
        private GjM mNameList = new GjM();
        private GjM mTypeList = new GjM();
        private GjM mURLList = new GjM();
        private GjM mDefaultList = new GjM();

        /// <summary>
        /// Set only when the constructor's data source is a yzV; any other object leaves it null.
        /// </summary>
        private yzV mWebService = null;
        private bool mMakeDefault;
        private int mActionType;
        /// <summary>
        /// Read and written through the StoreViews property in ZG and not reset by rr.
        /// </summary>
        private bool mRefreshViews;

        public ListViewSoapBuilder(object dataSource, object parent) : base(parent)
        {
            if (dataSource is yzV)
            {
                mWebService = (yzV)dataSource;
            }
            // rr runs last, so buffers and action state start empty for every constructor, since
            // the shorter ones chain here.
            rr();
        }

        public string getViewFields()
        {
            return this.ViewFieldsElem.u();
        }

        public void setQuery(string Q)
        {
            this.QueryElem.P(Q);
        }

        public void setListName(string ln)
        {
            this.ListNameElem.P(ln);
        }

        public void setDisplayName(string dn)
        {
            this.SharedDocElem.P(dn);
        }

        public void setViewFields(string vf)
        {
            this.ViewFieldsElem.P(vf);
        }

        public void setViewName(string vn)
        {
            this.ViewNameElem.P(vn);
        }

        public void setType(string t)
        {
            this.TypeElem.P(t);
        }

        public void setMakeDefault(bool f)
        {
            this.mMakeDefault = f;
        }

        /// <summary>
        /// Each check treats a buffer whose R() is 0 as unset and throws through GjG; checkViewName
        /// uses GjG.y with the ViewID name instead of a message.
        /// </summary>
        private void checkListName()
        {
            if (ListNameElem.R() == 0)
            {
                throw GjG.q("Column List not specified.", new string[0]);
            }
        }

        private void checkDisplayName()
        {
            if (this.SharedDocElem.R() == 0)
            {
                throw GjG.q("Column Name not specified.", new string[0]);
            }
        }

        private void checkViewName()
        {
            if (this.ViewNameElem.R() == 0)
            {
                throw GjG.y("ViewID");
            }
        }

        private void checkViewFields()
        {
            if (this.ViewFieldsElem.R() == 0)
            {
                throw GjG.q("Column Fields not specified.", new string[0]);
            }
        }

        /// <summary>
        /// Splits the view-fields string on commas and writes one FieldRef per entry, e.g.
        /// "Title,Author" gives &lt;ViewFields&gt;&lt;FieldRef Name="Title" /&gt;&lt;FieldRef
        /// Name="Author" /&gt;&lt;/ViewFields&gt;.
        /// </summary>
        private void AddFields(Gjn views)
        {
            QzK flds = new QzK(this.ViewFieldsElem.u(), ",");
            views.P("<ViewFields>");
            while (flds.u())
            {
                views.H("<FieldRef Name=\"");
                views.H(flds.M());
                views.H("\" />");
            }
            views.H("</ViewFields>");
        }

        /// <summary>
        /// Appends an attribute only when e(v) is positive, e.g. ("Name", "All") adds " Name='All'"
        /// with its leading space; an empty value adds nothing, so unset fields are left out of the
        /// View element.
        /// </summary>
        private void addToActions(string p, string v, Gjn doc)
        {
            if (this.e(v) > 0)
            {
                doc.H(" ");
                doc.H(p);
                doc.H("='");
                doc.H(v);
                doc.H("'");
            }
        }

        /// <summary>
        /// Builds the single View element for UpdateView; DefaultView is written as TRUE or FALSE
        /// from mMakeDefault, while Name, Type, DisplayName and Url appear only when set.
        /// </summary>
        private void buildActions()
        {
            Gjn actions = new Gjn();
            this.addToActions("Name", this.ViewNameElem.u(), actions);
            this.addToActions("DefaultView", this.mMakeDefault ? "TRUE" : "FALSE", actions);
            this.addToActions("Type", this.TypeElem.u(), actions);
            this.addToActions("DisplayName", this.SharedDocElem.u(), actions);
            this.addToActions("Url", this.URLElem.u(), actions);
            this.w("View", actions.u(), "");
        }

        /// <summary>
        /// Common to every action: after g() it requires a list name, so any operation fails before
        /// writing parameters when no list is set.
        /// </summary>
        private void buildDoc()
        {
            Gjn views = new Gjn();
            this.g();
            this.checkListName();

            switch (this.mActionType)
            {
                case ActionAdd:
                    // AddView takes viewName from the display name rather than ViewNameElem and
                    // writes the query even when it is empty; the reply is mapped from the View
                    // element under the action path.
                    this.u("AddView", ActionsElem);
                    this.a("listName", this.ListNameElem.u());
                    this.a("viewName", this.SharedDocElem.u());
                    this.AddFields(views);
                    this.z("viewFields", views.u());
                    this.z("query", this.QueryElem.u());
                    this.a("type", this.TypeElem.u());
                    this.a("makeViewDefault", this.mMakeDefault ? "true" : "false");
                    this.F(base.W.u(), this.ActionsElem.u() + "/View/");
                    break;

                case ActionDelete:
                    this.u("DeleteView", ActionsElem);
                    this.a("listName", this.ListNameElem.u());
                    this.a("viewName", this.ViewNameElem.u());
                    this.z(base.W.u());
                    break;

                case ActionGet:
                    this.u("GetView", ActionsElem);
                    this.a("listName", this.ListNameElem.u());
                    this.a("viewName", this.ViewNameElem.u());
                    // GetView maps the returned query and view-fields markup into the query and
                    // viewfields properties before the View element itself is mapped.
                    this.e(ActionsElem.u() + "/View/Query/", "query");
                    this.e(ActionsElem.u() + "/View/ViewFields/", "viewfields");
                    this.F(base.W.u(), this.ActionsElem.u() + "/View/");
                    break;

                case ActionCollect:
                    // With StoreViews set, M() is called on all five per-view lists before the
                    // collection request, whose reply is mapped from every child of Views.
                    if (this.mRefreshViews)
                    {
                        this.mViewList.M();
                        this.mNameList.M();
                        this.mTypeList.M();
                        this.mURLList.M();
                        this.mDefaultList.M();
                    }
                    this.u("GetViewCollection", ActionsElem);
                    this.a("listName", this.ListNameElem.u());
                    this.F(base.W.u(), this.ActionsElem.u() + "/Views/*/");
                    break;

                case ActionUpdate:
                    this.u("UpdateView", ActionsElem);
                    this.a("listName", this.ListNameElem.u());
                    this.a("viewName", this.ViewNameElem.u());
                    this.buildActions();
                    // Query and view fields are optional for UpdateView and are written only when
                    // jY is false for them, after the View attributes from buildActions.
                    if (!TextUtil.jY(this.QueryElem.u()))
                    {
                        this.z("query", this.QueryElem.u());
                    }
                    if (!TextUtil.jY(ViewFieldsElem.u()))
                    {
                        this.AddFields(views);
                        this.z("viewFields", views.u());
                    }
                    this.z(base.W.u());
                    break;
            }
        }

        /// <summary>
        /// Recreates any missing buffer, calls v() on each one and resets mMakeDefault and the
        /// action code; the per-view lists and mRefreshViews are kept, so stored results survive a
        /// reset.
        /// </summary>
        public override void rr()
        {
            base.rr();

            if (SharedDocElem == null)
            {
                SharedDocElem = new Gjn();
            }
            if (ListNameElem == null)
            {
                ListNameElem = new Gjn();
            }
            if (ViewNameElem == null)
            {
                ViewNameElem = new Gjn();
            }
            if (URLElem == null)
            {
                URLElem = new Gjn();
            }
            if (TypeElem == null)
            {
                TypeElem = new Gjn();
            }
            if (RawEntryElem == null)
            {
                RawEntryElem = new Gjn();
            }
            if (this.ActionsElem == null)
            {
                ActionsElem = new Gjn();
            }
            if (QueryElem == null)
            {
                QueryElem = new Gjn();
            }
            if (ViewFieldsElem == null)
            {
                ViewFieldsElem = new Gjn();
            }
            if (CalendarViewDataElem == null)
            {
                CalendarViewDataElem = new Gjn();
            }
            if (CalendarViewStylesElem == null)
            {
                CalendarViewStylesElem = new Gjn();
            }
            this.SharedDocElem.v();
            this.ListNameElem.v();
            this.ViewNameElem.v();
            this.URLElem.v();
            this.TypeElem.v();
            this.QueryElem.v();
            this.ViewFieldsElem.v();
            this.RawEntryElem.v();
            this.ActionsElem.v();
            this.CalendarViewDataElem.v();
            this.CalendarViewStylesElem.v();

            this.mMakeDefault = false;
            this.mActionType = 0;
        }

        /// <summary>
        /// Issues AddView, which needs a display name and view fields on top of the list name
        /// checked in buildDoc.
        /// </summary>
        public void UpdateExtended()
        {
            this.mActionType = ActionAdd;
            this.checkDisplayName();
            this.checkViewFields();
            this.buildDoc();
            return;
        }

        /// <summary>
        /// Delete, Get and Update each require a view name; Collect needs only the list name.
        /// </summary>
        public void Delete()
        {
            this.mActionType = ActionDelete;
            this.checkViewName();
            this.buildDoc();
            return;
        }

        public void Get()
        {
            this.mActionType = ActionGet;
            this.checkViewName();
            this.buildDoc();
            return;
        }

        public void Collect()
        {
            this.mActionType = ActionCollect;
            this.buildDoc();
            return;
        }

        public void Update()
        {
            this.mActionType = ActionUpdate;
            this.checkViewName();
            this.buildDoc();
            return;
        }

        /// <summary>
        /// Most branches answer only when parser.N() is true, and anything unmatched goes to
        /// base.ZG. StoreViews can also be written: a write sets mRefreshViews from parser.q() and
        /// returns an empty string.
        /// </summary>
        protected internal override String ZG(Gjr parser)
        {
            String s;
            int i;
            if (parser.e("CalendarViewData") && parser.N())
            {
                s = CalendarViewDataElem.u();
            }
            else if (parser.e("CalendarViewStyles") && parser.N())
            {
                s = CalendarViewStylesElem.u();
            }
            else if (parser.e("StoreViews"))
            {
                if (parser.N())
                {
                    s = this.mRefreshViews + "";
                }
                else
                {
                    this.mRefreshViews = parser.q();
                    s = "";
                }
            }
            else if (parser.e("ViewCount") && parser.N())
            {
                s = mViewList.i() + "";
            }
            else if (parser.e("ViewId") && parser.N())
            {
                // An index from parser.g() above the list's i() count yields an empty string;
                // otherwise O(i) supplies the value. Names, types, URLs and default flags follow
                // the same pattern.
                i = parser.g();
                if (i > mViewList.i())
                {
                    s = "";
                }
                else
                {
                    s = mViewList.O(i);
                }
            }
            else if (parser.e("ViewName") && parser.N())
            {
                i = parser.g();
                if (i > mNameList.i())
                {
                    s = "";
                }
                else
                {
                    s = mNameList.O(i);
                }
            }
            else if (parser.e("ViewType") && parser.N())
            {
                i = parser.g();
                if (i > mTypeList.i())
                {
                    s = "";
                }
                else
                {
                    s = mTypeList.O(i);
                }
            }
            else if (parser.e("ViewURL") && parser.N())
            {
                i = parser.g();
                if (i > mURLList.i())
                {
                    s = "";
                }
                else
                {
                    s = mURLList.O(i);
                }
            }
            else if (parser.e("ViewIsDefault") && parser.N())
            {
                i = parser.g();
                if (i > mDefaultList.i())
                {
                    s = "";
                }
                else
                {
                    s = mDefaultList.O(i);
                }
            }
            else if (parser.e("RawEntry") && parser.N())
            {
                s = this.RawEntryElem.u();
            }
            else
            {
                s = base.ZG(parser);
            }
            return s;
        }
    }
}
