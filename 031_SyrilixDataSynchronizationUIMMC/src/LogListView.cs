/*
 * Shows a model's log entries in an MMC result list, with action-pane commands that set a
 * minimum-severity filter. OnInitialize takes the LogViewModel from the owning ScopeNodeBase,
 * builds the columns and filter actions, fills the list and subscribes to LogChanged, so each
 * model change rebuilds the whole list through LoadLogs. Filter commands only set the model's
 * Filter, and any reload follows from the model. Rows are added on the snap-in UI thread.
 * Selecting rows enables the Properties verb, which opens a LogPropertyPage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Microsoft.ManagementConsole;

using Syrilix.Diagnostics;
using Syrilix.UI.Common;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;

using Action = Microsoft.ManagementConsole.Action;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    public class LogListView : MmcListView
    {
        /// <summary>
        /// Only the last 250 entries of the model's log array are turned into result nodes on each
        /// reload.
        /// </summary>
        private const int MAX_LOG_ITEMS = 250;

        private LogViewModel _model;

        /// <summary>
        /// Set by OnShutdown; once true, LoadLogs returns at once, so late LogChanged events do
        /// nothing to the view.
        /// </summary>
        private bool _shutdown;

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            // Get a reference to our custom ScopeNodeBase object.
            ScopeNodeBase scopeNode = (ScopeNodeBase)ScopeNode;
            _model = (LogViewModel)scopeNode.Model;

            // Set up the ListView.
            Columns[0].Title = "Severity";
            // The first column comes with the list view and holds the node's DisplayName, which
            // AddNode sets to the severity; the Date and Message columns match the two sub-items
            // AddNode adds, in that order.
            Columns[0].SetWidth(80);
            Columns.Add(new MmcListViewColumn("Date", 120));
            Columns.Add(new MmcListViewColumn("Message", 400));
            Columns.Add(new MmcListViewColumn(".", 1));
            Mode = MmcListViewMode.Report;

            // Load the filter actions
            CreateFilterActions();

            //Load the log entries
            LoadLogs();
            
            //Subscribe to changes in the log collection
            _model.LogChanged += ModelLogChanged;
        }

        private void CreateFilterActions()
        {
            // Cleared first so that running this again cannot add a second set of filter actions.
            ModeActionsPaneItems.Clear();

            // The "No Filter" command sets Filter to null instead of a list of levels.
            CreateModeAction(
                new Command("No Filter", 
                "Show all logs", () => 
                _model.Filter = null));

            CreateModeAction(
                new Command("Threshold level fatal", 
                "Set filter threshold to fatal", () =>
                    SetLogViewFilter(LoggingLevel.Fatal)
                ));
            
            CreateModeAction(
                new Command("Threshold level error",
                "Set filter threshold to error", () =>
                    SetLogViewFilter(LoggingLevel.Error)
                ));

            CreateModeAction(
                new Command("Threshold level warning",
                "Set filter threshold to warning", () =>
                    SetLogViewFilter(LoggingLevel.Warning)
                ));

            CreateModeAction(
                new Command("Threshold level info",
                "Set filter threshold to info", () =>
                    SetLogViewFilter(LoggingLevel.Info)
                ));

            CreateModeAction(
                new Command("Threshold level debug",
                "Set filter threshold to debug", () =>
                    SetLogViewFilter(LoggingLevel.Debug)
                ));
   
            CreateModeAction(
                new Command("Threshold level trace",
                "Set filter threshold to trace", () =>
                    SetLogViewFilter(LoggingLevel.Trace)
                ));
        }

        private void ModelLogChanged(object sender, EventArgs e) => LoadLogs();
        
        /// <summary>
        /// Turns a threshold into the list of levels at or above it by rank; for example Warning
        /// has rank 3, so the filter becomes Warning, Error and Fatal, and Trace gives all six
        /// levels.
        /// </summary>
        private void SetLogViewFilter(LoggingLevel level)
        {
            var logLevels =
                new Dictionary<LoggingLevel, int>
                    {
                        {LoggingLevel.Trace, 0},
                        {LoggingLevel.Debug, 1},
                        {LoggingLevel.Info, 2},
                        {LoggingLevel.Warning, 3},
                        {LoggingLevel.Error, 4},
                        {LoggingLevel.Fatal, 5}
                    };

            _model.Filter = logLevels.Where(x => x.Value >= logLevels[level]).Select(x => x.Key).ToList();
        }
        
        /// <summary>
        /// Wraps an ICommand in an MMC Action and keeps Enabled in step with the command's
        /// IsEnabled through PropertyChanged. The command is also stored in Tag.
        /// </summary>
        private void CreateModeAction(ICommand command)
        {
            var newAction = new Action(command.DisplayName, command.Description)
            {
                Tag = command,
                Enabled = command.IsEnabled
            };

            command.PropertyChanged += (sender, e) =>
                                       CommandPropertyChanged(command, newAction);

            newAction.Triggered += (sender, e) =>
                                   ExecuteCommand(command);

            ModeActionsPaneItems.Add(newAction);
        }

        private static void CommandPropertyChanged(ICommand command, ActionBase action)
        {
            action.Enabled = command.IsEnabled;
        }

        /// <summary>
        /// Any exception from the command is logged and shown in an error box and is not rethrown.
        /// </summary>
        private static void ExecuteCommand(ICommand command)
        {
            try
            {
                command.Execute();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void OnShutdown(SyncStatus status)
        {
            _shutdown = true;
            base.OnShutdown(status);
        }

        private void LoadLogs()
        {
            if (_shutdown)
            {
                return;
            }

            try
            {
                ResultNodes.Clear();

                var logEntries = _model.Log.ToArray();

                // Walks the array backwards from the last element down to first, so the view lists
                // the last 250 array entries in reverse array order. With 300 entries, first is 50
                // and indexes 299 to 50 are read; with 10 entries, first is 0 and indexes 9 to 0
                // are read.
                for ( int first = logEntries.Length > MAX_LOG_ITEMS ? logEntries.Length - MAX_LOG_ITEMS : 0, i = logEntries.Length
                    ; i > first
                    ; --i
                    )
                {
                    var item = logEntries[i - 1];
                    // Entries whose message starts with four spaces are skipped, so fewer than 250
                    // rows can appear.
                    if (!item.Message.StartsWith("    "))
                    {
                        AddNode(item);
                    }
                }
            }
            catch (Exception e)
            {
                // A failed reload is only written at Trace level; the list stays as it was left,
                // and the next LogChanged event or a later call tries again.
                Logger.Write(LoggingLevel.Trace,
                    "Log could not be refreshed: {0}. Will be loaded on next refresh.", e.Message);
            }
        }

        private void AddNode(LogEntry item)
        {
            // When called off the UI thread, this method queues itself on the snap-in UI thread
            // with the same entry and returns, so the node is only built there.
            if (SnapIn.InvokeRequired)
            {
                SnapIn.UIThread((MethodInvoker)(() => AddNode(item)));
                return;
            }
            
            var newNode = 
                new ResultNode
                    {
                        DisplayName = item.LoggingLevel.ToString(), 
                        ImageIndex = GetImageIndex(item.LoggingLevel)
                    };

            ((Node)newNode).SubItemDisplayNames.Add(item.Timestamp.ToString());
            ((Node)newNode).SubItemDisplayNames.Add(item.Message);

            ResultNodes.Add(newNode);
        }

        private int GetImageIndex(LoggingLevel type)
        {
            // Maps severities to image indexes 6 to 11. Any level not listed here, including
            // Warning, gets index 0.
            switch (type)
            {
                case LoggingLevel.Fatal:
                    return 11;
                case LoggingLevel.Debug:
                    return 10;
                case LoggingLevel.Error:
                    return 9;
                case LoggingLevel.Warn:
                    return 8;
                case LoggingLevel.Info:
                    return 7;
                case LoggingLevel.Trace:
                    return 6;
            }
            return 0;

        }

        protected override void OnSelectionChanged(SyncStatus status)
        {
            var selectedCount = SelectedNodes.Count;

            // With nothing selected, both the selection data and its action pane items are
            // cleared, so no verbs are left from the last selection.
            if (selectedCount == 0)
            {
                SelectionData.Clear();
                SelectionData.ActionsPaneItems.Clear();
                return;
            }

            // Only the first selected node is passed to Update; the second argument tells MMC
            // whether more than one node is selected.
            SelectionData.Update(SelectedNodes[0], selectedCount > 1, null, null);

            SelectionData.ActionsPaneItems.Clear();

            SelectionData.EnabledStandardVerbs = StandardVerbs.Properties;
        }

        protected override void OnSelectionAction(Action action, AsyncStatus status)
        {
            if ((string)action.Tag == "Properties")
            {
                SelectionData.ShowPropertySheet("Log Properties");
            }
        }

        protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
            if (SelectedNodes.Count == 0)
            {
                // Property pages are built only for an existing selection; with none, this
                // exception is thrown.
                throw new Exception("there should be at least one selection");
            }

            propertyPageCollection.Add(new LogPropertyPage());
        }
    }
}
