namespace Syrilix.Data.Synchronization.UI
{
  using global::System;
  using Syrilix.Data.Synchronization.Common;

  /// <summary>
  /// Hold all values to be shown in the finish page of the wizard.
  /// </summary>
  public class FinishWizardPageViewModel : WizardPageViewModelBase
  {
    /// <summary>
    /// The finish page has no view model, so PageViewModel is null and IsValid keeps the base class
    /// behaviour.
    /// </summary>
    private static string TITLE = "Finished";
    private static string DESCRIPTION = "You successfully created or modified the connection. Click Ok to close window.";
    private static WizardPage _wizardPage = WizardPage.Finish;
    private static string NAME = "Finish";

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
      // Callers must handle a null view model for this page.
      get { return null; }
    }
  }
}
