/*
 * Turns the string passed to the constructor into a usable connection string and, for Secure
 * Store, a user name and password. The constructor runs three steps in a fixed order. SetLocation
 * picks the source from the string's prefix, ReadInputString parses the string with that location
 * into _storeString, and SetConnectionString fetches the value. The value comes from the given
 * string itself, from an appSettings key in the web application's web.config, or from a Secure
 * Store target application reached through the Central Administration service context. Lookups
 * that find nothing throw SPException.
 */
using System;
using System.Linq;
using System.Web.Configuration;
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Microsoft.Office.SecureStoreService.Server;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{
    internal class ConnectionStore
    {
        /// <summary>
        /// The raw input, kept unchanged so that both the prefix check and the parser read the same
        /// text.
        /// </summary>
        private readonly string _givenString;
        /// <summary>
        /// Parsed form of _givenString. It can only be built after Location is known, because the
        /// parser takes the location as an argument.
        /// </summary>
        private StoreString _storeString;

        private SPWeb _web;

        /// <summary>
        /// The order of the three calls matters: the parser needs Location, and the lookups read
        /// ids such as ApplicationId from _storeString.
        /// </summary>
        public ConnectionStore(SPWeb web, string connectionString)
        {
            _givenString = connectionString;
            _web = web;
            SetLocation();
            ReadInputString();
            SetConnectionString();
        }

        public string ConnectionString { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Stays null unless a Secure Store field is recognised as the user entry.
        /// </summary>
        public ExternalStoreUser User { get; set; }

        public ExternalStoreLocationType Location { get; set; }


        private void ReadInputString()
        {
            _storeString = new StoreString(_givenString, Location);
        }

        private void SetConnectionString()
        {
            // Default means no known prefix was found, so the given string is used as the
            // connection string unchanged.
            switch (Location)
            {
                case ExternalStoreLocationType.Default:
                    ConnectionString = _givenString;
                    break;
                case ExternalStoreLocationType.WebConfig:
                    GetConnectionFromWebConfig();
                    break;
                case ExternalStoreLocationType.SecureStore:
                    GetConnectionFromSecureStore();
                    break;
                case ExternalStoreLocationType.EMPTY:
                    throw new SPException("ExternalStoreLocationType is empty! (BDLC)");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void GetConnectionFromSecureStore()
        {
            using (var siteColl = new SPSite(_web.Site.ID, _web.CurrentUser.UserToken))
            {
                // The Secure Store provider gets its service context from the Central
                // Administration site, not from the current web.
                var centralAdminSite = GetCentralAdminSite();
                var context = SPServiceContext.GetContext(centralAdminSite);
                var provider = new SecureStoreProvider { Context = context };
                var apps = provider.GetTargetApplications();

                // Application names are compared ignoring case under the current culture. A null
                // result means no application with that id was returned to the caller.
                var targetApp = apps.FirstOrDefault(applicationDefinition =>
                    applicationDefinition.Name.Equals(_storeString.ApplicationId,
                        StringComparison.CurrentCultureIgnoreCase));

                if (targetApp == null)
                {
                    throw new SPException(
                        "Unable to find SecureStore Application! Please check if you have permissions to access this SecureStore Application or if this store actually exists. (BDLC)");
                }

                using (var creds = provider.GetCredentials(_storeString.ApplicationId))
                {
                    var fields = provider.GetTargetApplicationFields(_storeString.ApplicationId);
                    // Fields and credentials are read by the same index i, so field 0's value is
                    // creds[0]. The code relies on both collections being in the same order. One
                    // field can pass several checks, and a later matching field overwrites values
                    // set by an earlier one.
                    for (int i = 0; i < fields.Count; i++)
                    {
                        var field = fields[i];
                        var cred = creds[i];
                        if (field.Name.Equals(_storeString.ConnectionId, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ConnectionString = Helpers.GetStringFromSecureString(cred.Credential);
                        }
                        if (IsUserEntry(field))
                        {
                            UserName = Helpers.GetStringFromSecureString(cred.Credential);
                            User = new ExternalStoreUser(UserName, field.CredentialType);
                        }
                        if (IsPasswordEntry(field))
                        {
                            Password = Helpers.GetStringFromSecureString(cred.Credential);
                        }
                    }

                    // Done after the loop so the password reaches User whether the password field
                    // comes before or after the user field.
                    if (User != null && !string.IsNullOrEmpty(Password))
                        User.Password = Password;
                    // A missing connection field is fatal even when the user name and password
                    // were found.
                    if (string.IsNullOrEmpty(ConnectionString))
                        throw new SPException(
                            "Unable to read a connectionstring from Secure Store Application! Please check the connection id and the settings in your secure store application (BDLC)");

                }
            }
        }


        /// <summary>
        /// Finds the local Central Administration web application, then its site at the default
        /// zone's response URL. If either is missing, InvalidProgramException is thrown instead of
        /// returning null.
        /// </summary>
        public static SPSite GetCentralAdminSite()
        {
            SPAdministrationWebApplication centralAdmin = SPAdministrationWebApplication.Local;
            if (centralAdmin == null)
            {
                throw new InvalidProgramException("Unable to get the admin web app");
            }

            SPSite adminSite = null;
            Uri resUri = centralAdmin.GetResponseUri(SPUrlZone.Default);
            if (resUri != null)
            {
                adminSite = centralAdmin.Sites[resUri.AbsoluteUri];
            }
            else
            {
                throw new InvalidProgramException("Unable to get Central Admin Site.");
            }

            return adminSite;
        }


        private bool IsUserEntry(ITargetApplicationField field)
        {
            //when the userid is missing in the connectionstring (legacy strings...) id we just check it they CredentialType is correct
            if (string.IsNullOrEmpty(_storeString.UserId))
                return field.CredentialType == SecureStoreCredentialType.UserName ||
                       field.CredentialType == SecureStoreCredentialType.WindowsUserName;
            // With an explicit UserId only the field name decides. Without one, every UserName or
            // WindowsUserName field matches, and the last such field in the loop wins.
            return field.Name.Equals(_storeString.UserId, StringComparison.CurrentCultureIgnoreCase);
        }

        private bool IsPasswordEntry(ITargetApplicationField field)
        {
            //when the passwordid is missing in the connectionstring (legacy strings...) id we just check it they CredentialType is correct
            if (string.IsNullOrEmpty(_storeString.PasswordId))
                return field.CredentialType == SecureStoreCredentialType.Password ||
                       field.CredentialType == SecureStoreCredentialType.WindowsPassword;
            // Same rule as IsUserEntry: the name decides when PasswordId is set, otherwise any
            // Password or WindowsPassword field matches.
            return field.Name.Equals(_storeString.PasswordId, StringComparison.CurrentCultureIgnoreCase);
        }

        private void GetConnectionFromWebConfig()
        {
            if (_web == null)
                throw new SPException("Unable to access any valid SharePoint web object! SPContext and given web are NULL! (BDLC)");
            var spWebApp = _web.Site.WebApplication;
            var name = spWebApp.Name;
            var location = "/";
            // Opens the root ("/") web.config of the IIS site named after the SharePoint web
            // application.
            var cfg = WebConfigurationManager.OpenWebConfiguration(location, name);
            var configurationSection = cfg.AppSettings;
            if (configurationSection == null)
                throw new SPException("Unable to find the 'AppSettings' section in your web.config! The connectionstring has to be placed in the AppSettings section.(BDLC)");
            if (configurationSection.Settings[_storeString.ApplicationId] == null)
                throw new SPException("Unable to find the connectionstring with the key '" + _storeString.ApplicationId + "' in your web.config! (BDLC)");
            // The value is read from the appSettings entry whose key is
            // _storeString.ApplicationId, not from a connectionStrings section.
            ConnectionString = configurationSection.Settings[_storeString.ApplicationId].Value;
        }

        private void SetLocation()
        {
            Location = ExternalStoreLocationType.Default;
            // The comparison uses the lowercased input, so the prefix constants only match if they
            // are lowercase themselves.
            if (_givenString.ToLower().StartsWith(Constants.PATTERN_DATA_CONNECTIONSTRING_WEBCONFIG))
                Location = ExternalStoreLocationType.WebConfig;
            // Checked after the web.config prefix, so if both prefixes matched, SecureStore would
            // win.
            if (_givenString.ToLower().StartsWith(Constants.PATTERN_DATA_CONNECTIONSTRING_SECURESTORE))
                Location = ExternalStoreLocationType.SecureStore;
        }
    }
}
