/*
 * Drives a six-step wizard over a connection's editing view models: welcome, two data entity
 * pages, mapping, connection and finish. The constructor takes the two entity view models and the
 * mapping view model from the connection view model. Its first read of Pages then builds the page
 * list, and the first page becomes current. Next and previous moves go one index at a time and
 * only while the current page reports valid. Entering the mapping page saves the connection unless
 * cancel has cleared it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Syrilix.Data.Synchronization.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI
{
    public class ConnectionWizardViewModel : PopupModelViewModelBase
    {
        private ReadOnlyCollection<WizardPageViewModelBase> _pages;
        private WizardPageViewModelBase _currentPage;
        private ICommand _cancelCommand;
        private ConnectionPropertiesViewModel _connectionViewModel;
        private readonly DataEntityViewModel _dataEntityViewModel1;
        private readonly DataEntityViewModel _dataEntityViewModel2;
        private readonly MappingViewModel _mappingViewModel;

        public ConnectionWizardViewModel(ConnectionPropertiesViewModel connectionViewModel)
        {
            _connectionViewModel = connectionViewModel;
            // Needs at least two entries in DataEntityViewModels, because indexes 0 and 1 feed the
            // two entity pages.
            _dataEntityViewModel1 = _connectionViewModel.DataEntityViewModels[0];
            _dataEntityViewModel2 = _connectionViewModel.DataEntityViewModels[1];
            _mappingViewModel = _connectionViewModel.MappingViewModel;

            // Must follow the field assignments above, because this first read of Pages runs
            // CreatePages, which builds the pages from those fields.
            CurrentPage = Pages[0];
        }

        public int CurrentPageIndex
        {
            // IndexOf scans the list, and -1 means no page is current.
            get { return CurrentPage == null ? -1 : Pages.IndexOf(CurrentPage); }
        }

        private void CreatePages()
        {
            List<WizardPageViewModelBase> pages = new List<WizardPageViewModelBase>();

            pages.Add(new WelcomeWizardPageViewModel(_connectionViewModel));

            var dataEntityWizardPageViewModel1 = new DataEntityWizardPageViewMode(_dataEntityViewModel1);
            dataEntityWizardPageViewModel1.PropertyChanged += WizardPageViewModelSource_PropertyChanged;
            pages.Add(dataEntityWizardPageViewModel1);

            var dataEntityWizardPageViewModel2 = new DataEntityWizardPageViewMode(_dataEntityViewModel2);
            dataEntityWizardPageViewModel2.PropertyChanged += WizardPageViewModelSource_PropertyChanged;
            pages.Add(dataEntityWizardPageViewModel2);

            var mappingPageModel = new MappingWizardPageViewModel(_mappingViewModel);
            mappingPageModel.PropertyChanged += WizardPageViewModelSource_PropertyChanged;
            pages.Add(mappingPageModel);

            var connectionPageModel = new ConnectionWizardPageViewModel(_connectionViewModel);
            connectionPageModel.PropertyChanged += WizardPageViewModelSource_PropertyChanged;
            pages.Add(connectionPageModel);

            pages.Add(new FinishWizardPageViewModel());

            // The page order here fixes the indexes that navigation uses, from 0 for welcome to 5
            // for finish.
            _pages = new ReadOnlyCollection<WizardPageViewModelBase>(pages);
        }

        private void WizardPageViewModelSource_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        public ICommand CancelCommand
        {
            get
            {
                // The command is built on the first read and the same instance is returned
                // afterwards.
                if (_cancelCommand == null)
                    _cancelCommand = new Command("Cancel", "Cancel connection wizard.", CancelWizard);
                return _cancelCommand;
            }
        }

        private bool CanMoveToPreviousPage
        {
            // Index 0 has no previous page, so moving back is blocked there as well as on an
            // invalid page.
            get { return 0 < CurrentPageIndex && CurrentPage.IsValid; }
        }

        public bool CanMoveToNextPage => CurrentPage != null && CurrentPage.IsValid;

        private void CancelWizard()
        {
            // After cancelling, Connection returns null and the save in MoveToNextPage is skipped.
            _connectionViewModel = null;
        }

        public void MoveToPreviousPage()
        {
            if (CanMoveToPreviousPage)
                CurrentPage = Pages[CurrentPageIndex - 1];
        }

        public void MoveToNextPage()
        {
            // With six pages only indexes 0 to 4 can advance, so on the finish page at index 5 the
            // call does nothing.
            if (CanMoveToNextPage && CurrentPageIndex < Pages.Count - 1)
            {
                CurrentPage = Pages[CurrentPageIndex + 1];
                // IsAssignableFrom is true when the runtime type is MappingViewModel or one of its
                // base types, so the save runs right after arriving on such a page, not when
                // leaving it.
                if (CurrentPage.PageViewModel != null && CurrentPage.PageViewModel.GetType().IsAssignableFrom(typeof(MappingViewModel)))
                {
                    _connectionViewModel?.SaveChanges();
                }
            }
        }
        
        public WizardPageViewModelBase CurrentPage
        {
            get { return _currentPage; }
            private set
            {
                // Setting the same page again returns early, so its IsCurrentPage flag is not
                // toggled.
                if (value == _currentPage)
                    return;

                // Clearing the old page's flag before setting the new one leaves at most one page
                // marked current.
                if (_currentPage != null)
                    _currentPage.IsCurrentPage = false;

                _currentPage = value;

                if (_currentPage != null)
                    _currentPage.IsCurrentPage = true;
            }
        }

        public ReadOnlyCollection<WizardPageViewModelBase> Pages
        {
            get
            {
                if (_pages == null)
                    CreatePages();
                return _pages;
            }
        }

        public IConnectionDefinition Connection
        {
            // This is null after CancelWizard has cleared the connection view model.
            get { return _connectionViewModel?.EditedConnection; }
        }

        public bool IsValid
        {
            // This relies on CurrentPage being set, which the constructor does.
            get { return CurrentPage.IsValid; }
        }
    }
}
