/*
 * Presents one data entity as a management console scope node. The constructor turns the model's
 * preview and verification commands into node actions, sets one form view as the default view and
 * subscribes to two model events. When the model raises those events, the node opens either a
 * preview window or a connection dialog. The connection dialog gets its providers from the model,
 * and on OK the chosen connection string and provider are written back to the model.
 */
using System;
using System.Windows.Forms;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.UI;
using Syrilix.Data.Synchronization.UI.MMC;
using Syrilix.Diagnostics;
using Microsoft.Data.ConnectionUI;
using Microsoft.ManagementConsole;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    [NodeType("{6f7eab93-c423-4d1c-a573-86299b546307}", Description = "Data Entity Scope Node")]
    public class DataEntityScopeNode : ConnectionSpecificScopeNode
    {
        private const string Guid = "{6f7eab93-c423-4d1c-a573-86299b546307}";
        private const string Description = "Data Entity Scope Node";
        private readonly DataEntityViewModel _model;

        public DataEntityScopeNode(DataEntityViewModel model)
            : base(model)
        {
            _model = model;

            // Of the four actions, only the preview action gets an explicit image index.
            CreateAction(_model.OpenDataPreviewCommand)
                .ImageIndex = 26;

            CreateAction(_model.ConnectionStringVerification.LinkButtonCommand);

            CreateAction(_model.SelectStatementVerification.LinkButtonCommand);

            CreateAction(_model.PrimaryKeyVerification.LinkButtonCommand);

            ImageIndex = 2;
            SelectedImageIndex = 2;
            DisplayName = model.Name.DisplayName;

            var viewDescription = new FormViewDescription(typeof(DataEntityForm))
            {
                ViewType = typeof(ConnectionSpecificFormView),
                DisplayName = model.Name.DisplayName
            };

            EnabledStandardVerbs = StandardVerbs.Refresh;
            ViewDescriptions.Add(viewDescription);
            ViewDescriptions.DefaultIndex = 0;

            _model.OpenAdoWizard += ShowAdoWizard;
            _model.OpenPreviewData += ShowPreviewData;
        }

        /// <summary>
        /// If the text has not changed, the method returns before touching the model or calling the
        /// base class. Otherwise it updates the model name, then the node's display name, then
        /// calls the base class.
        /// </summary>
        protected override void OnRename(string newText, SyncStatus status)
        {
            if (DisplayName == newText)
            {
                return;
            }
            _model.Name.Value = newText;
            DisplayName = newText;
            base.OnRename(newText, status);
        }

        private void ShowPreviewData(object sender, TypedEventArgs<EntityDataLoader> e)
        {
            var previewDataForm = new PreviewDataForm(e.Value);
            previewDataForm.ShowDialog();
        }
        /// <summary>
        /// The dialog's data sources must be loaded before a provider can be preselected, because
        /// SetSelectedDataProvider searches dialog.DataSources.
        /// </summary>
        private void ShowAdoWizard(object sender, TypedEventArgs<string> e)
        {
            var dialog = new DataConnectionDialog();
            LoadConfiguration(dialog);

            // if isn't empty open the connection stored
            if (!string.IsNullOrEmpty(_model.ConnectionString.Value.Trim()))
            {
                try
                {
                    // The provider is selected before the connection string is assigned, so the
                    // dialog has a provider to read the string with.
                    SetSelectedDataProvider(dialog, _model.DataProvider.Value.InvariantName);
                    dialog.ConnectionString = e.Value;
                }
                catch (Exception exception)
                {
                    Logger.LogException(exception);
                    MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            if (DataConnectionDialog.Show(dialog) == DialogResult.OK)
            {
                _model.ConnectionString.Value = dialog.ConnectionString;
                // When the raw string contains this marker, the dialog's display form of the
                // string replaces it in the model.
                if (dialog.ConnectionString.Contains("BasicConnectionProperties"))
                {
                    _model.ConnectionString.Value = dialog.DisplayConnectionString;
                }
                // The dialog's selected provider name is mapped back to the model's own provider
                // definition.
                _model.DataProvider.Value = new ProviderChoiceViewModel(_model.GetProviderDefinition(dialog.SelectedDataProvider.Name));
            }
        }

        /// <summary>
        /// Compares the invariant name with each provider's Name across all sources. There is no
        /// break, so the last match wins. If nothing matches, the dialog's selection is left
        /// unchanged.
        /// </summary>
        private void SetSelectedDataProvider(DataConnectionDialog dialog, string invariantName)
        {
            foreach (DataSource dataSource in dialog.DataSources)
            {
                foreach (Microsoft.Data.ConnectionUI.DataProvider dataProvider in dataSource.Providers)
                {
                    if (invariantName == dataProvider.Name)
                    {
                        dialog.SelectedDataSource = dataSource;
                        dialog.SelectedDataProvider = dataProvider;
                    }
                }
            }
        }

        public void LoadConfiguration(DataConnectionDialog dialog)
        {
            foreach (var dataSource in _model.DataSources)
            {
                // A source with this name is not added itself. Its providers are copied into the
                // dialog's built-in unspecified source, and that built-in source is added instead.
                if (dataSource.Name == "UnspecifiedDataSource")
                {
                    foreach (var provider in dataSource.Providers)
                    {
                        dialog.UnspecifiedDataSource.Providers.Add(provider);
                    }
                    dialog.DataSources.Add(dialog.UnspecifiedDataSource);
                }
                else
                {
                    dialog.DataSources.Add(dataSource);
                }
            }
        }
    }
}
