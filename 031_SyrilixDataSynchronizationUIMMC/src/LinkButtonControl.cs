/*
 * Shows a link that runs the model's command, plus a text box for the command's result message,
 * which is coloured and shown or hidden according to the outcome. BindInternal wires the link
 * click and the model's LinkButtonChanged event and sets the starting state. Each change event
 * then refreshes the link, the message and, when the model enables it, the control's own
 * visibility. Callers can react after a message refresh through AfterLabelUpdate, and Dispose
 * unhooks the model event.
 */
using System;
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    public partial class LinkButtonControl : BindableControl<LinkButtonViewModel>
    {
        /// <summary>
        /// Invoked only at the end of UpdateLabel when the message is non-empty; the early return
        /// for an empty message skips it.
        /// </summary>
        public Action AfterLabelUpdate;
        public LinkButtonControl(LinkButtonViewModel model)
        {
            InitializeComponent();
            Bind(model);
        }

        protected override void BindInternal()
        {
            // The message box stays hidden until a change event gives it non-empty text.
            txtLinkButtonText.Visible = false;
            lnkAction.Visible = Model.LinkButtonCommand.IsVisible;
            lnkAction.Click += LnkActionOnClick;

            lnkAction.Text = Model.LinkButtonCommand.DisplayName;

            var tooltip = new ToolTip();
            tooltip.SetToolTip(lnkAction, Model.LinkButtonCommand.Description);

            Model.LinkButtonChanged += LinkButtonChanged;
            txtLinkButtonText.Margin = Model.SupportsManualExecution ? new Padding(0, 10, 0, 10) : new Padding(0, 0, 0, 0);
            SetDynamicVisibility();
        }
   
        private void LnkActionOnClick(object sender, EventArgs eventArgs)
        {
            Model.LinkButtonCommand.Execute();
        }

        private void TxtLinkButtonTextOnTextChanged(object sender, EventArgs eventArgs)
        {
            // Fits the box to its text: the zero-based line index of the last character plus one
            // gives the line count, and the border height is added back. For example, a 13-pixel
            // font, 3 lines and a 4-pixel border give 13*3+3+4 = 46.
            var newHeight = txtLinkButtonText.GetLineFromCharIndex(txtLinkButtonText.TextLength) +1 ;
            var clientSize = txtLinkButtonText.ClientSize;
            var heightFromCalculation =  txtLinkButtonText.Height - clientSize.Height;
            txtLinkButtonText.Height = txtLinkButtonText.Font.Height * newHeight + 3 + heightFromCalculation;

        }


        private void UpdateLabel()
        {
            lnkAction.Visible = Model.LinkButtonCommand.IsVisible;

            // Text is assigned only when it differs, so the text box does not raise a TextChanged
            // event for an unchanged message.
            if (Model.LinkButtonText.Value != txtLinkButtonText.Text)
            {
                txtLinkButtonText.Text = Model.LinkButtonText.Value;
            }

            //If the the model doesnt have a message, we always hide the output and the extender
            if (string.IsNullOrEmpty(Model.LinkButtonText.Value))
            {
                txtLinkButtonText.Visible = false;
                txtLinkButtonText.Update();
                return;
            }

            // Null means still running: false gives a red error, true gives a green success and
            // null gives a black progress message. Each is shown only if ShowMessageType matches
            // it or is All.
            if (Model.HasFinishedSuccessful.Value == false)
            {
                txtLinkButtonText.ForeColor = global::System.Drawing.Color.Red;
                txtLinkButtonText.Visible = Model.ShowMessageType == ValidatorMessageType.Error || Model.ShowMessageType == ValidatorMessageType.All;
            }
            else if (Model.HasFinishedSuccessful.Value == true)
            {
                txtLinkButtonText.ForeColor = global::System.Drawing.Color.Green;
                txtLinkButtonText.Visible = Model.ShowMessageType == ValidatorMessageType.Success || Model.ShowMessageType == ValidatorMessageType.All;
            }
            else
            {        
                txtLinkButtonText.ForeColor = global::System.Drawing.Color.Black;
                txtLinkButtonText.Visible = Model.ShowMessageType == ValidatorMessageType.Progress || Model.ShowMessageType == ValidatorMessageType.All;
            }
          
            // Forces an immediate repaint.
            txtLinkButtonText.Update();

            AfterLabelUpdate?.Invoke();
        }


        private void LinkButtonChanged(object sender, EventArgs e)
        {
            // Model events may be raised off the UI thread; the whole handler is then marshalled
            // to the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => LinkButtonChanged(sender, e)));
                return;
            }

            UpdateLabel();

            if (Model.DynamicVisibilityEnabled())
            {
                Visible = Model.SetDynamicVisibility();
            }
        }

        /// <summary>
        /// Runs the command directly, whether or not the link is visible.
        /// </summary>
        public void Action()
        {
            Model.LinkButtonCommand.Execute();
        }

        public void AutoAction()
        {
            Model.AutoAction();
        }

        public void SetDynamicVisibility()
        {
            if(Model.DynamicVisibilityEnabled())
            {
                Visible = Model.SetDynamicVisibility();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unhooked so the model no longer calls into this control after it is disposed.
            Model.LinkButtonChanged -= LinkButtonChanged;
            base.Dispose(disposing);
        }

     }
}
