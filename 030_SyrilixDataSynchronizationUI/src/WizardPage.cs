namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// Standard is 0 and is the default. The welcome page reports Welcome through StepType.
    /// </summary>
    public enum WizardPage
    {
        /// <summary>
        /// A standard page like <see cref="ApplicationSelectionPageViewModel"/> is a page of the setup wizard.
        /// </summary>
        Standard,

        /// <summary>
        /// The welcome page of the setup wizard.
        /// </summary>
        Welcome,

        /// <summary>
        /// The last page of the setup wizard.
        /// </summary>
        Finish,

        /// <summary>
        /// The custom page is a page of the setup wizard.
        /// </summary>
        Custom
    }
}
