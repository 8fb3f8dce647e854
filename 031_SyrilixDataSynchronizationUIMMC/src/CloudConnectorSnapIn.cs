/*
 * Hosts the Cloud Connector connection manager as an MMC snap-in. The constructor prepares the
 * process first: it installs a crash handler that writes to the Windows event log, enables
 * assembly binding redirects, publishes the shared application-data folder as an environment
 * variable, and initializes the security protocol. OnInitialize then loads the icon list, sets up
 * NLog file and debugger logging once, and builds the root view model and root scope node. If any
 * of that fails, it shows an error message node instead. The view model's reload request asks the
 * user about pending edits, saves or discards them, and reloads the root node; shutdown discards
 * pending edits without asking.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.UI.Common;
using Microsoft.ManagementConsole;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Targets.Wrappers;
using Logger = Syrilix.Diagnostics.Logger;
using BindingRedirects = Syrilix.CloudConnector.Common.BindingRedirects;
using AppDomainExtender = Syrilix.CloudConnector.Common.AppDomainExtender;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    [SnapInAbout("Syrilix.Data.Synchronization.UI.About.dll", DescriptionId = 104, DisplayNameId = 101, IconId = 107,
        ApplicationBaseRelative = true, VendorId = 103, VersionId = 201)]
#pragma warning disable CC0091
    [SnapInSettings("{202276f8-ddf1-441f-8001-5ac63094ff81}", Description = SNAPIN_DESCRIPTION, DisplayName = SNAPIN_DISPLAY_NAME, Vendor = SNAPIN_VENDOR)]
#pragma warning restore CC0091
    public class CloudConnectorSnapIn : global::Microsoft.ManagementConsole.SnapIn
    {
        /// <summary>
        /// Holds the same GUID as the literal in the SnapInSettings attribute above, so the two
        /// must be changed together.
        /// </summary>
        private const string SNAPIN_GUID = "{202276f8-ddf1-441f-8001-5ac63094ff81}";
        private const string SNAPIN_DISPLAY_NAME = "Cloud Connector - Connection Manager";
        private const string SNAPIN_DESCRIPTION = "Connection manager snap-in allows you to manage Cloud Connector connections and perform administrative tasks";
        private const string SNAPIN_VENDOR = "Syrilix GmbH";
        /// <summary>
        /// Source name used by the crash handler; it is created under the Application log the first
        /// time a terminating exception occurs without it.
        /// </summary>
        private const string EVENT_LOG_SOURCE_NAME = "Syrilix Cloud Connector";
        private const string EVENT_LOG_NAME = "Application";

        /// <summary>
        /// Stays null until CreateRootViewModel succeeds, which is why DiscardUnsavedConnections
        /// checks for null before use.
        /// </summary>
        RootViewModel _viewModel;
        /// <summary>
        /// The {0} slot receives one line per dirty connection, each a tab, the name and a comma;
        /// for connections A and B it becomes "\tA,\r\n\tB,\r\n".
        /// </summary>
        const string UNSAVED_CONNECTIONS_WARNING = 
        	"Following connections still have some pending changes.\n\r {0} Click 'Yes' to save current changes and reload, 'No' to discard changes and reload, 'Cancel' to cancel reload and return.";

        /// <summary>
        /// The crash handler is registered first so that failures in the later setup steps are
        /// still recorded. The environment variable must exist before OnInitialize, because the
        /// default log directory in InitializeLogging refers to it.
        /// </summary>
        public CloudConnectorSnapIn()
        {
            RegisterApplicationCrashLog();

            // Initialize the dynamic assembly resolver
            SetupAssemblyRedirects();

            // Initialize common variables
            string allUsersProfileDir = 
			    ConfigurationUtility.GetConfigurationSetting<string>("CloudConnector", 
			                                                         "AllUsersProfile_AppData", 
			                                                         Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            // Process-level variable; NLog expands it at write time through the
            // ${environment:ALLUSERSPROFILE_APPDATA} part of the default log path.
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE_APPDATA", allUsersProfileDir);

            ServicePointManagerUtility.InitializeSecurityProtocol();
        }

        /// <summary>
        /// Collects assembly-name and version pairs and hands them to AppDomainExtender for the
        /// current domain, so that requests for those assemblies can be resolved to the listed
        /// versions.
        /// </summary>
        private void SetupAssemblyRedirects()
        {
            BindingRedirects br = new BindingRedirects();

            // Add binding redirect whenever you add/update a nuget and see a warning related to it in build output.
            // Analyze the warning from NuGet and copy the version info on both the binding redirects below.
            // Issue#147
            br.Add("Microsoft.Bcl.AsyncInterfaces", "5.0.0.0");
            // The version strings must match the package versions actually shipped next to the
            // snap-in, or the redirect has nothing to bind to.
            br.Add("System.Diagnostics.DiagnosticSource", "5.0.0.1");
            br.Add("System.Threading.Tasks.Extensions", "4.2.0.1");

            AppDomainExtender.EnableExtendedProbing(AppDomain.CurrentDomain, br);
        }

        /// <summary>
        /// Static because it only touches the AppDomain and the event log and needs no snap-in
        /// state.
        /// </summary>
        private static void RegisterApplicationCrashLog()
        {
            // Register AppDomain event
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                // Non-terminating reports are ignored; only exceptions that end the process are
                // recorded.
                if (e.IsTerminating)
                {
                    if (!EventLog.SourceExists(EVENT_LOG_SOURCE_NAME))
                    {
                        EventLog.CreateEventSource(EVENT_LOG_SOURCE_NAME, EVENT_LOG_NAME);
                    }
                    // ExceptionObject need not be an Exception, so the typed logger call is made
                    // only when the cast succeeds, while the event log entry uses ToString for any
                    // object.
                    object expObj = e.ExceptionObject;
                    Exception exp = expObj as Exception;
                    if (exp != null)
                    {
                        // Logging failures are swallowed so that the event log write below still
                        // runs even if NLog itself is broken.
                        try
                        {
                            Logger.LogException(exp);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    EventLog.WriteEntry(EVENT_LOG_SOURCE_NAME, expObj.ToString(), EventLogEntryType.Error);
                }
            };
        }

        /// <summary>
        /// Icons are added before the try block so that both the normal root node and the error
        /// fallback node can refer to image indices.
        /// </summary>
        protected override void OnInitialize()
        {
            
            base.OnInitialize();

            AddIcons();
            try
            {
                InitializeLogging();
                // Trace lets every message through this logger; the NLog rules below also start at
                // Trace, so nothing is filtered on the way.
                Logger.MinLoggingLevel = LoggingLevel.Trace;
                Logger.Write(LoggingLevel.Info, "Initializing Connection Manager...");
                Logger.Write(LoggingLevel.Info, $"--- security protocol: {ServicePointManager.SecurityProtocol}");

                // If the view model or root node throws, the catch block replaces the tree with a
                // single message node and leaves _viewModel possibly null.
                CreateRootViewModel();
                this.RootNode = new RootScopeNode(_viewModel) { DisplayName = "Connection Manager" };
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // The error node uses image index 1 from the AddIcons list for both its normal and
                // selected states.
                var messageScopeNode = new MessageScopeNode(
                                          new MessageViewModel(
                                            "Connection Manager", 
                                            "Connection Manager could not be initialized", 
                                            ex.Message, 
                                            MessageType.Error))
                                       {
                                           ImageIndex = 1,
                                           SelectedImageIndex = 1
                                       };
                this.RootNode = messageScopeNode;
            }
            
        }

        /// <summary>
        /// Does nothing if NLog already has a configuration, so a configuration supplied elsewhere
        /// takes precedence and repeated calls are harmless.
        /// </summary>
        private static void InitializeLogging()
        {
            // check whether not initialized
            if (LogManager.Configuration != null)
            {
                return;
            }

            // read configuration
            string logsDir = 
            	ConfigurationUtility.GetConfigurationSetting<string>("CloudConnector", 
			                                                         "MMCLog_Directory", 
			                                                         @"${environment:ALLUSERSPROFILE_APPDATA}\Syrilix Cloud Connector\Logs");

            // Builds two outputs: a rolling tab-separated file log and a debugger output that is
            // written asynchronously.
            NLog.Config.LoggingConfiguration config = new LoggingConfiguration();
            FileTarget mainTarget = new FileTarget();
            mainTarget.Name = "MMCLogs";
            // logsDir may still contain layout markers such as ${environment:...}; FileName is an
            // NLog layout, so they are resolved when a message is written.
            mainTarget.FileName = logsDir + @"\MMC.log";
            // The {#####} placeholder is replaced by the sequence number padded to five digits, so
            // the first archive is MMCArchive00001.log, then MMCArchive00002.log, and so on.
            mainTarget.ArchiveFileName = logsDir + @"\MMCArchive{#####}.log";
            mainTarget.ArchiveNumbering = ArchiveNumberingMode.Sequence;
            // With the default of 10000000, MMC.log is archived once it grows past about 10 MB.
            // MaxArchiveFiles defaults to 10, so NLog keeps at most ten archive files and removes
            // older ones.
            mainTarget.ArchiveAboveSize = ConfigurationUtility.GetConfigurationSetting<int>("CloudConnector",
                                                                                           "MMCLog_ArchiveAboveSize",
                                                                                           10000000);
            mainTarget.MaxArchiveFiles = ConfigurationUtility.GetConfigurationSetting<int>("CloudConnector",
                                                                                         "MMCLog_MaxArchiveFiles",
                                                                                         10);
            // Each record is one tab-separated line of date, process name, level and message, with
            // no header and no quoting. The colons in the date format are escaped because a colon
            // separates parameters inside an NLog layout renderer.
            mainTarget.Layout = new CsvLayout
            {
                Delimiter = CsvColumnDelimiterMode.Tab,
                WithHeader = false,
                Quoting = CsvQuotingMode.Nothing,
                Columns =
                    {
                        new CsvColumn { Name = "date", Layout = "${date:format=MM/dd/yyyy HH\\:mm\\:ss}" },
                        new CsvColumn { Name = "processname", Layout = "${processname}" },
                        new CsvColumn { Name = "level", Layout = "${level}" },
                        new CsvColumn { Name = "message", Layout = "${message}" },
                    }
            };
            // Only the debugger output goes through the async wrapper; the file target is written
            // synchronously.
            DebuggerTarget debuggerTarget = new DebuggerTarget("Debugger");
            AsyncTargetWrapper asyncWrapper = new AsyncTargetWrapper();
            asyncWrapper.Name = "AsyncWrapper";
            // The wrapper drains its queue in batches of up to 1000 events with no pause between
            // batches, and holds at most 1000000 queued events.
            asyncWrapper.TimeToSleepBetweenBatches = 0;
            asyncWrapper.BatchSize = 1000;
            asyncWrapper.QueueLimit = 1000000;
            asyncWrapper.WrappedTarget = debuggerTarget;

            config.AddTarget(asyncWrapper);
            config.AddTarget(mainTarget);
            // Both rules match every logger name from Trace upward, so each event is sent to both
            // the file and the debugger targets.
            LoggingRule rule = new LoggingRule("*", LogLevel.Trace, mainTarget);

            config.LoggingRules.Add(rule);
            rule = new LoggingRule("*", LogLevel.Trace, asyncWrapper);            
            config.LoggingRules.Add(rule);
            // Assigning the configuration activates it; from this point the early return at the
            // top of the method applies.
            LogManager.Configuration = config;        
        }

        private void CreateRootViewModel()
        {
            // The view model gets the snap-in itself plus the dialog provider and column editor it
            // uses for user interaction.
            _viewModel = new RootViewModel(this, new DialogProvider(), new DynamicColumnEditor());
            // Removing the handler before adding it keeps the handler attached only once.
            _viewModel.ReloadConfigurationRequest -= this.ReloadConfigurationRequest;
            _viewModel.ReloadConfigurationRequest += this.ReloadConfigurationRequest;
        }
      
        /// <summary>
        /// Runs when the view model asks for a configuration reload. It collects the names of
        /// connections that have pending edits and asks Yes, No or Cancel. Yes saves, No discards,
        /// and Cancel (also returned when the dialog is closed) aborts the reload. The root node is
        /// reloaded only when there were no pending edits or the user chose Yes or No.
        /// </summary>
        private void ReloadConfigurationRequest(object sender, EventArgs e)
        {
            var unsavedConnections = new StringBuilder();
            // The same checks as DiscardUnsavedConnections: connection, entities and mapping.
            foreach (var connection in _viewModel.Connections)
            {
                // Indexing entries 0 and 1 requires each connection to have at least two data
                // entity view models; the condition matches the one in DiscardUnsavedConnections.
                if (connection.IsDirty || 
                    connection.DataEntityViewModels[0].IsDirty || 
                    connection.DataEntityViewModels[1].IsDirty ||
                    connection.MappingViewModel.IsDirty)
                {
                    unsavedConnections.AppendLine("\t" + connection.Name.Value + ",");
                }
            }
        	
            // An empty builder means no connection was dirty, so the reload proceeds without a
            // prompt.
            if (!string.IsNullOrEmpty(unsavedConnections.ToString()))
            {
	            var result = MessageBox.Show(string.Format(UNSAVED_CONNECTIONS_WARNING, unsavedConnections), 
	            	"Reload configuration", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
	            if (result == DialogResult.Cancel)
	            {
	                return;
	            }
	            if (result == DialogResult.Yes)
	            {
	                // Calls SaveChanges on every connection, not only on the ones listed in the
	                // prompt.
	                SaveModifiedConnections();
	            }
	            else if (result == DialogResult.No)
	            {
	                DiscardUnsavedConnections();
	            }
            }
            ((RootScopeNode)this.RootNode).Reload(_viewModel);
        }

        /// <summary>
        /// Pending edits are dropped without a prompt before the base shutdown runs.
        /// </summary>
        protected override void OnShutdown(AsyncStatus status)
        {
            DiscardUnsavedConnections();
            base.OnShutdown(status);
        }

        private void DiscardUnsavedConnections()
        {
            // _viewModel is null when initialization failed before the view model was created and
            // the error node was shown instead.
            if (_viewModel == null)
            {
                return;
            }

            foreach (var connection in _viewModel.Connections)
            {
                if (connection.IsDirty || 
                    connection.DataEntityViewModels[0].IsDirty || 
                    connection.DataEntityViewModels[1].IsDirty ||
                    connection.MappingViewModel.IsDirty)
                {
                    // Only connections with a dirty connection, entity or mapping part are
                    // reverted; the others are left untouched.
                    connection.DiscardChanges();
                }
            }
        }

        private void SaveModifiedConnections()
        {
            // Unlike the discard path, there is no dirty check and no null check here; this is
            // reached only from the reload handler, which exists only after the view model was
            // created.
            foreach (var connection in _viewModel.Connections)
            {
                connection.SaveChanges();
            }
        }

        /// <summary>
        /// The order of the calls fixes each image's index, as the trailing comments record. Scope
        /// nodes refer to images by these numbers, so a new image must be appended at the end;
        /// inserting one would shift every later index.
        /// </summary>
        void AddIcons()
        {
            // IMPORTANT:  It is essential that the index of the root node icon
            //             remains '0' for any further descendent Scope pane. 
            //             See NodeData class.
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Sync); // 0
            // Index 1 is the image the error fallback node in OnInitialize uses.
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.green_plug); // 1
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.db); // 2
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Log); // 3
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Mapping); // 4
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Statistics);     // 5
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.trace); // 6
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.info); // 7
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.warn); // 8
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.error); // 9
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.debug); // 10
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Fatal); // 11
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.red_plug); // 12
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.NewDocumentHS); // 13
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.saveHS); // 14
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Run); // 15
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.StopHS); // 16
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Revert); // 17
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.CopyHS); // 18
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Refresh_icon); // 19
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.delete); // 20
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.XmlEditorUI); // 21
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Web); // 22
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.eventlog); // 23
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.SychronizeListHS); // 24
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.openfolderHS); // 25
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.PrintPreviewHS); // 26
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.BiDirectional); // 27
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.dbs); // 28
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.reload1); // 29
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.History); // 30
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.synchronize); // 31
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Service); // 32
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.RefreshDocViewHS); // 33
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.cloudconnector); // 34
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.green_plugScheduled); // 35
            // Last index is 36; the next image added would get index 37.
            SmallImages.Add(Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.license_key); // 36
        }
    }
}
