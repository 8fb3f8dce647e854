using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.Security
{
    /// <summary>
    /// Runs data access under a Windows identity: the process account, or a stored Windows user
    /// logged on with its password. The caller disposes ImpersonationContext to end it.
    /// </summary>
    internal class WindowsImpersonation
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const string ClaimsToWindowsTokenServiceName = "c2wts";

        public WindowsImpersonationContext ImpersonationContext { get; }

        /// <summary>Impersonates the account the process runs under.</summary>
        public WindowsImpersonation()
        {
            ImpersonationContext = WindowsIdentity.GetCurrent().Impersonate();
        }

        /// <summary>Logs the given Windows user on and impersonates it.</summary>
        public WindowsImpersonation(string userName, string domain, string password)
        {
            if (!LogonUser(userName, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out IntPtr token))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            try
            {
                using (var identity = new WindowsIdentity(token))
                    ImpersonationContext = identity.Impersonate();
            }
            finally
            {
                CloseHandle(token);
            }
        }

        /// <summary>
        /// True when the connection string uses Windows authentication (Constants.IntegratedSecurityPatterns,
        /// matched on the lower-cased string without spaces): such connections run under the process account.
        /// </summary>
        public static bool ElevationNeeded(string connectionString, string provider)
        {
            var normalized = (connectionString ?? string.Empty).ToLowerInvariant().Replace(" ", string.Empty);
            return Constants.IntegratedSecurityPatterns.Split(';').Any(normalized.Contains);
        }

        /// <summary>
        /// True when a Windows-authenticated connection goes through an ODBC or OLE DB provider
        /// (Constants.ProviderPatternsForImpersonation), which take the identity of the thread.
        /// </summary>
        public static bool ImpersonationNeeded(string connectionString, string provider)
        {
            var normalizedProvider = (provider ?? string.Empty).ToLowerInvariant();
            return ElevationNeeded(connectionString, provider)
                   && Constants.ProviderPatternsForImpersonation.Split(';').Any(normalizedProvider.Contains);
        }

        /// <summary>Fails when the Claims to Windows Token Service, which gives claims users a Windows token, is not running.</summary>
        public static void CheckForClaimsToWindowsTokenService()
        {
            using (var service = new ServiceController(ClaimsToWindowsTokenServiceName))
            {
                if (service.Status != ServiceControllerStatus.Running)
                    throw new SPException("The Claims to Windows Token Service is not running; Windows authentication to the data source is not possible.");
            }
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
