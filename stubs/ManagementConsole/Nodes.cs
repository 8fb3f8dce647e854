// Stand-in for Microsoft.ManagementConsole (MMC 3.0 snap-in library): scope and result nodes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Microsoft.ManagementConsole
{
    public abstract class Node
    {
        public string DisplayName { get; set; }
        public int ImageIndex { get; set; } = -1;
        public int SelectedImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public StringCollection SubItemDisplayNames { get; } = new StringCollection();
        public StandardVerbs EnabledStandardVerbs { get; set; }
    }

    public class ResultNode : Node
    {
    }

    public class ResultNodeCollection : IEnumerable
    {
        private readonly List<ResultNode> _items = new List<ResultNode>();

        public int Count => _items.Count;
        public ResultNode this[int index] => _items[index];
        public void Add(ResultNode node) => _items.Add(node);
        public void Clear() => _items.Clear();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class ScopeNode : Node
    {
        public ScopeNode()
        {
            Children = new ScopeNodeCollection(this);
        }

        public ScopeNode Parent { get; internal set; }
        public ScopeNodeCollection Children { get; }
        public ViewDescriptionCollection ViewDescriptions { get; } = new ViewDescriptionCollection();
        public ActionsPaneItemCollection ActionsPaneItems { get; } = new ActionsPaneItemCollection();
        public ActionsPaneItemCollection ActionsPaneHelpItems { get; } = new ActionsPaneItemCollection();

        /// <summary>The snap-in the node belongs to (through its root).</summary>
        public SnapIn SnapIn => Parent != null ? Parent.SnapIn : OwnerSnapIn;

        internal SnapIn OwnerSnapIn { get; set; }

        protected virtual void OnExpand(AsyncStatus status) { }
        protected virtual void OnRefresh(AsyncStatus status) { }
        protected virtual void OnRename(string newText, SyncStatus status) { }

        /// <summary>What the console does when the user expands the node.</summary>
        public void Expand()
        {
            OnExpand(new AsyncStatus());
        }

        /// <summary>What the console does for the Refresh verb.</summary>
        public void Refresh()
        {
            OnRefresh(new AsyncStatus());
        }

        /// <summary>What the console does when the user renames the node.</summary>
        public void Rename(string newText)
        {
            OnRename(newText, new SyncStatus());
        }
    }

    public class ScopeNodeCollection : IEnumerable<ScopeNode>
    {
        private readonly ScopeNode _owner;
        private readonly List<ScopeNode> _items = new List<ScopeNode>();

        internal ScopeNodeCollection(ScopeNode owner) { _owner = owner; }

        public int Count => _items.Count;
        public ScopeNode this[int index] => _items[index];

        public void Add(ScopeNode node)
        {
            node.Parent = _owner;
            _items.Add(node);
        }

        public void Remove(ScopeNode node)
        {
            if (_items.Remove(node))
                node.Parent = null;
        }

        public void RemoveAt(int index) => Remove(_items[index]);
        public void Clear() { while (_items.Count > 0) RemoveAt(0); }
        public IEnumerator<ScopeNode> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}
