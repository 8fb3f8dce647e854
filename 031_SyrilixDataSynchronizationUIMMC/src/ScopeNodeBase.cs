/*
 * Base scope node that holds a view model and turns the model's commands into MMC actions. The
 * constructor stores the model and calls LoadConfiguration. That method adds a create-connection
 * action, builds and adds an open-connections-folder action, and adds a user documentation help
 * item unless one with that display name is already present. Command actions carry their command
 * in Tag and run it with failures logged and shown in a message box. Dispose passes disposal on to
 * the model when the model is disposable.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.ManagementConsole;

using System.IO;
using Syrilix.Diagnostics;
using Syrilix.UI.Common;

using Action = Microsoft.ManagementConsole.Action;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// Represents a user-defined scope node in the Microsoft Management Console (MMC) tree view.
    /// This abstract class is inherited from Microsoft.ManagementConsole.ScopeNode and defines custom behaviors 
    /// for the node.
    /// </summary>
    public abstract class ScopeNodeBase : ScopeNode, IDisposable
    {
        /// <summary>
        /// Computed once per process: the common application data folder combined with the
        /// configured program folder name.
        /// </summary>
        private static readonly string DATA_DIRECTORY = 
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), 
                Properties.Settings.Default.ApplicationProgramFolder
                );

        private const string USER_DOCUMENTATION_DISPLAY_NAME = "User Documentation";

        /// <summary>
        /// Initializes a new instance of the ScopeNodeBase class.
        /// </summary>
        protected ScopeNodeBase(ViewModelBase model)
        {
            Model = model;
            LoadConfiguration(model);
        }

        /// <summary>
        /// Provides a way of accessing the underlying structure of the dataset associated with this node.
        /// </summary>
        public object Model { get; private set; }

        /// <summary>
        /// Environment variables in the path are expanded on every read.
        /// </summary>
        protected static string ProgramDataDirectory => Environment.ExpandEnvironmentVariables(DATA_DIRECTORY);

        /// <summary>
        /// Load actions, result views and other configuration to integrate with MMC
        /// </summary>
        protected void LoadConfiguration(ViewModelBase model)
        {
            // Sets Model again, so a caller other than the constructor also rebinds it.
            Model = model;

            var createConnectionCommandAction = CreateAction(model.CreateConnectionCommand);
            // Image indexes refer to the snap-in's image list.
            createConnectionCommandAction.ImageIndex = 13;

            // Must be assigned before CreateAction reads it below. It starts a process on the
            // Connections subfolder of the program data directory.
            model.OpenConnectionsFolderCommand = new Command(
                        "Open Connections Folder",
                        "Opens the folder which contains connection files",
                        () => global::System.Diagnostics.Process.Start(Path.Combine(ProgramDataDirectory, "Connections"))
                        );


            // The display-name check keeps a second help entry from being added when configuration
            // is loaded again.
            if (!HelpContainsUserDocumentationLink())
            {
                AddUserDocumentationToHelpIfNotFound(model);
            }

            var command = CreateAction(model.OpenConnectionsFolderCommand);
            command.ImageIndex = 25;
        }

        /// <summary>
        /// Adds an action for a command to the node's actions pane. It returns the action so
        /// callers can set further properties such as ImageIndex.
        /// </summary>
        protected Action CreateAction(ICommand command)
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

            ActionsPaneItems.Add(newAction);

            return newAction;
        }
        
        private bool HelpContainsUserDocumentationLink()
        {
            foreach (var item in ActionsPaneHelpItems)
            {
                // Only items whose Tag is a Command are compared, and any other item is skipped.
                var command = ((ActionsPaneItem)item).Tag as Command;

                if (command != null 
                    && command.DisplayName == USER_DOCUMENTATION_DISPLAY_NAME)
                {
                    return true;
                }
            }
            return false;
        }

        private void AddUserDocumentationToHelpIfNotFound(ViewModelBase model)
        {
            var command = new Command(USER_DOCUMENTATION_DISPLAY_NAME,
                        "Click here to access the user documentation",
                        () => global::System.Diagnostics.Process.Start("https://www.vendor.example/downloads/User-Documentation.pdf")
                        );

            // The same command is also stored on the model as OpenHelpCommand.
            model.OpenHelpCommand = command;

            // Unlike CreateAction, no PropertyChanged handler is attached, so this action's
            // Enabled keeps the value read here.
            var action = new Action(command.DisplayName, command.Description)
            {
                Tag = command,
                Enabled = command.IsEnabled
            };

            action.Triggered += (sender, e) =>
                                   ExecuteCommand(command);

            ActionsPaneHelpItems.Add(action);

        }

        private static void CommandPropertyChanged(ICommand command, Action action)
        {
            action.Enabled = command.IsEnabled;
        }

        /// <summary>
        /// Command errors are logged and shown rather than passed on to MMC.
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

        /// <summary>
        /// The model is disposed only if it implements IDisposable, and otherwise nothing happens.
        /// </summary>
        public void Dispose()
        {
            (Model as IDisposable)?.Dispose();
        }
    }
}
