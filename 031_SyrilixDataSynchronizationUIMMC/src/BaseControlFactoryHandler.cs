/*
 * Base for every control handler. A subclass decides in CanHandle whether it takes a property and
 * builds the bare control in InternalCreateControl. CreateControl then adds the wiring all
 * handlers share: it binds Enabled and Visible to the property's IsEditable and IsVisible, sets
 * the description as a tooltip and fixes the width.
 */
using System.Drawing;
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal abstract class BaseControlFactoryHandler : IControlFactoryHandler
    {
        /// <summary>
        /// Width in pixels that CreateControl applies to every control as its minimum, maximum and
        /// current width, keeping the control's own height.
        /// </summary>
        int _controlWidth = 300;

        public abstract bool CanHandle<T>(IProperty<T> property);
        protected abstract Control InternalCreateControl<T>(IProperty<T> property);

        public Control CreateControl<T>(IProperty<T> property)
        {
            var control = InternalCreateControl(property);

            control.DataBindings.Add("Enabled", property, "IsEditable");
            control.DataBindings.Add("Visible", property, "IsVisible");

            var toolTip = new global::System.Windows.Forms.ToolTip();
            toolTip.SetToolTip(control, property.Description);

            control.MaximumSize = new Size(_controlWidth, control.Height);
            control.MinimumSize = new Size(_controlWidth, control.Height);
            control.Size = new Size(_controlWidth, control.Height);
            control.AutoSize = true;
            control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            return control;
        }
    }
}
