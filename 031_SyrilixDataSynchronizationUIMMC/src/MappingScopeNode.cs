/*
 * An MMC scope node for a connection's mapping settings. It offers verify, reload and
 * run-synchronization actions and one form view that hosts FieldMappingForm. On both expand and
 * refresh, the base behavior runs first and then the model's Initialize is called.
 */
using Microsoft.ManagementConsole;


namespace Syrilix.Data.Synchronization.UI.MMC
{
    [NodeType(Guid, Description = Description)]
    public class MappingScopeNode : ConnectionSpecificScopeNode
    {
        private const string Guid = "{9bfdf5b8-79e5-4219-a567-3b1fa0963f89}";
        private const string Description = "Mapping Scope Node";
        private readonly MappingViewModel _model;
        public MappingScopeNode(MappingViewModel model)
            : base(model)
        {
            _model = model;
            CreateAction(model.VerifyMappingCommand);
            ((ActionsPaneExtendedItem)CreateAction(_model.ReloadMappingCommand)).ImageIndex = 33;
            ((ActionsPaneExtendedItem)CreateAction(model.RunSynchronizationCommand)).ImageIndex = 31;

            ImageIndex = 27;
            SelectedImageIndex = 27;

            DisplayName = "Mapping Settings";

            //Form
            ViewDescription description = new FormViewDescription(typeof(FieldMappingForm));
            // This replaces the view type set by the FormViewDescription constructor, so the form
            // is hosted by ConnectionSpecificFormView.
            description.ViewType = typeof(ConnectionSpecificFormView);
            description.DisplayName = "Mapping Settings";
            ViewDescriptions.Add(description);

            ViewDescriptions.DefaultIndex = 0;
        }

        /// <summary>
        /// The base handler runs before Initialize.
        /// </summary>
        protected override void OnExpand(AsyncStatus status)
        {
            base.OnExpand(status);
            _model.Initialize();
        }

        /// <summary>
        /// Like OnExpand, this re-initializes the model on every refresh.
        /// </summary>
        protected override void OnRefresh(AsyncStatus status)
        {
            base.OnRefresh(status);
            _model.Initialize();
        }
    }
}
