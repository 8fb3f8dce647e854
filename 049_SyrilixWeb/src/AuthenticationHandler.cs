/*
 * Applies an IAuthentication to an HttpWebRequest. Each Authenticate call creates fresh
 * AuthenticationData for the request URI, lets the authentication fill it, then copies
 * credentials, cookies and headers onto the request. Authentication failures are rethrown through
 * AuthenticationExtensions with the URL and the authentication's name. AuthenticationData stays
 * exposed until the next call replaces it.
 */
using System;
using System.Linq;
using System.Net;
using Syrilix.Common;

namespace Syrilix.Web
{
  public class AuthenticationHandler : IHttpWebRequestAuthentication
  {
    private readonly IAuthentication _authentication;

    public AuthenticationData AuthenticationData { get; private set; }

    public AuthenticationHandler(IAuthentication authentication)
    {
      ErrorHandling.CheckForNull(nameof(authentication), authentication);

      _authentication = authentication;
    }

    public void Authenticate(HttpWebRequest request, Boolean forceNewAuth)
    {
      ErrorHandling.CheckForNull(nameof(request), request);

      AuthenticationData = new AuthenticationData(request.RequestUri.ToString());

      Authenticate(forceNewAuth);
      UpdateRequest(request);
    }

    public override String ToString()
    {
      return _authentication.ToString();
    }

    private void Authenticate(Boolean forceNewAuth)
    {
      try
      {
        _authentication.Authenticate(AuthenticationData, forceNewAuth);
      }
      catch (Exception ex)
      {
        AuthenticationExtensions.HandleAuthenticationException(AuthenticationData.Url, _authentication, ex);
      }
    }

    private void UpdateRequest(HttpWebRequest request)
    {
      request.Credentials = AuthenticationData.Credentials;
      UpdateCookies(request);
      UpdateHeaders(request);
    }

    private void UpdateCookies(HttpWebRequest request)
    {
      if (request.CookieContainer == null)
      {
        request.CookieContainer = new CookieContainer();
      }

      foreach (Cookie cookie in AuthenticationData.Cookies)
      {
        // Each cookie is rebuilt with the request host as its domain, so the container attaches it
        // to this request's host.
        var c = new Cookie(cookie.Name, cookie.Value, cookie.Path, request.RequestUri.Host);
        request.CookieContainer.Add(c);
      }
    }

    private void UpdateHeaders(WebRequest request)
    {
      if (request.Headers == null)
      {
        request.Headers = new WebHeaderCollection();
      }

      var headers = AuthenticationData.CreateHeaderCollection();

      foreach (String header in headers)
      {
        // if already existing we have to delete it first
        if (request.Headers.AllKeys.Contains(header))
        {
          request.Headers.Remove(header);
        }

        // Header values from the authentication replace any the request already had, e.g. an
        // earlier Authorization header.
        request.Headers[header] = headers[header];
      }
    }
  }
}
