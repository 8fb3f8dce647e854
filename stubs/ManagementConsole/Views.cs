// Stand-in for Microsoft.ManagementConsole (MMC 3.0 snap-in library): view descriptions and views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    public abstract class ViewDescription
    {
        public string DisplayName { get; set; }
        public Type ViewType { get; set; }
        public object Tag { get; set; }

        /// <summary>What the console does when the node is selected with this view: creates and initializes it.</summary>
        public View CreateView(ScopeNode scopeNode)
        {
            var view = (View)Activator.CreateInstance(ViewType ?? DefaultViewType);
            view.Attach(scopeNode, this);
            return view;
        }

        protected abstract Type DefaultViewType { get; }
    }

    public class FormViewDescription : ViewDescription
    {
        public FormViewDescription() { }
        public FormViewDescription(Type controlType) { ControlType = controlType; }
        public Type ControlType { get; set; }
        protected override Type DefaultViewType => typeof(FormView);
    }

    public class MmcListViewDescription : ViewDescription
    {
        public MmcListViewOptions Options { get; set; }
        protected override Type DefaultViewType => typeof(MmcListView);
    }

    public class MessageViewDescription : ViewDescription
    {
        public MessageViewDescription(string title, string bodyText, MessageViewIcon iconId)
        {
            Title = title;
            BodyText = bodyText;
            IconId = iconId;
        }

        public string Title { get; set; }
        public string BodyText { get; set; }
        public MessageViewIcon IconId { get; set; }
        protected override Type DefaultViewType => typeof(MessageView);
    }

    public class ViewDescriptionCollection : CollectionBase
    {
        public int DefaultIndex { get; set; }
        public ViewDescription this[int index] => (ViewDescription)List[index];
        public void Add(ViewDescription description) => List.Add(description);
        public new void Clear() => base.Clear();
    }

    public abstract class View
    {
        public ScopeNode ScopeNode { get; private set; }
        public ViewDescription ViewDescription { get; private set; }
        public SnapIn SnapIn => ScopeNode?.SnapIn;
        public ActionsPaneItemCollection ActionsPaneItems { get; } = new ActionsPaneItemCollection();
        public ActionsPaneItemCollection ModeActionsPaneItems { get; } = new ActionsPaneItemCollection();
        public SelectionData SelectionData { get; } = new SelectionData();

        internal void Attach(ScopeNode scopeNode, ViewDescription description)
        {
            ScopeNode = scopeNode;
            ViewDescription = description;
            Prepare();
            OnInitialize(new AsyncStatus());
        }

        internal virtual void Prepare() { }

        protected virtual void OnInitialize(AsyncStatus status) { }
        protected virtual void OnShutdown(SyncStatus status) { }
        protected virtual void OnSelectionChanged(SyncStatus status) { }
        protected virtual void OnSelectionAction(Action action, AsyncStatus status) { }
        protected virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection) { }

        /// <summary>What the console does when the view is closed.</summary>
        public void Shutdown() => OnShutdown(new SyncStatus());

        /// <summary>What the console does when the user picks an action of the selection.</summary>
        public void InvokeSelectionAction(Action action) => OnSelectionAction(action, new AsyncStatus());

        /// <summary>What the console does to build the property sheet of the selection.</summary>
        public PropertyPageCollection CreatePropertyPages()
        {
            var pages = new PropertyPageCollection(SelectionData.SelectionObject);
            OnAddPropertyPages(pages);
            return pages;
        }

        internal void ChangeSelection() => OnSelectionChanged(new SyncStatus());
    }

    public class FormView : View
    {
        public Control Control { get; private set; }

        internal override void Prepare()
        {
            var type = ((FormViewDescription)ViewDescription).ControlType;
            Control = (Control)Activator.CreateInstance(type);
        }
    }

    public class MessageView : View
    {
        public MessageViewDescription Message => (MessageViewDescription)ViewDescription;
    }

    public class SelectionData
    {
        public object SelectionObject { get; private set; }
        public bool IsMultiSelect { get; private set; }
        public ActionsPaneItemCollection ActionsPaneItems { get; } = new ActionsPaneItemCollection();
        public StandardVerbs EnabledStandardVerbs { get; set; }
        public string PropertySheetTitle { get; private set; }

        /// <summary>
        /// This stub keeps only the selection object and the multi-select flag and ignores
        /// sharedData and helpTopic, which the console uses for data shared with extension snap-ins
        /// and for help.
        /// </summary>
        public void Update(object selectionObject, bool multiSelection, object sharedData, object helpTopic)
        {
            SelectionObject = selectionObject;
            IsMultiSelect = multiSelection;
        }

        public void Clear()
        {
            SelectionObject = null;
            IsMultiSelect = false;
            EnabledStandardVerbs = StandardVerbs.None;
        }

        /// <summary>Asks the console to open the property sheet of the selection; the host reads the title and opens it.</summary>
        public void ShowPropertySheet(string title)
        {
            PropertySheetTitle = title;
            PropertySheetRequested?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler PropertySheetRequested;
    }
}
