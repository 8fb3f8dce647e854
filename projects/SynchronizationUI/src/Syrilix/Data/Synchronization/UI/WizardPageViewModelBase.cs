/*
 * Base view model for a wizard step: subclasses supply its texts, connection, step type and page
 * view model. The one settable state, IsCurrentPage, raises PropertyChanged only on a real change.
 */
using System.ComponentModel;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// One step of the connection wizard. A page is valid unless it says otherwise.
    /// </summary>
    public abstract class WizardPageViewModelBase : INotifyPropertyChanged
    {
        private bool _isCurrentPage;

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract string Name { get; }

        public abstract string Title { get; }

        public abstract string Description { get; }

        public abstract IConnectionDefinition Connection { get; }

        public abstract WizardPage StepType { get; }

        public abstract ViewModelBase PageViewModel { get; }

        /// <summary>
        /// Only IsCurrentPage raises a change here, so a subclass whose validity changes must call
        /// OnPropertyChanged(nameof(IsValid)) for bound views to see it.
        /// </summary>
        public virtual bool IsValid => true;

        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                if (_isCurrentPage == value)
                    return;
                _isCurrentPage = value;
                OnPropertyChanged(nameof(IsCurrentPage));
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
