/*
 * Mirrors the synchronization service's settings, license state and connection list from Model
 * into bindable properties, commands and the Connections list for the configuration UI. The
 * constructor reads every initial value, builds the properties and commands, and only then
 * subscribes to their changes, so the start values alone do not enable saving. Edits to log level,
 * start mode or run mode enable the save command, and SaveConfiguration writes them back and
 * disables it again. Two low-priority background threads poll Model: execution states every 500 ms
 * and license expiration every hour, each restarting itself 5 s after an unhandled failure.
 * Model.Current connection events add and remove entries in Connections, which are also rebuilt by
 * ReloadConnections.
 */
namespace Syrilix.Data.Synchronization.UI
{
  using global::System;
  using global::System.Collections.Generic;
  using global::System.ComponentModel;
  using global::System.Diagnostics;
  using global::System.Linq;
  using global::System.Threading;
  using CloudConnector.Common;
  using Syrilix.Data.Synchronization.Common;
  using Syrilix.Common;
  using Syrilix.Data.Synchronization.Api.Client;
  using Syrilix.UI.Common;
  using ILogger = Diagnostics.ILogger;
  using Logger = Diagnostics.Logger;

  /// <summary>
  /// ViewModel used in Syrilix Technology Cloud Connector.
  /// </summary>
  public class RootViewModel : ViewModelBase
  {
    #region Fields

    /// <summary>
    /// Not used directly in this class; it is passed to every ConnectionPropertiesViewModel created
    /// here.
    /// </summary>
    private readonly ISynchronizeInvoke _synchronizeInvoke;
    private readonly IDialogProvider _dialogProvider;
    private readonly IDynamicColumnEditor _dynamicColumnEditor;

    private readonly Command _getServiceStateCommand;
    private readonly Command _installLicenseCommand;

    /// <summary>
    /// Holds the license installation error text: InstallLicense clears it first and sets it only
    /// when installation throws.
    /// </summary>
    private readonly Property<string> _lastError;

    private readonly Property<LicenseExpirationInfo> _licenseExpirationInfo;

    private readonly Property<Diagnostics.LoggingLevel> _logLevel;

    private readonly Command _saveConfigurationChangesCommand;

    private readonly Property<StartMode> _serviceStartMode;
    private readonly Property<string> _serviceState;
    private readonly Property<bool> _backendServiceRunMode32;
    private readonly Property<bool> _showEnterpriseFeatures;

    private readonly Command _startServiceCommand;
    private readonly Command _stopServiceCommand;

