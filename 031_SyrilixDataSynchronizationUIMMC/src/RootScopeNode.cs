/*
 * Builds the MMC root node from a RootViewModel. It adds a "Connection Manager" form view and
 * actions made from the model's commands. It adds one ConnectionPropertiesScopeNode child per
 * valid connection and an error MessageScopeNode per invalid one. A ListChanged handler keeps the
 * connection children in step with the model's Connections list. Reload tears the node down
 * completely and rebuilds it from a fresh model.
 */
using Syrilix.Data.Synchronization.Common;
using Microsoft.ManagementConsole;
using System;
using System.ComponentModel;
using System.Linq;
namespace Syrilix.Data.Synchronization.UI.MMC
{
    [NodeType("{de0fce2a-7ecf-4d4d-b7ce-6d54bdf36a55}", Description = "Root Scope Node")]
    public class RootScopeNode : ScopeNodeBase
    {
        private const string Guid = "{de0fce2a-7ecf-4d4d-b7ce-6d54bdf36a55}";
        private const string Description = "Root Scope Node";

        /// <summary>
        /// The model whose Connections events are handled and whose commands back the actions;
        /// LoadConfiguration replaces it.
        /// </summary>
        private RootViewModel _model;

        public RootScopeNode(RootViewModel model) : base(model)
        {
            base.ImageIndex = 24;
            base.SelectedImageIndex = 24;
            LoadConfiguration(model);
        }

        private void ConnectionsChanged(object sender, ListChangedEventArgs e)
        {
            // NewIndex is the added item's position in the list, but the new node is always
            // appended after the existing children, whatever the index.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                ConnectionPropertiesScopeNode dataEntityConnectionScopeNode = new ConnectionPropertiesScopeNode(_model.Connections[e.NewIndex]);
                base.Children.Add(dataEntityConnectionScopeNode);
            }
            // The deleted item is already gone, so it cannot be found by index. Instead, every
            // connection node whose model is no longer in the list is removed. ToList collects
            // them first so Children is not changed while it is being enumerated.
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                var con = base.Children.
                    OfType<ConnectionPropertiesScopeNode>().
                    Where(x => !_model.Connections.Contains((ConnectionPropertiesViewModel)x.Model))
                    .ToList();

                foreach (var conScopeNode in con)
                {
                    base.Children.Remove(conScopeNode);
                }
            }
        }

        /// <summary>
        /// Order matters. ClearNode resets the old model before _model is replaced. The new model
        /// then reloads its providers and connections before LoadConfiguration reads Connections
        /// and InvalidConnections.
        /// </summary>
        public void Reload(RootViewModel model)
        {
            ClearNode();
            _model = model;
            base.LoadConfiguration(_model);

            _model.ReloadProviders();
            _model.ReloadConnections();

            LoadConfiguration(_model);
        }

        private void LoadConfiguration(RootViewModel model)
        {
            _model = model;

            ViewDescription frmViewDescription = new FormViewDescription(typeof(RootNodeForm))
            {
                ViewType = typeof(RootFormView),
                DisplayName = "Connection Manager"
            };
            base.ViewDescriptions.Add(frmViewDescription);

            // Removing the handler before adding it keeps exactly one subscription when the same
            // model is loaded again.
            _model.Connections.ListChanged -= ConnectionsChanged;
            _model.Connections.ListChanged += ConnectionsChanged;

            var installLicenseAction = CreateAction(model.InstallLicenseCommand);
            installLicenseAction.ImageIndex = 0x24;
            base.ActionsPaneItems.Add(new ActionSeparator());

            var startCookieManagerAction = CreateAction(model.StartCookieManagerCommandCommand);
            startCookieManagerAction.ImageIndex = 22;

            var startServiceAction = CreateAction(_model.StartServiceCommand);
            startServiceAction.ImageIndex = 15;

            var stopServiceAction = CreateAction(_model.StopServiceCommand);
            stopServiceAction.ImageIndex = 16;

            var getServiceStateAction = CreateAction(_model.GetServiceStateCommand);
            getServiceStateAction.ImageIndex = 32;
            
            base.ActionsPaneItems.Add(new ActionSeparator());

            var reloadConfigAction = CreateAction(_model.ReloadConfigurationCommand);
            reloadConfigAction.ImageIndex = 0x1d;

            var saveConfigAction = CreateAction(_model.SaveConfigurationChangesCommand);
            saveConfigAction.ImageIndex = 14;

            // Connection nodes are added in list order before the error nodes, so valid
            // connections appear first under the root.
            foreach (ConnectionPropertiesViewModel connection in (_model.Connections))
            {
                var connectionScopeNode = new ConnectionPropertiesScopeNode(connection);
                base.Children.Add(connectionScopeNode);
            }

            // {0} receives the invalid connection's name; the load error's own message is passed
            // to the node separately.
            var msgText = "Error connection '{0}' could not be loaded. Following error(s) occurred during load.";

            foreach (IInvalidConnectionDefinition invalidConnectionDefinition in _model.InvalidConnections)
            {
                string str = string.Format(msgText, invalidConnectionDefinition.Name);
                
                // Built with MessageType.Error, so MessageScopeNode shows the error icon for this
                // node.
                MessageScopeNode errorMessageNode = new MessageScopeNode(new MessageViewModel(invalidConnectionDefinition.Name, str, invalidConnectionDefinition.Error.Message, MessageType.Error))
                {
                    ImageIndex = 12,
                    SelectedImageIndex = 12
                };
                
                base.Children.Add(errorMessageNode);
            }
        }

        /// <summary>
        /// Empties the node in a fixed order: actions, views, then children one by one from index 0
        /// until none remain. Each child's views are cleared before it is removed, and the child is
        /// disposed if it implements IDisposable. For example, three children take three passes.
        /// The current model is reset last.
        /// </summary>
        private void ClearNode()
        {
            base.ActionsPaneItems.Clear();
            base.ViewDescriptions.Clear();
            while (base.Children.Count > 0)
            {
                var child = base.Children[0];
                child.ViewDescriptions.Clear();
                base.Children.RemoveAt(0);

                var disposableChild = child as IDisposable;
                if (disposableChild != null)
                {
                    disposableChild.Dispose();
                }
            }

            _model.Reset();
        }
    }
}
