/*
 * Looks up a Windows service by name through WMI on the local machine and reports whether its
 * Started property is true.
 */
namespace Syrilix.Data.Synchronization.Scheduler
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Management;

    internal static class ServiceManager
    {
        #region Constants

        private const string WMI_MANAGEMENT_PATH = @"\\localhost\root\cimv2";
        private const string WMI_SERVICE_QUERY_TEMPLATE = "select * from Win32_Service where name = '{0}'";

        private const string STARTED_PROPERTY_NAME = "Started";

        #endregion

        #region Public Methods

        public static bool IsServiceActive(string serviceName)
        {
            var managementObject = GetServiceInstance(serviceName);
            // An unknown service name gives no WMI object and counts as inactive rather than
            // throwing.
            if (managementObject == null)
            {
                return false;
            }

            var state = managementObject[STARTED_PROPERTY_NAME];
            // Started comes back as a boxed bool, so Equals(true) is true only for a running
            // service.
            return state.Equals(true);
        }

        #endregion

        #region Private Methods

        private static ManagementObject GetServiceInstance(string serviceName)
        {
            // Each backslash is doubled and each single quote escaped, so the name stays inside
            // the quoted string of the WQL query.
            string queryExpression = String.Format(WMI_SERVICE_QUERY_TEMPLATE, serviceName?.Replace(@"\", @"\\").Replace("'", @"\'"));

            var managementScope = new ManagementScope(WMI_MANAGEMENT_PATH);
            // A new scope is created and connected on every call; nothing is cached between
            // lookups.
            managementScope.Connect();

            using (var managementObjectSearcher = new ManagementObjectSearcher(managementScope, new ObjectQuery(queryExpression)))
            {
                var managementObjects = managementObjectSearcher.Get();
                // Only the first match is used; if there is none, FirstOrDefault returns null.
                var managementObject = managementObjects.Cast<ManagementObject>().FirstOrDefault();
                return managementObject;
            }
        }

        #endregion
    }
}