    private readonly ISynchronizationSystem _synchronizationSystem;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RootViewModel" /> class.
    /// </summary>
    public RootViewModel(ISynchronizeInvoke synchronizeInvoke, IDialogProvider dialogProvider, IDynamicColumnEditor dynamicColumnEditor)
    {
      _synchronizeInvoke = synchronizeInvoke;
      _dialogProvider = dialogProvider;
      _dynamicColumnEditor = dynamicColumnEditor;
      Connections = new BindingList<ConnectionPropertiesViewModel>();
      // Snapshot taken here and replaced only by Reset and ReloadConnections; connection events do
      // not refresh it.
      InvalidConnections = Model.Current.InvalidConnections;

      var logLevel = Model.GlobalLogLevel;
      var serviceState = Model.GetServiceState();
      var backendServiceStartMode = Model.GetServiceStartMode();

      var backendServiceRunModeIs32 = Model.IsBackendServiceRunMode32();
      var productVersion = Model.Current.GetVersion();
      var productEdition = Model.Current.GetProductEdition();
      var productName = Model.Current.GetProductName();

      // The service counts as running only on the exact string "Running", the same test
      // _serviceState_PropertyChanged uses, so the start and stop commands are always enabled
      // opposite to each other.
      var isServiceRunning = serviceState == "Running";
      var lastError = Model.Current.GetLicenseError();
      var licenseExpirationInfo = Model.LicenseExpirationInfo;

      var isLicenseInstalled = Model.Current.IsLicenseInstalled();
      var showEnterpriseFeatures = Model.ShowEnterpriseFeatures;

      _serviceState = CreateProperty("ServiceState", serviceState, false);
      _serviceStartMode = CreateProperty("ServiceStartMode", backendServiceStartMode, true, true, GetStartModeOptions());
      // The fourth argument is true only when the backend reports a 64-bit architecture.
      _backendServiceRunMode32 = CreateProperty("BackendServiceRunMode", backendServiceRunModeIs32, true, Model.Current.GetBackendServerArchitecture() == 64);
      _logLevel = CreateProperty("GlobalLogLevel", logLevel, true, true, GetProviderOptions());
      _lastError = new Property<string>(lastError);
      _licenseExpirationInfo = new Property<LicenseExpirationInfo>(licenseExpirationInfo);
      ProductVersion = new Property<Version>(productVersion);
      ProductEditionName = new Property<string>(productEdition);
      ProductName = new Property<string>(productName);
      // The fourth argument comes from IsEnterpriseEdition, the same value InstallLicense later
      // assigns to IsVisible.
      _showEnterpriseFeatures = CreateProperty("ShowEnterpriseFeatures", showEnterpriseFeatures, true, IsEnterpriseEdition());

      _installLicenseCommand = CreateCommand("InstallLicense", InstallLicense);
      _startServiceCommand = CreateCommand("StartService", StartService, true, !isServiceRunning);
      _stopServiceCommand = CreateCommand("StopService", StopService, true, isServiceRunning);
      // Save starts disabled and is enabled only by PropertyChanged once a configurable value is
      // edited.
      _saveConfigurationChangesCommand = CreateCommand("SaveConfiguration", SaveConfiguration, true, false);
      _getServiceStateCommand = CreateCommand("ReadServiceState", ReadServiceState, true);

      // Subscribing after the properties were created with their initial values keeps those
      // assignments from enabling the save command.
      _logLevel.PropertyChanged += PropertyChanged;
      _serviceStartMode.PropertyChanged += PropertyChanged;
      _backendServiceRunMode32.PropertyChanged += PropertyChanged;
      _serviceState.PropertyChanged += _serviceState_PropertyChanged;
      _showEnterpriseFeatures.PropertyChanged += ShowEnterpriseFeaturesChanged;

      // Each handler below mirrors a Model.Current connection change into Connections.
      Model.Current.ConnectionCreated -= OnConnectionCreated;
      Model.Current.ConnectionCreated += OnConnectionCreated;
      Model.Current.ConnectionDeleted -= ConnectionDeleted;
      Model.Current.ConnectionDeleted += ConnectionDeleted;
      Model.Current.ConnectionDuplicated -= OnConnectionDuplicated;
      Model.Current.ConnectionDuplicated += OnConnectionDuplicated;

      // InstallLicense sets the same label after a successful install, so the button reads as an
      // update once any license exists.
      if (isLicenseInstalled)
      {
        _installLicenseCommand.DisplayName = Texts.UpdateLicenseTitle;
      }

      // Fills Connections and then applies the latest history of each connection as its
      // last-synchronization summary.
      LoadConnections();

      // Both pollers run on background threads and end with the process; they have no stop
      // signal.
      StartExecutionStateUpdaterThread();
      StartExpirationInfoUpdaterThread();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the log level.
    /// </summary>
    /// <value>
    /// The log level.
    /// </value>
    public IProperty<Diagnostics.LoggingLevel> LogLevel
    {
      get { return _logLevel; }
    }

    /// <summary>
    /// Gets the state of the service.
    /// </summary>
    /// <value>
    /// The state of the service.
    /// </value>
    public IProperty<string> ServiceState
    {
      get { return _serviceState; }
    }

    /// <summary>
    /// Gets the last error.
    /// </summary>
    /// <value>
    /// The last error.
    /// </value>
    public IProperty<string> LastError
    {
      get { return _lastError; }
    }
    
    public IProperty<LicenseExpirationInfo> LicenseExpirationInfo
    {
      get { return _licenseExpirationInfo; }
    }

    /// <summary>
    /// Gets the service start mode.
    /// </summary>
    /// <value>
    /// The service start mode.
    /// </value>
    public IProperty<StartMode> ServiceStartMode
    {
      get { return _serviceStartMode; }
    }

    /// <summary>
    /// Gets the backend service run mode.
    /// </summary>
    /// <value>
    /// The backend service run mode.
    /// </value>
    public IProperty<bool> BackendServiceRunMode
    {
      get { return _backendServiceRunMode32; }
    }

    public IProperty<bool> ShowEnterpriseFeatures
    {
      get { return _showEnterpriseFeatures; }
    }

    /// <summary>
    /// Gets the connections.
    /// </summary>
    /// <value>
    /// The connections.
    /// </value>
    public BindingList<ConnectionPropertiesViewModel> Connections { get; }

    /// <summary>
    /// Gets the invalid connections.
    /// </summary>
    public IEnumerable<IInvalidConnectionDefinition> InvalidConnections { get; private set; }

    /// <summary>
    /// Gets the start service command.
    /// </summary>
    /// <value>
    /// The start service command.
    /// </value>
    public ICommand StartServiceCommand
    {
      get { return _startServiceCommand; }
    }

    /// <summary>
    /// Gets the stop service command.
    /// </summary>
    /// <value>
    /// The stop service command.
    /// </value>
    public ICommand StopServiceCommand
    {
      get { return _stopServiceCommand; }
    }

    /// <summary>
    /// Gets the install license command.
    /// </summary>
    /// <value>
    /// The install license command.
    /// </value>
    public ICommand InstallLicenseCommand
    {
      get { return _installLicenseCommand; }
    }

    /// <summary>
    /// Gets the save configuration command.
    /// </summary>
    /// <value>
    /// The save configuration command.
    /// </value>
    public ICommand SaveConfigurationChangesCommand
    {
      get { return _saveConfigurationChangesCommand; }
    }

    /// <summary>
    /// Gets the get service state command.
    /// </summary>
    /// <value>
    /// The get service state command.
    /// </value>
    public ICommand GetServiceStateCommand
    {
      get { return _getServiceStateCommand; }
    }

    public IProperty<Version> ProductVersion { get; }
    public IProperty<string> ProductEditionName { get; }
    public IProperty<string> ProductName { get; }

    /// <summary>
    /// Occurs when [connection created].
    /// </summary>
    public event EventHandler<TypedEventArgs<ConnectionPropertiesViewModel>> ConnectionCreated;
    #endregion

    #region Eventhandling

    private void ShowEnterpriseFeaturesChanged(object sender, PropertyChangedEventArgs e)
    {
      Model.ShowEnterpriseFeatures = _showEnterpriseFeatures.Value;
      ReloadConfiguration();
    }

    /// <summary>
    /// Returns true when the product edition string differs from "Enterprise"; the result feeds the
    /// ShowEnterpriseFeatures property here and its IsVisible after a license install.
    /// </summary>
    private static bool IsEnterpriseEdition()
    {
      return Model.Current.GetProductEdition() != "Enterprise";
    }

    private void StartExecutionStateUpdaterThread()
    {
      // One-shot start; restarts after failures are made by TryExecutingActionInfinitely, not by
      // this method.
      var updaterThread = new Thread(PollAndUpdateExecutionInformation) {Priority = ThreadPriority.Lowest, IsBackground = true};
      updaterThread.Start();
    }
    
    private void StartExpirationInfoUpdaterThread()
    {
      var updaterThread = new Thread(PollAndUpdateExpirationInformation) { Priority = ThreadPriority.Lowest, IsBackground = true };
      updaterThread.Start();
    }

    private void PollAndUpdateExpirationInformation()
    {
      // 3600000 ms is one hour between expiration refreshes; 5000 ms is the wait before a new
      // thread replaces a failed one.
      TryExecutingActionInfinitely(UpdateExpirationInformation, 3600000, 5000, "updating license expiration information");
    }

    private void PollAndUpdateExecutionInformation()
    {
      // Polls every 500 ms, so connection execution states in the UI lag by at most about half a
      // second plus the call time.
      TryExecutingActionInfinitely(UpdateExecutionStates, 500, 5000, "updating execution information for current connections");
    }

    /// <summary>
    /// Runs action forever with delayAfterExecution between runs. Any exception ends this loop and
    /// this thread; a thread-pool item waits delayBeforeRetry and starts a fresh background thread
    /// with the same arguments, so retries never deepen the stack. Example: UpdateExecutionStates
    /// throws, the message is logged, and 5000 ms later a new thread resumes polling every 500 ms.
    /// </summary>
    private void TryExecutingActionInfinitely(Action action, int delayAfterExecution, int delayBeforeRetry, string actionDescription)
    {
      try
      {
        while (true)
        {
          action();
          Thread.Sleep(delayAfterExecution);
        }
      }
      catch (Exception e)
      {
        // The short message goes out at Debug and the full exception at Verbose, so stack traces
        // appear only at the most detailed level.
        Logger.Write(Diagnostics.LoggingLevel.Debug, $"Error occurred while {actionDescription}: {e.Message}. Thread will stopped and attempted to be restarted.");
        Logger.LogException(Diagnostics.LoggingLevel.Verbose, e);
        ThreadPool.QueueUserWorkItem(
          x =>
          {
            Thread.Sleep(delayBeforeRetry);
            new Thread(() => TryExecutingActionInfinitely(action, delayAfterExecution, delayBeforeRetry, actionDescription)) { Priority = ThreadPriority.Lowest, IsBackground = true }.Start();
          });
      }
    }

    private void UpdateExecutionStates()
    {
      IDictionary<string, IExecutionInformation> connectionsSyncStatus;

      try
      {
        // An ApiCallException skips just this round and keeps the poller thread alive; other
        // exceptions reach TryExecutingActionInfinitely and restart the thread.
        connectionsSyncStatus = Model.Current.GetExecutingConnectionsStatus();
      }
      catch (ApiCallException exception)
      {
        Logger.LogException(exception);
        return;
      }

      UpdateExecutionStates(connectionsSyncStatus);
    }

    private void UpdateExpirationInformation()
    {
      LicenseExpirationInfo expirationInfo;

      try
      {
        // As in UpdateExecutionStates, an ApiCallException leaves the previous expiration info in
        // place until the next hourly run.
        expirationInfo = Model.LicenseExpirationInfo;
      }
      catch (ApiCallException exception)
      {
        Logger.LogException(exception);
        return;
      }
      _licenseExpirationInfo.Value = expirationInfo;
    }

    private void UpdateExecutionStates(IDictionary<string, IExecutionInformation> connectionsSyncStatus)
    {
      try
      {
        // Iterates a copy so connection events that add or remove items during the loop do not
        // disturb the enumeration.
        foreach (var c in Connections.ToArray())
        {
          // Connections absent from the status dictionary get null; for example, status {"A":
          // info} with connections A and B gives A its info and B null.
          IExecutionInformation syncState = null;
          var connectionName = c.Name.Value;
          if (connectionsSyncStatus.ContainsKey(connectionName))
          {
            syncState = connectionsSyncStatus[connectionName];
          }
          c.UpdateSynchronizationState(syncState);
        }
      }
      catch (Exception e)
      {
        // Every exception is caught and logged at Debug here, so failures in applying states never
        // trigger the thread restart.
        var exception = ErrorHandling.CreateException(e, "Could not update execution states: {0}", e.Message);
        Logger.LogException(Diagnostics.LoggingLevel.Debug, exception);
      }
    }

    private void UpdateSummaries()
    {
      // MaximumNumber.All requests the full history of every connection.
      var connectionHistories = Model.Current.GetAllHistories(MaximumNumber.All);

      foreach (var connectionHistory in connectionHistories)
      {
        UpdateConnectionSummary(connectionHistory);
      }
    }

    private void UpdateConnectionSummary(KeyValuePair<string, IEnumerable<ISynchronizationResult>> connectionHistory)
    {
      // Historydata is outdated, retry after model update
      if (Connections.All(x => x.Name.Value != connectionHistory.Key))
      {
        return;
      }

      var viewModel = Connections.First(x => x.Name.Value == connectionHistory.Key);
      // Entries whose EndTime is not after DateTime.MinValue are dropped and the latest remaining
      // EndTime wins; for end times MinValue, t1 and t2 with t2 later, t2 is chosen, and with none
      // left null is passed.
      var latestSynchronization = connectionHistory.Value
        .Where(x => x.EndTime > DateTime.MinValue)
        .OrderBy(x => x.EndTime).LastOrDefault();
      viewModel.RefreshLastSynchronizationProperties(latestSynchronization);
    }

    private void InstallLicense()
    {
      _lastError.Value = string.Empty;

      // A null or empty path returns with LastError already cleared and nothing installed.
      var selectedFilePath = _dialogProvider.ShowOpenFileDialog(Texts.OpenLicenseFile, ".xml");

      if (string.IsNullOrEmpty(selectedFilePath))
      {
        return;
      }

      try
      {
        Model.Current.InstallLicense(selectedFilePath);
      }
      catch (Exception exception)
      {
        // For an ApiCallException with an inner exception the inner message is shown; any other
        // exception shows its own message.
        var exceptionToUse = exception.InnerException != null && exception is ApiCallException
                               ? exception.InnerException
                               : exception;

        _lastError.Value = string.Format(Texts.InstallingLicenseErrorMessage, exceptionToUse.Message);
        return;
      }

      // Only after a successful install are the label, edition, product name and enterprise
      // visibility refreshed; ProductVersion keeps its constructor value.
      _installLicenseCommand.DisplayName = Texts.UpdateLicenseTitle;

      ProductEditionName.Value = Model.Current.GetProductEdition();
      ProductName.Value = Model.Current.GetProductName();
      ShowEnterpriseFeatures.IsVisible = IsEnterpriseEdition();

      ReloadConfiguration();
    }

    private void SaveConfiguration()
    {
      // Writes all three settings to Model, applies the log level to the running Logger at once,
      // then disables saving until the next edit.
      Model.SetServiceStartMode(_serviceStartMode.Value);
      Model.SetServiceRunMode32(_backendServiceRunMode32.Value);
      Model.GlobalLogLevel = _logLevel.Value;
      Logger.MinLoggingLevel = _logLevel.Value;
      _saveConfigurationChangesCommand.IsEnabled = false;
    }

    private void StopService()
    {
      // Both commands are disabled during the call. On success, assigning the read state lets
      // _serviceState_PropertyChanged set them from it when it reports a Value change; on failure
      // both are re-enabled and the exception is rethrown.
      StartServiceCommand.IsEnabled = false;
      StopServiceCommand.IsEnabled = false;
      try
      {
        Model.StopService();
        _serviceState.Value = Model.GetServiceState();
      }
      catch (Exception)
      {
        StartServiceCommand.IsEnabled = true;
        StopServiceCommand.IsEnabled = true;
        throw;
      }
    }

    private void StartService()
    {
      // Same enable/restore sequence as StopService, around Model.StartService.
      StartServiceCommand.IsEnabled = false;
      StopServiceCommand.IsEnabled = false;
      try
      {
        Model.StartService();
        _serviceState.Value = Model.GetServiceState();
      }
      catch
      {
        StartServiceCommand.IsEnabled = true;
        StopServiceCommand.IsEnabled = true;
        throw;
      }
    }

    private void LoadConnections()
    {
      foreach (var connectionDefinition in Model.Current.Connections)
      {
         // Every connection view model here is created with isWizard false.
         Connections.Add(CreateConnectionViewModel(_synchronizeInvoke, connectionDefinition, false));
      }

      UpdateSummaries();
    }
    #endregion

    #region Event eventhandlers

    private void PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only changes to "Value" count as edits; other notifications from these properties leave
      // the save command unchanged.
      if(e.PropertyName != "Value")
        return;

      _saveConfigurationChangesCommand.IsEnabled = true;
    }

