/*
 * Edits one side of a connection's data entity: it copies the stored entity definition into a
 * working copy, exposes each setting as a bindable property, and writes user edits back into that
 * copy as they happen. Property change handlers keep the working copy, the verification link
 * buttons and the data loader in step, and set IsDirty. SaveDataEntity copies the working copy
 * back onto the stored entity and snapshots the connection string, password and password alias.
 * DiscardChanges restores the working copy and every property from the stored entity and those
 * snapshots. The connection string is shown without its password, which sits in a separate field
 * and is merged back in whenever the entity is updated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Syrilix.UI;
using Syrilix.UI.Common;
using Microsoft.Data.ConnectionUI;
using DataProvider = Microsoft.Data.ConnectionUI.DataProvider;

namespace Syrilix.Data.Synchronization.UI
{
  /// <summary>
  /// View model behind the data entity editor; all edits go to _currentDataEntity until
  /// SaveDataEntity copies them onto _originalDataEntity.
  /// </summary>
  public class DataEntityViewModel : ConnectionSpecificViewModel
  {
    /// <summary>
    /// Kept as the concrete Property type so RefreshConnectionStringDescription can rewrite its
    /// description and links; ConnectionString exposes it as an IProperty.
    /// </summary>
    private readonly Property<string> _connectionStringProperty;
    /// <summary>
    /// Working copy that every change handler writes into; DataEntity returns it and the loaders,
    /// editors and tests run against it.
    /// </summary>
    private readonly IDataEntityDefinition _currentDataEntity;
    /// <summary>
    /// Entity taken from the edited connection; it changes only in SaveDataEntity and is the source
    /// for DiscardChanges and the Update methods.
    /// </summary>
    private readonly IDataEntityDefinition _originalDataEntity;

    private readonly IDynamicColumnEditor _dynamicColumnEditor;
    private readonly ISynchronizeInvoke _synchronizeInvoke;
    private readonly IConnectionDefinition _connection;
    private readonly IConnectionDefinition _editedConnection;
    /// <summary>
    /// Characters accepted between items in the primary key and disabled operations text, e.g. "A;
    /// B|C" splits into "A", " B", "C" before trimming.
    /// </summary>
    private readonly char[] _separators = new[] { ';', ',', '|' };
    private readonly IDialogProvider _dialogProvider;
    private readonly EntitySide _entitySide;
    private readonly Property<PopupDescription> _textPopup;
    /// <summary>
    /// Replaced whenever the connection string, select statement or provider changes; the text
    /// popup and the dynamic column editor get whichever instance is current.
    /// </summary>
    private IEntityDataLoader _entityDataLoader;
    /// <summary>
    /// True only while DiscardChanges runs, so PropertyValueChanged does not rebuild the working
    /// copy from half-restored properties.
    /// </summary>
    private bool _isReloading;
    /// <summary>
    /// Snapshot from the constructor or the last save, written back by DiscardChanges since the
    /// stored entity keeps only the merged connection string.
    /// </summary>
    private string _previousConnectionStringValue;
    private string _previousPasswordValue;

    /// <summary>
    /// Builds every property from the working copy first and subscribes the change handlers last,
    /// so no handler fires while properties are still being created.
    /// </summary>
    public DataEntityViewModel(ISynchronizeInvoke synchronizeInvoke, IConnectionDefinition connection,
      IConnectionDefinition editedConnection, IDialogProvider dialogProvider, EntitySide entitySide,
      IDynamicColumnEditor dynamicColumnEditor, bool isWizard, string proceedText)
      : base(synchronizeInvoke, connection, editedConnection, dialogProvider)
    {
      ProceedText = proceedText;
      _synchronizeInvoke = synchronizeInvoke;
      _connection = connection;
      _dialogProvider = dialogProvider;
      _entitySide = entitySide;

      // The stored entity for the requested side; everything below is seeded from it.
      _originalDataEntity = editedConnection.GetDataEntity(entitySide);
      _dynamicColumnEditor = dynamicColumnEditor;

      LoadDataSources();
      // Falls back to an UnknownProviderDefinition when the stored provider name is not
      // registered, so the IsSelectStatementSupported and IsWriteOnlyEntity checks below always
      // have an object to read.
      var currentProvider = GetProviderDefinition(_originalDataEntity.ProviderInvariantName);

      // A separate working copy means edits never reach the stored entity until SaveDataEntity.
      _currentDataEntity = new DataEntityDefinition();
      _originalDataEntity.CopyTo(_currentDataEntity);

      DataSources = LoadDataSources();

      Name = CreateProperty(Texts.EntityNameTitle, Texts.EntityNameDescription, _currentDataEntity.Name, true,
        true);

      Type = CreateProperty(Texts.EntityTypeTitle, Texts.EntityTypeDescription, _currentDataEntity.Type, true,
        true);

      _entityDataLoader = new EntityDataLoader(_synchronizeInvoke, _connection, _currentDataEntity, false);
      // When a load finishes the popup is rebuilt so it reflects the loader's new state.
      _entityDataLoader.LoadCompleted += (sender, args) => RefreshTextPopup();

      // The field shows the connection string with its password removed; building it may also
      // update _passwordAlias to the key name the stored string used.
      _connectionStringProperty = CreateProperty(Texts.ConnectionStringTitle, Texts.DefaultConnectionStringDescription,
        GetConnectionStringWithoutPassword(),
        true, true, true, _currentDataEntity.IsConnectionStringEncrypted, false);

      Password = CreateProperty(Texts.PasswordTitle, Texts.PasswordDescription, GetPassword(), true, true, false,
        false, true);

      // Taken after both fields are built, so these snapshots match what the user first sees and
      // DiscardChanges can return to it.
      _previousConnectionStringValue = ConnectionString.Value;
      _previousPasswordValue = Password.Value;
      _previousPasswordAlias = _passwordAlias;

      // Disabled operations only apply when the entity is not a pure source, so their field is
      // shown only then.
      bool hasTypeProperty = _currentDataEntity.Type != EntityDirection.Source;

      // The select statement field is visible only when the provider supports select statements;
      // PropertyValueChanged later keeps that in step with the chosen provider.
      var selectStatement = CreateProperty(Texts.SelectStatementTitle, 
        Texts.SelectStatementDescription,
        _currentDataEntity.SelectStatement, true, currentProvider.IsSelectStatementSupported, true, 
        _currentDataEntity.IsSelectStatementEncrypted, false);

      selectStatement.AddDescriptionLink(52, 4, "http://www.w3schools.com/sql/default.asp");

      SelectStatement = selectStatement;

      PrimaryKey = CreateProperty(Texts.PrimaryKeyTitle, Texts.PrimaryKeyDescription,
        string.Join(",", _currentDataEntity.PrimaryKey), true, true, true,
        _currentDataEntity.IsPrimaryKeyEncrypted,false);

      // A write-only provider forces the value to true and hides the checkbox; otherwise the box
      // shows only for destinations and starts from the stored WriteOnly flag.
      IsProviderWriteOnly = currentProvider.IsWriteOnlyEntity;
      bool isWriteOnlyVisible = !IsProviderWriteOnly && _currentDataEntity.Type == EntityDirection.Destination;
      bool isWriteOnly = IsProviderWriteOnly || _currentDataEntity.WriteOnly;

      SetWriteOnly = CreateProperty(Texts.WriteOnlyTitle, Texts.WriteOnlyDescription, isWriteOnly, true,
        isWriteOnlyVisible);

      // The names lambda reads the working copy's DynamicColumns array, which is replaced rather
      // than mutated, so NotifyChange after an add, edit or remove lists the new set.
      var editableListItem = new EditableList(
        () => _currentDataEntity.DynamicColumns.Select(x => x.Name),
        CreateNewDynamicField,
        EditDynamicField, RemoveDynamicField);

      // Built directly rather than through CreateProperty, so list changes do not pass through
      // PropertyValueChanged; the dynamic field callbacks set IsDirty themselves.
      DynamicColumns = new Property<EditableList>(Texts.DynamicColumnsTitle, Texts.DynamicColumnsDescription, editableListItem);

      ReplicationKey = CreateProperty(Texts.ReplicationKeyTitle, Texts.ReplicationKeyDescription, _currentDataEntity.ReplicationKey, true, true, true, _currentDataEntity.IsReplicationKeyEncrypted, false);
      
      // Shown only when hasTypeProperty holds, that is for non-source entities.
      DisabledOperations = CreateProperty(Texts.DisabledOperationsTitle, Texts.DisabledOperationsDescription,
          string.Join(",", _currentDataEntity.DisabledOperations), true, hasTypeProperty);

      // Must run after Type exists, because UpdateDeletionProtection reads Type.Value to decide
      // visibility.
      CreateDeletionProtectionThresholdProperty();

      // Set IsLongText for each field these properties work on
      ConnectionString.IsLongText = true; 
      SelectStatement.IsLongText = true;

      // Starts from an unknown-provider choice for the stored name and switches to the matching
      // registered option when one exists, so an unregistered provider still shows up as the
      // selection.
      var defaultSelectedDataProvider = new ProviderChoiceViewModel(
        new UnknownProviderDefinition(_originalDataEntity.ProviderInvariantName,
          _originalDataEntity.ProviderInvariantName, string.Empty));

      var providerOptions = GetProviderOptions();

      var existingOption =
        providerOptions.FirstOrDefault(
          x => x.Value.InvariantName == currentProvider.InvariantName);
      if (existingOption != null)
        defaultSelectedDataProvider = existingOption.Value;

      var dataProviderProperty = CreateProperty(Texts.ProviderTitle, Texts.ProviderDescription,
        defaultSelectedDataProvider, true, true);

      dataProviderProperty.Options = providerOptions;

      DataProvider = dataProviderProperty;

      // The placeholder name and description are overwritten by RefreshTextPopup once a provider
      // is selected.
      _textPopup = new Property<PopupDescription>("<unknown>", "<unknown>", new PopupDescription(string.Empty, _entityDataLoader), true, false);
      
      OpenDataPreviewCommand = new Command(Texts.OpenPreviewTitle, Texts.OpenPreviewDescription, OnOpenPreviewData);
      
      // Needs DataProvider and _textPopup to exist already, since it reads the selected provider
      // and refreshes the popup.
      RefreshConnectionStringDescription();

      // ValidateConnectionString checks the input and VerifyConnectionString tests the connection;
      // the last argument passed to AuthorizationTokenRefresh is the NeedsClientSideAuthentication
      // predicate.
      ConnectionStringVerification = new LinkButtonViewModel(ValidateConnectionString,
            VerifyConnectionString, Texts.VerifyConnectionStringTitle, Texts.VerifyConnectionStringDescription,
            Texts.VerifyConnectionStringActionName);

      AuthorizationTokenRefresh = new LinkButtonViewModel(null, RefreshAuthenticationToken, Texts.RefreshAuthenticationTokenTitle,
          Texts.RefreshAuthenticationTokenDescription, Texts.RefreshAuthenticationTokenActionName, ValidatorMessageType.All, NeedsClientSideAuthentication);

      SelectStatementVerification = new LinkButtonViewModel(null,
        VerifySelectStatement, Texts.VerifySelectStatementTitle, Texts.VerifySelectStatementDescription,
        Texts.VerifyConnectionStringActionName);

      PrimaryKeyVerification = new LinkButtonViewModel(null,
        VerifyPrimaryKey, Texts.VerifyPrimaryKeyTitle, Texts.VerifyPrimaryKeyDescription,
        Texts.VerifyConnectionStringActionName);

      ReplicationKeyVerification = new LinkButtonViewModel(null, VerifyReplicationKey, Texts.VerifyReplicationKeyTitle, Texts.VerifyReplicationKeyDescription, Texts.VerifyConnectionStringActionName);
      // Has a validator but no action; NameChanged runs its command on every name edit.
      NameVerification = new LinkButtonViewModel(NameValidation, null, "", "", Texts.VerifyConnectionStringActionName,
        ValidatorMessageType.Error);

      // These per-property handlers are attached after CreateProperty has already attached
      // PropertyValueChanged, so for a shared property the general handler runs first. Password
      // shares ConnectionStringChanged because either field changes the merged connection string.
      Name.PropertyChanged += NameChanged;
      ConnectionString.PropertyChanged += ConnectionStringChanged;
      Password.PropertyChanged += ConnectionStringChanged;
      SelectStatement.PropertyChanged += SelectStatementChanged;
      PrimaryKey.PropertyChanged += PrimaryKeyChanged;
      SetWriteOnly.PropertyChanged += SetWriteOnlyChanged;
      DisabledOperations.PropertyChanged += DisabledOperationsChanged;
      ReplicationKey.PropertyChanged += ReplicationKeyChanged;
      DataProvider.PropertyChanged += DataProviderPropertyChanged;

      // Inside a wizard the separate save command is hidden.
      if (isWizard)
        SaveChangesCommand.IsVisible = false;
    }

    /// <summary>
    /// Wraps each provider registered in the model in a choice whose display name is the provider
    /// description.
    /// </summary>
    private static List<IOption<ProviderChoiceViewModel>> GetProviderOptions()
    {
      return
        Model.Current.GetAvailableProviders().Select(
          providerDefinition => new ProviderChoiceViewModel(providerDefinition)).Select(
            choice => new Option<ProviderChoiceViewModel>
            {
              DisplayName = choice.Description,
              Value = choice
            }).Cast<IOption<ProviderChoiceViewModel>>().ToList();
    }

    /// <summary>
    /// Uses the named overload, and the Configuration list passes the threshold control its limits
    /// and captions as name/value pairs keyed by DisplayName.
    /// </summary>
    private void CreateDeletionProtectionThresholdProperty()
    {
      DeletionProtectionThreshold = CreateProperty(Texts.DeletionProtectionThresholdTitle, Texts.DeletionProtectionThresholdDescription,
        _currentDataEntity.DeletionProtectionThreshold, true, true, "DeletionProtectionThreshold");

      DeletionProtectionThreshold.Configuration = new List<IOption<string>>
      {
        new Option<string>
        {
          DisplayName = "MaxValue",
          Value = "99"
        },
           new Option<string>
        {
          DisplayName = "MinValue",
          Value = "0"
        },
           new Option<string>
        {
          DisplayName = "DisabledValue",
          Value = "100"
        },
         new Option<string>
        {
          DisplayName = "DisabledText",
          Value = "Disable deletion protection"
        },
          new Option<string>
        {
          DisplayName = "EnabledText",
          Value = "Allow up to"
        },
           new Option<string>
        {
          DisplayName = "ThresholdUnitText",
          Value = "% of the items to be deleted"
        }  ,

          new Option<string>
        {
          DisplayName = "ThresholdInitialValue",
          Value = "30"
        }
       
      };
      // Sets the value from the stored entity and shows the control only for non-source entities.
      UpdateDeletionProtection();
    }

    #region Events

    /// <summary>
    /// Not raised anywhere in this class.
    /// </summary>
    public event EventHandler<TypedEventArgs<string>> OpenAdoWizard;
    /// <summary>
    /// Raised by OnOpenPreviewData with a loader built just for the preview.
    /// </summary>
    public event EventHandler<TypedEventArgs<EntityDataLoader>> OpenPreviewData;
    #endregion

    #region Properties
    public IProperty<string> ConnectionString { get { return _connectionStringProperty; } }
    public LinkButtonViewModel ConnectionStringVerification { get; }
    public IDataEntityDefinition DataEntity { get { return _currentDataEntity; } }
    public IProperty<ProviderChoiceViewModel> DataProvider { get; }
    public ICollection<DataSource> DataSources { get; }
    public IProperty<string> DisabledOperations { get; }

    /// <summary>
    /// Set from outside; NameValidation fails while it is true.
    /// </summary>
    public bool EntityNameStillExists { get; set; }

    public IProperty<string> Name { get; }
    public LinkButtonViewModel NameVerification { get; }
    public ICommand OpenDataPreviewCommand { get; private set; }
    public IProperty<string> PrimaryKey { get; }
    public IProperty<bool> SetWriteOnly { get; }
    public bool IsProviderWriteOnly { get; }
    public LinkButtonViewModel PrimaryKeyVerification { get; }
    public IProperty<string> ReplicationKey { get; }
    public LinkButtonViewModel ReplicationKeyVerification { get; }
    public IProperty<string> SelectStatement { get; }
    public LinkButtonViewModel SelectStatementVerification { get; }
    public LinkButtonViewModel AuthorizationTokenRefresh { get; }
    public IProperty<EntityDirection> Type { get; }
    public IProperty<string> Password { get; }
    public IProperty<EditableList> DynamicColumns { get; }
    public IProperty<PopupDescription> TextPopup
    {
      get
      {
        return _textPopup;
      }
    }
    public IProperty<int> DeletionProtectionThreshold { get; private set; }
    public string ProceedText { get; private set; }
    #endregion

    /// <summary>
    /// Restores the working copy and every field to the last saved state. Other handlers still run
    /// while properties are reassigned and set IsDirty, which is why IsDirty and IsValid are reset
    /// at the end.
    /// </summary>
    public override void DiscardChanges()
    {
      base.DiscardChanges();

      // Without this flag, setting Name would make PropertyValueChanged copy the still-edited
      // primary key, select statement and other values back into the working copy that was just
      // reset.
      _isReloading = true;
      try
      {
        var defaultSelectedDataProvider = new ProviderChoiceViewModel(
          new UnknownProviderDefinition(_originalDataEntity.ProviderInvariantName,
            _originalDataEntity.ProviderInvariantName, string.Empty));

        // Looks the stored provider up among the options already offered; when it is missing, the
        // unknown-provider choice above is used instead.
        var selectedProviderOption =
          DataProvider.Options.FirstOrDefault(
            x => x.Value.InvariantName == _originalDataEntity.ProviderInvariantName);

        // Copies the stored entity over the working copy before the properties are reset, so the
        // individual handlers that run during the reset write restored values into an already
        // restored entity.
        _originalDataEntity.CopyTo(_currentDataEntity);

        Name.Value = _originalDataEntity.Name;
        Type.Value = _originalDataEntity.Type;
        PrimaryKey.Value = string.Join(",", _originalDataEntity.PrimaryKey);
        SelectStatement.Value = _originalDataEntity.SelectStatement;
        DataProvider.Value = selectedProviderOption == null
          ? defaultSelectedDataProvider
          : selectedProviderOption.Value;
        // The stored entity holds only the merged string, so the split connection string and
        // password come from the snapshots.
        ConnectionString.Value = _previousConnectionStringValue;
        Password.Value = _previousPasswordValue;

        ReplicationKey.Value = _originalDataEntity.ReplicationKey;
        
        ConnectionString.IsEncrypted = _originalDataEntity.IsConnectionStringEncrypted;
        SelectStatement.IsEncrypted = _originalDataEntity.IsSelectStatementEncrypted;
        PrimaryKey.IsEncrypted = _originalDataEntity.IsPrimaryKeyEncrypted;
        ReplicationKey.IsEncrypted = _originalDataEntity.IsReplicationKeyEncrypted;
        _passwordAlias = _previousPasswordAlias;

        UpdateWriteOnlyProperty(_originalDataEntity.WriteOnly);

        UpdateDisabledOperations();

        UpdateDeletionProtection();

        DynamicColumns.NotifyChange();

        IsDirty = false;
        IsValid = true;
      }
      finally
      {
        // Cleared in finally so one throwing handler does not leave PropertyValueChanged switched
        // off.
        _isReloading = false;
      }
    }

    /// <summary>
    /// Reads the stored entity, not the working copy, so it always shows saved values; e.g. saved
    /// operations "A" and "B" become "A,B". The field is hidden for source entities.
    /// </summary>
    public void UpdateDisabledOperations()
    {
      DisabledOperations.Value = string.Join(",", _originalDataEntity.DisabledOperations);
      if (Type.Value == EntityDirection.Source)
        DisabledOperations.IsVisible = false;
      else
        DisabledOperations.IsVisible = true;
    }

    /// <summary>
    /// Takes the saved threshold and raises NotifyChange so the control redraws even when the value
    /// is unchanged.
    /// </summary>
    public void UpdateDeletionProtection()
    {
      DeletionProtectionThreshold.Value = _originalDataEntity.DeletionProtectionThreshold;
      DeletionProtectionThreshold.NotifyChange();
        
      if (Type.Value == EntityDirection.Source)
        DeletionProtectionThreshold.IsVisible = false;
      else
        DeletionProtectionThreshold.IsVisible = true;
    }

    /// <summary>
    /// Visible only for destinations whose provider is not write-only, the same rule the
    /// constructor uses.
    /// </summary>
    public void UpdateWriteOnlyProperty(bool newValue)
    {
      SetWriteOnly.Value = newValue;
      if (Type.Value == EntityDirection.Destination && !IsProviderWriteOnly)
        SetWriteOnly.IsVisible = true;
      else
        SetWriteOnly.IsVisible = false;
    }

    /// <summary>
    /// Never returns null: an unregistered name gives an UnknownProviderDefinition that uses the
    /// name as both invariant name and description.
    /// </summary>
    public IProviderDefinition GetProviderDefinition(string providerInvariantName)
    {
      if (Model.Current.ProviderExists(providerInvariantName))
        return Model.Current.GetProvider(providerInvariantName);

      return new UnknownProviderDefinition(providerInvariantName, providerInvariantName, string.Empty);
    }

    /// <summary>
    /// The entity is committed before base.SaveChanges runs, so the base class sees the saved
    /// state.
    /// </summary>
    public override void SaveChanges()
    {
      SaveDataEntity();
      base.SaveChanges();
    }

    /// <summary>
    /// Besides copying the working copy onto the stored entity, it snapshots the split connection
    /// string, password and alias that DiscardChanges will later restore.
    /// </summary>
    public void SaveDataEntity()
    {
      DataEntity.CopyTo(_originalDataEntity);

        _previousConnectionStringValue = ConnectionString.Value;
        _previousPasswordValue = Password.Value;
        _previousPasswordAlias = _passwordAlias;

      DeletionProtectionThreshold.NotifyChange();

      IsDirty = false;
      IsValid = true;
    }

    /// <summary>
    /// Runs for edits to both the connection string and the password field, and when the encryption
    /// flag is toggled.
    /// </summary>
    private void ConnectionStringChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Value" && e.PropertyName != "IsEncrypted")
        return;

      // A new loader is created so the popup and the dynamic column editor stop using the loader
      // tied to the previous connection settings.
      _entityDataLoader = new EntityDataLoader(_synchronizeInvoke, _connection, _currentDataEntity, false);
      _entityDataLoader.LoadCompleted += (x, y) => RefreshTextPopup();
      RefreshTextPopup();

      // Stores the merged string; e.g. "Server=a" with password "p" gets "p" added under the
      // current _passwordAlias.
      _currentDataEntity.ConnectionString = GetFullConnectionString();
      _currentDataEntity.IsConnectionStringEncrypted = ConnectionString.IsEncrypted;
      IsDirty = true;

      // A new connection string can change both the connection test result and whether client-side
      // authentication is needed, so both link buttons are invalidated.
      ConnectionStringVerification.Invalidate();
      AuthorizationTokenRefresh.Invalidate();
    }

    /// <summary>
    /// Each overload subscribes PropertyValueChanged, so every property built here updates the
    /// whole working copy on a value change.
    /// </summary>
    private Property<T> CreateProperty<T>(string title, string description, T initialValue, bool isEditable,
      bool isVisible)
    {
      var property = new Property<T>(title, description, initialValue, isEditable, isVisible);
      property.PropertyChanged += PropertyValueChanged;
      return property;
    }
    private Property<T> CreateProperty<T>(string title, string description, T initialValue, bool isEditable,
    bool isVisible, string name)
    {
      var property = new Property<T>(title, description, initialValue, isEditable, isVisible, name);
      property.PropertyChanged += PropertyValueChanged;
      return property;
    }
    private Property<T> CreateProperty<T>(string title, string description, T initialValue, bool isEditable,
      bool isVisible, bool showEncrytionOption, bool isEncrypted, bool isPassword)
    {
      var property = new Property<T>(title, description, initialValue, isEditable, isVisible, showEncrytionOption, isEncrypted, isPassword);
      property.PropertyChanged += PropertyValueChanged;
      return property;
    }

    /// <summary>
    /// No property-name filter, so any notification from the provider property refreshes the
    /// description and replaces the loader.
    /// </summary>
    private void DataProviderPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      RefreshConnectionStringDescription();
      _entityDataLoader = new EntityDataLoader(_synchronizeInvoke, _connection, _currentDataEntity, false);
      _entityDataLoader.LoadCompleted += (x, y) => RefreshTextPopup();
      AuthorizationTokenRefresh.Invalidate();
    }

    /// <summary>
    /// Starts by clearing the description and its links, so with no provider selected the field
    /// shows no description at all.
    /// </summary>
    private void RefreshConnectionStringDescription()
    {
      _connectionStringProperty.ClearDescriptionLinks();
      _connectionStringProperty.Description = string.Empty;

      var selectedDataProvider = DataProvider.Value;
      if (selectedDataProvider == null)
        return;

      RefreshTextPopup();

      // For documented providers the link offsets 42 and 52 are shifted by the provider
      // description's length; a 3-character description places the links at 45 and 55.
      if (selectedDataProvider.IsExplicitlyDocumented)
      {
        var providerNameLength = selectedDataProvider.Description.Length;
        _connectionStringProperty.ClearDescriptionLinks();
        _connectionStringProperty.Description = string.Format(Texts.SpecificConnectionStringDescription,
          selectedDataProvider.Description);

        _connectionStringProperty.AddDescriptionLink(42 + providerNameLength, 4,
          selectedDataProvider.HelpLink);

        _connectionStringProperty.AddDescriptionLink(52 + providerNameLength, 4,
          selectedDataProvider.FaqLink);
      }
      else
      {
        _connectionStringProperty.Description = Texts.DefaultConnectionStringDescription;

        _connectionStringProperty.AddDescriptionLink(4, 4, selectedDataProvider.HelpLink);
        _connectionStringProperty.AddDescriptionLink(29, 4, selectedDataProvider.FaqLink);
      }
    }

    /// <summary>
    /// The popup is shown only when the provider's extended metadata yields a configuration other
    /// than the TextPopupConfiguration.Empty instance, which is checked by reference.
    /// </summary>
    private void RefreshTextPopup()
    {
      var selectedDataProvider = DataProvider.Value;
      if (selectedDataProvider == null)
      {
        _textPopup.IsVisible = false;
        return;
      }

      var popupConfiguration = TextPopupConfiguration.Get(selectedDataProvider.ProvidedExtendedMetadata);
      _textPopup.IsVisible = !ReferenceEquals(popupConfiguration, TextPopupConfiguration.Empty);
      _textPopup.Description = popupConfiguration.Description;
      _textPopup.DisplayName = popupConfiguration.Caption;
      // Wraps the current loader, so this has to run again whenever _entityDataLoader is replaced
      // or finishes loading.
      _textPopup.Value = new PopupDescription(popupConfiguration.Name, _entityDataLoader);
    }

    private void DisabledOperationsChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Value")
        return;
      // Null text gives an empty array, while an empty string gives a single empty entry because
      // Split returns one element; "A; B" gives "A" and "B".
      _currentDataEntity.DisabledOperations = (DisabledOperations.Value?.Split(_separators) ?? new string[0]).Select(x => x.Trim()).ToArray();
      IsDirty = true;
    }

    /// <summary>
    /// Called twice by the constructor; only the second result is kept in DataSources.
    /// </summary>
    private ICollection<DataSource> LoadDataSources()
    {
      // Starts from the four built-in connection dialog sources and drops any provider for which
      // GetProviderDefinition returns null, then drops sources left with no providers.
      ICollection<DataSource> dataSources = new List<DataSource>();

      dataSources.Add(DataSource.SqlDataSource);
      dataSources.Add(DataSource.OracleDataSource);
      dataSources.Add(DataSource.AccessDataSource);
      dataSources.Add(DataSource.OdbcDataSource);

      var unknownDataSource = new DataSource("UnspecifiedDataSource", "UnspecifiedDataSource");
      unknownDataSource.Providers.Add(Microsoft.Data.ConnectionUI.DataProvider.SqlDataProvider);
      unknownDataSource.Providers.Add(Microsoft.Data.ConnectionUI.DataProvider.OracleDataProvider);
      unknownDataSource.Providers.Add(Microsoft.Data.ConnectionUI.DataProvider.OleDBDataProvider);
      unknownDataSource.Providers.Add(Microsoft.Data.ConnectionUI.DataProvider.OdbcDataProvider);

      var toRemove = new List<DataSource>();
      foreach (var item in dataSources)
      {
        var providerToDelete = new List<DataProvider>();
        foreach (var providerItem in item.Providers)
        {
          if (GetProviderDefinition(providerItem.Name) == null)
            providerToDelete.Add(providerItem);
        }
        foreach (var i in providerToDelete)
          item.Providers.Remove(i);
        if (item.Providers.Count == 0)
          toRemove.Add(item);
      }

      foreach (var i in toRemove)
        dataSources.Remove(i);

      // Every registered provider not already listed under a kept source is added to the
      // "UnspecifiedDataSource" entry, which is always appended last.
      var newProviderOptions = new List<DataProvider>();

      foreach (var providerDefinition in Model.Current.GetAvailableProviders())
      {
        if ((from item in dataSources from providerItem in item.Providers where providerItem.Name == providerDefinition.InvariantName select providerItem).FirstOrDefault() == null)
          newProviderOptions.Add(new DataProvider(providerDefinition.InvariantName, providerDefinition.Description, providerDefinition.Description, providerDefinition.Description));
      }

      foreach (var i in newProviderOptions)
        unknownDataSource.Providers.Add(i);

      dataSources.Add(unknownDataSource);
      return dataSources;
    }

    /// <summary>
    /// Validation runs before the name is copied into the working copy; NameValidation reads
    /// Name.Value, not the entity.
    /// </summary>
    private void NameChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Value")
        return;

      IsDirty = true;
      NameVerification.LinkButtonCommand.Execute();
      _currentDataEntity.Name = Name.Value;
    }

    /// <summary>
    /// Sets IsValid and throws ValidationException, so the link button can report the message. A
    /// name of only spaces fails the same way an empty one does.
    /// </summary>
    private void NameValidation()
    {
      IsValid = true;
      if (string.IsNullOrEmpty(Name.Value.Trim()))
      {
        IsValid = false;
        throw new ValidationException("Error. Name cannot be empty.");
      }

      if (EntityNameStillExists)
      {
        IsValid = false;
        throw new ValidationException("Entities of a connection may not have the same names. ");
      }
    }

    /// <summary>
    /// The preview gets its own loader, built with the last argument true, rather than the shared
    /// _entityDataLoader.
    /// </summary>
    private void OnOpenPreviewData()
    {
      if (OpenPreviewData != null)
        OpenPreviewData(this, new TypedEventArgs<EntityDataLoader>(new EntityDataLoader(_synchronizeInvoke, _connection, _currentDataEntity, true)));
    }

    /// <summary>
    /// Stores the split and trimmed key list together with its encryption flag, then invalidates
    /// the key verification because the earlier result no longer applies.
    /// </summary>
    private void PrimaryKeyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Value" && e.PropertyName != "IsEncrypted")
        return;

      _currentDataEntity.PrimaryKey = (PrimaryKey.Value?.Split(_separators) ?? new string[0]).Select(x => x.Trim()).ToArray();
      _currentDataEntity.IsPrimaryKeyEncrypted = PrimaryKey.IsEncrypted;

      PrimaryKeyVerification.Invalidate();

      IsDirty = true;
    }

    private void SetWriteOnlyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Value")
        return;
      IsDirty = true;
      _currentDataEntity.WriteOnly = SetWriteOnly.Value;
    }

    /// <summary>
    /// Rebuilds most of the working copy from the current property values on any value change. It
    /// reads DataProvider.Value without a null check, so a provider must already be selected.
    /// </summary>
    private void PropertyValueChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Value")
        return;

      if (_isReloading)
        return;

      // This handler is subscribed in CreateProperty, before PrimaryKeyChanged and
      // DisabledOperationsChanged. The split written here is trimmed the same way as in
      // those later handlers. Keep that subscription order.
      _currentDataEntity.PrimaryKey = (PrimaryKey.Value?.Split(_separators) ?? new string[0]).Select(x => x.Trim()).ToArray();
      _currentDataEntity.WriteOnly = SetWriteOnly.Value;
      _currentDataEntity.ReplicationKey = ReplicationKey.Value;

      _currentDataEntity.SelectStatement = SelectStatement.Value;

      _currentDataEntity.ConnectionString = GetFullConnectionString();
      _currentDataEntity.ProviderInvariantName = DataProvider.Value.InvariantName;
      _currentDataEntity.Type = Type.Value;
      _currentDataEntity.DisabledOperations = (DisabledOperations.Value?.Split(_separators) ?? new string[0]).Select(x => x.Trim()).ToArray();
      _currentDataEntity.DeletionProtectionThreshold = DeletionProtectionThreshold.Value;

      // Keeps the select statement field and its verify command in step with the selected
      // provider's support for select statements.
      SelectStatement.IsVisible = DataProvider.Value.IsSelectStatementSupported;
      SelectStatementVerification.LinkButtonCommand.IsEnabled = DataProvider.Value.IsSelectStatementSupported;

      IsDirty = true;
    }

    /// <summary>
    /// Like PrimaryKeyChanged but for the replication key, which is stored as plain text rather
    /// than split.
    /// </summary>
    private void ReplicationKeyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Value" && e.PropertyName != "IsEncrypted")
        return;

      _currentDataEntity.ReplicationKey = ReplicationKey.Value;
      _currentDataEntity.IsReplicationKeyEncrypted = ReplicationKey.IsEncrypted;
      IsDirty = true;

      ReplicationKeyVerification.Invalidate();
    }

    /// <summary>
    /// A changed select statement changes what the loader would fetch, so a new loader is built and
    /// the popup refreshed.
    /// </summary>
    private void SelectStatementChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Value" && e.PropertyName != "IsEncrypted")
        return;

      _entityDataLoader = new EntityDataLoader(_synchronizeInvoke, _connection, _currentDataEntity, false);
      _entityDataLoader.LoadCompleted += (x, y) => RefreshTextPopup();
      RefreshTextPopup();

      SelectStatementVerification.Invalidate();
      _currentDataEntity.SelectStatement = SelectStatement.Value;
      _currentDataEntity.IsSelectStatementEncrypted = SelectStatement.IsEncrypted;

      IsDirty = true;
    }

    /// <summary>
    /// Throws only when both places hold a password and they differ: "...;Password=a" with field
    /// "b" fails, while field "" or "a" passes.
    /// </summary>
    private void ValidateConnectionString()
    {
      var parser = ConnectionStringParser.Parse(_connectionStringProperty.Value);

      if (parser.HasValue("Password") && !string.IsNullOrEmpty(Password.Value) &&   
          !string.Equals(parser.GetValue("Password"), Password.Value))
      {
        throw ErrorHandling.CreateException(
          "Both the connection string and password field contain different values. Please only use either one.");  
      }
    }

    /// <summary>
    /// Key field errors do not count as connection failures here. A select statement error is
    /// rethrown only when the provider does not support select statements; otherwise it is left for
    /// VerifySelectStatement, which does not catch it.
    /// </summary>
    private void VerifyConnectionString()
    {
      try
      {
        Model.Current.TestConnection(_connection.Name, _currentDataEntity);
      }
      catch (InvalidKeyFieldException)
      {
      }
      catch (InvalidSelectStatementException)
      {
        if (!GetProviderDefinition(_currentDataEntity.ProviderInvariantName).IsSelectStatementSupported)
          throw;
      }
    }

    /// <summary>
    /// Passes when the model can load one row of the working copy's data; any exception reaches the
    /// link button.
    /// </summary>
    private void VerifyPrimaryKey()
    {
      Model.Current.LoadData(_connection, _currentDataEntity, 1, true);
    }

    /// <summary>
    /// Same one-row load as VerifyPrimaryKey, run again after replication key edits.
    /// </summary>
    private void VerifyReplicationKey()
    {
      Model.Current.LoadData(_connection, _currentDataEntity, 1, true);
    }

    /// <summary>
    /// Ignores key field errors, so only connection and select statement failures reach the link
    /// button.
    /// </summary>
    private void VerifySelectStatement()
    {
      try
      {
        Model.Current.TestConnection(_connection.Name, _currentDataEntity);
      }
      catch (InvalidKeyFieldException)
      {
      }
    }
    /// <summary>
    /// Errors are shown in a message box and answered with false.
    /// </summary>
    private bool NeedsClientSideAuthentication()
    {
      try
      {
        return Model.Current.NeedsClientSideAuthentication(_currentDataEntity);
      }
      catch (Exception e)
      {
       DialogProvider.ShowMessageBox(e.Message, "Unexpected error", "OK", "Error");
      }
      return false;
    }

    /// <summary>
    /// Forces client-side authentication for the working copy; a failure is shown in a message box,
    /// not rethrown.
    /// </summary>
    private void RefreshAuthenticationToken()
    {
      try
      {
        Model.Current.ExecuteClientSideAuthentication(_currentDataEntity, true);
      }
      catch (Exception e)
      {
        DialogProvider.ShowMessageBox(e.Message, "Unexpected error", "OK", "Error");
      }
    }

    /// <summary>
    /// The new column is appended before the editor opens, so the editor sees it as part of the
    /// entity; on cancel it is removed again by reference and the arrays are swapped rather than
    /// changed in place.
    /// </summary>
    private void CreateNewDynamicField()
    {
      try
      {
        var dynamicColumnDefinition = new DynamicColumnDefinition { Expression = string.Empty, Name = "New Dynamic Column" };

        var list = _currentDataEntity.DynamicColumns.ToList();
        list.Add(dynamicColumnDefinition);
        _currentDataEntity.DynamicColumns = list.ToArray();

        if (_dynamicColumnEditor.Edit(_connection, _currentDataEntity, _entitySide, dynamicColumnDefinition,
          _entityDataLoader))
        {
          DynamicColumns.NotifyChange();
          IsDirty = true;
        }
        else
        {
          list = _currentDataEntity.DynamicColumns.ToList();
          list.Remove(dynamicColumnDefinition);
          _currentDataEntity.DynamicColumns = list.ToArray();
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
        _dialogProvider.ShowMessageBox("Could not create dynamic column: " + e.Message, "Error", "OK", "Error");
      }
    }

    /// <summary>
    /// Single throws when no column or more than one column has that name; the catch below logs the
    /// error and shows it. An accepted edit saves the whole entity, while create and remove only
    /// mark it dirty.
    /// </summary>
    private void EditDynamicField(string name)
    {
      try
      {
        var dynamicColumnDefinition = _currentDataEntity.DynamicColumns.Single(x => x.Name == name);

        if (_dynamicColumnEditor.Edit(_connection, _currentDataEntity, _entitySide, dynamicColumnDefinition,
          _entityDataLoader))
        {
          DynamicColumns.NotifyChange();
          SaveChanges();
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);

        _dialogProvider.ShowMessageBox("Could not edit dynamic column: " + e.Message, "Error", "OK", "Error");
      }

    }

    /// <summary>
    /// Lookup and removal sit outside any try block, so a missing or duplicated name throws to the
    /// caller after the user confirms.
    /// </summary>
    private void RemoveDynamicField(string name)
    {
      if (!_dialogProvider.ShowMessageBox("Do you really want to delete the dynamic field '" + name + "'?", "Confirmation", "YesNo", "Question")) return;
      var dynamicColumnDefinition = _currentDataEntity.DynamicColumns.Single(x => x.Name == name);
      var list = _currentDataEntity.DynamicColumns.ToList();
      list.Remove(dynamicColumnDefinition);
      _currentDataEntity.DynamicColumns = list.ToArray();
      DynamicColumns.NotifyChange();
      IsDirty = true;
    }

    private string GetPassword()
    {
      return GetPassword(_currentDataEntity);
    }

    /// <summary>
    /// Returns the Password value from the entity's connection string, or an empty string when
    /// there is none or the string cannot be parsed.
    /// </summary>
    private string GetPassword(IDataEntityDefinition dataEntity)
    {
      try
      {
        var parser = ConnectionStringParser.Parse(dataEntity.ConnectionString);
        return parser.HasValue("Password") ? parser.GetValue("Password") : string.Empty;
      }
      catch (InvalidConnectionStringException)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Records the key name the stored password used in _passwordAlias before removing it, so
    /// GetFullConnectionString adds the password back under that name. An unparsable string is
    /// returned unchanged.
    /// </summary>
    private string GetConnectionStringWithoutPassword(IDataEntityDefinition dataEntity)
    {
      try
      {
        var parser = ConnectionStringParser.Parse(dataEntity.ConnectionString);
          if (!parser.HasValue("Password")) return parser.CreateConnectionString();
          string aliasUsed;
          if (parser.TryGetAliasUsed("Password", out aliasUsed))
              _passwordAlias = aliasUsed;
        parser.RemoveValue("Password");
        return parser.CreateConnectionString();
      }
      catch (InvalidConnectionStringException)
      {
        return dataEntity.ConnectionString;
      }
    }

    private string GetConnectionStringWithoutPassword()
    {
      return GetConnectionStringWithoutPassword(_currentDataEntity);
    }

    private string GetFullConnectionString()
    {
      return GetFullConnectionString(ConnectionString.Value, Password.Value);
    }

    /// <summary>
    /// An empty password leaves the string as it is. If the string already holds a password, that
    /// one wins and only its alias is recorded; otherwise the field's password is added under
    /// _passwordAlias.
    /// </summary>
    private string GetFullConnectionString(string connectionString, string password)
    {
      if (String.IsNullOrEmpty(password))
        return connectionString;
      try
      {
        var parser = ConnectionStringParser.Parse(connectionString);
        if (parser.HasValue("Password"))
        {
            string aliasUsed;
            if (parser.TryGetAliasUsed("Password", out aliasUsed))
                _passwordAlias = aliasUsed;
            return connectionString;
        }
        parser.AddValue(_passwordAlias, password);
        return parser.CreateConnectionString();
      }
      catch (InvalidConnectionStringException)
      {
        return connectionString;
      }
    }

    /// <summary>
    /// The initializer runs before the constructor body, so the merge has "Password" as its key
    /// until a stored string shows a different one.
    /// </summary>
    private string _passwordAlias = "Password";
    /// <summary>
    /// Alias snapshot that pairs with _previousPasswordValue for DiscardChanges.
    /// </summary>
    private string _previousPasswordAlias;
  }
}
