using System.ComponentModel;

namespace Syrilix.UI.Common
{
    /// <summary>
    /// An action a view offers (button, link, console action); views bind to its texts and states.
    /// </summary>
    public interface ICommand : INotifyPropertyChanged
    {
        string DisplayName { get; }

        string Description { get; }

        bool IsEnabled { get; set; }

        bool IsVisible { get; set; }

        void Execute();
    }
}
