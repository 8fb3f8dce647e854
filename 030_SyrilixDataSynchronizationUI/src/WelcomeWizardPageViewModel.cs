/*
 * Supplies the wizard's welcome step: fixed static name, title and description strings and the
 * Welcome page type. The connection and the page view model both come from the
 * ConnectionPropertiesViewModel passed to the constructor.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Syrilix.Data.Synchronization.Common;
using static Syrilix.Diagnostics.Logger;

namespace Syrilix.Data.Synchronization.UI
{
    public class WelcomeWizardPageViewModel : WizardPageViewModelBase
    {
        #region Private member variables

        private static string TITLE = "Welcome";
        private static string DESCRIPTION = "Welcome to the Cloud Connector Connection Wizard. This wizard guides you through the creation or modification of connection definitions. Please visit www.vendor.example or contact sales@vendor.example if you have any questions. ";

        private static WizardPage _wizardPage = WizardPage.Welcome;
        private static string NAME = "Welcome";
        #endregion

        #region Private member fields

        private readonly ConnectionPropertiesViewModel _viewModel;
     
        #endregion

        #region Construction

        public WelcomeWizardPageViewModel(ConnectionPropertiesViewModel connectionPropertiesViewModel)
        {
            // There is no null check, so with a null argument, reading Connection throws and
            // PageViewModel returns null.
            _viewModel = connectionPropertiesViewModel;
        }

        #endregion
        public override string Name => NAME;

        public override string Title => TITLE;

        public override string Description => DESCRIPTION;

        /// <summary>
        /// EditedConnection is read on each access, so this follows whatever connection the shared
        /// view model is currently editing.
        /// </summary>
        public override IConnectionDefinition Connection => _viewModel.EditedConnection;

        public override WizardPage StepType => _wizardPage;
        public override ViewModelBase PageViewModel => _viewModel;
    }
}
