// Stand-in for Microsoft.ManagementConsole (MMC 3.0 snap-in library): property sheets and pages.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    public class PropertySheet
    {
        internal PropertySheet(object selectionObject) { SelectionObject = selectionObject; }
        public object SelectionObject { get; }
    }

    public class PropertyPage
    {
        public string Title { get; set; }
        public Control Control { get; set; }
        public PropertySheet ParentSheet { get; internal set; }
        public bool Dirty { get; set; }

        protected virtual void OnInitialize() { }
        protected virtual bool OnApply() => true;
        protected virtual bool OnOK() => OnApply();
        protected virtual bool QueryCancel() => true;
        protected virtual void OnCancel() { }
        protected virtual void OnDestroy() { }

        /// <summary>What the console does when the sheet opens.</summary>
        public void Initialize() => OnInitialize();

        /// <summary>What the console does for OK: true lets the sheet close.</summary>
        public bool Ok()
        {
            var close = OnOK();
            if (close) OnDestroy();
            return close;
        }

        /// <summary>What the console does for Cancel: the page may refuse.</summary>
        public bool Cancel()
        {
            if (!QueryCancel()) return false;
            OnCancel();
            OnDestroy();
            return true;
        }
    }

    public class PropertyPageCollection : IEnumerable
    {
        private readonly List<PropertyPage> _pages = new List<PropertyPage>();
        private readonly PropertySheet _sheet;

        internal PropertyPageCollection(object selectionObject) { _sheet = new PropertySheet(selectionObject); }

        public int Count => _pages.Count;
        public PropertyPage this[int index] => _pages[index];

        public void Add(PropertyPage page)
        {
            page.ParentSheet = _sheet;
            _pages.Add(page);
        }

        public IEnumerator GetEnumerator() => _pages.GetEnumerator();
    }
}
