using Microsoft.ManagementConsole;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// Hosts a form in the result pane and binds it to the model of the node the view belongs to.
    /// </summary>
    public class ConnectionSpecificFormView : FormView
    {
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            var model = ((ScopeNodeBase)ScopeNode).Model;
            ((IBindableControl)Control).Bind(model);
            ((IBindableControl)Control).Activate();
        }
    }

    /// <summary>
    /// Hosts the root node's form.
    /// </summary>
    public class RootFormView : ConnectionSpecificFormView
    {
    }
}
