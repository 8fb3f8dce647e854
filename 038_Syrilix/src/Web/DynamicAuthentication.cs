/*
 * Runs a configured authentication as a sequence of actions against a value store, then copies the
 * resulting cookies and headers into an AuthenticationData. The constructor looks up the named
 * AuthenticationDescription, builds the transformation list from it and loads persisted values
 * once into an in-memory dictionary. Each Authenticate call first computes a scope identifier,
 * running the description's scope actions if it has any, and then runs the main actions under that
 * scope. Every action run loads the persisted values for its scope into the store beforehand, and
 * afterwards writes them back and saves them. The settings dictionary is shared by all runs and
 * gains timestamp entries on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    internal class DynamicAuthentication : BaseAuthentication
    {
        private const string MISSING_OUTPUT_ERROR = "Could not get output data for dynamic authentication.";
        private const string ABORT_AUTH_VAR_NAME = "Internal.AbortAuth";

        /// <summary>
        /// These are the caller's settings. CreateValueStore adds Timestamp and UtcSecondsTimestamp
        /// to this same dictionary, so the first run fixes those values and the caller's dictionary
        /// shows them too.
        /// </summary>
        private readonly IDictionary<string, string> _settings;
        private readonly IFileSystem _fileSystem;
        private readonly IPersistenceHandler _persistenceHandler;
        private readonly AuthenticationDescription _authenticationDescription;
        private readonly IEnumerable<IValueTransformation> _valueTransformations;
        /// <summary>
        /// Holds persisted values for all scopes, keyed by scope string and local name. It is
        /// filled once at construction, updated after each action sequence and saved as a whole.
        /// </summary>
        private readonly IDictionary<ScopedKey, object> _persistedValues;

        public DynamicAuthentication( AuthenticationDescriptionProvider authentications, IDictionary< string, string > settings, string authenticationName, IFileSystem fileSystem, IPersistenceHandler persistenceHandler )
        {
            ErrorHandling.CheckForNull( "settings", settings );
            ErrorHandling.CheckForNull( "authentications", authentications );
            _settings = settings;
            _fileSystem = fileSystem;
            _persistenceHandler = persistenceHandler;
            // Order matters here: GetValueTransformations reads _authenticationDescription and
            // LoadPersistedValues uses _persistenceHandler, so both must be assigned before these
            // calls.
            _authenticationDescription = GetAuthenticationDescription(authentications, authenticationName);
            _valueTransformations = GetValueTransformations();
            _persistedValues = LoadPersistedValues();
        }

        /// <summary>
        /// Returns the handler's stored pairs as a dictionary. An UnauthorizedAccessException is
        /// only logged and leaves the dictionary empty, so authentication continues without
        /// persisted values. Duplicate keys in the loaded list make ToDictionary throw.
        /// </summary>
        private IDictionary< ScopedKey, object> LoadPersistedValues()
        {
            var loadedValues = new List< KeyValuePair<ScopedKey, object>>();
            try
            {
                loadedValues = _persistenceHandler.Load( new List<KeyValuePair<ScopedKey, object>>() );
            }
            catch ( UnauthorizedAccessException ex )
            {
                Diagnostics.Logger.Write( LoggingLevel.Debug, "Could not load from persistence due to unauthorized access." );
                Diagnostics.Logger.LogException( LoggingLevel.Debug, ex );
            }
            return loadedValues.ToDictionary( x => x.Key, x => x.Value );
        }

        /// <summary>
        /// Delegates to the main constructor, passing NoFileSystem and NoPersistenceHandler
        /// instances for file access and persistence.
        /// </summary>
        public DynamicAuthentication(AuthenticationDescriptionProvider authDescriptionProvider, IDictionary< string, string > settings, string authenticationName) : this( authDescriptionProvider, settings, authenticationName, new NoFileSystem(), new NoPersistenceHandler() )
        {
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            ErrorHandling.CheckForNull( "authenticationData", authenticationData );

            // The scope is computed from a copy whose empty Url is taken from the "Url" setting.
            // Scope actions therefore see that URL, while the main actions below still run on, and
            // write results into, the caller's authenticationData.
            var scope = GetScopeIdentifier(
                GetCopyWithEmptyFilledFromSettings(authenticationData)
                );
            ExecuteActionSequence(scope, authenticationData, _authenticationDescription.Actions);
        }

        /// <summary>
        /// Returns the base scope when the description has no scope actions. Otherwise it runs
        /// those actions in a fresh value store, using the base scope to load and save persisted
        /// values, and requires them to store a non-null Output.ScopeIdentifier. It throws if
        /// "Output" is no longer an Output or no identifier was set.
        /// </summary>
        public override object GetScopeIdentifier(AuthenticationData authenticationData)
        {
            ErrorHandling.CheckForNull( "authenticationData", authenticationData );
            object scopeIdentifier = base.GetScopeIdentifier( authenticationData );
            if ( !_authenticationDescription.ScopeIdentifierActions.Any() )
            {
                return scopeIdentifier;
            }
            var valueStore = CreateValueStore( _settings, authenticationData );
            ExecuteActionSequence( scopeIdentifier, valueStore, _authenticationDescription.ScopeIdentifierActions);
            var output = valueStore.GetValue("Output") as Output;
            if ( output == null )
            {
                throw ErrorHandling.CreateException( MISSING_OUTPUT_ERROR );
            }

            if ( output.ScopeIdentifier == null )
            {
                throw ErrorHandling.CreateException(
                    "No scope identifier was provided by the scope identification actions. Are you missing a Store action to Output.ScopeIdentifier?");
            }

            return output.ScopeIdentifier;
        }

        /// <summary>
        /// Builds a new AuthenticationData with the caller's Url, or with the "Url" setting when
        /// that is null or empty, and merges the caller's data into it.
        /// </summary>
        private AuthenticationData GetCopyWithEmptyFilledFromSettings( AuthenticationData authenticationData )
        {
            var url = authenticationData.Url;
            if ( string.IsNullOrEmpty(url) && _settings.ContainsKey( "Url" ) )
            {
                url = _settings[ "Url" ];
            }

            var copy = new AuthenticationData( url );
            authenticationData.MergeTo( copy );
            return copy;
        }

        /// <summary>
        /// Copies each entry of the store's "Persisted" dictionary into _persistedValues under this
        /// scope, overwriting existing keys, and saves the full set for all scopes whenever any
        /// value exists. A null scope maps to the empty string, as in LoadPersistenceScope, so both
        /// use the same key.
        /// </summary>
        private void UpdatePersistenceScope(object scope, IValueStore valueStore)
        {
            string scopeAsString = ( scope ?? string.Empty ).ToString();
            foreach ( var persisted in ( IDictionary< string, object > ) valueStore.GetValue( "Persisted" ) )
            {
                var key = new ScopedKey(scopeAsString, persisted.Key);
                _persistedValues[ key ] = persisted.Value;
            }

            if ( _persistedValues.Count > 0 )
            {
                _persistenceHandler.Save( _persistedValues.ToList() );
            }
        }

        private void LoadPersistenceScope(object scope, IValueStore valueStore)
        {
            string scopeAsString = ( scope ?? string.Empty ).ToString();

            // Scope matching ignores case, so values saved under "ABC" are loaded for scope "abc".
            // The result replaces the empty "Persisted" dictionary set by CreateValueStore.
            var values = _persistedValues.Where( x => x.Key.Scope.EqualsIgnoreCase(scopeAsString) )
                .ToDictionary( x => x.Key.LocalName, x => x.Value );
            valueStore.SetValue( "Persisted", values );
        }

        /// <summary>
        /// Describes the authentication for log messages: the description name without a trailing
        /// "_client" in any case, plus any "User" or "office365user" settings. For example, the
        /// name "Portal_client" with neither setting gives "'Portal'".
        /// </summary>
        public override string ToString()
        {
            var significantSettings = new[] { "User", "office365user" };
            var relevantSettings = _settings.Where(x => significantSettings.Any(y => y.EqualsIgnoreCase(x.Key))).ToList();
            string authName = _authenticationDescription.Name;
            if ( authName.EndsWith( "_client", StringComparison.CurrentCultureIgnoreCase) )
            {
                authName = authName.Substring( 0, authName.Length - "_client".Length );
            }

            if ( !relevantSettings.Any() )
            {
                return string.Format("'{0}'", authName);
            }
            return string.Format("'{0}' with '{1}'", authName, relevantSettings.ToHumanReadable());
        }

        /// <summary>
        /// Runs the actions in a new store built from the settings and this authenticationData,
        /// then copies the store's Output cookies and headers into authenticationData.
        /// </summary>
        private void ExecuteActionSequence( object scope, AuthenticationData authenticationData, IEnumerable<ActionDescription> actions )
        {
            IValueStore valueStore = CreateValueStore( _settings, authenticationData );
            ExecuteActionSequence( scope, valueStore, actions );
            ReadAuthenticationData( valueStore, authenticationData );
        }

        /// <summary>
        /// Loads the scope's persisted values, then runs each action with BeforeAction and
        /// AfterAction events raised around it for the description's event handlers. After each
        /// action and its AfterAction event, a store value "Internal.AbortAuth" equal to "true" in
        /// any case stops the remaining actions. Persisted values are still written back
        /// afterwards.
        /// </summary>
        private void ExecuteActionSequence(object scope, IValueStore valueStore, IEnumerable<ActionDescription> actions)
        {
            LoadPersistenceScope(scope, valueStore);

            // The interpreter, the factory and the executor all share this one value store, so
            // values stored by one action are visible to placeholders in later ones.
            var factory = new ValueStoreActionFactory(
                                new PlaceholderInterpreter( valueStore, _valueTransformations ),
                                _fileSystem,
                                _persistenceHandler
                            );
            var executor = new ActionExecutor(factory, valueStore);
            var eventManager = new EventManager(executor, _authenticationDescription.EventHandlers);
            foreach ( var actionDescription in actions )
            {
                eventManager.Event("BeforeAction", actionDescription);
                executor.Execute( actionDescription );
                eventManager.Event("AfterAction", actionDescription);
                if ( valueStore.Contains( ABORT_AUTH_VAR_NAME ) && valueStore.GetValue( ABORT_AUTH_VAR_NAME ).ToString().EqualsIgnoreCase( "true" ) )
                {
                    Diagnostics.Logger.Write( Diagnostics.LoggingLevel.Debug, "Aborting authentication intentionally" );
                    break;
                }
            }

            UpdatePersistenceScope(scope, valueStore);
        }

        /// <summary>
        /// Fails when the store holds no Output object. Otherwise it copies cookies first, then
        /// adds every Output header to authenticationData.
        /// </summary>
        private void ReadAuthenticationData( IValueStore valueStore, AuthenticationData authenticationData )
        {
            var output = valueStore.GetValue( "Output" ) as Output;
            if ( output == null )
            {
                throw ErrorHandling.CreateException( MISSING_OUTPUT_ERROR );
            }

            UpdateCookies( valueStore, authenticationData, output );
            foreach ( var header in output.Headers )
            {
                authenticationData.AddHeader( header.Key, header.Value );
            }
        }

        /// <summary>
        /// Required and optional names come from comma-separated Output fields. If the store has no
        /// cookies, the call fails only when some are required. Otherwise matching cookies are
        /// added, required ones first, and every required name must then be present among all
        /// cookies of authenticationData, including any it held before this run.
        /// </summary>
        private void UpdateCookies( IValueStore valueStore, AuthenticationData authenticationData, Output output )
        {
            var requiredCookies = GetExpectedCookies( output.RequiredCookies, "required" );
            var optionalCookies = GetExpectedCookies( output.OptionalCookies, "optional" );
            var cookies = GetCookiesFound( valueStore );

            if ( !cookies.Any() )
            {
                if ( requiredCookies.Any() )
                {
                    throw ErrorHandling.CreateException(
                        "The cookies named '{0}' are required, but no cookies were returned by the authentication process.",
                        requiredCookies.ToHumanReadable()
                        );
                }
                return;
            }

            AddCookies(authenticationData, requiredCookies, cookies);
            AddCookies(authenticationData, optionalCookies, cookies);
            CheckMissingRequiredCookie(
                authenticationData.Cookies.ToList(),
                requiredCookies
                );
        }

        /// <summary>
        /// Names are compared ignoring case under the current culture, and the first missing
        /// required name raises the error.
        /// </summary>
        private static void CheckMissingRequiredCookie( List<Cookie> cookies, IEnumerable<string> requiredCookies )
        {
            foreach (var requiredCookie in requiredCookies)
            {
                if ( !cookies.Any( x => string.Equals(x.Name, requiredCookie, StringComparison.CurrentCultureIgnoreCase)) )
                {
                    throw ErrorHandling.CreateException( "The cookie named '{0}' is required, but was not returned by the authentication process.", requiredCookie );
                }
            }
        }

        /// <summary>
        /// For each requested name, adds only the first found cookie whose name matches ignoring
        /// case. Names with no match are skipped silently and are checked for required cookies
        /// later.
        /// </summary>
        private void AddCookies(AuthenticationData authenticationData, IEnumerable<string> requestedCookies, List<Cookie> foundCookies)
        {
            foreach (var requestedCookie in requestedCookies)
            {
                var foundCookie = foundCookies.FirstOrDefault( x => string.Equals( x.Name, requestedCookie, StringComparison.CurrentCultureIgnoreCase ) );
                if ( foundCookie != null )
                {
                    Diagnostics.Logger.Write( Diagnostics.LoggingLevel.Debug, "The {0} provides the following cookie: [{1}]", this, foundCookie.Name );
                    authenticationData.AddCookie( foundCookie );
                }
            }
        }

        /// <summary>
        /// Treats a missing "Cookies" entry the same as a value that is not a List&lt;Cookie&gt;:
        /// both count as no cookies.
        /// </summary>
        private static List<Cookie> GetCookiesFound(IValueStore valueStore)
        {
            if ( !valueStore.Contains( "Cookies" ) )
            {
                return new List<Cookie>();
            }
            var cookies = valueStore.GetValue( "Cookies" ) as List<Cookie>;
            if ( cookies == null )
            {
                return new List<Cookie>();
            }

            return cookies;
        }

        /// <summary>
        /// Splits on commas and drops empty parts, so "a,,b" gives ["a","b"] and null or "" gives
        /// an empty array. Surrounding spaces stay part of a name. The identifier is used only to
        /// word the debug message.
        /// </summary>
        private string[] GetExpectedCookies(string expectedCookieNames, string identifier)
        {
            var expectedCookies = new string[0];
            if ( expectedCookieNames != null )
            {
                expectedCookies = expectedCookieNames.Split( new[]{ "," }, StringSplitOptions.RemoveEmptyEntries );
            }
            if ( expectedCookies.Length == 0 )
            {
                Diagnostics.Logger.Write( Diagnostics.LoggingLevel.Debug, "No {0} cookies were defined by the {1}.", identifier, this );
            }
            return expectedCookies;
        }

        /// <summary>
        /// These are the transformations available to placeholders. Each Token becomes a tokenizer
        /// keyword in PlaceholderInterpreter, which rejects empty tokens. The regular expression
        /// transformation receives the description's RegularExpressions.
        /// </summary>
        private IEnumerable<IValueTransformation> GetValueTransformations()
        {
            return new List<IValueTransformation>
            {
                new TrimTransformation(),
                new UrlEncodeTransformation(),
                new UrlDecodeTransformation(),
                new RegularExpressionTransformation(
                    _authenticationDescription.RegularExpressions
                ),
                new HtmlDecodeTransformation(),
                new HtmlEncodeTransformation(),
                new ExtractInputValueTransformation(),
                new ExtractFormActionTransformation(),
                new HashTransformation(),
                new BasicAuthTransformation(),
            };
        }

        /// <summary>
        /// Wraps every failure, including the unknown-name error thrown inside the try, in an
        /// exception that names the authentication and gives the inner message.
        /// </summary>
        private static AuthenticationDescription GetAuthenticationDescription(AuthenticationDescriptionProvider authentications, string authenticationName)
        {
            try
            {
                var authDescription = authentications.Get( authenticationName );
                if ( authDescription == null )
                {
                    throw ErrorHandling.CreateException( Syrilix_Web_Texts.UnknownAuthenticationErrorMessage,
                        authenticationName);
                }

                return authDescription;
            }
            catch ( Exception e )
            {
                throw ErrorHandling.CreateException(e, "Authentication '{0}' could not be created: {1}",
                    authenticationName, e.Message);
            }
        }

        /// <summary>
        /// Each store starts with "Settings", an empty "Output", an empty "Persisted" dictionary
        /// and "AuthenticationData". "CrmIdentifier" is first taken from the "Url" setting and is
        /// then overwritten from authenticationData.Url when that is non-empty, so the data's URL
        /// wins.
        /// </summary>
        private static IValueStore CreateValueStore( IDictionary<string, string> settings, AuthenticationData authenticationData )
        {
            var valueStore = new ValueStore();
            if ( !settings.ContainsKey( "Timestamp" ) )
            {
                // Milliseconds since 1970 measured from UTC.
                settings.Add("Timestamp", ((long)(DateTime.UtcNow - (new DateTime(1970, 1, 1))).TotalMilliseconds).ToString());
            }

            // Works the same way as the value above but in whole seconds. Both values are
            // truncated toward zero by the long cast.
            if ( !settings.ContainsKey( "UtcSecondsTimestamp" ) )
            {
                settings.Add("UtcSecondsTimestamp", ((long)(DateTime.UtcNow - (new DateTime( 1970, 1, 1 ))).TotalSeconds).ToString());
            }
            valueStore.SetValue( "Settings", settings );
            valueStore.SetValue( "Output", new Output() );
            valueStore.SetValue("Persisted", new Dictionary<string,object>());

            if ( settings.ContainsKey( "Url" ) && !string.IsNullOrEmpty( settings[ "Url" ] ) )
            {
                valueStore.SetValue( "CrmIdentifier", CrmUrlUtility.GetCrmSystemName( settings[ "Url" ] ) );
            }

            valueStore.SetValue( "AuthenticationData", authenticationData );
            if (!string.IsNullOrEmpty(authenticationData.Url))
            {
                valueStore.SetValue( "CrmIdentifier", CrmUrlUtility.GetCrmSystemName( authenticationData.Url ) );
            }

            return valueStore;
        }
    }
}
