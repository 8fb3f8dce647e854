// Stand-in for Microsoft.ManagementConsole (MMC 3.0 snap-in library): the snap-in the console creates.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    public class SnapInImageList
    {
        private readonly ImageList _images = new ImageList { ColorDepth = ColorDepth.Depth32Bit };

        public int Count => _images.Images.Count;
        public void Add(Image image) => _images.Images.Add(image);
        public void Add(Icon icon) => _images.Images.Add(icon);

        /// <summary>The images as the host's tree view takes them.</summary>
        public ImageList ImageList => _images;
    }

    public class SnapIn : ISynchronizeInvoke
    {
        // Created on the thread that creates the snap-in, which is the console's UI thread.
        private readonly Control _uiThread = new Control();
        private ScopeNode _rootNode;

        public SnapIn()
        {
            _uiThread.CreateControl();
            _ = _uiThread.Handle;
        }

        public ScopeNode RootNode
        {
            get { return _rootNode; }
            set
            {
                _rootNode = value;
                if (value != null) value.OwnerSnapIn = this;
            }
        }

        public SnapInImageList SmallImages { get; } = new SnapInImageList();
        public SnapInImageList LargeImages { get; } = new SnapInImageList();

        protected virtual void OnInitialize() { }
        protected virtual void OnShutdown(AsyncStatus status) { }

        /// <summary>What the console does after creating the snap-in.</summary>
        public void Initialize() => OnInitialize();

        /// <summary>What the console does when it closes.</summary>
        public void Shutdown() => OnShutdown(new AsyncStatus());

        public bool InvokeRequired => _uiThread.InvokeRequired;

        public object UIThread(Delegate method) => _uiThread.Invoke(method);

        public object UIThread(Delegate method, params object[] args) => _uiThread.Invoke(method, args);

        public IAsyncResult BeginInvoke(Delegate method, object[] args) => _uiThread.BeginInvoke(method, args);

        public object EndInvoke(IAsyncResult result) => _uiThread.EndInvoke(result);

        public object Invoke(Delegate method, object[] args) => _uiThread.Invoke(method, args);

        public DialogResult ShowDialog(Form form) => form.ShowDialog();

        public DialogResult ShowDialog(CommonDialog dialog) => dialog.ShowDialog();
    }
}
