// Stand-in for Microsoft.ManagementConsole (MMC 3.0 snap-in library): actions of the actions pane.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.ManagementConsole
{
    public abstract class ActionsPaneItem
    {
        public object Tag { get; set; }
    }

    public abstract class ActionsPaneExtendedItem : ActionsPaneItem
    {
        protected ActionsPaneExtendedItem(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int ImageIndex { get; set; } = -1;
        private bool _enabled = true;

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; EnabledChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Lets the console redraw the item when the snap-in enables or disables it.</summary>
        public event EventHandler EnabledChanged;
    }

    public abstract class ActionBase : ActionsPaneExtendedItem
    {
        protected ActionBase(string displayName, string description) : base(displayName, description) { }
    }

    public class Action : ActionBase
    {
        public Action(string displayName, string description) : base(displayName, description) { }

        public Action(string displayName, string description, int imageIndex, object tag) : base(displayName, description)
        {
            ImageIndex = imageIndex;
            Tag = tag;
        }

        public event EventHandler Triggered;

        /// <summary>What the console does when the user picks the action.</summary>
        public void Trigger()
        {
            if (Enabled)
                Triggered?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ActionSeparator : ActionsPaneItem
    {
    }

    public class ActionsPaneItemCollection : IEnumerable
    {
        private readonly List<ActionsPaneItem> _items = new List<ActionsPaneItem>();

        public int Count => _items.Count;
        public ActionsPaneItem this[int index] => _items[index];
        public void Add(ActionsPaneItem item) => _items.Add(item);
        public void AddRange(ActionsPaneItem[] items) => _items.AddRange(items);
        public void Remove(ActionsPaneItem item) => _items.Remove(item);
        public void Clear() => _items.Clear();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
