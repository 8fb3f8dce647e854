/*
 * Backs a connection's property page. It builds editable Property wrappers from EditedConnection,
 * left and right DataEntityViewModels and a MappingViewModel, and keeps them in step through
 * PropertyChanged handlers that write edits back into EditedConnection and set IsDirty. The
 * _reloading flag mutes those handlers while DiscardChanges copies stored values back in.
 * SaveChanges checks the name, then saves the entities, the connection and the mapping, and
 * applies a rename last. A caller polls UpdateSynchronizationState with execution information,
 * which moves the status from in progress to a final result taken from the history and refreshes
 * the last-run summary and the log.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI
{
	public class ConnectionPropertiesViewModel : ConnectionSpecificViewModel, IDisposable
	{
		/// <summary>
		/// Used by GetSummaryText: an aborted-run summary longer than this is replaced by a fixed
		/// message that points to the logs.
		/// </summary>
		private const int MAX_CHARACTERS_FOR_LAST_SYNC_SUMMARY_ERROR = 422; // 422 = Five lines at DESCRIPTION_MAX_LINE_WIDTH
		/// <summary>
		/// How many null execution states UpdateSynchronizationState accepts in a row while the
		/// status is still InProgess before it treats the run as finished.
		/// </summary>
		private const int MAX_NULL_EXECUTION_STATE_COUNT = 20; //Approx. 2 sec
		
		private readonly ISynchronizeInvoke _synchronizeInvoke;
		/// <summary>
		/// Counts those null polls in a row; it is reset when a run is seen running or when a
		/// finish is processed.
		/// </summary>
		private int _nullExecutionStateCount;

		private Property<ConnectionTypeDescription> _connectionType;
		private IList<DataEntityViewModel> _dataEntityViewModels;
		private Property<DateTime> _firstRun;
		private Property<TimeSpan> _interval;
		private Property<string> _lastSynchronizationRunSummary;
		private LogViewModel _logViewModel;
		private MappingViewModel _mappingViewModel;
		private Property<int> _maximumConsecutiveErrors;
		private Property<string> _name;
		private Property<bool> _schedulingEnabled;
		private Property<SynchronizationDirection> _synchronizationDirection;
		/// <summary>
		/// True only inside DiscardChanges, so the value handlers neither write back into
		/// EditedConnection nor set IsDirty while stored values are reloaded.
		/// </summary>
		private bool _reloading;
		private global::System.Threading.Thread _synchronizationStateUpdater;

		/// <summary>
		/// A null item hides the summary. Otherwise the description text is built from the run's
		/// start and end times, and the visible update runs through the ISynchronizeInvoke given to
		/// the constructor.
		/// </summary>
		public void RefreshLastSynchronizationProperties(ISynchronizationStatistics lastHistoryItem)
		{
			if (lastHistoryItem == null)
			{
				_lastSynchronizationRunSummary.IsVisible = false;
				return;
			}

			string descriptionText = string.Format(Texts.LastSynchronizationSummaryDescription,
				lastHistoryItem.StartTime.ToHumanReadableDateTime(), lastHistoryItem.EndTime.ToHumanReadableDateTime());

			if ((_lastSynchronizationRunSummary.Description ?? "").Equals(descriptionText))
			{
				return;
			}

			_synchronizeInvoke.ExecuteSynchronized(() =>
			{
				_lastSynchronizationRunSummary.IsVisible = true;
				_lastSynchronizationRunSummary.Value = GetSummaryText(lastHistoryItem);
				string viewLogText = " View Log";
				string description = descriptionText + viewLogText;
				_lastSynchronizationRunSummary.Description = description;
				// Old links are cleared first, so repeated refreshes do not stack several links on
				// the same text.
				_lastSynchronizationRunSummary.ClearDescriptionLinks();
				// The link spans only the appended text: if descriptionText has 40 characters, the
				// link covers 40 to 49, because " View Log" is 9 characters long.
				_lastSynchronizationRunSummary.AddDescriptionLink(descriptionText.Length, description.Length, OnShowLog);
			});
		}

		/// <summary>
		/// Order matters: the properties must exist before InitializeChangedEvents subscribes to
		/// them, and the child view models need OriginalConnection and EditedConnection from the
		/// base class. IsDirty is cleared last so the freshly loaded page starts clean.
		/// </summary>
		public ConnectionPropertiesViewModel(ISynchronizeInvoke synchronizeInvoke, IConnectionDefinition connection,
			bool isWizard, IDialogProvider dialogProvider, IDynamicColumnEditor dynamicColumnEditor)
			:base(synchronizeInvoke, connection, dialogProvider)
		{
			_synchronizeInvoke = synchronizeInvoke;

			InitializeProperties();
			InitializeChangedEvents();
			InitializeChildViewModels(synchronizeInvoke, isWizard, dialogProvider, dynamicColumnEditor);
			InitializeCommands();

			SetControlVisibilities(isWizard);
			IsDirty = false;
		}

		private void InitializeCommands()
		{
			// The mapping view model is disposed before the connection is deleted by its current
			// EditedConnection name.
			DeleteConnectionCommand = new Command(Texts.DeleteConnectionTitle, Texts.DeleteConnectionDescription, () =>
			{
				MappingViewModel.Dispose();
				Model.Current.DeleteConnection(EditedConnection.Name);
			});
		}

		private void InitializeChildViewModels(ISynchronizeInvoke synchronizeInvoke, bool isWizard,
			IDialogProvider dialogProvider, IDynamicColumnEditor dynamicColumnEditor)
		{
			// The list is indexed with (int)EntitySide everywhere below, so the Left entry must
			// come first and the Right entry second. The last argument is the hint text each
			// entity shows.
			_dataEntityViewModels = new List<DataEntityViewModel>
			{
				new DataEntityViewModel(synchronizeInvoke, OriginalConnection, EditedConnection, dialogProvider, EntitySide.Left,
					dynamicColumnEditor, isWizard, "Proceed by setting up the other data entity"),

				new DataEntityViewModel(synchronizeInvoke, OriginalConnection, EditedConnection, dialogProvider, EntitySide.Right,
					dynamicColumnEditor, isWizard, "Proceed by setting up the mapping")
			};

			// Entity renames are pushed into the connection type description and the mapping view.
			_dataEntityViewModels[(int) EntitySide.Left].Name.PropertyChanged += LeftDataEntityNameChanged;
			_dataEntityViewModels[(int) EntitySide.Right].Name.PropertyChanged += RightDataEntityNameChanged;

			// Saving either entity's connection changes reloads and resaves the mapping through
			// ProviderChanged.
			_dataEntityViewModels[(int) EntitySide.Left].ConnectionChangesSaved += ProviderChanged;
			_dataEntityViewModels[(int) EntitySide.Right].ConnectionChangesSaved += ProviderChanged;

			_mappingViewModel = CreateAndInitializeMappingViewModel(synchronizeInvoke, dialogProvider);

			_logViewModel = new LogViewModel(EditedConnection);
			// A run requested from the mapping view starts a run the same way as this page's own
			// run command.
			_mappingViewModel.SynchronizationRunRequested += RunSynchronization;
		}

		/// <summary>
		/// The mapping view starts with the entity names stored in EditedConnection, read by side
		/// index.
		/// </summary>
		private MappingViewModel CreateAndInitializeMappingViewModel(ISynchronizeInvoke synchronizeInvoke,
			IDialogProvider dialogProvider)
		{
			var returnMappingViewModel = new MappingViewModel(synchronizeInvoke, OriginalConnection, EditedConnection,
				dialogProvider)
			{
				LeftEntityName = { Value = EditedConnection.DataEntityDefinitions[(int)EntitySide.Left].Name },
				RightEntityName = { Value = EditedConnection.DataEntityDefinitions[(int)EntitySide.Right].Name }
			};
			return returnMappingViewModel;
		}

		private void ProviderChanged(object sender, EventArgs eventArgs)
		{
			_mappingViewModel.Reload();
			//Saving mapping is necessary, as content was loaded from file directly
			_mappingViewModel.SaveChanges();
		}

		/// <summary>
		/// The name property shares PropertyValueChanged, but that handler never writes the name;
		/// SaveChanges detects a rename by comparing Name.Value with EditedConnection.Name.
		/// </summary>
		private void InitializeChangedEvents()
		{
			_name.PropertyChanged += PropertyValueChanged;
			_connectionType.PropertyChanged += ConnectionTypeChanged;
			_synchronizationDirection.PropertyChanged += SynchronizationDirectionChanged;
			_schedulingEnabled.PropertyChanged += PropertyValueChanged;
			_firstRun.PropertyChanged += PropertyValueChanged;
			_interval.PropertyChanged += PropertyValueChanged;
			_maximumConsecutiveErrors.PropertyChanged += PropertyValueChanged;
		}

		/// <summary>
		/// The connection type is derived from the left entity's Type, and the direction is derived
		/// from that type. Interval and first run receive EditedConnection.IsEnabled where the
		/// other properties pass true, which matches how PropertyValueChanged ties their IsEditable
		/// to scheduling.
		/// </summary>
		private void InitializeProperties()
		{
			SynchronizationDirection synchronizationDirection = GetSynchronizationDirection(EditedConnection);
			ConnectionTypeEnum connectionTypeEnum = GetConnectionType(EditedConnection);
			var connectionType = new ConnectionTypeDescription(
				EditedConnection.DataEntityDefinitions[(int) EntitySide.Left].Name,
				EditedConnection.DataEntityDefinitions[(int) EntitySide.Right].Name, connectionTypeEnum);

			// Starts hidden and read-only until RefreshLastSynchronizationProperties receives a
			// history item.
			_lastSynchronizationRunSummary = new Property<string>(Texts.LastSynchronizationSummaryDisplayName, string.Empty, string.Empty) {IsReadOnly = true, IsVisible = false};

			// The prohibited characters are joined into one string and handed to the name property
			// as a "ProhibitedChars" option; CheckConnectionName enforces the same set on save.
			string prohibitedChars = string.Join(string.Empty, global::Syrilix.Common.PathUtility.ProhibitedCharacters.Select(character => character.ToString()).ToArray());
			_name = new Property<string>(Texts.ConnectionNameTitle, Texts.ConnectionNameDescription,
				EditedConnection.Name, true, true) { Configuration = new List<IOption<string>>() { new global::Syrilix.UI.Common.Option<string>() {DisplayName = "ProhibitedChars", Value = prohibitedChars} } };
			_synchronizationDirection = new Property<SynchronizationDirection>(Texts.SynchronizationDirectionTitle,
				Texts.SynchronizationDirectionDescription, synchronizationDirection, true, true);
			_connectionType = new Property<ConnectionTypeDescription>(Texts.ConnectionTypeTitle, Texts.ConnectionTypeDescription,
				connectionType, true, true);
			_schedulingEnabled = new Property<bool>(Texts.SchedulingEnabledTitle, Texts.SchedulingEnabledDescription,
				EditedConnection.IsEnabled, true, true);
			// The interval is stored as whole minutes, so a stored value of 90 becomes a TimeSpan
			// of 1:30:00.
			_interval = new Property<TimeSpan>(Texts.IntervalTitle, Texts.IntervalDescription,
				new TimeSpan(0, EditedConnection.Interval, 0), EditedConnection.IsEnabled, true);
			_firstRun = new Property<DateTime>(Texts.NextRunTitle,
				Texts.NextRunDescription, EditedConnection.FirstRun, EditedConnection.IsEnabled, true);

			_connectionType.AddDescriptionLink(176, 180, "https://www.vendor.example/solutions/general-data-integration");

			// The options are name/value pairs: a range of 0 to 100, where 0 is also the disabled
			// value, with labels for the off and on states and 1 as the initial threshold.
			_maximumConsecutiveErrors = new Property<int>(Texts.MaximumConsecutiveErrorsTitle, 
				Texts.MaximumConsecutiveErrorsDescription,
				EditedConnection.MaximumConsecutiveErrors, true, true, Texts.MaximumConsecutiveErrorsName) 
				{ Configuration = new List<IOption<string>>()
					{
						new global::Syrilix.UI.Common.Option<string>(){ DisplayName = "MaxValue", Value = "100" },
						new global::Syrilix.UI.Common.Option<string>(){ DisplayName = "MinValue", Value = "0" },
						new global::Syrilix.UI.Common.Option<string>(){ DisplayName = "DisabledValue", Value = "0" },
						new global::Syrilix.UI.Common.Option<string>(){ DisplayName = "DisabledText", Value = "Do not abort" },
						new global::Syrilix.UI.Common.Option<string>(){ DisplayName = "EnabledText", Value = "Abort after" },
						new global::Syrilix.UI.Common.Option<string>(){ DisplayName = "ThresholdUnitText", Value = "consecutive errors" },
						new global::Syrilix.UI.Common.Option<string>(){ DisplayName = "ThresholdInitialValue", Value = "1" }
					}
				};
		}

		/// <summary>
		/// Reacts only to Value changes. The mapping's old left name is read before it is
		/// overwritten, so a focused entity that pointed to the old name follows the rename; for
		/// example, renaming "A" to "B" while "A" is focused moves the focus to "B".
		/// </summary>
		private void LeftDataEntityNameChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Value")
			{
				return;
			}

			string left = _dataEntityViewModels[(int) EntitySide.Left].Name.Value;
			string mappingViewModelLeftEntityName = _mappingViewModel.LeftEntityName.Value;

			_connectionType.Value.LeftEntityName = left;
			_mappingViewModel.LeftEntityName.Value = left;
			if (_mappingViewModel.FocusedEntity.Value == mappingViewModelLeftEntityName)
			{
				_mappingViewModel.FocusedEntity.Value = left;
			}

			ExecuteSameEntityNameVerification(_dataEntityViewModels[(int) EntitySide.Left]);
			
		}

		/// <summary>
		/// Sets EntityNameStillExists to true when both entity names are equal, then runs the
		/// NameVerification command so the entity whose name changed shows the result. Only that
		/// entity's flag is updated.
		/// </summary>
		private void ExecuteSameEntityNameVerification(DataEntityViewModel dataEntityViewModelToShowVerification)
		{
			dataEntityViewModelToShowVerification.EntityNameStillExists =
				_dataEntityViewModels[(int)EntitySide.Left].Name.Value == _dataEntityViewModels[(int)EntitySide.Right].Name.Value;

			dataEntityViewModelToShowVerification.NameVerification.LinkButtonCommand.Execute();
		}

		/// <summary>
		/// Mirrors LeftDataEntityNameChanged for the right entity.
		/// </summary>
		private void RightDataEntityNameChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Value")
			{
				return;
			}

			string right = _dataEntityViewModels[(int) EntitySide.Right].Name.Value;
			string mappingViewModelRightEntityName = _mappingViewModel.RightEntityName.Value;

			_connectionType.Value.RightEntityName = right;
			_mappingViewModel.RightEntityName.Value = right;
			if (_mappingViewModel.FocusedEntity.Value == mappingViewModelRightEntityName)
			{
				_mappingViewModel.FocusedEntity.Value = right;
			}

			ExecuteSameEntityNameVerification(_dataEntityViewModels[(int)EntitySide.Right]);
		}

		/// <summary>
		/// Whichever property changed, all the schedule fields and the error threshold are copied
		/// into EditedConnection at once, and the editability of the interval and first run follows
		/// the scheduling flag.
		/// </summary>
		private void PropertyValueChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Value")
			{
				return;
			}

			if (_reloading)
			{
				return;
			}

			// The cast truncates: an interval of 90.5 minutes is stored as 90.
			EditedConnection.Interval = (int) _interval.Value.TotalMinutes;
			EditedConnection.FirstRun = _firstRun.Value;
			EditedConnection.IsEnabled = _schedulingEnabled.Value;
			SynchronizationInterval.IsEditable = _schedulingEnabled.Value;
			FirstRun.IsEditable = _schedulingEnabled.Value;
			EditedConnection.MaximumConsecutiveErrors = _maximumConsecutiveErrors.Value;

			IsDirty = true;
		}

		/// <summary>
		/// Bidirectional maps to BiDirectional and anything else maps to LeftToRight, so switching
		/// back to unidirectional always sets left to right, even if the type was RightToLeft
		/// before.
		/// </summary>
		private void SynchronizationDirectionChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Value")
			{
				return;
			}

			if (_reloading)
			{
				return;
			}

			_connectionType.Value.ConnectionType = _synchronizationDirection.Value == Common.SynchronizationDirection.Bidirectional
				? ConnectionTypeEnum.BiDirectional
				: ConnectionTypeEnum.LeftToRight;

			IsDirty = true;
		}

		/// <summary>
		/// Each case uses chained assignment: the entity view model's Type.Value is set first, and
		/// the same value is then stored in EditedConnection. Unidirectional types hide conflict
		/// resolution and the focused entity. Bidirectional shows conflict resolution and lets the
		/// mapping view set the focused entity from the stored conflict mode.
		/// </summary>
		private void ConnectionTypeChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Value")
			{
				return;
			}

			if (_reloading)
			{
				return;
			}

			ConnectionTypeEnum connectionType = _connectionType.Value.ConnectionType;
			switch (connectionType)
			{
				case ConnectionTypeEnum.LeftToRight:
					EditedConnection.DataEntityDefinitions[(int) EntitySide.Left].Type =
						_dataEntityViewModels.ElementAt((int) EntitySide.Left).Type.Value = EntityDirection.Source;
					EditedConnection.DataEntityDefinitions[(int) EntitySide.Right].Type =
						_dataEntityViewModels.ElementAt((int) EntitySide.Right).Type.Value = EntityDirection.Destination;
					_mappingViewModel.ConflictResolutionMode.IsVisible = false;
					_mappingViewModel.FocusedEntity.IsVisible = false;
					break;
				case ConnectionTypeEnum.RightToLeft:
					EditedConnection.DataEntityDefinitions[(int) EntitySide.Left].Type =
						_dataEntityViewModels.ElementAt((int) EntitySide.Left).Type.Value = EntityDirection.Destination;
					EditedConnection.DataEntityDefinitions[(int) EntitySide.Right].Type =
						_dataEntityViewModels.ElementAt((int) EntitySide.Right).Type.Value = EntityDirection.Source;
					_mappingViewModel.ConflictResolutionMode.IsVisible = false;
					_mappingViewModel.FocusedEntity.IsVisible = false;
					break;
				case ConnectionTypeEnum.BiDirectional:
					EditedConnection.DataEntityDefinitions[(int) EntitySide.Left].Type =
						_dataEntityViewModels.ElementAt((int) EntitySide.Left).Type.Value = EntityDirection.Bidirectional;
					EditedConnection.DataEntityDefinitions[(int) EntitySide.Right].Type =
						_dataEntityViewModels.ElementAt((int) EntitySide.Right).Type.Value = EntityDirection.Bidirectional;
					_mappingViewModel.ConflictResolutionMode.IsVisible = true;
					_mappingViewModel.UpdateFocusedEntityProperty(EditedConnection.ConflictResolution.Mode);
					break;
			}

			// After the entity types change, each entity recomputes its disabled operations,
			// deletion protection and write-only setting.
			_dataEntityViewModels[(int)EntitySide.Left].UpdateDisabledOperations();
			_dataEntityViewModels[(int)EntitySide.Right].UpdateDisabledOperations();
			_dataEntityViewModels[(int) EntitySide.Left].UpdateDeletionProtection();
			_dataEntityViewModels[(int) EntitySide.Right].UpdateDeletionProtection();
			_dataEntityViewModels[(int) EntitySide.Left].UpdateWriteOnlyProperty(false);
			_dataEntityViewModels[(int) EntitySide.Right].UpdateWriteOnlyProperty(false);

			IsDirty = true;
		}

		/// <summary>
		/// The children are discarded first. The base reset and the reload of every property from
		/// EditedConnection then run with _reloading set, and the finally block clears the flag
		/// even if a step throws.
		/// </summary>
		public override void DiscardChanges()
		{
			DataEntityViewModels[(int)EntitySide.Left].DiscardChanges();
			DataEntityViewModels[(int)EntitySide.Right].DiscardChanges();
			MappingViewModel.DiscardChanges();

			_reloading = true;

			try
			{
				base.DiscardChanges();

				_name.Value = EditedConnection.Name;
				_connectionType.Value.LeftEntityName = EditedConnection.DataEntityDefinitions[(int) EntitySide.Left].Name;
				_connectionType.Value.RightEntityName = EditedConnection.DataEntityDefinitions[(int) EntitySide.Right].Name;
				// Changes the existing description object in place instead of replacing the
				// property's Value.
				_connectionType.Value.ConnectionType = GetConnectionType(EditedConnection);
				_synchronizationDirection.Value = GetSynchronizationDirection(EditedConnection);
				_schedulingEnabled.Value = EditedConnection.IsEnabled;
				_interval.Value = new TimeSpan(0, EditedConnection.Interval, 0);
				_firstRun.Value = EditedConnection.FirstRun;
				// Editability is set here directly because PropertyValueChanged is muted while
				// reloading.
				SynchronizationInterval.IsEditable = _schedulingEnabled.Value;
				FirstRun.IsEditable = _schedulingEnabled.Value;
				_maximumConsecutiveErrors.Value = EditedConnection.MaximumConsecutiveErrors;
			}
			finally
			{
				_reloading = false;
			}
		}

		/// <summary>
		/// The name is checked before anything is written, so an invalid name throws with nothing
		/// saved. The connection is saved under its old name and copied to OriginalConnection, then
		/// the mapping is saved, and only then is a rename applied.
		/// </summary>
		public override void SaveChanges()
		{
			CheckConnectionName(Name.Value);

			DataEntityViewModels[(int) EntitySide.Left].SaveDataEntity();
			DataEntityViewModels[(int) EntitySide.Right].SaveDataEntity();

			Model.Current.Save(EditedConnection);
			EditedConnection.CopyTo(OriginalConnection);

			_mappingViewModel.SaveMapping();

			// EditedConnection.Name still holds the stored name here, because edits to the name
			// property are never written into it.
			if (Name.Value != EditedConnection.Name)
			{
				// Renaming
				Model.Current.RenameConnection(EditedConnection.Name, Name.Value).CopyTo(EditedConnection);
				EditedConnection.CopyTo(OriginalConnection);
			}

			IsDirty = false;
			OnConnectionChangesSaved();

			IsDirty = false;
		}

		/// <summary>
		/// Throws on the first prohibited character found, checking them in the order of
		/// PathUtility.ProhibitedCharacters.
		/// </summary>
		private static void CheckConnectionName(string connectionName)
		{
			// Similar to file system, there are few characters which should not be allowed to be used for connection name
			// Source: http://www.codeproject.com/Articles/1827/Sensible-filenames-made-simple
			foreach (char character in PathUtility.ProhibitedCharacters)
			{
				if (connectionName.Contains(character))
				{
					throw Syrilix.Common.ErrorHandling.CreateException($"The connection name '{connectionName}' contains the character '{character}', which is not allowed in connection names!");
				}
			}
		}

		public ICommand DeleteConnectionCommand { get; private set; }

		public ReadOnlyCollection<DataEntityViewModel> DataEntityViewModels
		{
			// Each read creates a new read-only wrapper over the same list, so it shows the list's
			// current contents but cannot change them.
			get { return new ReadOnlyCollection<DataEntityViewModel>(_dataEntityViewModels); }
		}

		public MappingViewModel MappingViewModel
		{
			get { return _mappingViewModel; }
		}

		public IProperty<string> LastSynchronizationRunSummary
		{
			get { return _lastSynchronizationRunSummary; }
		}

		public LogViewModel LogViewModel
		{
			get { return _logViewModel; }
		}

		public IProperty<string> Name
		{
			get { return _name; }
		}

		public IProperty<ConnectionTypeDescription> ConnectionType
		{
			get { return _connectionType; }
		}

		public IProperty<SynchronizationDirection> SynchronizationDirection
		{
			get { return _synchronizationDirection; }
		}

		public IProperty<int> MaximumConsecutiveErrors
		{
			get { return _maximumConsecutiveErrors; }
		}

		public IProperty<bool> SchedulingEnabled
		{
			get { return _schedulingEnabled; }
		}

		public IProperty<TimeSpan> SynchronizationInterval
		{
			get { return _interval; }
		}

		public IProperty<DateTime> FirstRun
		{
			get { return _firstRun; }
		}

		/// <summary>
		/// LeftToRight and RightToLeft both map to Unidirectional; only BiDirectional maps to
		/// Bidirectional.
		/// </summary>
		private SynchronizationDirection GetSynchronizationDirection(IConnectionDefinition connection)
		{
			// In this UI, synchronization direction can only be uni- or bi-directional (directions are left to right and right to left)
			return GetConnectionType(connection) == ConnectionTypeEnum.BiDirectional
				? Common.SynchronizationDirection.Bidirectional
				: Common.SynchronizationDirection.Unidirectional;
		}

		/// <summary>
		/// Looks only at the left entity's Type; the right entity is not checked, and any unlisted
		/// value falls back to LeftToRight.
		/// </summary>
		private ConnectionTypeEnum GetConnectionType(IConnectionDefinition connection)
		{
			switch (connection.DataEntityDefinitions[(int) EntitySide.Left].Type)
			{
				case EntityDirection.Source:
					return ConnectionTypeEnum.LeftToRight;
				case EntityDirection.Destination:
					return ConnectionTypeEnum.RightToLeft;
				case EntityDirection.Bidirectional:
					return ConnectionTypeEnum.BiDirectional;
				default:
					return ConnectionTypeEnum.LeftToRight;
			}
		}

		/// <summary>
		/// In the wizard the direction picker replaces the connection type control, and the run,
		/// status, save, discard, duplicate and create controls are hidden.
		/// </summary>
		private void SetControlVisibilities(bool isWizard)
		{
			_synchronizationDirection.IsVisible = isWizard;
			_connectionType.IsVisible = !isWizard;

			// Command visibilities
			RunSynchronizationCommand.IsVisible = !isWizard;

			SynchronizationStatus.IsVisible = !isWizard; // Needs to be here in addition to the method EnableSynchronizationMonitoring
			SaveChangesCommand.IsVisible = !isWizard;
			DiscardChangesCommand.IsVisible = !isWizard;
			DuplicateConnectionCommand.IsVisible = !isWizard;
			CreateConnectionCommand.IsVisible = !isWizard;
		}

		/// <summary>
		/// Sets every entity's threshold to 100 and saves before the base step runs, so the new
		/// thresholds are stored first.
		/// </summary>
		protected override void DisableDeletionProtection()
		{
			foreach (DataEntityViewModel dataEntityViewModel in DataEntityViewModels)
			{
				dataEntityViewModel.DeletionProtectionThreshold.Value = 100;
			}
			SaveChanges();
			base.DisableDeletionProtection();
		}

		protected override void RunSynchronization()
		{
			Synchronize(() => { Model.Current.Synchronize(EditedConnection); });
		}

		protected override void RunWithoutDeletionProtection()
		{
			// Passing true as the second argument starts the run without deletion protection.
			Synchronize(() => { Model.Current.Synchronize(EditedConnection, true); });
		}

		/// <summary>
		/// The run call comes first; if it throws, the status is left unchanged. The InProgess
		/// status set afterwards is what UpdateSynchronizationState watches for in order to detect
		/// a finished run.
		/// </summary>
		private void Synchronize(Action runSync)
		{
			runSync();
			SynchronizationStatus.IsVisible = true;
			SynchronizationStatus.Value.CurrentStatus = SynchronizationStatusEnum.InProgess;
			SynchronizationStatus.Value.ClearText();
			SynchronizationStatus.Value.AddTextLine("Initializing...");
		}

		/// <summary>
		/// If there is no running state and no InProgess status, the method does nothing. If the
		/// run has stopped, the result is taken from the newest history item by start time, and the
		/// progress text, failure line, summary and log are refreshed. While a run is going, the
		/// log is updated and the status is kept at InProgess. The run commands are enabled only
		/// when nothing is running.
		/// </summary>
		public void UpdateSynchronizationState(IExecutionInformation executionInformation)
		{
			bool isRunning = executionInformation != null && executionInformation.IsRunning;
			bool isInProgress = SynchronizationStatus.Value.CurrentStatus == SynchronizationStatusEnum.InProgess;
			if (!isRunning && !isInProgress)
			{
				return;
			}

			if (!isRunning)
			{
				if (executionInformation == null)
				{
					_nullExecutionStateCount++;

					// Polls 1 through 19 with null information return early, which also skips the
					// command toggling at the end. On the 20th poll the run is treated as finished
					// and the counter is reset.
					if (_nullExecutionStateCount < MAX_NULL_EXECUTION_STATE_COUNT)
					{
						return;
					}
				}

				_nullExecutionStateCount = 0;

				ISynchronizationStatistics lastHistoryItem = GetLastHistoryItem();

				ExecutionResult executionResult = GetExecutionResult(lastHistoryItem);

				SynchronizationStatus.Value.CurrentStatus = executionResult.Status;
				if (executionInformation != null)
					SynchronizationStatus.Value.SetText(executionInformation.SynchronizationProgressOverview);
				if (!string.IsNullOrEmpty(executionResult.Description))
				{
					SynchronizationStatus.Value.AddTextLine("-> " + executionResult.Description,
						MessageProgressStatus.Failure);
				}

				ISynchronizationStatistics lastFinishedHistoryItem = GetLastFinishedHistoryItem();
				RefreshLastSynchronizationProperties(lastFinishedHistoryItem);

				_logViewModel?.ReloadLog();
			}

			if (isRunning)
			{
				_nullExecutionStateCount = 0;
				// A running state and a finished run reset the null counter. After a run finishes the status
				// leaves InProgess, and later polls return at the first check without counting.
				_logViewModel?.UpdateLog();

				// Seems needed to show status message correctly when the user modifies the interface after a synchronization
				SynchronizationStatus.Value.CurrentStatus = SynchronizationStatusEnum.InProgess;
				SynchronizationStatus.Value.SetText(executionInformation.SynchronizationProgressOverview);
			}

			ToggleSynchronizationCommands(!isRunning);
			_mappingViewModel.ToggleSynchronizationCommands(!isRunning);
		}

		/// <summary>
		/// The checks are ordered: a missing item gives FinishedWithErrors, then aborted, then an
		/// aborting error (Failed with its message), then an unset EndTime (a run that never
		/// finished). Only after these does the skipped error count decide between Succeeded and
		/// FinishedWithErrors. An aborted item that also has an error therefore reports Aborted.
		/// </summary>
		private static ExecutionResult GetExecutionResult(ISynchronizationStatistics historyItem)
		{
			if (historyItem == null)
			{
				Logger.Write(LoggingLevel.Error, "Could not find any history items.");
				return new ExecutionResult(SynchronizationStatusEnum.FinishedWithErrors);
			}

			if (historyItem.IsAborted)
			{
				return new ExecutionResult(SynchronizationStatusEnum.Aborted);
			}

			if (historyItem.AbortingError != null)
			{
				return new ExecutionResult(SynchronizationStatusEnum.Failed, historyItem.AbortingError.Message);
			}

			if (historyItem.EndTime == DateTime.MinValue)
			{
				return new ExecutionResult(SynchronizationStatusEnum.Failed, "Synchronization aborted unexpectedly");
			}

			return historyItem.SkippedDueToErrorCount == 0
				? new ExecutionResult(SynchronizationStatusEnum.Succeeded)
				: new ExecutionResult(SynchronizationStatusEnum.FinishedWithErrors);
		}

		/// <summary>
		/// Keeps only items whose EndTime is set and returns the one that ended last. If none
		/// exists, the result is null and the summary is hidden.
		/// </summary>
		private ISynchronizationStatistics GetLastFinishedHistoryItem()
		{
			return Model.Current.GetHistory(EditedConnection.Name)
				.ToList()
				.Where(x => x.EndTime > DateTime.MinValue)
				.OrderBy(x => x.EndTime)
				.LastOrDefault();
		}

		/// <summary>
		/// Returns the run that started last, which may still be unfinished.
		/// </summary>
		private ISynchronizationStatistics GetLastHistoryItem()
		{
			return Model.Current.GetHistory(EditedConnection.Name)
				.ToList()
				.OrderBy(x => x.StartTime)
				.LastOrDefault();
		}

		/// <summary>
		/// An error summary of, for example, 500 formatted characters exceeds the limit and is
		/// replaced by the fixed text. Runs without an aborting error use the item's own summary.
		/// </summary>
		private string GetSummaryText(ISynchronizationStatistics historyItem)
		{
			if (historyItem.AbortingError != null)
			{
				string lastSyncSummary = string.Format(Texts.SynchronizationAbortedText, historyItem.AbortingError.Message);
				return lastSyncSummary.Length <= MAX_CHARACTERS_FOR_LAST_SYNC_SUMMARY_ERROR
					? lastSyncSummary
					: string.Format(Texts.SynchronizationAbortedText, "The error was too complex to be summarized. Please consult your logs for details.");
			}

			return historyItem.GetSummaryText();
		}

		/// <summary>
		/// The finalizer goes through Dispose.
		/// </summary>
		~ConnectionPropertiesViewModel()
		{
			Dispose();
		}

		/// <summary>
		/// Suppresses finalization and, if an updater thread has been set, aborts it.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);

			_synchronizationStateUpdater?.Abort();
		}
	}
}
