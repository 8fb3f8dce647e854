/*
 * Immutable holder of a typed token value and its local-clock expiry; None has no type or value
 * and always reports itself expired.
 */
using System;

namespace Syrilix.Web
{
  class AccessToken
  {
    public static AccessToken None = new AccessToken();

    private readonly DateTime _expirationDate = DateTime.MinValue;

    private AccessToken()
    {
    }

    public AccessToken(String type, String accessToken, DateTime expirationDate)
    {
      Type = type;
      Value = accessToken;
      _expirationDate = expirationDate;
    }

    public Boolean IsExpired => DateTime.Now > _expirationDate;

    public String Type { get; }

    public String Value { get; }
  }
}