    private void _serviceState_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if(e.PropertyName != "Value")
        return;

      // Compares with the exact string "Running"; any other state, including an empty one, enables
      // Start and disables Stop.
      StartServiceCommand.IsEnabled = _serviceState.Value != "Running";
      StopServiceCommand.IsEnabled = _serviceState.Value == "Running";
    }

    private void ConnectionDeleted(object sender, TypedEventArgs<string> e)
    {
      ConnectionPropertiesViewModel viewModel = null;

      // Matches on EditedConnection.Name; if several match, only the last one found is removed.
      foreach (ConnectionPropertiesViewModel connection in Connections)
      {
        if (connection.EditedConnection.Name == e.Value)
          viewModel = connection;
      }

      if(viewModel != null)
        Connections.Remove(viewModel);
    }

    private void OnConnectionCreated(object sender, TypedEventArgs<IConnectionDefinition> e)
    {
      var viewModel = CreateConnectionViewModel(_synchronizeInvoke, e.Value, false);

      Connections.Add(viewModel);

      // With no subscriber, the method returns right after adding, so the summary refresh is
      // skipped together with the event.
      if (ConnectionCreated == null) return;

      UpdateSummaries();
      ConnectionCreated?.Invoke(this, new TypedEventArgs<ConnectionPropertiesViewModel>(viewModel));
    }

