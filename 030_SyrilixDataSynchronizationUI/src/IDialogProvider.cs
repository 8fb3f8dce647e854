/*
 * Declares file open, save-as and message box dialogs, with the message box buttons and icon
 * passed as strings.
 */
using System.Diagnostics.CodeAnalysis;

namespace Syrilix.Data.Synchronization.UI
{
    public interface IDialogProvider
    {
        string ShowOpenFileDialog(string caption, string extension);

        string ShowSaveFileAsDialog(string caption, string extension, string initialDirectory, string defaultFileName);

        bool ShowMessageBox(string messageText,string messageBoxTitle, string messageBoxButtons, string messageBoxIcon);
    }
}
