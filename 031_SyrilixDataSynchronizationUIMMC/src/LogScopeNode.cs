/*
 * An MMC scope node that shows log entries in one list view and offers three actions: open the log
 * file, open the logs folder, and delete all logs. The delete action does not call the model's
 * command directly. It goes through ShowDeleteDialog, which runs the command only after the user
 * confirms. Refresh rebuilds the view description and asks the model to reload the log.
 */
using Syrilix.UI.Common;
using Microsoft.ManagementConsole;
using System;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    [NodeType(Guid, Description = Description)]
    public class LogScopeNode : ScopeNodeBase
    {
        /// <summary>
        /// This GUID identifies the node type to MMC through the NodeType attribute on the class.
        /// </summary>
        private const string Guid = "{94741d63-863a-49a9-9d35-4553a3062d64}";
        private const string Description = "Log Scope Node";
        private const string DELETE_LOG_CONFIRM = "All logs entries will be removed permanently for the current connection. Please confirm.";
        private readonly LogViewModel _model;
        public LogScopeNode(LogViewModel model)
            : base(model) {
            _model = model;
            ImageIndex = 23;
            SelectedImageIndex = 23;
            DisplayName = "Logs";
            CreateView();
            // Refresh is the only standard verb enabled. The delete action is a new Command that
            // keeps the model command's name and description but calls ShowDeleteDialog.
            EnabledStandardVerbs = StandardVerbs.Refresh;

            ((ActionsPaneExtendedItem)CreateAction(model.OpenLogFileCommand)).ImageIndex = 23;
            ((ActionsPaneExtendedItem)CreateAction(model.OpenLogsFolderCommand)).ImageIndex = 25;
            ((ActionsPaneExtendedItem)CreateAction(new Command(model.DeleteLogsCommand.DisplayName, model.DeleteLogsCommand.Description, ShowDeleteDialog))).ImageIndex = 20;
        }

        /// <summary>
        /// Called from the constructor and from OnRefresh. It registers the list view and makes it
        /// the default.
        /// </summary>
        private void CreateView()
        {
            var listViewDesc = new MmcListViewDescription
            {
                DisplayName = "Logs",
                ViewType = typeof(LogListView),
                Options = MmcListViewOptions.ShowColumnHeaders |
                        MmcListViewOptions.ExcludeScopeNodes |
                        MmcListViewOptions.SingleSelect
            };

            ViewDescriptions.Add(listViewDesc);
            ViewDescriptions.DefaultIndex = 0;
        }

        private void ShowDeleteDialog()
        {
            // Button2 makes Cancel the default, so pressing Enter does not delete anything.
            var decision = MessageBox.Show(DELETE_LOG_CONFIRM, _model.DeleteLogsCommand.DisplayName,
                       MessageBoxButtons.OKCancel,
                       MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            
            if (decision == DialogResult.OK)
                _model.DeleteLogsCommand.Execute();
        }

        /// <summary>
        /// The view descriptions are cleared before CreateView runs again, so each refresh does not
        /// add a duplicate list view.
        /// </summary>
        protected override void OnRefresh(AsyncStatus status)
        {
            ((global::System.Collections.CollectionBase)ViewDescriptions).Clear();
            CreateView();
            _model.ReloadLog();
            status.Complete(message: "Logs reloaded succesfully", immediate: true);
        }

    }
}
