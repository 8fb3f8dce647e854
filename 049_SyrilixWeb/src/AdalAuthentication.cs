/*
 * Obtains a bearer token from the Active Directory authority through ADAL and adds it as an
 * Authorization header to the request's AuthenticationData. Authenticate resolves the URL and
 * resource, loads a per-name store of base64 token caches keyed by user and resource, picks how
 * far the user may be prompted, and acquires the token through a retrying wrapper. After success
 * the updated ADAL cache is written back to the same store, so later calls can reuse it silently.
 * IsCacheable is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace Syrilix.Web
{
  public class AdalAuthentication : BaseAuthentication
  {
    private const String AUTHORITY = "https://login.microsoftonline.com/common";
    private const String REDIRECT_URL = "http://nowhere";

    private readonly String _name;
    private readonly String _defaultUrl;
    private readonly String _applicationId;
    private readonly String _userName;
    private readonly IPersistenceHandlerFactory _persistenceHandlerFactory;
    private readonly Boolean _userInteractionAllowed;
    private readonly String _resource;

    private readonly RetryingOperation _retryingOperation = new RetryingOperation();

    public override Boolean IsCacheable => false;

    public AdalAuthentication(String name, String defaultUrl, String applicationId, String userName, IPersistenceHandlerFactory persistenceHandlerFactory, Boolean userInteractionAllowed, String resource)
    {
      _name = name;
      _defaultUrl = defaultUrl;
      _applicationId = applicationId;
      _userName = userName;
      _persistenceHandlerFactory = persistenceHandlerFactory;
      _userInteractionAllowed = userInteractionAllowed;
      _resource = resource;

      // Allows up to 10 attempts with a waiting period of 100 and registers NullReferenceException
      // as retryable, for the failure described in Authenticate.
      _retryingOperation.MaximumAttempts = 10;
      _retryingOperation.WaitingPeriod = 100;
      _retryingOperation.AddException<NullReferenceException>();
    }

    public override void Authenticate(AuthenticationData authenticationData, Boolean forceNewAuth)
    {
      var url = SanitizeUrl(authenticationData);
      var resource = String.IsNullOrEmpty(_resource) ? url.Scheme + "://" + url.Host : _resource;
      var key = _userName + "|" + resource;
      var tokenCache = new TokenCache();
      var persistenceHandler = _persistenceHandlerFactory.Create(_name);
      var cachedValues = LoadPersistedValues(persistenceHandler);
      var tokenAvailable = cachedValues.ContainsKey(key);
      var promptBehavior = PromptBehavior.Never;

      if (_userInteractionAllowed)
      {
        promptBehavior = forceNewAuth ? PromptBehavior.Always : PromptBehavior.Auto;
      }

      // The stored cache is skipped only when a forced renewal can actually prompt; an entry that
      // is not valid base64 leaves the cache empty yet still counts as available below.
      if ((!forceNewAuth || !_userInteractionAllowed) && tokenAvailable && cachedValues[key].TryConvertFromBase64(out var value))
      {
        tokenCache = new TokenCache(value);
      }

      var promptUserAction = $"Could not authenticate on '{resource}': User interaction is needed to create an authentication token! Please open the CloudConnector UI and use the 'Refresh Authentication Token' option below the connection string setting.";

      // Fails early when prompting is not allowed and nothing was stored, giving the user guidance
      // instead of an ADAL error.
      if (promptBehavior == PromptBehavior.Never && !tokenAvailable)
      {
        throw ErrorHandling.CreateException(promptUserAction);
      }

      try
      {
        // AcquireToken sometimes urns into NullReferenceException caused by a Object Disposal inside the ADAL NuGet package (PlatformParameters.PromptBehavior).
        //
        // Stack trace when the retry feature worked:
        // Microsoft.IdentityModel.Clients.ActiveDirectory.PlatformParameters.get_PromptBehavior()
        // Microsoft.IdentityModel.Clients.ActiveDirectory.AuthenticationResult <AcquireTokenAsync > d__0.MoveNext()
        var authenticationResult = _retryingOperation.Execute("Acquiring authentication token", () => AcquireToken(resource, tokenCache, promptBehavior));

        authenticationData.AddHeader("Authorization", authenticationResult.CreateAuthorizationHeader());
      }
      catch (AdalException ex)
      {
        if (ex.ErrorCode == "user_interaction_required")
        {
          throw ErrorHandling.CreateException(promptUserAction, ex);
        }

        if (ex.ErrorCode == "invalid_resource")
        {
          var advice = String.Empty;
          if (_name.EqualsIgnoreCase("Microsoft_Modern"))
          {
            advice = " Please note: Modern authentication is currently not supported for on-premise SharePoint servers!";
          }

          throw ErrorHandling.CreateException($"The specified authentication method '{_name}' seems not to be supported by the target system at '{authenticationData.Url}'! Please verify your configuration!{advice}", ex);
        }

        throw;
      }

      // Reached only on success; this key is overwritten with the cache ADAL used, and other
      // loaded entries are saved back unchanged.
      cachedValues[key] = Convert.ToBase64String(tokenCache.SerializeAdalV3());
      persistenceHandler.Save(cachedValues);
    }

    private Uri SanitizeUrl(AuthenticationData authenticationData)
    {
      var url = authenticationData.Url;
      if (String.IsNullOrEmpty(url) && !String.IsNullOrEmpty(_defaultUrl))
      {
        url = _defaultUrl;
      }

      if (!String.IsNullOrEmpty(url) && !url.StartsWith("http"))
      {
        url = "https://" + url;
      }

      if (String.IsNullOrEmpty(url))
      {
        throw ErrorHandling.CreateException("Please specify the Url connection string parameter.");
      }

      return new Uri(url);
    }

    private static IDictionary<String, String> LoadPersistedValues(IPersistenceHandler persistenceHandler)
    {
      // The loaded pairs are copied into a new dictionary so Authenticate can add or replace an
      // entry before saving.
      return persistenceHandler.LoadSafely(new Dictionary<string, string>()).ToDictionary(x => x.Key, x=> x.Value);
    }

    /// <summary>
    /// Runs the async acquisition synchronously while the event listener logs ADAL output; the
    /// first inner exception is rethrown, so callers can catch AdalException directly.
    /// </summary>
    private AuthenticationResult AcquireToken(String resource, TokenCache tokenCache, PromptBehavior promptBehavior)
    {
      using (var adalEventListener = new AdalEventListener())
      {
        var authenticationContext = new AuthenticationContext(AUTHORITY, tokenCache);

        var task = authenticationContext.AcquireTokenAsync(resource, _applicationId, new Uri(REDIRECT_URL), new PlatformParameters(promptBehavior));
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
    }

    public override String ToString()
    {
      return _name;
    }
  }
}
