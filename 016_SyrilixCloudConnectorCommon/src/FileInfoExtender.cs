/*
 * Reads the file's access control list, appends an allow rule granting FullControl to the
 * well-known Authenticated Users SID, and writes the list back to the file.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Syrilix.Common;

namespace Syrilix.CloudConnector.Common
{
    public static class FileInfoExtender
    {
        /// <summary>
        /// Fügt explizit der File-ACL Vollzugriff für authentifizierte Benutzer hinzu.
        /// </summary>
        public static void AllowFullAccessForAuthenticatedUsers(this FileInfo file)
        {
            ErrorHandling.CheckForNull(nameof(file), file);

            var fileSecurity = file.GetAccessControl();

            // This well-known SID needs no domain SID, so null is passed.
            var userSid = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);

            var fileAccessRule = 
                new FileSystemAccessRule(userSid, FileSystemRights.FullControl, AccessControlType.Allow);

            // AddAccessRule only changes the in-memory copy; nothing reaches the file until
            // SetAccessControl.
            fileSecurity.AddAccessRule(fileAccessRule);
            file.SetAccessControl(fileSecurity);
        }
    }
}
