namespace Syrilix.Data.Synchronization.UI
{
  using global::System;
  using Syrilix.Data.Synchronization.Common;

  /// <summary>
  /// Wizard page for DataEntity pages.
  /// </summary>
  public class DataEntityWizardPageViewMode : WizardPageViewModelBase
  {
    /// <summary>
    /// Format patterns filled with the entity type, for example type "Source" gives name
    /// "DataSourceEntity" and title "Data Source Entity".
    /// </summary>
    private static string NAME = "Data{0}Entity";
    private static string TITLE = "Data {0} Entity";
    private static string DESCRIPTION = "Please provide details for {0} data entity";
    private static WizardPage _wizardPage = WizardPage.Standard;

    private readonly string _entityType;
    private readonly DataEntityViewModel _viewModel;
    /// <summary>
    /// Initializes a new instance of the <see cref="DataEntityWizardPageViewMode"/> class.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    public DataEntityWizardPageViewMode(DataEntityViewModel viewModel)
    {
      _viewModel = viewModel;
      // The entity type is read once here; later changes to viewModel.Type do not change the
      // page's name, title or description.
      _entityType = _viewModel.Type.Value.ToString();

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
      get { return string.Format(NAME, _entityType); }
    }

    /// <summary>
    /// Gets the title of this instance.
    /// </summary>
    /// <value>
    /// The title of this instance.
    /// </value>
    public override string Title
    {
      get { return string.Format(TITLE, _entityType); }
    }

    /// <summary>
    /// Gets the description of this instance.
    /// </summary>
    /// <value>
    /// The description of this instance.
    /// </value>
    public override string Description
    {
      get { return string.Format(DESCRIPTION, _entityType); }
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
  }
}
