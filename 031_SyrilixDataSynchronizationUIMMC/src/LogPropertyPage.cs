/*
 * Shows one log entry's details in a property sheet: a label with type and date sits above a
 * read-only, scrollable multiline text box holding the message. The controls are built in the
 * constructor and filled in OnInitialize from the result node that MMC passes as the sheet's
 * selection object.
 */
using System.Windows.Forms;
using Microsoft.ManagementConsole;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    public class LogPropertyPage : PropertyPage
    {
        private readonly TableLayoutPanel _panel;
        private readonly TextBox _textBox;
        private readonly Label logPropertiesControl;

        /// <summary>
        /// The label goes in row 0 and the text box in row 1 of a fill-docked table, and that panel
        /// becomes the page's Control.
        /// </summary>
        public LogPropertyPage()
        {
            Title = "Log Property Page";

            logPropertiesControl = new Label();
            logPropertiesControl.Dock = DockStyle.Fill;
            logPropertiesControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            logPropertiesControl.AutoSize = true;

            _panel = new TableLayoutPanel();
            _panel.Dock = DockStyle.Fill;
            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.ScrollBars = ScrollBars.Both;
            _textBox.Dock = DockStyle.Fill;
            _textBox.ReadOnly = true;

            _panel.Controls.Add(logPropertiesControl, 0, 0);
            _panel.Controls.Add(_textBox, 0, 1);
            _panel.Height = 300;
            
            Control = _panel;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The cast expects a ResultNode built as in LogListView.AddNode, whose sub-items hold
            // the timestamp at index 0 and the message at index 1.
            var resultNode = (ResultNode)ParentSheet.SelectionObject;

            const string tab = "\t";
            const string enter = "\n\r";

            logPropertiesControl.Text = enter + "Type: " + tab + resultNode.DisplayName + enter + enter;
            logPropertiesControl.Text += "Date: " + tab + resultNode.SubItemDisplayNames[0] + enter + enter;
            logPropertiesControl.Text += "Message: " + tab + enter;
            // The message goes in the text box so long text can scroll.
            _textBox.Text = resultNode.SubItemDisplayNames[1] + enter;
        }

        protected override bool OnOK()
        {
            // OK behaves like Apply, and that result decides whether the sheet may close.
            return OnApply();
        }

        protected override bool QueryCancel()
        {
            // Returning true lets the user cancel in every case.
            return true;
        }

        // The following event handlers are currently not used:
        protected override void OnCancel() { }   // The property sheet is actually closed.
        protected override void OnDestroy() { }  // It is called after OnOK or OnCancel.
    }
}
