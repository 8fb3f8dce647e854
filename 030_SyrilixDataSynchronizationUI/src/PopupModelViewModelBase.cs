namespace Syrilix.Data.Synchronization.UI
{
  /// <summary>
  /// Base ViewModel used for Popup windows.
  /// </summary>
  public class PopupModelViewModelBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PopupModelViewModelBase" /> class.
    /// </summary>
    public PopupModelViewModelBase()
    {
    }
  }
}
