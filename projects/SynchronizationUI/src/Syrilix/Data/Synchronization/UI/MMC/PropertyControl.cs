using System.Drawing;
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// One row of a property form: the property's title beside the editor the control factory makes for it.
    /// </summary>
    public class PropertyControl : UserControl
    {
        private static readonly IControlFactory _controlFactory = new ControlFactory();
        private readonly Label _title = new Label { AutoSize = false, Width = 220, Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft };

        public PropertyControl()
        {
            AutoSize = true;
            Controls.Add(_title);
        }

        public Control Editor { get; private set; }

        public void Bind<T>(IProperty<T> property)
        {
            if (Editor != null)
            {
                Controls.Remove(Editor);
                Editor.Dispose();
            }

            _title.DataBindings.Clear();
            _title.DataBindings.Add("Text", property, "DisplayName");
            DataBindings.Clear();
            DataBindings.Add("Visible", property, "IsVisible");

            Editor = _controlFactory.CreateControl(property);
            // The row is at least as high as its editor (a filled text box adds nothing to the row's own size).
            MinimumSize = new Size(0, Editor.Height);
            Editor.Dock = DockStyle.Fill;
            Controls.Add(Editor);
            Editor.BringToFront();
        }
    }
}
