/*
 * Overlays a fill-docked panel in the system control colour over the bindable control once it is
 * created, hiding its content until ActivateInternal hides the panel.
 */
namespace Syrilix.Data.Synchronization.UI.MMC
{
    using global::System.Windows.Forms;

    public abstract class BaseForm<T> :
        Syrilix.UI.Common.BindableControl<T>
    {
        private readonly Panel _waitPanel = new Panel();

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this._waitPanel.Dock = DockStyle.Fill;
            this._waitPanel.BackColor = global::System.Drawing.SystemColors.Control;
            this.Controls.Add(this._waitPanel);
            // Brought to the front so it covers any child controls added earlier.
            this._waitPanel.BringToFront();
        }

        protected override void ActivateInternal()
        {
            this._waitPanel.Visible = false;
        }
    }
}
