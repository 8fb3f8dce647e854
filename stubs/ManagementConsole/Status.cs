// Stand-in for Microsoft.ManagementConsole (MMC 3.0 snap-in library): status objects and enumerations.
using System;

namespace Microsoft.ManagementConsole
{
    public class SyncStatus
    {
        public string Title { get; set; }
        public string StatusText { get; set; }
        /// <summary>
        /// Only the text is kept in this stub; workProcessed and totalWork are ignored, whereas the
        /// console uses all three to show the progress of the work.
        /// </summary>
        public virtual void ReportProgress(int workProcessed, int totalWork, string statusText) { StatusText = statusText; }
    }

    public class AsyncStatus : SyncStatus
    {
        public bool IsCompleted { get; private set; }
        public bool Succeeded { get; private set; }

        public void Complete(string message, bool immediate)
        {
            StatusText = message;
            IsCompleted = true;
            Succeeded = true;
        }

        public void Complete(string message, bool immediate, bool succeeded)
        {
            Complete(message, immediate);
            Succeeded = succeeded;
        }
    }

    [Flags]
    public enum StandardVerbs
    {
        None = 0, Copy = 1, Delete = 2, Paste = 4, Print = 8, Properties = 16, Refresh = 32, Rename = 64
    }

    public enum MessageViewIcon { None, Error, Question, Warning, Information }

    [Flags]
    public enum MmcListViewOptions
    {
        None = 0, ShowColumnHeaders = 1, SingleSelect = 2, ExcludeScopeNodes = 4, HideSelection = 8, AllowUserInitiatedModeChanges = 16
    }

    public enum MmcListViewMode { Icon, Report, SmallIcon, List, Filtered }
}
