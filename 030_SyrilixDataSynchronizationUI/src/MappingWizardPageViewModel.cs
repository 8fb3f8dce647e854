namespace Syrilix.Data.Synchronization.UI
{
  using global::System;
  using Syrilix.Data.Synchronization.Common;

  /// <summary>
  /// Mapping page.
  /// </summary>
  public class MappingWizardPageViewModel : WizardPageViewModelBase
  {
    /// <summary>
    /// Mapping page backed by a MappingViewModel.
    /// </summary>
    private readonly MappingViewModel _viewModel;
    private static string NAME = "Mapping";
    private static string TITLE = "Fields Mapping";
    private static string DESCRIPTION = "Please enable auto-mapping per field / column name here or map manually.";
    private static WizardPage _wizardPage = WizardPage.Standard;

    /// <summary>
    /// Initializes a new instance of the <see cref="MappingWizardPageViewModel" /> class.
    /// </summary>
    /// <param name="mappingViewModel">The mapping ViewModel.</param>
    public MappingWizardPageViewModel(MappingViewModel mappingViewModel)
    {
      _viewModel = mappingViewModel;
      // Initialize runs before the validity subscription, so changes raised during initialisation
      // are not passed on; the wizard reads IsValid directly afterwards.
      _viewModel.Initialize();
      _viewModel.IsValidChanged += this.ViewModel_IsValidChanged;
    }

    private void ViewModel_IsValidChanged(object sender, EventArgs e)
    {
      OnPropertyChanged("IsValid");
    }

    /// <summary>
    /// Gets the name of this instance.
    /// </summary>
    /// <value>
    /// The name of this instance.
    /// </value>
    public override string Name
    {
      get { return NAME; }
    }

    /// <summary>
    /// Gets the title of this instance.
    /// </summary>
    /// <value>
    /// The title of this instance.
    /// </value>
    public override string Title
    {
      get { return TITLE; }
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
    /// Gets the connection.
    /// </summary>
    /// <value>
    /// The connection.
    /// </value>
    public override IConnectionDefinition Connection
    {
      // This page never supplies a connection.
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
    /// Gets the page ViewModel.
    /// </summary>
    /// <value>
    /// The page ViewModel.
    /// </value>
    public override ViewModelBase PageViewModel
    {
      get { return _viewModel; }
    }
  }
}
