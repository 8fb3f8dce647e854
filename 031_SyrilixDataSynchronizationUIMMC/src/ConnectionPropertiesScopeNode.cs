/*
 * Represents a single connection in the MMC scope tree and connects its view model to the console.
 * The constructor adds three children in order: a data entities node with one child per data
 * entity, a mapping node and a logs node. It then adds the connection form view and the duplicate,
 * run and delete actions. The log commands are rebuilt here so they open the log file or folder
 * through the shell while keeping the view model's text. Saving renames the nodes, a duplicate is
 * saved and added to the root's connection list, and renaming writes the new name into the view
 * model.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Syrilix.CloudConnector.Common;
using Syrilix.UI.Common;
using Microsoft.ManagementConsole;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    [NodeType(Guid, Description = Description)]
    public class ConnectionPropertiesScopeNode : ConnectionSpecificScopeNode
    {
        private const string Guid = "{504270f2-a62c-4145-8884-0c0573e3c34a}";
        private const string Description = "Connection Properties Scope Node";

        const string DELETE_CONNECTION_TEXT = "Connection '{0}' will be deleted permanently. Press 'Yes' to proceed 'No' to cancel.";
        const string DELETE_CONNECTION_TITLE = "Delete Connection";

        /// <summary>
        /// Declared as the base view model type, but the constructor only accepts a
        /// ConnectionPropertiesViewModel, so the casts in the methods below succeed.
        /// </summary>
        private readonly ConnectionSpecificViewModel _model;

        public ConnectionPropertiesScopeNode(ConnectionPropertiesViewModel model) : base(model)
        {
            _model = model;

            this.DisplayName = model.Name.Value;
            this.ImageIndex = 1;
            this.SelectedImageIndex = 1;

            var dataEntitiesNode = new DataEntitiesScopeNode(model);
            this.Children.Add(dataEntitiesNode);

            foreach (var dataEntity in model.DataEntityViewModels)
            {
                var node = new DataEntityScopeNode(dataEntity) { DisplayName = dataEntity.Name.Value };
                dataEntitiesNode.Children.Add(node);
            }            
            // only after save the connection names in the scope pane will be updated.
            model.ConnectionChangesSaved += (sender, e) => UpdateNames(model, dataEntitiesNode);
            // Duplicates are handled by model_DuplicateConnection, which needs this node's parent
            // to hold the RootViewModel.
            _model.DuplicateConnection += model_DuplicateConnection;

            var mappingNode = new MappingScopeNode(model.MappingViewModel);
            this.Children.Add(mappingNode);      
      
            // The view model's original command supplies only the display name and description;
            // the rebuilt action opens this connection's log file.
            model.LogViewModel.OpenLogFileCommand = new Command(model.LogViewModel.OpenLogFileCommand.DisplayName,
                                                                model.LogViewModel.OpenLogFileCommand.Description,
                                                                this.OpenLogFile);

            model.LogViewModel.OpenLogsFolderCommand = new Command(model.LogViewModel.OpenLogsFolderCommand.DisplayName,
                                                                model.LogViewModel.OpenLogsFolderCommand.Description,
                                                                () =>
                                                                {
                                                                    // Opens the shared Logs folder under
                                                                    // ProgramDataDirectory through the shell.
                                                                    Process.Start(Path.Combine(ProgramDataDirectory, "Logs"));
                                                                });            

            var logsNode = new LogScopeNode(model.LogViewModel);
            this.Children.Add(logsNode);

            var formViewDescription = new FormViewDescription(typeof(ConnectionForm))
                                      {
                                          ViewType = typeof(ConnectionSpecificFormView),
                                          DisplayName = model.Name.Value
                                      };
            this.ViewDescriptions.Add(formViewDescription);

            // The image indexes point into the list built in the snap-in's AddIcons: 18 is CopyHS,
            // 31 is synchronize and 20 is delete.
            var duplicateActionItem = this.CreateAction(_model.DuplicateConnectionCommand);
            duplicateActionItem.ImageIndex = 18;

            var executeSyncActionItem = this.CreateAction(_model.RunSynchronizationCommand);
            executeSyncActionItem.ImageIndex = 31;

            // Delete is wrapped so that the confirmation popup runs before the view model's delete
            // command.
            var deleteActionItem = this.CreateAction(new Command(model.DeleteConnectionCommand.DisplayName,
                                                                 model.DeleteConnectionCommand.Description,
                                                                 DeleteConnectionPopup));
            deleteActionItem.ImageIndex = 20;
            // Refresh is the only standard verb enabled on this node.
            this.EnabledStandardVerbs = StandardVerbs.Refresh;
            this.ActionsPaneItems.Add(new ActionSeparator());
        }

        /// <summary>
        /// For a connection named Orders, this opens ProgramDataDirectory\Logs\Orders.log with the
        /// program associated with .log files.
        /// </summary>
        private void OpenLogFile()
        {
            string fileName = ((ConnectionPropertiesViewModel)_model).Name.Value + ".log";
            string logDirectory = Path.Combine(ProgramDataDirectory, "Logs");
            try
            {
                Process.Start(Path.Combine(logDirectory, fileName));
            }
            catch (Exception ex)
            {
                // A failure whose message says the file cannot be found becomes a
                // FileNotFoundException that names the file; any other failure is rethrown with
                // its stack intact.
                if (ex.Message.Contains("system cannot find the file"))
                {
                    // rethrow the exception with file not found
                    throw new FileNotFoundException(
                        $"The log file '{fileName}' could not be found. Please verify that the file exists.");
                }
                throw;
            }
        }

        /// <summary>
        /// Called after each save. The connection node takes EditedConnection.Name, while the first
        /// two entity nodes take their view models' names, so at least the two entity children
        /// created in the constructor must exist.
        /// </summary>
        private void UpdateNames(ConnectionPropertiesViewModel model, ScopeNode dataEntitiesNode)
        {
            this.DisplayName = model.EditedConnection.Name;
            dataEntitiesNode.Children[0].DisplayName = model.DataEntityViewModels[0].Name.Value;
            dataEntitiesNode.Children[1].DisplayName = model.DataEntityViewModels[1].Name.Value;
        }

        /// <summary>
        /// The duplicate is saved first and then added to the RootViewModel held by the parent
        /// scope node.
        /// </summary>
        private void model_DuplicateConnection(object sender, TypedEventArgs<ConnectionPropertiesViewModel> e)
        {
            e.Value.SaveChanges();
            ((RootViewModel)((ScopeNodeBase)this.Parent).Model).Connections.Add(e.Value);
        }

        /// <summary>
        /// An unchanged name returns early. Otherwise the view model's Name is set first, then the
        /// node's text, and the base class is told last.
        /// </summary>
        protected override void OnRename(string newText, SyncStatus status)
        {
            if (this.DisplayName == newText)
            {
                return;
            }
            ((ConnectionPropertiesViewModel)_model).Name.Value = newText;
            this.DisplayName = newText;
            base.OnRename(newText, status);
        }

        /// <summary>
        /// No is the default button, so pressing Enter cancels. On Yes the delete command runs and
        /// the view model is then disposed.
        /// </summary>
        private void DeleteConnectionPopup()
        {
            DialogResult result = MessageBox.Show(
                                  string.Format(DELETE_CONNECTION_TEXT, _model.EditedConnection.Name),
                                  DELETE_CONNECTION_TITLE,
                                  MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                var connection = (ConnectionPropertiesViewModel)_model;
                connection.DeleteConnectionCommand.Execute();
                connection.Dispose();
            }
        }
    }
}
