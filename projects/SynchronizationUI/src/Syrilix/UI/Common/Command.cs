/*
 * Holds a view action's texts and states and runs its delegate on Execute only while enabled. Each
 * setter raises PropertyChanged and then the matching per-member event, and only when the value
 * really changes. Description is fixed at construction and never raises anything.
 */
using System;
using System.ComponentModel;

namespace Syrilix.UI.Common
{
    /// <summary>
    /// A command that runs a delegate; a command made without one does nothing when executed.
    /// </summary>
    public class Command : ICommand
    {
        /// <summary>
        /// May be null; Execute then does nothing even when enabled.
        /// </summary>
        private readonly Action _action;
        private bool _isEnabled;
        private bool _isVisible;

        /// <summary>
        /// Visible and enabled by default; no event is raised for the starting values.
        /// </summary>
        public Command(string displayName, string description, Action action = null, bool visible = true, bool enabled = true)
        {
            _displayName = displayName;
            Description = description;
            _action = action;
            _isVisible = visible;
            _isEnabled = enabled;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _displayName;

        public string DisplayName
        {
            get { return _displayName; }
            set { if (_displayName != value) { _displayName = value; OnPropertyChanged(nameof(DisplayName)); } }
        }

        public string Description { get; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { if (_isEnabled != value) { _isEnabled = value; OnPropertyChanged(nameof(IsEnabled)); } }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { if (_isVisible != value) { _isVisible = value; OnPropertyChanged(nameof(IsVisible)); } }
        }

        public void Execute()
        {
            // A disabled command ignores Execute, so a view that calls it regardless runs nothing.
            if (IsEnabled)
                _action?.Invoke();
        }

        /// <summary>Raised with PropertyChanged for the bound members: Mono's data binding watches only these events.</summary>
        public event EventHandler DisplayNameChanged, IsEnabledChanged, IsVisibleChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // Picks the per-member event by name, e.g. IsEnabled raises IsEnabledChanged; any
            // other name raises PropertyChanged alone.
            var changed = propertyName == nameof(DisplayName) ? DisplayNameChanged : propertyName == nameof(IsEnabled) ? IsEnabledChanged
                : propertyName == nameof(IsVisible) ? IsVisibleChanged : null;
            changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
