/*
 * Creates an ADAL authentication when the "Authentication" setting names one of three known
 * methods, each mapped to its own application id. Any other or empty value yields null, so a
 * combining factory can move on to another one. The optional "User" setting becomes the user name,
 * or an empty string if absent.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class AdalAuthenticationFactory : IAuthenticationFactory
    {
        private readonly IPersistenceHandlerFactory _persistenceHandlerFactory;
        private readonly bool _userInteractionAllowed;
        /// <summary>
        /// Lookups use current-culture, case-insensitive comparison. The name exactly as written in
        /// the settings, not the dictionary key, is passed on as the authentication's name.
        /// </summary>
        private readonly IDictionary<string, string> _applicationKeys = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase)
                                                                        {
                                                                            { "Microsoft_Modern", "<APPLICATION_ID_MODERN>" },
                                                                            { "Microsoft_Modern_Admin", "<APPLICATION_ID_MODERN_ADMIN>" },
                                                                            { "Microsoft_Modern_Crm", "<APPLICATION_ID_MODERN_CRM>" }
                                                                        };

        public AdalAuthenticationFactory(IPersistenceHandlerFactory persistenceHandlerFactory, bool userInteractionAllowed)
        {
            _persistenceHandlerFactory = persistenceHandlerFactory;
            _userInteractionAllowed    = userInteractionAllowed;
        }

        public IAuthentication Create(IDictionary<string, string> settings)
        {            
            string authentication = settings.GetValue("Authentication", String.Empty);

            if (String.IsNullOrEmpty(authentication))
            {
                return null;
            }
            
            if (_applicationKeys.ContainsKey(authentication))
            {
                // An empty user name still works; it just leaves the user part of the persistence
                // key empty.
                string userName = String.Empty;
                
                if (settings.ContainsKey("User"))
                {
                    userName = settings["User"];
                }

                return new AdalAuthentication(authentication, _applicationKeys[authentication], userName, _persistenceHandlerFactory, _userInteractionAllowed);
            }

            return null;
        }        
    }
}
