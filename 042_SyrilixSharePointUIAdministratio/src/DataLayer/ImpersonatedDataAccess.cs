/*
 * Runs each DataAccess operation inside an optional Windows impersonation. The constructors pass
 * the given connection string through ConnectionStore, using the supplied web or the current
 * SPContext web, to get the effective connection string and any stored user. Every public
 * operation opens InitializeImpersonation in a using block, so the returned context is disposed
 * when the call ends. A null context makes that using block do nothing. The DataAccess object is
 * created on first use inside such a block, so its construction also runs under the impersonation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.Security;
using Syrilix.SharePoint.UI.Administration.Lists.WebServices;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{
    public class ImpersonatedDataAccess
    {
        private string _connectionString;
        private readonly String _provider;
        private readonly String _statement;
        private readonly String[] _primaryKeys;
        private readonly int _timeout;
        private readonly SPWeb _web;
        private ExternalStoreUser _storeUser;
        private DataAccess _access;

        /// <summary>
        /// Creates _access from the resolved connection settings the first time it is read, then
        /// reuses it.
        /// </summary>
        private DataAccess CurrentDataAccess
        {
            get
            {
                if (_access == null)
                    InitializeDataAccess();

                return _access;
            }
        }

        public DataTable GetSyncDataTable(SynchronisationType synchronisationType)
        {
            using (InitializeImpersonation())
            {
                return CurrentDataAccess.GetSyncDataTable(synchronisationType);
            }
        }

        public int SyncToDataSource(DataTable syncedTable)
        {
            using (InitializeImpersonation())
            {
                return CurrentDataAccess.SyncToDataSource(syncedTable);
            }
        }

        public DataTable GetData(NumberOfData maxItems)
        {
            using (InitializeImpersonation())
            {
                return CurrentDataAccess.GetData(maxItems);
            }
        }

        public Dictionary<string, FieldSchema> GetFieldSchemata()
        {
            using (InitializeImpersonation())
            {
                return CurrentDataAccess.GetFieldSchemata();
            }
        }

        public void ValidateConnection()
        {
            using (InitializeImpersonation())
            {
                CurrentDataAccess.ValidateConnection();
            }
        }

        public string GetConnectionInformation()
        {
            using (InitializeImpersonation())
            {
                return CurrentDataAccess.GetConnectionInformation();
            }
        }

        public void ValidateSelectStatement()
        {
            Logger.LogToFile("ValidateSelectStatement");

            using (InitializeImpersonation())
            {
                CurrentDataAccess.ValidateSelectStatement();
            }
        }

        /// <summary>
        /// containsDouble is passed by reference so the value set by DataAccess reaches the caller.
        /// </summary>
        public bool ValidatePrimaryKeys(ref bool containsDouble)
        {
            using (InitializeImpersonation())
            {
                return CurrentDataAccess.ValidatePrimaryKeys(ref containsDouble);
            }
        }

        /// <summary>
        /// A stored Windows user is impersonated with its own name, domain and password. Otherwise
        /// null is returned when WindowsImpersonation.ImpersonationNeeded reports that the
        /// connection string and provider need none. When they do,
        /// CheckForClaimsToWindowsTokenService runs before the parameterless WindowsImpersonation
        /// is created. Callers own the returned context and must dispose it.
        /// </summary>
        public WindowsImpersonationContext InitializeImpersonation()
        {
            Logger.LogToFile("InitializeImpersonation (before)");

            WindowsImpersonation windowsImpersonation;
            if (_storeUser != null && _storeUser.UserType == ExternalStoreUserType.WindowsUser)
            {
                windowsImpersonation = new WindowsImpersonation(_storeUser.Name, _storeUser.Domain, _storeUser.Password);
            }
            else
            {
                if (!WindowsImpersonation.ImpersonationNeeded(_connectionString, _provider))
                {
                    Logger.LogToFile("InitializeImpersonation (w/o)");
                    return null;
                }

                WindowsImpersonation.CheckForClaimsToWindowsTokenService();
                windowsImpersonation = new WindowsImpersonation();
            }

            Logger.LogToFile("InitializeImpersonation (impersonated)");
            return windowsImpersonation.ImpersonationContext;
        }

        private void InitializeDataAccess()
        {
            _access = new DataAccess(_connectionString, _provider, _statement, _primaryKeys, _timeout);
        }

        /// <summary>
        /// _web is still null at this point, so ConfirmConnectionStringAndUser takes
        /// SPContext.Current.Web.
        /// </summary>
        public ImpersonatedDataAccess(string connectionString, string provider, string statement, String[] primaryKeys, int timeout)
        {
            ConfirmConnectionStringAndUser(connectionString);

            _provider = provider;
            _statement = statement;
            _primaryKeys = primaryKeys;
            _timeout = timeout;
        }

        public ImpersonatedDataAccess(SPWeb web, string connectionString, string provider, string statement, string[] primaryKeys, int timeout)
        {
            // _web must be set before ConfirmConnectionStringAndUser runs, because that method
            // prefers it over SPContext.Current.
            _web = web;

            ConfirmConnectionStringAndUser(connectionString);

            _provider = provider;
            _statement = statement;
            _primaryKeys = primaryKeys;
            _timeout = timeout;
        }

        internal string[] PrimaryKeys
        {
            get { return _primaryKeys; }
        }

        /// <summary>
        /// Replaces the given connection string with the one ConnectionStore resolves. It also
        /// records that store's User, which InitializeImpersonation checks later.
        /// </summary>
        private void ConfirmConnectionStringAndUser(string connectionString)
        {
            SPWeb web = _web ?? SPContext.Current.Web;
            var connectionStore = new ConnectionStore(web, connectionString);
            _storeUser = connectionStore.User;
            _connectionString = connectionStore.ConnectionString;
        }
    }
}
