/*
 * Holds the credentials of an external store user. For Windows users, it splits a domain\name
 * login into Domain and Name. Each constructor sets LoginName, an optional Password and the user
 * type, mapping a Secure Store credential type where one is given. Each then calls
 * GetNameAndDomainFromLogin, which relies on UserType already being set.
 */
using System;
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Syrilix.SharePoint.UI.Administration.Lists.Helper;
using Microsoft.SharePoint.Utilities;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{
    internal class ExternalStoreUser
    {
        public string Name { get; set; }
        public string LoginName { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }
        public ExternalStoreUserType UserType { get; set; }

        public ExternalStoreUser(string name, ExternalStoreUserType userType)
        {
            LoginName = name;
            UserType = userType;
            GetNameAndDomainFromLogin();
        }
        public ExternalStoreUser(string name, string password, ExternalStoreUserType userType)
        {
            LoginName = name;
            Password = password;
            UserType = userType;
            GetNameAndDomainFromLogin();
        }

        public ExternalStoreUser(string name, SecureStoreCredentialType secureStoreCredentialType)
        {
            LoginName = name;

            // Only the UserName and WindowsUserName credential types are accepted. Any other type
            // throws ArgumentOutOfRangeException before the login is split.
            switch (secureStoreCredentialType)
            {
                case SecureStoreCredentialType.UserName:
                    UserType = ExternalStoreUserType.User;
                    break;
                case SecureStoreCredentialType.WindowsUserName:
                    UserType = ExternalStoreUserType.WindowsUser;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("secureStoreCredentialType");
            }

            GetNameAndDomainFromLogin();
        }

        public ExternalStoreUser(string name, string password, SecureStoreCredentialType secureStoreCredentialType)
        {
            LoginName = name;
            Password = password;
            switch (secureStoreCredentialType)
            {
                case SecureStoreCredentialType.UserName:
                    UserType = ExternalStoreUserType.User;
                    break;
                case SecureStoreCredentialType.WindowsUserName:
                    UserType = ExternalStoreUserType.WindowsUser;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("secureStoreCredentialType");
            }

            GetNameAndDomainFromLogin();
        }

        private void GetNameAndDomainFromLogin()
        {
            if (UserType != ExternalStoreUserType.WindowsUser)
                return;

            char backwardSlash = '\\';

            string[] array = LoginName.Split(backwardSlash);

            if (array.Length < 2)
                throw new ArgumentException("Unable to retrieve domain from username. Please make sure you are providing the full loginname (e.g. domain\\username) when using WindowsUser! (DC)");

            Name = array[1];
            Domain = array[0];
        }
    }
}