    private void OnConnectionDuplicated(object sender, TypedEventArgs<IConnectionDefinition> e)
    {
      var viewModel = CreateConnectionViewModel(_synchronizeInvoke, e.Value, false);

      Connections.Add(viewModel);

      // Unlike creation, duplication always refreshes summaries and raises no event.
      UpdateSummaries();
    }

    #endregion

    #region Getter and setter

    static IList<IOption<Syrilix.Diagnostics.LoggingLevel>> GetProviderOptions()
    {
      return Option<Syrilix.Diagnostics.LoggingLevel>.FromEnum();
    }

    static IList<IOption<StartMode>> GetStartModeOptions()
    {
      return Option<StartMode>.FromEnum();
    }

    private ConnectionPropertiesViewModel CreateConnectionViewModel(
      ISynchronizeInvoke synchronizeInvoke,
      IConnectionDefinition connection,
      bool isWizard)
    {
      // All connection view models share this instance's dialog provider and column editor.
      return new ConnectionPropertiesViewModel(synchronizeInvoke, connection, isWizard, _dialogProvider, _dynamicColumnEditor);
    }

    #endregion

    #region Actions

    /// <summary>
    /// Resets this instance.
    /// </summary>
    public void Reset()
    {
      // Refreshes expiration info once, empties Connections without list-change notifications and
      // refreshes InvalidConnections; it neither reloads connections nor calls ResetBindings.
      UpdateExpirationInformation();

      Connections.RaiseListChangedEvents = false;
      Connections.Clear();
      InvalidConnections = Model.Current.InvalidConnections;
      Connections.RaiseListChangedEvents = true;
    }

    private void ReadServiceState()
    {
      // Goes through the ServiceState property, so the new value reaches
      // _serviceState_PropertyChanged and updates the start and stop commands.
      ServiceState.Value = Model.GetServiceState();
    }

    #endregion

    public void ReloadProviders()
    {
      Model.Current.ReloadProviders();
    }

    public void ReloadConnections()
    {
      // Notifications stay off while the list is cleared and refilled, then ResetBindings raises a
      // single reset so bound views redraw once rather than per item; LoadConnections also
      // refreshes the summaries.
      Connections.RaiseListChangedEvents = false;
      Connections.Clear();
      LoadConnections();
      InvalidConnections = Model.Current.InvalidConnections;
      Connections.RaiseListChangedEvents = true;
      Connections.ResetBindings();
    }
  }
}
