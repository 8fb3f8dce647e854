/*
 * Wires a button-like control to a command. A click runs the command, and data bindings make the
 * control's visibility, text and enabled state follow the command's IsVisible, DisplayName and
 * IsEnabled.
 */
using System;
using System.Windows.Forms;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    public static class BindingHelper
    {
        /// <summary>
        /// A single tooltip shared by every control bound through this class.
        /// </summary>
        static ToolTip toolTip = new global::System.Windows.Forms.ToolTip();

        public static void Bind(Control control, ICommand command)
        {
            control.Click += (sender, e) => ExecuteCommand(command);
            toolTip.SetToolTip(control, command.Description);
            control.DataBindings.Add("Visible", command, "IsVisible");
            control.DataBindings.Add("Text", command, "DisplayName");
            control.DataBindings.Add("Enabled", command, "IsEnabled");
        }

        private static void ExecuteCommand(ICommand command)
        {
            try
            {
                command.Execute();
            }
            catch (Exception ex)
            {
                // The logged exception adds the command's display name to the message, while the
                // dialog shows the user only the original exception message.
                var detailException = ErrorHandling.CreateException(ex, "An error occurred while executing action '" + command.DisplayName + "': " + ex.Message);

                Logger.LogException(detailException);
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
