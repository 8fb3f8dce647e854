/*
 * Grants full control of a file to the Authenticated Users group by adding an allow rule through
 * the Windows access control API.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Syrilix.Common
{
    public static class FileInfoExtender
    {
        public static void AllowFullAccessForAuthenticatedUsers(this FileInfo file)
        {
            ErrorHandling.CheckForNull(nameof(file), file);

            var fileSecurity           = file.GetAccessControl();
            var authenticatedUsers     = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            var fullControlAccessRight = FileSystemRights.FullControl;

            var fileSystemAccessRule =
                new FileSystemAccessRule(authenticatedUsers, fullControlAccessRight, AccessControlType.Allow);

            // The rule is added to the access control list read from the file, which is then
            // written back, so existing entries stay in place.
            fileSecurity.AddAccessRule(fileSystemAccessRule);

            file.SetAccessControl(fileSecurity);
        }
    }
}
