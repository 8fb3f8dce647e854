/*
 * Asks each factory in the given order and returns the first non-null authentication, or null when
 * none matches or the list is empty.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Web
{
  public class AggregatedAuthenticationFactory : IAuthenticationFactory
  {
    private readonly IAuthenticationFactory[] _factories;

    public AggregatedAuthenticationFactory(params IAuthenticationFactory[] factories)
    {
      _factories = factories;
    }

    public IAuthentication Create(IDictionary<String, String> settings)
    {
      foreach (var factory in _factories)
      {
        var authentication = factory.Create(settings);
        if (authentication != null)
        {
          return authentication;
        }
      }

      return null;
    }
  }
}
