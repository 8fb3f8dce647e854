using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Syrilix.Data.Synchronization.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// View-model used to review and change the mapping for a configured mapping -
    /// basically this is the data behind the mapping page.
    /// </summary>
    public class MappingViewModel : ConnectionSpecificViewModel, IDisposable
    {
        /// <summary>
        /// Placeholder field name; verification treats an entry whose left or right field equals
        /// this text the same as an empty field name.
        /// </summary>
        private const string EMPTY_MAPPING_TEXT = "<mapping.empty>";
        /// <summary>
        /// Rows bound to the page; rebuilt by LoadMappingScreenElements and changed row by row
        /// alongside MappingDefinition by CreateMappingEntry and DeleteMappingEntry.
        /// </summary>
        private readonly BindingList<MappingEntryViewModel> _mappings = new BindingList<MappingEntryViewModel>();
        /// <summary>
        /// One loader per side; both report to EntityLoaderLoadCompleted, which looks at the state
        /// of both on each completion.
        /// </summary>
        private IEntityDataLoader _leftEntityLoader;
        private IEntityDataLoader _rightEntityLoader;
        /// <summary>
        /// Null until a successful load; LoadMappingScreenElements does nothing while either table
        /// is null.
        /// </summary>
        private DataTable _leftTable;
        private DataTable _rightTable;
        /// <summary>
        /// Start empty and are replaced with new lists after each successful load, so rows keep the
        /// list they were built with until they are rebuilt.
        /// </summary>
        private IList<FieldDefinition> _leftFields = new List<FieldDefinition>();
        private IList<FieldDefinition> _rightFields = new List<FieldDefinition>();
        /// <summary>
        /// Backing field of FocusedEntity, created in CreateFocusedEntity; FillFocusedEntityOptions
        /// and the update methods assume it already exists.
        /// </summary>
        private Property<string> _focusedEntityProperty;
        private readonly IConnectionDefinition _editedConnection;
        /// <summary>
        /// True from BeginMappingReload until the reload finishes or fails; handlers return early
        /// while it is set, so changes made during loading are not written to the connection or
        /// counted as edits.
        /// </summary>
        private bool _isReloadingMapping;
        /// <summary>
        /// One list instance reused as the focused entity's Options; it holds the left and right
        /// entity names, or nothing when the mode uses no focused entity.
        /// </summary>
        private readonly BindingList<IOption<string>> _focusedEntityOptions = new BindingList<IOption<string>>();

        /// <summary>
        /// Starts with an empty delegate, so RunSynchronization can raise it when nobody has
        /// subscribed.
        /// </summary>
        public event Action SynchronizationRunRequested = delegate { };

        /// <summary>
        /// Builds one loader for each side of the edited connection, with dynamic columns included;
        /// loading only starts later via BeginMappingReload.
        /// </summary>
        public MappingViewModel(
            ISynchronizeInvoke synchronizeInvoke,
            IConnectionDefinition originalConnection,
            IConnectionDefinition editedConnection,
            IDialogProvider dialogProvider)
            : base(synchronizeInvoke, originalConnection, editedConnection, dialogProvider)
        {
            _editedConnection = editedConnection;
            var leftEntityLoader = new EntityDataLoader(
                synchronizeInvoke,
                editedConnection,
                editedConnection.GetDataEntity(EntitySide.Left),
                includeDynamicColumns: true);
            var rightEntityLoader = new EntityDataLoader(
                synchronizeInvoke,
                editedConnection,
                editedConnection.GetDataEntity(EntitySide.Right),
                includeDynamicColumns: true);
            Initialize(leftEntityLoader, rightEntityLoader);
        }

        /// <summary>
        /// Order matters: the entity name properties must exist before
        /// CreateConflictResolutionProperties, because it fills the focused entity options from
        /// their values. Commands are created before the loaders are wired to completion handlers
        /// that use them.
        /// </summary>
        private void Initialize(
            IEntityDataLoader leftEntityLoader, 
            IEntityDataLoader rightEntityLoader)
        {
            // Value changes update AddMapping visibility and the enabled state of every row.
            IsEditingEnabled = CreateProperty<bool>(
                onValueChanged: IsEditingEnabledChanged);
            LeftEntityName = CreateProperty<string>(
                onValueChanged: EntityNamePropertyChanged);
            RightEntityName = CreateProperty<string>(
                onValueChanged: EntityNamePropertyChanged);
            // Starts with the same progress message that BeginMappingReload shows.
            Notification = CreateNotificationProperty();
            IsAutoMappingEnabled = CreateAutomappingProperty();
            CreateConflictResolutionProperties();
            CreateCommands();
            _leftEntityLoader = leftEntityLoader;
            _rightEntityLoader = rightEntityLoader;
            // Both loaders share one handler, which acts only once both have completed or either
            // has failed.
            _leftEntityLoader.LoadCompleted += EntityLoaderLoadCompleted;
            _rightEntityLoader.LoadCompleted += EntityLoaderLoadCompleted;
        }

        /// <summary>
        /// Seeded from the connection's mapping definition; beforeValueChange lets the user cancel
        /// switching auto-mapping on.
        /// </summary>
        private Property<bool> CreateAutomappingProperty()
        {
            var originalValue = EditedConnection.MappingDefinition.IsAutoMappingEnabled;
            return CreateProperty(
                name: "AutoMapping",
                value: originalValue,
                onValueChanged: AutoMappingPropertyChanged,
                beforeValueChange: BeforeAutoMappingValueChange);
        }

        private static Property<NotificationMessageModel> CreateNotificationProperty()
        {
            return new Property<NotificationMessageModel>(
                new NotificationMessageModel(Texts.MappingLoadMessage, MessageProgressStatus.Progress));
        }

        /// <summary>
        /// AddMapping starts hidden and becomes visible only when auto-mapping is off.
        /// </summary>
        private void CreateCommands()
        {
            AddMappingCommand = CreateCommand(
                "AddMapping",
                CreateMappingEntry,
                isVisible: false);
            ReloadMappingCommand = CreateCommand(
                "ReloadMapping",
                BeginMappingReload,
                isSupported: true);
            VerifyMappingCommand = CreateCommand(
                "VerifyMapping",
                VerifyMapping,
                isSupported: true);
        }

        /// <summary>
        /// The mode is visible only when the left entity is Bidirectional, and its options are
        /// limited to modes that both sides' providers support.
        /// </summary>
        private void CreateConflictResolutionProperties()
        {
            var originalValue = EditedConnection.ConflictResolution.Mode;
            var leftDataEntity = EditedConnection.DataEntityDefinitions[(int)EntitySide.Left];
            ConflictResolutionMode = CreateProperty(
                name: "ConflictResolution", 
                value: originalValue, 
                isEditable: true,
                isVisible: leftDataEntity.Type == EntityDirection.Bidirectional,
                options: CreateAvailableConflictResolutions(),
                onValueChanged: ConflictResolutionModePropertyChanged);
            // Must follow the ConflictResolutionMode assignment, because the focused entity setup
            // reads its Options.
            CreateFocusedEntity();
        }

        private void CreateFocusedEntity()
        {
            // A null stored focused entity becomes an empty string; the label and visibility come
            // from the details of the stored mode.
            var originalValue = EditedConnection.ConflictResolution.FocusedEntity ?? string.Empty;
            var focusedEntityDetails = EditedConnection.ConflictResolution.FocusedEntityDetails;
            _focusedEntityProperty = CreateProperty(
                name: focusedEntityDetails.FocusedEntityName,
                value: originalValue,
                isVisible: focusedEntityDetails.UsesFocusedEntity,
                isEditable: focusedEntityDetails.UsesFocusedEntity,
                onValueChanged: FocusedEntityPropertyChanged);
            FillFocusedEntityOptions();
            HandleFocusedEntityCreationWhileNonSupportedConflictResolutionIsSelected();
        }

        /// <summary>
        /// Hides and locks the focused entity when the stored mode is not among the offered
        /// options, for example when one provider does not support it.
        /// </summary>
        private void HandleFocusedEntityCreationWhileNonSupportedConflictResolutionIsSelected()
        {
            var conflictResolution = _editedConnection.ConflictResolution.Mode;

            if (ConflictResolutionMode.Options.Any(option => option.Value == conflictResolution))
                return;

            _focusedEntityProperty.IsEditable = false;
            _focusedEntityProperty.IsVisible = false;
        }

        /// <summary>
        /// Walks every enum value and keeps those both sides support, using the enum name as
        /// display text; the list is empty if no mode qualifies.
        /// </summary>
        private IList<IOption<ConflictResolutionMode>> CreateAvailableConflictResolutions()
        {
            var result = new List<IOption<ConflictResolutionMode>>();

            var conflictResolutionModes = Enum.GetValues(typeof (ConflictResolutionMode)).Cast<ConflictResolutionMode>();
            foreach (var conflictResolutionMode in conflictResolutionModes)
            {
                if (IsConflictResolutionAvailable(conflictResolutionMode))
                    result.Add(new Option<ConflictResolutionMode>
                        {
                            DisplayName = conflictResolutionMode.ToString(),
                            Value = conflictResolutionMode,
                        });
            }

            return result;
        }

        private bool IsConflictResolutionAvailable(ConflictResolutionMode conflictResolution)
        {
            return SupportsConflictResolution(conflictResolution, (int)EntitySide.Left)
                && SupportsConflictResolution(conflictResolution, (int)EntitySide.Right);
        }

        /// <summary>
        /// An entity with no provider invariant name counts as supporting every mode. An
        /// ArgumentOutOfRangeException from GetProvider counts as not supporting it.
        /// </summary>
        private bool SupportsConflictResolution(ConflictResolutionMode conflictResolution, int entityIndex)
        {
            var entity = EditedConnection.DataEntityDefinitions[entityIndex];
            if (String.IsNullOrEmpty(entity.ProviderInvariantName))
                return true;

            try
            {
                var provider = Model.Current.GetProvider(entity.ProviderInvariantName);
                return provider.SupportsConflictResolution(conflictResolution);
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>
        /// Detaches the loader handlers through Dispose when the object is finalized.
        /// </summary>
        ~MappingViewModel()
        {
            Dispose();
        }

        /// <summary>
        /// Gets the selected conflict resolution mode (how conflicts should be resolved during synchronization).
        /// </summary>
        /// <value>
        /// The selected conflict resolution mode.
        /// </value>
        public IProperty<ConflictResolutionMode> ConflictResolutionMode { get; private set; }

        /// <summary>
        /// Gets the auto mapping indicator.
        /// </summary>
        /// <value>
        /// The auto mapping indicator: true if field mappings should be auto-generated, false if field mappings
        /// should be configured manually.
        /// </value>
        public IProperty<bool> IsAutoMappingEnabled { get; private set; }

        /// <summary>
        /// Gets the editing enabled indicator.  This indicates whether or not the connection information
        /// can be changed.
        /// </summary>
        /// <value>
        /// The editing enabled indicator: True if connection information can be modified, false otherwise.
        /// </value>
        public IProperty<bool> IsEditingEnabled { get; private set; }

        /// <summary>
        /// Gets the left name of the entity.
        /// </summary>
        /// <value>
        /// The left name of the entity.
        /// </value>
        public IProperty<string> LeftEntityName { get; private set; }

        /// <summary>
        /// The name of the right entity
        /// </summary>
        public IProperty<string> RightEntityName { get; private set; }

        /// <summary>
        /// The focused entity, as defined by conflict resolution.
        /// </summary>
        public IProperty<string> FocusedEntity
        {
            get { return _focusedEntityProperty; }
        }

        /// <summary>
        /// Gets the notification property.
        /// </summary>
        /// <value>
        /// The notification property: this is a notification message shown on the mapping page.
        /// </value>
        public IProperty<NotificationMessageModel> Notification { get; private set; }

        /// <summary>
        /// Gets the reload mapping command.
        /// </summary>
        /// <value>
        /// The reload mapping command.
        /// </value>
        public ICommand ReloadMappingCommand { get; private set; }

        /// <summary>
        /// Gets the verify mapping command.
        /// </summary>
        /// <value>
        /// The verify mapping command.
        /// </value>
        public ICommand VerifyMappingCommand { get; private set; }

        /// <summary>
        /// Gets the command issued to add a new mapping entry into mapping (used when the mapping is not automatically
        /// generated).
        /// </summary>
        /// <value>
        /// The add mapping command.
        /// </value>
        public ICommand AddMappingCommand { get; private set; }

        /// <summary>
        /// Gets the mapping entries.
        /// </summary>
        /// <value>
        /// The mapping entries.
        /// </value>
        public BindingList<MappingEntryViewModel> Mappings
        {
            get
            {
                return _mappings;
            }
        }

        /// <summary>
        /// Discards the changes.
        /// </summary>
        public override void DiscardChanges()
        {
            // Base discard runs first. Then the properties are reseeded from the connection and
            // the rows rebuilt from the cached tables; the data source is not reloaded. IsDirty is
            // cleared last because the value assignments above can run handlers that set it.
            base.DiscardChanges();

            IsAutoMappingEnabled.Value = EditedConnection.MappingDefinition.IsAutoMappingEnabled;
            ConflictResolutionMode.Value = EditedConnection.ConflictResolution.Mode;
            FocusedEntity.Value = EditedConnection.ConflictResolution.FocusedEntity;
            var details = FocusedEntityDetails.GetFor(EditedConnection.ConflictResolution.Mode);
            ConflictResolutionMode.IsVisible =
                EditedConnection.DataEntityDefinitions[(int) EntitySide.Left].Type == EntityDirection.Bidirectional;
            FocusedEntity.IsVisible = details.UsesFocusedEntity;
            // Does nothing if no load has succeeded yet, because the tables are still null.
            LoadMappingScreenElements();
            IsDirty = false;
        }

        /// <summary>
        /// Only unsubscribes from both loaders; a load already running is not aborted.
        /// </summary>
        public void Dispose()
        {
            _leftEntityLoader.LoadCompleted -= EntityLoaderLoadCompleted;
            _rightEntityLoader.LoadCompleted -= EntityLoaderLoadCompleted;
        }

        /// <summary>
        /// Initializes the view-model.
        /// </summary>
        public void Initialize()
        {
            FillFocusedEntityOptions();
            IsAutoMappingEnabled.Value = EditedConnection.MappingDefinition.IsAutoMappingEnabled;
            BeginMappingReload();
        }

        /// <summary>
        /// Reloads the view-model.
        /// </summary>
        public void Reload()
        {
            ConflictResolutionMode.Options = CreateAvailableConflictResolutions();
        }

        /// <summary>
        /// Saves the changes to the edited connection: saves the mapping.
        /// </summary>
        public override void SaveChanges()
        {
            SaveMapping();
            base.SaveChanges();
        }

        /// <summary>
        /// Raises SynchronizationRunRequested so the host page performs the run.
        /// </summary>
        protected override void RunSynchronization()
        {
            SynchronizationRunRequested();
        }

        /// <summary>
        /// Saves the mapping to the connection being edited.
        /// </summary>
        internal void SaveMapping()
        {
            IsDirty = false;
        }

        /// <summary>
        /// No prompt during a reload or when auto-mapping is being switched off. Switching it on
        /// asks for confirmation, and a refusal denies the change so the value stays false.
        /// </summary>
        private void BeforeAutoMappingValueChange(BeforeValueChangeArgs<bool> args)
        {
            if (_isReloadingMapping)
                return;

            if (!args.NewValue)
                return;

            if (!DialogProvider.ShowMessageBox("Do you really want to enable auto-mapping?\r\n\r\n" +
                        "Please note: you will lose your manual mapping configuration.",
                "Confirm action", "YesNo", "Question"))
                args.ChangeIsDenied = true;
        }

        /// <summary>
        /// IsEditable notifications are ignored, since reloads toggle IsEditable, and so is
        /// anything during a reload. Otherwise the flag is written to the connection. Switching it
        /// on starts a reload that regenerates the mapping, and rows are disabled while
        /// auto-mapping is on.
        /// </summary>
        private void AutoMappingPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (_isReloadingMapping || args.PropertyName == "IsEditable")
            {
                return;
            }
            _editedConnection.MappingDefinition.IsAutoMappingEnabled = IsAutoMappingEnabled.Value;
            AddMappingCommand.IsVisible = !IsAutoMappingEnabled.Value;

            if (IsAutoMappingEnabled.Value)
            {
                BeginMappingReload();
            }

            foreach (var mapping in _mappings)
            {
                mapping.IsEnabled.Value = !IsAutoMappingEnabled.Value;
            }
            IsDirty = true;
        }

        /// <summary>
        /// Acts only on Value and Options changes outside a reload, after first handling an Options
        /// change that removed the selected mode. It resets the focused entity to the stored one
        /// and applies the new mode's focused entity layout. It then writes mode and focused entity
        /// back and gives every mapping entry a Clone() of the connection's resolution.
        /// </summary>
        private void ConflictResolutionModePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (_isReloadingMapping)
                return;

            if (ConflictResolutionModeDeselectHandled(args.PropertyName))
                return;

            if (args.PropertyName != "Value" && args.PropertyName != "Options")
                return;

            FocusedEntity.Value = _editedConnection.ConflictResolution.FocusedEntity;
            UpdateFocusedEntityProperty(ConflictResolutionMode.Value);

            _editedConnection.ConflictResolution.Mode = ConflictResolutionMode.Value;
            _editedConnection.ConflictResolution.FocusedEntity = FocusedEntity.Value;

            foreach (IMappingEntry mappingEntry in _editedConnection.MappingDefinition.Mappings)
            {
                mappingEntry.ConflictResolution = _editedConnection.ConflictResolution.Clone();
            }

            IsDirty = true;
        }

        /// <summary>
        /// Returns true only for an Options change that leaves the current mode unavailable. It
        /// then hides the focused entity using the WinningEntity texts, forces the mode to Source
        /// in both the connection and the property, and marks the page dirty, so the caller stops.
        /// </summary>
        private bool ConflictResolutionModeDeselectHandled(string propertyName)
        {
            if (propertyName != "Options")
                return false;

            if (ConflictResolutionMode.Options.Any(option => option.Value == ConflictResolutionMode.Value))
                return false;
            
            _focusedEntityOptions.Clear();
            UpdateFocusedEntityPropertyValues("WinningEntity", isUsable: false);
            
            _editedConnection.ConflictResolution.Mode = Syrilix.Data.Synchronization.Common.ConflictResolutionMode.Source;
            ConflictResolutionMode.Value = _editedConnection.ConflictResolution.Mode;
            IsDirty = true;
            return true;
        }

        /// <summary>
        /// The details for the new mode decide the focused entity's label, visibility and
        /// editability. Options are refilled when the mode uses a focused entity and cleared when
        /// it does not.
        /// </summary>
        public void UpdateFocusedEntityProperty(ConflictResolutionMode newConflictResolutionMode)
        {
            var details = FocusedEntityDetails.GetFor(newConflictResolutionMode);
            UpdateFocusedEntityPropertyValues(details.FocusedEntityName, details.UsesFocusedEntity);

            if (details.UsesFocusedEntity)
                FillFocusedEntityOptions();
            else
                _focusedEntityOptions.Clear();
        }

        /// <summary>
        /// Title and description are read by identifier; visibility and editability always change
        /// together.
        /// </summary>
        private void UpdateFocusedEntityPropertyValues(string identifier, bool isUsable)
        {
            _focusedEntityProperty.DisplayName = ReadTitle(identifier);
            _focusedEntityProperty.Description = ReadDescription(identifier);
            _focusedEntityProperty.IsVisible = isUsable;
            _focusedEntityProperty.IsEditable = isUsable;
        }

        /// <summary>
        /// Adds an entry to the connection with both entity names, empty field names and a Clone()
        /// of the connection's resolution. The empty field names fail verification until the user
        /// picks fields. The row uses the current field lists and is enabled only when auto-mapping
        /// is off.
        /// </summary>
        private void CreateMappingEntry()
        {
            var leftEntityName = _editedConnection.DataEntityDefinitions[(int)EntitySide.Left].Name;
            var rightEntityName = _editedConnection.DataEntityDefinitions[(int)EntitySide.Right].Name;
            var mappingEntry = _editedConnection.MappingDefinition.AddMapping(
                leftEntityName, String.Empty,
                rightEntityName, String.Empty,
                _editedConnection.ConflictResolution.Clone());
            var newEntryEnabled = !IsAutoMappingEnabled.Value;
            var viewModel = new MappingEntryViewModel(
                mappingEntry,
                _leftFields,
                _rightFields,
                DeleteMappingEntry, MappingEntryChanged) { IsEnabled = { Value = newEntryEnabled } };
            _mappings.Add(viewModel);
            IsDirty = true;
        }

        /// <summary>
        /// Passed to every row as its delete callback; removes the entry from both the connection
        /// and the bound list.
        /// </summary>
        private void DeleteMappingEntry(MappingEntryViewModel entry)
        {
            _editedConnection.MappingDefinition.RemoveMapping(entry.Entry);
            _mappings.Remove(entry);
            IsDirty = true;
        }

        /// <summary>
        /// Runs once per loader completion. Any error in either loader aborts both. Outside a
        /// reload nothing more happens. During a reload it waits until both loaders have completed
        /// successfully, or finishes at once on any failure. For example, if the left loader
        /// succeeds while the right is still running, nothing changes yet.
        /// </summary>
        private void EntityLoaderLoadCompleted(object sender, EventArgs e)
        {
            var succeeded = !(_leftEntityLoader.Error.Occurred || _rightEntityLoader.Error.Occurred);
            if (!succeeded)
            {
                _leftEntityLoader.AbortLoader();
                _rightEntityLoader.AbortLoader();
            }

            if (!_isReloadingMapping)
                return;

            if ((succeeded && _leftEntityLoader.ExecutionCompleted && _rightEntityLoader.ExecutionCompleted) ||
                (!succeeded))
            {
                _isReloadingMapping = false;
                ReloadMappingCommand.IsEnabled = true;
                VerifyMappingCommand.IsEnabled = true;
                ConflictResolutionMode.IsEditable = true;
                FocusedEntity.IsEditable = true;

                // On failure, reload, verify, mode and focused entity are editable again, but
                // IsEditingEnabled and auto-mapping editability stay off because only the success
                // branch restores them.
                if (!succeeded)
                {
                    // Each message is trimmed and gets a trailing dot. A non-empty right message
                    // also gets a leading space. Example: left " Login failed" becomes "Login
                    // failed." and right "Not found." becomes " Not found.".
                    var leftErrorMessage = string.Empty;
                    if (!string.IsNullOrEmpty(_leftEntityLoader.Error.Message))
                        leftErrorMessage = EnsureTrimAndTrailingDot(_leftEntityLoader.Error.Message);

                    var rightErrorMessage = string.Empty;
                    if (!string.IsNullOrEmpty(_rightEntityLoader.Error.Message))
                        rightErrorMessage = EnsureTrimAndTrailingDot(_rightEntityLoader.Error.Message);
                    if (!string.IsNullOrEmpty(rightErrorMessage))
                        rightErrorMessage = " " + rightErrorMessage;

                    Notification.Value = new NotificationMessageModel(
                        String.Format(Texts.MappingVerficationErrorMessage, leftErrorMessage, rightErrorMessage),
                        MessageProgressStatus.Failure);
                }
                else
                {
                    IsEditingEnabled.Value = true;
                    IsAutoMappingEnabled.IsEditable = true;
                    // Caches the tables, derives sorted field lists from them, then rebuilds the
                    // rows; IsEditingEnabled is set first so manual rows come out enabled.
                    _leftTable = _leftEntityLoader.Table;
                    _rightTable = _rightEntityLoader.Table;

                    _leftFields = GetEntityFields(_leftTable);
                    _rightFields = GetEntityFields(_rightTable);

                    LoadMappingScreenElements();
                    Notification.Value = new NotificationMessageModel("Mapping loaded", MessageProgressStatus.Info);
                }
            }
        }

        /// <summary>
        /// Shared by both entity name properties; any change rebuilds the two focused entity
        /// options.
        /// </summary>
        private void EntityNamePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            FillFocusedEntityOptions();
        }

        /// <summary>
        /// List events stay off for the Clear and the first Add, so only the second Add raises a
        /// list-change notification. Option values are the raw entity names, so a null name gives
        /// an option with a null value.
        /// </summary>
        private void FillFocusedEntityOptions()
        {
            _focusedEntityOptions.RaiseListChangedEvents = false;
            _focusedEntityOptions.Clear();
            _focusedEntityOptions.Add(new Option<string>
                {
                    DisplayName = LeftEntityName.Value,
                    Value = LeftEntityName.Value
                });
            _focusedEntityOptions.RaiseListChangedEvents = true;
            _focusedEntityOptions.Add(new Option<string>
                {
                    DisplayName = RightEntityName.Value,
                    Value = RightEntityName.Value
                });
            _focusedEntityProperty.Options = _focusedEntityOptions;
        }

        /// <summary>
        /// Regenerates the connection's mapping from the two cached tables, then wraps every
        /// resulting entry; unlike the manual path, no entries are skipped as exclusions.
        /// </summary>
        private IList<MappingEntryViewModel> GetAutoMappedEntries()
        {
            _editedConnection.CreateAutomapping(_leftTable, _rightTable);
            return _editedConnection.MappingDefinition.Mappings
                .Select(this.CreateMappingEntryViewModel)
                .ToList();
        }

        /// <summary>
        /// Rows are enabled only when auto-mapping is off; building them outside a reload counts as
        /// an edit.
        /// </summary>
        private MappingEntryViewModel CreateMappingEntryViewModel(IMappingEntry mappingEntry)
        {
            var enabled = !IsAutoMappingEnabled.Value;
            var viewModel = new MappingEntryViewModel(
                mappingEntry, _leftFields, _rightFields, DeleteMappingEntry, MappingEntryChanged);
            viewModel.IsEnabled.Value = enabled;
            if (!_isReloadingMapping)
            {
                IsDirty = true;
            }
            return viewModel;
        }

        /// <summary>
        /// Columns without the "isHidden" extended property come first, because false sorts before
        /// true, then by name. Example: Name, Id (hidden), Age gives Age, Name, Id. Any failure is
        /// rethrown as FieldDefinitionLoadingException naming the table.
        /// </summary>
        private static IList<FieldDefinition> GetEntityFields(DataTable table)
        {
            try
            {
                return table.Columns.Cast<DataColumn>()
                    .OrderBy(column => column.ExtendedProperties.Contains("isHidden"))
                    .ThenBy(column => column.ColumnName)
                    .Select(FieldDefinition.Create)
                    .ToList();
            }
            catch (Exception e)
            {
                var message = "The schema information for entity '" +
                              table.TableName + "' could not be retrieved due to the following error: '" + e.Message + "'.";
                throw new FieldDefinitionLoadingException(message, e);
            }
        }

        /// <summary>
        /// Skips exclusion entries and replaces each remaining entry's resolution with a Clone() of
        /// the connection's. Rows are enabled only when editing is enabled and auto-mapping is off.
        /// </summary>
        private IList<MappingEntryViewModel> GetManuallyMappedEntries()
        {
            var result = new List<MappingEntryViewModel>();
            foreach (var mappingEntry in _editedConnection.MappingDefinition.Mappings)
            {
                if (!mappingEntry.IsExclusion)
                {
                    mappingEntry.ConflictResolution = _editedConnection.ConflictResolution.Clone();
                    var enabled = IsEditingEnabled.Value && !IsAutoMappingEnabled.Value;
                    var viewModel = new MappingEntryViewModel(
                        mappingEntry, _leftFields, _rightFields, DeleteMappingEntry, MappingEntryChanged)
                    {
                        IsEnabled = { Value = enabled }
                    };
                    result.Add(viewModel);
                }
            }
            return result;
        }

        /// <summary>
        /// The AddMapping command and the rows are usable only while editing is enabled and
        /// auto-mapping is off.
        /// </summary>
        private void IsEditingEnabledChanged(object sender, PropertyChangedEventArgs args)
        {
            AddMappingCommand.IsVisible = IsEditingEnabled.Value && !IsAutoMappingEnabled.Value;
            foreach (var mapping in _mappings)
            {
                mapping.IsEnabled.Value = IsEditingEnabled.Value && !IsAutoMappingEnabled.Value;
            }
        }

        /// <summary>
        /// The flag is set first, so the property changes below do not reach the connection or
        /// IsDirty. The loop ends in EntityLoaderLoadCompleted.
        /// </summary>
        private void BeginMappingReload()
        {
            _isReloadingMapping = true;
            ReloadMappingCommand.IsEnabled = false;
            VerifyMappingCommand.IsEnabled = false;
            IsAutoMappingEnabled.IsEditable = false;
            // Through IsEditingEnabledChanged this hides AddMapping and disables every row until
            // the load finishes.
            IsEditingEnabled.Value = false;
            ConflictResolutionMode.IsEditable = false;
            FocusedEntity.IsEditable = false;

            Notification.Value = new NotificationMessageModel(Texts.MappingLoadMessage, MessageProgressStatus.Progress);
            _leftEntityLoader.BeginLoadRecords(1, false);
            _rightEntityLoader.BeginLoadRecords(1, false);
        }

        /// <summary>
        /// Needs both tables. List events are suspended while the rows are rebuilt, and the finally
        /// block re-enables them and raises one reset. This also happens on the early return for an
        /// empty mapping, so the page sees the cleared list.
        /// </summary>
        private void LoadMappingScreenElements()
        {
            if (_leftTable == null)
                return;

            if (_rightTable == null)
                return;

            _mappings.RaiseListChangedEvents = false;

            try
            {
                var mappingEntries = IsAutoMappingEnabled.Value ? GetAutoMappedEntries() : GetManuallyMappedEntries();
                _mappings.Clear();

                if (mappingEntries.Count == 0)
                    return;

                foreach (var mappingEntry in mappingEntries)
                {
                    _mappings.Add(mappingEntry);
                }
            }
            finally
            {
                _mappings.RaiseListChangedEvents = true;
                _mappings.ResetBindings();
            }
        }

        /// <summary>
        /// Row change callback; changes made during a reload are not counted as edits.
        /// </summary>
        private void MappingEntryChanged(MappingEntryViewModel entry)
        {
            if (_isReloadingMapping)
            {
                return;
            }
            IsDirty = true;
        }

        /// <summary>
        /// Runs on the worker thread and checks in order: no rows, a row flagged invalid, a row
        /// with an empty or placeholder field on either side, then model validation. A model error
        /// naming a table and column marks the first matching row invalid with that message. If no
        /// row matches, the original exception is rethrown. Every failure ends as a failure
        /// notification carrying the exception message.
        /// </summary>
        private void ExecuteBackgroundWorker(object sender, DoWorkEventArgs e)
        {
            try
            {

                if (Mappings.Count == 0)
                {
                    throw new InvalidMappingException(Texts.EmptyMappingErrorMessage);
                }

                foreach (var m in Mappings)
                {
                    if (!m.IsValid)
                    {
                        throw new InvalidMappingException(Texts.InvalidMappingErrorMessage);
                    }
                    if (m.Entry.LeftFieldName == EMPTY_MAPPING_TEXT ||
                        String.IsNullOrEmpty(m.Entry.LeftFieldName) ||
                        String.IsNullOrEmpty(m.Entry.RightFieldName) ||
                        m.Entry.RightFieldName == EMPTY_MAPPING_TEXT)
                    {
                        throw new InvalidMappingException(Texts.EmptyMappingErrorMessage);
                    }
                }

                try
                {
                    Model.Current.ValidateMapping(EditedConnection);
                }
                catch (InvalidMappingException exception)
                {
                    foreach (var m in Mappings)
                    {
                        if (m.Entry.LeftDataEntity == exception.TableName && m.Entry.LeftFieldName == exception.ColumnName)
                        {
                            m.IsValid = false;
                            m.ValidationError = exception.Message;
                            throw new InvalidMappingException(Texts.InvalidMappingErrorMessage);
                        }
                        else if (m.Entry.RightDataEntity == exception.TableName && m.Entry.RightFieldName == exception.ColumnName)
                        {
                            m.IsValid = false;
                            m.ValidationError = exception.Message;
                            throw new InvalidMappingException(Texts.InvalidMappingErrorMessage);
                        }
                    }
                    throw;
                }

                Notification.Value = new NotificationMessageModel("Mapping verified.", MessageProgressStatus.Success);
            }
            catch (Exception exception)
            {
                Notification.Value = new NotificationMessageModel(exception.Message, MessageProgressStatus.Failure);
            }
        }

        /// <summary>
        /// Runs whatever the outcome and unlocks the commands and editing that VerifyMapping
        /// locked.
        /// </summary>
        void verifyBackgroudWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            VerifyMappingCommand.IsEnabled = true;
            ReloadMappingCommand.IsEnabled = true;
            IsEditingEnabled.Value = true;
        }

        /// <summary>
        /// Each call creates its own worker and locks editing and both commands before starting it.
        /// </summary>
        private void VerifyMapping()
        {
            var bw = new BackgroundWorker();
            bw.DoWork += ExecuteBackgroundWorker;
            bw.RunWorkerCompleted += verifyBackgroudWorker_RunWorkerCompleted;

            IsEditingEnabled.Value = false;
            Notification.Value = new NotificationMessageModel("Verifying mapping...", MessageProgressStatus.Progress);
            VerifyMappingCommand.IsEnabled = false;
            ReloadMappingCommand.IsEnabled = false;

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Only Value changes outside a reload count. The new value goes to the connection and then
        /// into every mapping entry's resolution.
        /// </summary>
        private void FocusedEntityPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "Value")
                return;

            if (_isReloadingMapping)
                return;

            var focusedEntity = FocusedEntity.Value;

            _editedConnection.ConflictResolution.FocusedEntity = focusedEntity;
            foreach (var mapping in _editedConnection.MappingDefinition.Mappings)
            {
                mapping.ConflictResolution.FocusedEntity = _editedConnection.ConflictResolution.FocusedEntity;
            }

            IsDirty = true;
        }

        /// <summary>
        /// Example: "  Access denied " becomes "Access denied."; "Done." is unchanged. Callers only
        /// pass non-empty text.
        /// </summary>
        private static string EnsureTrimAndTrailingDot(string text)
        {
            text = text.Trim();
            return text.EndsWith(".")
                ? text
                : text + ".";
        }
    }

}
