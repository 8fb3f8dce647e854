/*
 * Edits a connection definition through a working copy: the original is copied into an edited
 * instance, or a supplied one is used. SaveChanges copies the edited instance back, and
 * DiscardChanges copies the original over it. The IsDirty and IsValid setters recompute which
 * commands are enabled. SetDeletionProtectionStatus and SetRunSynchronizationCommandStatus ask
 * Model.Current for history and execution state to decide the deletion-protection and run buttons.
 * Subclasses supply run behaviour through the virtual handlers, and some command-state changes go
 * through the ISynchronizeInvoke helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI
{
	public class ConnectionSpecificViewModel : ViewModelBase
	{
		#region Fields
		/// <summary>
		/// Used by AbortConnection and ToggleSynchronizationCommands to route command-state changes
		/// through ExecuteSynchronized.
		/// </summary>
		private readonly ISynchronizeInvoke _synchronizeInvoke;

		private bool _isDirty;
		/// <summary>
		/// Starts true so a freshly loaded connection can be saved as soon as it becomes dirty.
		/// </summary>
		private bool _isValid = true;

		protected readonly IDialogProvider DialogProvider;
		#endregion

		#region Constructors
		/// <summary>
		/// This and the next constructor edit a fresh ConnectionDefinition filled from the
		/// original, so edits never touch the original until SaveChanges copies them back.
		/// </summary>
		protected ConnectionSpecificViewModel(ISynchronizeInvoke synchronizeInvoke, IConnectionDefinition originalConnection)
		{
			_synchronizeInvoke = synchronizeInvoke;

			IConnectionDefinition editedConnection = new ConnectionDefinition();
			originalConnection.CopyTo(editedConnection);

			Initialize(originalConnection, editedConnection);
		}

		protected ConnectionSpecificViewModel(ISynchronizeInvoke synchronizeInvoke, IConnectionDefinition originalConnection, IDialogProvider dialogProvider)
		{
			_synchronizeInvoke = synchronizeInvoke;
			DialogProvider = dialogProvider;

			IConnectionDefinition editedConnection = new ConnectionDefinition();
			originalConnection.CopyTo(editedConnection);

			Initialize(originalConnection, editedConnection);
		}

		/// <summary>
		/// Uses the caller's edited instance as is, without copying the original into it.
		/// </summary>
		protected ConnectionSpecificViewModel(ISynchronizeInvoke synchronizeInvoke, IConnectionDefinition originalConnection, IConnectionDefinition editedConnection, IDialogProvider dialogProvider)
		{
			_synchronizeInvoke = synchronizeInvoke;

			Initialize(originalConnection, editedConnection);

			DialogProvider = dialogProvider;
		}

		/// <summary>
		/// Order matters: commands must exist before SetDeletionProtectionStatus sets their
		/// visibility and before any IsDirty set enables them. A null original or edited connection
		/// is rejected first.
		/// </summary>
		private void Initialize(IConnectionDefinition originalConnection, IConnectionDefinition editedConnection)
		{
			Syrilix.Common.ErrorHandling.CheckForNull(nameof (originalConnection), originalConnection);
			Syrilix.Common.ErrorHandling.CheckForNull(nameof (editedConnection), editedConnection);

			OriginalConnection = originalConnection;
			EditedConnection = editedConnection;

			// The status view model is created before its ShowLog event is hooked below.
			SynchronizationStatus = new Property<SynchronizationStatusViewModel>(String.Empty, String.Empty, new SynchronizationStatusViewModel(), true, true);

			CreateCommands();
			SynchronizationStatus.Value.ShowLog += SynchronistationStatusViewModel_ShowLog;
			SynchronizationStatus.Value.CurrentStatus = SynchronizationStatusEnum.NotInitialized;

			SetDeletionProtectionStatus();
		}
		#endregion

		#region Events
		public event EventHandler ConnectionChangesSaved;
		public event EventHandler<TypedEventArgs<ConnectionPropertiesViewModel>> DuplicateConnection;
		public event EventHandler IsValidChanged;
		public event EventHandler ShowLog;
		#endregion

		#region Public properties
		public IConnectionDefinition EditedConnection { get; internal set; }

		// commands
		public ICommand DiscardChangesCommand { get; private set; }
		public ICommand AbortSynchronizationCommand { get; private set; }
		public ICommand CreateSupportFilesPackageCommand { get; private set; }
		public ICommand DuplicateConnectionCommand { get; private set; }

		/// <summary>
		/// Each set, even to the same value, recomputes command state. Discard follows the flag,
		/// save needs dirty and valid, and duplicate and run need a clean state. For example,
		/// dirty=true and valid=false leave save disabled but discard enabled.
		/// </summary>
		public bool IsDirty {
			get { return _isDirty; }
			protected set { 
				_isDirty = value;
				DiscardChangesCommand.IsEnabled = _isDirty;
				SaveChangesCommand.IsEnabled = _isDirty && _isValid;
				DuplicateConnectionCommand.IsEnabled = !_isDirty;

				SetRunSynchronizationCommandStatus();
				SetDeletionProtectionStatus();
			}
		}

		private void SetDeletionProtectionStatus()
		{
			// All returns true for an empty entity list, so a connection with no entities also
			// hides the deletion-protection buttons.
			if (EditedConnection.DataEntityDefinitions.All(x => x.DeletionProtectionThreshold.Equals(100)))
			{
				ToggleDeletionProtectionVisibility(false);
				return;
			}

			try
			{
				// Only the last history entry counts; the buttons show only if that entry has at
				// least one entity whose threshold was exceeded.
				var lastHistoryEntry = Model.Current.GetHistory(EditedConnection.Name).LastOrDefault();
				if (lastHistoryEntry == null || lastHistoryEntry.EntityStatistics.All(x => !x.DeletionProtectionThresholdExceeded))
				{
					ToggleDeletionProtectionVisibility(false);
					return;
				}
			}

				catch (ApiCallException ex)
			{
				// A failed history lookup is logged and hides the buttons instead of propagating.
				Syrilix.Diagnostics.Logger.Write(Syrilix.Diagnostics.LoggingLevel.Error,"Could not get history for connection '" + EditedConnection.Name + "'.");
				Syrilix.Diagnostics.Logger.LogException(Syrilix.Diagnostics.LoggingLevel.Error, ex);
				ToggleDeletionProtectionVisibility(false);
				return;
			}

			ToggleDeletionProtectionVisibility(true);
		}

		private void ToggleDeletionProtectionVisibility(bool visible)
		{
			RunWithoutDeletionProtectionCommand.IsVisible = visible;
			DisableDeletionProtectionCommand.IsVisible = visible;
			ExplainDeletionProtectionCommand.IsVisible = visible;
		}

		private void SetRunSynchronizationCommandStatus()
		{
			try
			{
				IExecutionInformation executionState = Model.Current.GetExecutionState(EditedConnection.Name);
				// Run is allowed only when there are no unsaved edits and the connection is not
				// already running; if the state lookup throws, run is disabled.
				RunSynchronizationCommand.IsEnabled = !_isDirty && !executionState.IsRunning;
			}
			catch (ApiCallException ex)
			{
				Syrilix.Diagnostics.Logger.Write(Syrilix.Diagnostics.LoggingLevel.Error ,"Could not get execution state for connection '" + EditedConnection.Name + "'.");
				Syrilix.Diagnostics.Logger.LogException(Syrilix.Diagnostics.LoggingLevel.Error, ex);
				RunSynchronizationCommand.IsEnabled = false;
			}
		}

		/// <summary>
		/// Raises IsValidChanged on every set, then re-evaluates save with the same dirty-and-valid
		/// rule as IsDirty.
		/// </summary>
		public bool IsValid {
			get { return _isValid; } 
			protected set { 
				_isValid = value;				

				if(IsValidChanged != null) {
					IsValidChanged(this, new EventArgs());
				}

				SaveChangesCommand.IsEnabled = _isDirty && _isValid;
			} 
		}

		public bool IsTraceLogLevelEnabled()
		{
			return Model.GlobalLogLevel == LoggingLevel.Trace;
		}

		public ICommand RunSynchronizationCommand { get; private set; }
		public ICommand RunWithoutDeletionProtectionCommand { get; private set; }
		public ICommand DisableDeletionProtectionCommand { get; private set; }
		public ICommand ExplainDeletionProtectionCommand { get; private set; }
		public ICommand SaveChangesCommand { get; private set; }

		public IProperty<SynchronizationStatusViewModel> SynchronizationStatus { get; private set; }
		#endregion

		#region Internal properties
		internal IConnectionDefinition OriginalConnection { get; private set; }
		#endregion

		#region Public methods
		/// <summary>
		/// Restores the edited copy from the original, then clears both flags, which re-enables
		/// duplicate and re-checks run.
		/// </summary>
		public virtual void DiscardChanges()
		{
			OriginalConnection.CopyTo(EditedConnection);

			IsDirty = false;
			IsValid = true;
		}

		public virtual void SaveChanges()
		{
			// The original is updated only after the save call, so if Save throws, discard still
			// restores the saved state.
			Model.Current.Save(EditedConnection);
			EditedConnection.CopyTo(OriginalConnection);

			// Clearing dirty before raising ConnectionChangesSaved lets handlers see run and
			// duplicate already re-evaluated for the saved state.
			IsDirty = false;

			OnConnectionChangesSaved();
			IsDirty = false;
		}

		#endregion

		/// <summary>
		/// The two flags per command are initial settings. The abort command and the three
		/// deletion-protection commands start with the first flag false, and their state is later
		/// driven by ToggleSynchronizationCommands and SetDeletionProtectionStatus.
		/// </summary>
		private void CreateCommands()
		{
			SaveChangesCommand = CreateCommand("SaveChanges", SaveChanges, true, false);
			DiscardChangesCommand = CreateCommand("DiscardChanges", DiscardChanges, true, false);
			DuplicateConnectionCommand = CreateCommand("DuplicateConnection", OnDuplicateConnection, true, true);
			RunSynchronizationCommand = CreateCommand("RunNow", RunSynchronization, true, true);
			AbortSynchronizationCommand = CreateCommand("AbortConnection", AbortConnection, false, false);
			CreateSupportFilesPackageCommand = CreateCommand("CreateSupportFilesPackage", CreateSupportFilesPackage, true, true);
			RunWithoutDeletionProtectionCommand = CreateCommand("RunWithoutDeletion", RunWithoutDeletionProtection, false, true);
			DisableDeletionProtectionCommand = CreateCommand("DisableDeletionPrevention", DisableDeletionProtection, false, true);
			ExplainDeletionProtectionCommand = CreateCommand("ExplainDeletionPrevention", ExplainDeletionProtection, false, true);
		}

		protected virtual void RunSynchronization()
		{
		}

		protected virtual void RunWithoutDeletionProtection()
		{
		}

		/// <summary>
		/// The base behaviour only refreshes button visibility, so an override that changes
		/// thresholds can call this afterwards.
		/// </summary>
		protected virtual void DisableDeletionProtection()
		{
			SetDeletionProtectionStatus();
		}

		private void ExplainDeletionProtection()
		{
			// Environment.NewLine is passed as the format argument so the resource text can
			// contain line breaks.
			string message = string.Format(Texts.DeletionProtectionExplanationDialogText, Environment.NewLine);
			DialogProvider.ShowMessageBox(message, Texts.DeletionProtectionExplanationDialogTitle, "OK", "Information");
		}

		private void CreateSupportFilesPackage()
		{
			// When the global log level is not Trace, the user sees a notice, and choosing cancel
			// stops here.
			if (!IsTraceLogLevelEnabled())
			{
				var message = string.Format(Texts.LogLevelDialogText, Environment.NewLine);
				if (!DialogProvider.ShowMessageBox(message, Texts.LogLevelDialogTitle, "OKCancel", "Information"))
				{
					return;
				}
			}

			//get license OrderNumber
			var licenseOrderNumber = Model.Current.GetLicenseOrderNumber();
			// Suggests a .zip in the user's documents folder, named with the connection name, a
			// space and the license order number.
			string filePath = DialogProvider.ShowSaveFileAsDialog(Texts.SaveSupportFilesPackage, ".zip", Environment.GetFolderPath(Environment.SpecialFolder.Personal), EditedConnection.Name + " " + licenseOrderNumber);
			// A null or empty path means the dialog was dismissed, so nothing is created.
			if (!String.IsNullOrEmpty(filePath)) {
				try {
					Model.Current.CreateSupportFilesPackage(EditedConnection.Name, filePath);
					var message = string.Format(Texts.SupportsFilePackageCreatedMessageBoxText, Environment.NewLine);
					DialogProvider.ShowMessageBox(message, Texts.SupportsFilePackageCreatedMessageBoxTitle, "OK", "Information");
				}

				catch(Exception ex) {
					// Any failure while creating the package is logged and shown with its message
					// instead of propagating.
					string message = string.Format(Texts.SupportsFilePackageCreatedErrorMessageBoxText, ex.Message);
					Logger.LogException(ex);
					DialogProvider.ShowMessageBox(message, Texts.SupportsFilePackageCreatedErrorMessageBoxTitle, "OK", "Error");
				}
			}
		}

		private void AbortConnection()
		{
			// The abort command is disabled before the model call so it cannot be triggered again
			// while the abort request runs.
			_synchronizeInvoke.ExecuteSynchronized(() => {
				AbortSynchronizationCommand.IsEnabled = false; });
			Model.Current.AbortSynchronization(EditedConnection.Name);
		}

		protected void OnConnectionChangesSaved()
		{
			if(ConnectionChangesSaved != null) {
				ConnectionChangesSaved(this, new EventArgs());
			}
		}

		private void OnDuplicateConnection()
		{
			// Duplication only happens when something subscribes to DuplicateConnection.
			if (DuplicateConnection == null) {
				return;
			}

			Model.Current.DuplicateConnection(EditedConnection);
		}


		/// <summary>
		/// Re-raises the status view model's ShowLog with this view model as sender.
		/// </summary>
		private void SynchronistationStatusViewModel_ShowLog(object sender, EventArgs e)
		{
			OnShowLog();
		}

		protected void OnShowLog()
		{
			if(ShowLog != null) {
				ShowLog(this, new EventArgs());
			}
		}

		/// <summary>
		/// Keeps run and abort mutually exclusive: enable=true enables run and hides and disables
		/// abort, and false does the reverse. Deletion-protection visibility is refreshed in the
		/// same synchronized call.
		/// </summary>
		public void ToggleSynchronizationCommands(bool enable)
		{
			_synchronizeInvoke.ExecuteSynchronized(() =>
			                                       	{
			                                       		RunSynchronizationCommand.IsEnabled = enable;
			                                       		AbortSynchronizationCommand.IsEnabled = !enable;
			                                       		AbortSynchronizationCommand.IsVisible = !enable;
														SetDeletionProtectionStatus();
			                                       	});
		}
	}
}
