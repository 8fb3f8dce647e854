/*
 * Obtains an OAuth bearer token through ADAL for the scheme and host of a request URL and adds it
 * to the authentication data as an Authorization header. The ADAL token cache is rebuilt from a
 * Base64 string kept per user name and resource. That string sits in a dictionary loaded through a
 * persistence handler created under the authentication's name, and it is written back after every
 * successful acquisition. Whether a prompt may appear depends on the constructor flag and the
 * forceNewAuth argument. Without interaction and without a stored cache, the call fails before
 * ADAL is reached. Token acquisition goes through a retrying operation, and two ADAL error codes
 * are turned into explanatory exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace Syrilix.Web
{
    internal class AdalAuthentication : BaseAuthentication
    {
        private const string AUTHORITY    = "https://login.microsoftonline.com/common";
        private const string REDIRECT_URL = "http://nowhere";        
        private readonly bool _userInteractionAllowed;
        private readonly string _name;
        private readonly string _applicationId;
        private readonly string _userName;
        private readonly IPersistenceHandlerFactory _persistenceHandlerFactory;
        /// <summary>
        /// The constructor configures this to make up to 10 attempts with a waiting period of 100,
        /// retrying only on NullReferenceException.
        /// </summary>
        private readonly RetryingOperation _retryingOperation = new RetryingOperation();

        public AdalAuthentication(string name, string applicationId, string userName, IPersistenceHandlerFactory persistenceHandlerFactory, bool userInteractionAllowed)
        {
            _name                      = name;
            _applicationId             = applicationId;
            _userName                  = userName;
            _persistenceHandlerFactory = persistenceHandlerFactory;
            _userInteractionAllowed    = userInteractionAllowed;
            _retryingOperation.MaximumAttempts = 10; 
            _retryingOperation.WaitingPeriod = 100; 
            _retryingOperation.AddException<NullReferenceException>(); 
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            Uri resourceUrl = new Uri(authenticationData.Url);
            // Only scheme and host are kept, so path, query and any port are dropped. Every page
            // on one host therefore shares one resource and one token.
            string resource = resourceUrl.Scheme + "://" + resourceUrl.Host;
            // Entries are keyed by user name plus resource, so one persisted dictionary can hold
            // tokens for several users and hosts.
            string persistenceKey = _userName + "|" + resource;
            TokenCache tokenCache = new TokenCache();
            IPersistenceHandler persistenceHandler = _persistenceHandlerFactory.Create(_name);
            IDictionary<string, string> persistedValues = LoadPersistedValues(persistenceHandler);
            bool hasAuthenication = persistedValues.ContainsKey(persistenceKey);
            // Never stays in force when interaction is not allowed. With interaction allowed, a
            // forced re-authentication asks the user to select an account, and otherwise ADAL
            // prompts only when it must.
            PromptBehavior promptBehavior = PromptBehavior.Never;

            if (_userInteractionAllowed)
            {
                promptBehavior = forceNewAuth ? PromptBehavior.SelectAccount : PromptBehavior.Auto;
            }

            // The stored cache is reused unless a new login is forced while interaction is
            // allowed. Without interaction forceNewAuth is ignored, because no prompt could
            // replace the stored token. An entry that is not valid Base64 leaves the empty cache
            // in place.
            if ((forceNewAuth == false || (_userInteractionAllowed == false)) && hasAuthenication && persistedValues[persistenceKey].TryConvertFromBase64(out byte[] rawData))
            {
                tokenCache = new TokenCache(rawData);
            }

            string userInteractionHint = $"Could not authenticate on '{resource}': User interaction is needed to create an authentication token! Please open the CloudConnector UI to create a token.";

            // Fails early when no prompt is possible and nothing is stored. A stored but
            // unreadable entry still gets past this check.
            if ((promptBehavior == PromptBehavior.Never) && (hasAuthenication == false))
            {
                throw ErrorHandling.CreateException(userInteractionHint);
            }

            try
            {
                // A NullReferenceException from the acquisition is retried as configured. Other
                // exceptions pass straight to the handler below.
                AuthenticationResult authenticationResult = _retryingOperation.Execute(
                    "Acquiring authentication token",
                    () => AcquireToken(resource, tokenCache, promptBehavior));

                authenticationData.AddHeader("Authorization", authenticationResult.CreateAuthorizationHeader());
            }
            catch (AdalException ex)
            {
                if (ex.ErrorCode == "user_interaction_required")
                {
                    throw ErrorHandling.CreateException(userInteractionHint, ex);
                }

                if (ex.ErrorCode == "invalid_resource")
                {
                    string modernAuthenticationNote = String.Empty;
                    if (_name.EqualsIgnoreCase("Microsoft_Modern"))
                    {
                        modernAuthenticationNote = " Please note: Modern authentication is currently not supported for on-premise SharePoint servers!";
                    }

                    throw ErrorHandling.CreateException($"The specified authentication method '{_name}' seems not to be supported by the target system at '{authenticationData.Url}'! Please verify your configuration!{modernAuthenticationNote}", ex);
                }

                // Any other ADAL error code is rethrown unchanged.
                throw;
            }

            // This is reached only after a successful acquisition. The cache, which ADAL may have
            // filled with new or refreshed tokens, replaces the entry for this key, and then the
            // whole dictionary is saved.
            persistedValues[persistenceKey] = Convert.ToBase64String(tokenCache.Serialize());
            persistenceHandler.Save(persistedValues);                                   
        }

        /// <summary>
        /// Falls back to an empty dictionary when access is denied, so authentication carries on as
        /// if nothing were stored; other exceptions propagate. The result is copied into a new
        /// dictionary that Authenticate then modifies before saving.
        /// </summary>
        private static IDictionary<string, string> LoadPersistedValues(IPersistenceHandler persistenceHandler)
        {
            Dictionary<string, string> persistedValues = new Dictionary<string, string>();

            try
            {
                persistedValues = persistenceHandler.Load(new Dictionary<string, string>());
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Write(LoggingLevel.Error, "Could not load from persistence due to unauthorized access!");
                Logger.LogException(LoggingLevel.Error, ex);
            }

            return persistedValues.ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Builds an ADAL context over the given cache and blocks on the async call. The first
        /// inner exception of the flattened AggregateException is rethrown, so the retry filter and
        /// the AdalException handler in Authenticate see the real exception type instead of the
        /// wrapper.
        /// </summary>
        private AuthenticationResult AcquireToken(string resource, TokenCache tokenCache, PromptBehavior promptBehavior)
        {
            AuthenticationContext authenticationContext = new AuthenticationContext(AUTHORITY, tokenCache);
            Task<AuthenticationResult> task = authenticationContext.AcquireTokenAsync(resource, _applicationId, new Uri(REDIRECT_URL), new PlatformParameters(promptBehavior));

            try
            {
                task.Wait();                 
            }
            catch (AggregateException ex)
            {                                
                throw ex.Flatten().InnerExceptions.First();
            }

            return task.Result;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
