using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;


namespace Syrilix.Web
{
    /// <summary>
    /// An authentication type that allows the user to run authentications specified in markup without coding.
    /// </summary>
    internal class DynamicAuthentication : BaseAuthentication
    {
        /// <summary>
        /// Error message.
        /// </summary>
        const string MISSING_OUTPUT_ERROR = "Could not get output data for dynamic authentication.";

        /// <summary>
        /// Constant name of the value store entry that defines if an authentication should be aborted.
        /// </summary>
        const string ABORT_AUTH_VAR_NAME = "Internal.AbortAuth";

        /// <summary>
        /// The settings.
        /// </summary>
        readonly IDictionary<string, string> _settings;

        /// <summary>
        /// The file system.
        /// </summary>
        readonly IFileSystem _fileSystem;

        /// <summary>
        /// The persistence handler.
        /// </summary>
        readonly IPersistenceHandler _persistenceHandler;

        /// <summary>
        /// The root value transformations.
        /// </summary>
        readonly IEnumerable<IValueTransformation> _valueTransformations;

        /// <summary>
        /// The authentication description.
        /// </summary>
        readonly AuthenticationDescription _authenticationDescription;

        /// <summary>
        /// The persisted values.
        /// This is only set when an authentication creates persisted values, e.g. a HTTP request
        /// action extracts an authentication token from an HTML form.
        /// On every AuthenticationData request these values will be looked up.
        /// </summary>
        readonly IDictionary<ScopedKey, object> _persistedValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicAuthentication"/> class.
        /// </summary>
        /// <param name="authentications">The authentications and their tasks.</param>
        /// <param name="settings">The settings containing domains and username/password.</param>
        /// <param name="authenticationName">The authentication name.</param>
        /// <param name="fileSystem">The file system.</param>
        /// <param name="persistenceHandler">The persistent handler.</param>
        public DynamicAuthentication(AuthenticationDescriptionProvider authentications,
            IDictionary<string, string> settings, string authenticationName, IFileSystem fileSystem,
            IPersistenceHandler persistenceHandler)
        {
            ErrorHandling.CheckForNull(nameof(settings), settings);
            ErrorHandling.CheckForNull(nameof(authentications), authentications);

            _settings = settings;
            _fileSystem = fileSystem;
            _persistenceHandler = persistenceHandler;
            // The description is resolved before the transformations are built, because the
            // regular expression transformation takes its expressions from it.
            _authenticationDescription = GetAuthenticationDescription(authentications, authenticationName);
            _valueTransformations = GetValueTransformations();
            // Persisted values are loaded once per instance and then kept in memory; later saves
            // write this whole dictionary back, not just one scope.
            _persistedValues = LoadPersistedValues();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicAuthentication" /> class with a no-op filesystem and persistence handler.
        /// </summary>
        /// <param name="authDescriptionProvider">The authentications and their tasks.</param>
        /// <param name="settings">The settings containing domains and username/password.</param>
        /// <param name="authenticationName">The authentication name.</param>
        public DynamicAuthentication(AuthenticationDescriptionProvider authDescriptionProvider,
            IDictionary<string, string> settings, string authenticationName)
            : this(authDescriptionProvider, settings, authenticationName,
                new NoFileSystem(), new NoPersistenceHandler())
        {
        }

        /// <summary>
        /// Starts from an empty list when the handler has nothing to return; ToDictionary throws if
        /// the loaded entries hold the same key twice.
        /// </summary>
        private IDictionary<ScopedKey, object> LoadPersistedValues()
        {
            return _persistenceHandler.LoadSafely(new List<KeyValuePair<ScopedKey, object>>())
                .ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Removes entries from the persistence dictionary created for the current authentication request.
        /// </summary>
        /// <param name="scope">The scope.</param>
        private void ClearPersistenceScope(object scope)
        {
            // A null scope becomes the empty string, so all null scopes share one group of
            // persisted values.
            string scopeAsString = (scope ?? string.Empty).ToString();

            // Clear persisted values from the previous authentication
            foreach (var key in _persistedValues
                .Where(x => x.Key.Scope.Equals(scopeAsString, StringComparison.CurrentCultureIgnoreCase))
                .Select(x => x.Key).ToArray())
            {
                // Keys are copied to an array first because removing from the dictionary while
                // enumerating the query would invalidate the enumeration.
                _persistedValues.Remove(key);
            }

            // Saved even when nothing was removed, so the stored state always matches memory after
            // a forced sign-in.
            _persistenceHandler.Save(_persistedValues.ToList());
        }

        /// <inheritdoc />
        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            ErrorHandling.CheckForNull(nameof(authenticationData), authenticationData);

            // The copy is used only to work out the scope; the actions below still run against the
            // caller's object, which is what receives the cookies and headers.
            AuthenticationData authenticationDataWithEmptyValuesFilledFromSettings =
                GetCopyWithEmptyFilledFromSettings(authenticationData);

            // The scope must be known before clearing, because clearing removes only the values
            // stored under this scope.
            object scope = GetScopeIdentifier(authenticationDataWithEmptyValuesFilledFromSettings);

            if (forceNewAuth)
            {
                ClearPersistenceScope(scope);
            }

            // Persisted values for the scope are loaded just before the actions run, so after a
            // forced sign-in they start with none.
            ExecuteActionSequence(scope, authenticationData, _authenticationDescription.Actions);
        }

        /// <inheritdoc />
        public override object GetScopeIdentifier(AuthenticationData authenticationData)
        {
            ErrorHandling.CheckForNull(nameof(authenticationData), authenticationData);

            // Default scope identifier
            var scopeIdentifier = base.GetScopeIdentifier(authenticationData);

            // If no dedicated scope identification is used, return default
            if (!_authenticationDescription.ScopeIdentifierActions.Any())
            {
                // Without scope actions the base identifier is used unchanged, and no value store
                // is built.
                return scopeIdentifier;
            }

            // This value store is separate from the one used for the sign-in itself; only
            // Output.ScopeIdentifier is taken from it.
            IValueStore valueStore =
                CreateValueStore(_settings, authenticationData);

            // Scope actions run under the default scope, so their persisted values live under that
            // scope, not the one they return.
            ExecuteActionSequence(scopeIdentifier, valueStore,
                _authenticationDescription.ScopeIdentifierActions);

            // The resulting scope identifier must be in the output object of the value store
            Output output = valueStore.GetValue(nameof(Output)) as Output;

            if (output == null)
            {
                throw ErrorHandling.CreateException(MISSING_OUTPUT_ERROR);
            }

            // A null identifier is rejected here rather than falling back to the default, so a
            // description with scope actions must always set it.
            if (output.ScopeIdentifier == null)
            {
                throw ErrorHandling.CreateException(
                    "No scope identifier was provided by the scope identification actions. Are you missing a Store action to Output.ScopeIdentifier?");
            }

            return output.ScopeIdentifier;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Only these setting names, matched without regard to case, appear in the description,
            // so other settings such as passwords are never shown.
            string[] significantSettings = { "User", "office365user" };

            var significantSettingsInUse = _settings
                .Where(x => significantSettings.Any(y => y.EqualsIgnoreCase(x.Key)))
                .ToList();

            var name = _authenticationDescription.Name;
            if (name.EndsWith("_client", StringComparison.CurrentCultureIgnoreCase))
            {
                // Seven is the length of "_client"; for example "Portal_client" is shown as
                // "Portal".
                name = name.Substring(0, name.Length - 7);
            }

            if (!significantSettingsInUse.Any())
            {
                return "'" + name + "'";
            }

            return "'" + name + "' with '" + significantSettingsInUse.ToHumanReadable() + "'";
        }

        /// <summary>
        /// Executes the actions.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="authenticationData">The authentication data.</param>
        /// <param name="actions">The actions.</param>
        private void ExecuteActionSequence(object scope, AuthenticationData authenticationData,
            IEnumerable<ActionDescription> actions)
        {
            // A fresh value store is built for each run, so only persisted values carry over
            // between runs.
            IValueStore valueStore =
                CreateValueStore(_settings, authenticationData);

            ExecuteActionSequence(scope, valueStore, actions);

            // Cookies and headers are read after the whole sequence, including after an early
            // stop.
            ReadAuthenticationData(valueStore, authenticationData);
        }

        /// <summary>
        /// Executes the actions.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="valueStore">The value store to use.</param>
        /// <param name="actions">The actions to execute.</param>
        private void ExecuteActionSequence(object scope, IValueStore valueStore, IEnumerable<ActionDescription> actions)
        {
            LoadPersistenceScope(scope, valueStore);

            ActionExecutor actionExecutor = new ActionExecutor(
                new ValueStoreActionFactory(new PlaceholderInterpreter(valueStore, _valueTransformations), _fileSystem, _persistenceHandler), valueStore);

            EventManager eventManager = new EventManager(actionExecutor, _authenticationDescription.EventHandlers);

            foreach (var actionDescription in actions)
            {
                // Apply BeforeAction handlers
                eventManager.Event("BeforeAction", actionDescription);

                // Execute next action.
                actionExecutor.Execute(actionDescription);

                // Apply AfterAction handlers
                eventManager.Event("AfterAction", actionDescription);

                // The check runs after the AfterAction handlers, so they can also ask for a stop;
                // the value must read "true" ignoring case.
                if (valueStore.Contains(ABORT_AUTH_VAR_NAME) &&
                    valueStore.GetValue(ABORT_AUTH_VAR_NAME).ToString().EqualsIgnoreCase("true"))
                {
                    Logger.Write(LoggingLevel.Debug, "Aborting authentication intentionally");
                    // Breaking instead of returning still lets the persisted values of the steps
                    // already run be saved below.
                    break;
                }
            }

            // Runs only if no action threw; an exception leaves the persisted values for this run
            // unsaved.
            UpdatePersistenceScope(scope, valueStore);
        }

        /// <summary>
        /// Reads cookies and header from the value store 
        /// and appends them to the authentication data
        /// </summary>
        /// <param name="valueStore">The value store.</param>
        /// <param name="authenticationData">The authentication data.</param>
        private void ReadAuthenticationData(IValueStore valueStore, AuthenticationData authenticationData)
        {
            var output = valueStore.GetValue(nameof(Output)) as Output;

            if (output == null)
            {
                throw ErrorHandling.CreateException(MISSING_OUTPUT_ERROR);
            }

            // Cookies are handled before headers; a missing required cookie throws, so no headers
            // are added.
            UpdateCookies(valueStore, authenticationData, output);

            foreach (KeyValuePair<string, string> header in output.Headers)
            {
                authenticationData.AddHeader(header.Key, header.Value);
            }
        }

        /// <summary>
        /// Removes all existing cookies from the current authentication data and 
        /// copies all available cookies from the value store into the authentication data.
        /// </summary>
        /// <param name="valueStore">The value store.</param>
        /// <param name="authenticationData">The authentication data.</param>
        /// <param name="output">The output.</param>
        private void UpdateCookies(IValueStore valueStore, AuthenticationData authenticationData, Output output)
        {
            // Get required cookies
            string[] requiredCookies = GetExpectedCookies(output.RequiredCookies, "required");

            // Get optional cookies
            string[] optionalCookies = GetExpectedCookies(output.OptionalCookies, "optional");

            // Get cookies that were returned by the authentication process
            List<Cookie> cookiesFound = GetCookiesFound(valueStore);

            // With no cookies returned, a sign-in that needs none ends quietly, and one that needs
            // some fails naming them all.
            if (!cookiesFound.Any())
            {
                if (requiredCookies.Any())
                {
                    // Not found cookies?
                    throw ErrorHandling.CreateException(
                        "The cookies named '{0}' are required, but no cookies were returned by the authentication process.",
                        requiredCookies.ToHumanReadable());
                }

                return;
            }

            // Add all required and optional cookies to auth data that were found
            AddCookies(authenticationData, requiredCookies, cookiesFound);
            // A name listed as both required and optional is added twice, once by each call.
            AddCookies(authenticationData, optionalCookies, cookiesFound);

            // Check if any required cookies are missing
            CheckMissingRequiredCookie(authenticationData.Cookies.ToList(), requiredCookies);
        }

        /// <summary>
        /// Checks if the cookies got set and throws an exception if any
        /// required cookies are missing
        /// </summary>
        /// <param name="cookies">The cookies.</param>
        /// <param name="requiredCookies">The required cookies.</param>
        /// <exception cref="LoginException">The cookie named '{0}' is required, but was not returned by the authentication process.</exception>
        private static void CheckMissingRequiredCookie(List<Cookie> cookies, IEnumerable<string> requiredCookies)
        {
            // The first missing name throws, so later missing names are not reported.
            foreach (string requiredCookie in requiredCookies)
            {
                // The check runs over all cookies of the authentication data, so a cookie that was
                // already there also satisfies it.
                if (!cookies.Any(
                    x => string.Equals(x.Name, requiredCookie, StringComparison.CurrentCultureIgnoreCase)))
                {
                    throw ErrorHandling.CreateException(
                        "The cookie named '{0}' is required, but was not returned by the authentication process.",
                        requiredCookie);
                }
            }
        }

        private void AddCookies(AuthenticationData authenticationData, IEnumerable<string> requestedCookies,
            List<Cookie> foundCookies)
        {
            // Add all required and optional cookies to auth data
            foreach (string requestedCookie in requestedCookies)
            {
                // Names match ignoring case; when several cookies share a name, only the first is
                // taken.
                Cookie cookie = foundCookies.FirstOrDefault(
                    x => string.Equals(x.Name, requestedCookie, StringComparison.CurrentCultureIgnoreCase));
                if (cookie != null)
                {
                    Logger.Write(LoggingLevel.Debug, "The {0} provides the following cookie: [{1}]", this,
                        cookie.GetDetails());
                    authenticationData.AddCookie(cookie);
                }
            }
        }

        /// <summary>
        /// A missing entry, or one that is not a List of Cookie, is treated as no cookies rather
        /// than an error.
        /// </summary>
        private static List<Cookie> GetCookiesFound(IValueStore valueStore)
        {
            if (!valueStore.Contains("Cookies"))
            {
                return new List<Cookie>();
            }

            List<Cookie> cookies = valueStore.GetValue("Cookies") as List<Cookie>;
            if (cookies == null)
            {
                return new List<Cookie>();
            }

            return cookies;
        }

        /// <summary>
        /// Gets the expected cookies or returns an empty array.
        /// </summary>
        /// <param name="expectedCookieNames">The expected cookie names.</param>
        /// <param name="identifier">The identifier.</param>
        /// <returns>An array with required or optional cookies.</returns>
        private string[] GetExpectedCookies(string expectedCookieNames, string identifier)
        {
            // Entries are not trimmed, so "a, b" gives " b", which matches no cookie named "b".
            string[] result = new string[0];

            if (expectedCookieNames != null)
            {
                result = expectedCookieNames.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            }

            if (result.Length == 0)
            {
                Logger.Write(LoggingLevel.Debug, "No {0} cookies were defined by the {1}.", identifier, this);
            }

            return result;
        }

        /// <summary>
        /// Returns all non-fixed string transformations.
        /// </summary>
        /// <returns>
        /// A collection of value transformations. The collection can be empty.
        /// </returns>
        private IEnumerable<IValueTransformation> GetValueTransformations()
        {
            // Each transformation's Token becomes a tokenizer keyword; a new transformation added
            // here needs a non-empty token that is unique ignoring case.
            return new List<IValueTransformation>
            {
                new TrimTransformation(),
                new UrlEncodeTransformation(),
                new UrlDecodeTransformation(),
                new RegularExpressionTransformation(_authenticationDescription.RegularExpressions),
                new HtmlDecodeTransformation(),
                new HtmlEncodeTransformation(),
                new ExtractInputValueTransformation(),
                new ExtractFormActionTransformation(),
                new HashTransformation(),
                new BasicAuthTransformation()
            };
        }


        /// <summary>
        /// Gets the authentication description.
        /// </summary>
        /// <param name="authentications">All authentications.</param>
        /// <param name="authenticationName">Name of the authentication.</param>
        /// <returns>The description of the given authentication.</returns>
        /// <exception cref="System.Exception">Authentication '{0}' could not be created</exception>
        private static AuthenticationDescription GetAuthenticationDescription(
            AuthenticationDescriptionProvider authentications, string authenticationName)
        {
            // Any failure, including the unknown-name exception thrown inside, is wrapped once
            // more with the authentication name.
            try
            {
                AuthenticationDescription authenticationDescription = authentications.Get(authenticationName);

                if (authenticationDescription == null)
                {
                    throw ErrorHandling.CreateException(Syrilix_Web_Texts.UnknownAuthenticationErrorMessage,
                        authenticationName);
                }

                return authenticationDescription;
            }
            catch (Exception ex)
            {
                throw ErrorHandling.CreateException(ex, "Authentication '{0}' could not be created: {1}",
                    authenticationName, ex.Message);
            }
        }

        /// <summary>
        /// Creates the value store from the settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="authenticationData">The authentication data.</param>
        /// <returns>A value store with all settings available as string</returns>
        private static IValueStore CreateValueStore(IDictionary<string, string> settings,
            AuthenticationData authenticationData)
        {
            var valueStore = new ValueStore();

            // add timestamp
            if (!settings.ContainsKey("Timestamp"))
            {
                // Added to the shared settings dictionary itself, so the first value stays for the
                // life of this instance and of the caller's dictionary. This one is in
                // milliseconds and measured from UTC.
                settings.Add("Timestamp", ((Int64) (DateTime.UtcNow - new DateTime(1970, 1, 1))
                    .TotalMilliseconds).ToString());
            }

            // Add server timestamp in seconds (UTC)
            if (!settings.ContainsKey("UtcSecondsTimestamp"))
            {
                // Seconds since 1970-01-01 UTC; for example 2001-09-09 01:46:40 UTC gives
                // "1000000000".
                settings.Add("UtcSecondsTimestamp", ((Int64) (DateTime.UtcNow - new DateTime(1970, 1, 1))
                    .TotalSeconds).ToString());
            }
            valueStore.SetValue("Settings", settings);
            valueStore.SetValue(nameof(Output), new Output());
            // Replaced with the scope's values when the action sequence starts.
            valueStore.SetValue("Persisted", new Dictionary<string, object>());

            // The URL from the settings gives an identifier first; a non-empty URL in the
            // authentication data below overrides it.
            if (settings.ContainsKey(nameof(AuthenticationData.Url)) && !string.IsNullOrEmpty(settings[nameof(AuthenticationData.Url)]))
            {
                valueStore.SetValue("CrmIdentifier", CrmUrlUtility.GetCrmSystemName(settings[nameof(AuthenticationData.Url)]));
            }

            valueStore.SetValue(nameof(AuthenticationData), authenticationData);

            if (!string.IsNullOrEmpty(authenticationData.Url))
            {
                valueStore.SetValue("CrmIdentifier", CrmUrlUtility.GetCrmSystemName(authenticationData.Url));
            }

            return valueStore;
        }

        /// <summary>
        /// Load values persisted in the authentication request from the persistence handler.
        /// </summary>
        /// <param name="scope">The scope to load from.</param>
        /// <param name="valueStore">The value store.</param>
        private void LoadPersistenceScope(object scope, IValueStore valueStore)
        {
            var scopeAsString = (scope ?? string.Empty).ToString();

            // Scopes match ignoring case; ToDictionary throws if two scopes differing only in case
            // hold the same local name.
            var value = _persistedValues.Where(x => x.Key.Scope.EqualsIgnoreCase(scopeAsString))
                .ToDictionary(x => x.Key.LocalName, x => x.Value);

            // The store gets a new dictionary, so actions can change it without touching the
            // in-memory values until they are written back.
            valueStore.SetValue("Persisted", value);
        }

        /// <summary>
        /// Updates the persisted values.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="valueStore">The value store.</param>
        private void UpdatePersistenceScope(object scope, IValueStore valueStore)
        {
            var scopeAsString = (scope ?? string.Empty).ToString();

            // Throws if an action put something other than a string-keyed dictionary into
            // "Persisted".
            var updatedPersistedValues = ((IDictionary<string, object>)valueStore.GetValue("Persisted"))
                .ToDictionary(x => new ScopedKey(scopeAsString, x.Key), x => x.Value);

            foreach (var persistedValue in updatedPersistedValues)
            {
                // Values are added or overwritten but never removed, so a value dropped from
                // "Persisted" by an action remains stored.
                _persistedValues[persistedValue.Key] = persistedValue.Value;
            }

            // Nothing is saved while the dictionary is empty, so an empty result never overwrites
            // the store here.
            if (_persistedValues.Count > 0)
            {
                _persistenceHandler.Save(_persistedValues.ToList());
            }
        }

        /// <summary>
        /// If the auth data is missing some values, they are filled from the settings
        /// </summary>
        /// <param name="authenticationData">The authentication data.</param>
        /// <returns>
        /// A copy of the authentication data with empty parameters updated from the settings
        /// </returns>
        private AuthenticationData GetCopyWithEmptyFilledFromSettings(AuthenticationData authenticationData)
        {
            var url = authenticationData.Url;
            // Only the URL is filled from the settings; other fields come from the merge below.
            if (string.IsNullOrEmpty(url) && _settings.ContainsKey(nameof(AuthenticationData.Url)))
            {
                url = _settings[nameof(AuthenticationData.Url)];
            }

            AuthenticationData authDataWithEmptyValuesFilledFromSettings = new AuthenticationData(url);
            authenticationData.MergeTo(authDataWithEmptyValuesFilledFromSettings);
            return authDataWithEmptyValuesFilledFromSettings;
        }
    }
}
