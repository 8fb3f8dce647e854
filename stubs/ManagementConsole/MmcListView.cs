// Stand-in for Microsoft.ManagementConsole (MMC 3.0 snap-in library): the list view of result nodes.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.ManagementConsole
{
    public class MmcListViewColumn
    {
        public MmcListViewColumn(string title, int width)
        {
            Title = title;
            Width = width;
        }

        public string Title { get; set; }
        public int Width { get; private set; }
        public void SetWidth(int width) => Width = width;
    }

    public class MmcListViewColumnCollection : IEnumerable
    {
        private readonly List<MmcListViewColumn> _items = new List<MmcListViewColumn>();

        public int Count => _items.Count;
        public MmcListViewColumn this[int index] => _items[index];
        public void Add(MmcListViewColumn column) => _items.Add(column);
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class MmcListView : View
    {
        public MmcListView()
        {
            // The console always shows a first column holding the node's display name.
            Columns.Add(new MmcListViewColumn(string.Empty, 100));
        }

        public MmcListViewColumnCollection Columns { get; } = new MmcListViewColumnCollection();
        public MmcListViewMode Mode { get; set; }
        public ResultNodeCollection ResultNodes { get; } = new ResultNodeCollection();
        public List<ResultNode> SelectedNodes { get; } = new List<ResultNode>();

        /// <summary>What the console does when the user selects result nodes.</summary>
        public void Select(params ResultNode[] nodes)
        {
            SelectedNodes.Clear();
            SelectedNodes.AddRange(nodes);
            ChangeSelection();
        }
    }
}
