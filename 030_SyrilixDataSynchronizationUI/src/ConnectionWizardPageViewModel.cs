namespace Syrilix.Data.Synchronization.UI
{
  using global::System;
  using Syrilix.Data.Synchronization.Common;

  /// <summary>
  /// Connection wizard page view model.
  /// </summary>
  public class ConnectionWizardPageViewModel : WizardPageViewModelBase
  {
    /// <summary>
    /// Used as both the title and the description of the page.
    /// </summary>
    private const string DESCRIPTION = "General connection properties";
    private static WizardPage _wizardPage = WizardPage.Custom;

    private readonly ConnectionPropertiesViewModel _viewModel;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionWizardPageViewModel"/> class.
    /// </summary>
    /// <param name="connectionPropertiesViewModel">The connection properties view model.</param>
    public ConnectionWizardPageViewModel(ConnectionPropertiesViewModel connectionPropertiesViewModel)
    {
      // The page subscribes to the view model's IsValidChanged and never unsubscribes, so the view
      // model keeps this page alive.
      _viewModel = connectionPropertiesViewModel;

      _viewModel.IsValidChanged += this.ViewModel_IsValidChanged;
    }

    /// <summary>
    /// Gets the name of this instance.
    /// </summary>
    /// <value>
    /// The name of this instance.
    /// </value>
    public override string Name
    {
      get { return "Connection"; }
    }

    /// <summary>
    /// Gets the title of this instance.
    /// </summary>
    /// <value>
    /// The title of this instance.
    /// </value>
    public override string Title
    {
      get { return DESCRIPTION; }
    }

    /// <summary>
    /// Gets the description of this instance.
    /// </summary>
    /// <value>
    /// The description of this instance.
    /// </value>
    public override string Description
    {
      get { return DESCRIPTION; }
    }

    /// <summary>
    /// Gets the connection. Specially here connection will be create on return OK, in all other cases null will be returned.
    /// </summary>
    /// <value>
    /// The connection.
    /// </value>
    public override IConnectionDefinition Connection
    {
      // Always null on this page.
      get { return null; }
    }

    /// <summary>
    /// Gets the type of the step.
    /// </summary>
    /// <value>
    /// The type of the step.
    /// </value>
    public override WizardPage StepType
    {
      get { return _wizardPage; }
    }

    /// <summary>
    /// Gets the page ViewModel.
    /// </summary>
    /// <value>
    /// The page ViewModel.
    /// </value>
    public override ViewModelBase PageViewModel
    {
      get { return _viewModel; }
    }
    
    /// <summary>
    /// Gets a value indicating if control is valid.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
    /// </value>
    public override bool IsValid
    {
      get { return _viewModel.IsValid; }
    }

    /// <summary>
    /// Passes validity changes on so the wizard can enable or disable navigation.
    /// </summary>
    private void ViewModel_IsValidChanged(object sender, EventArgs e)
    {
      OnPropertyChanged("IsValid");
    }
  }
}
