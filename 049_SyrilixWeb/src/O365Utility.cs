/*
 * Looks up an Office 365 user's realm record by querying a user-realm endpoint and parsing its
 * flat JSON-like reply into a case-insensitive dictionary. GetUserRealmFromOffice365 sends the
 * request, parses the reply, and then checks that UserState is "2" and that UserState, AuthURL and
 * Login are all present.
 */
namespace Syrilix.Web
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text.RegularExpressions;
  using System.Web;

  using Syrilix.Common;

  public static class O365Utility
  {
    public const string Office365UserRealm = "https://login.microsoftonline.com/GetUserRealm.srf";

    private const string COMMA_SPLIT_REGEX = ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)";

    private const string COLON_SPLIT_REGEX = ":(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)";

    private const string USER_STATE = "UserState";

    private const string LOGIN = "Login";

    private const string AUTH_URL = "AuthURL";

    public static Dictionary<string, string> GetUserRealmFromOffice365(Uri office365UserRealm, string onlineUserId)
    {
      ErrorHandling.CheckForNull(nameof(office365UserRealm), office365UserRealm);
      // Decoding before encoding keeps an already encoded id from being encoded twice: "a%40b" and
      // "a@b" both become "a%40b".
      var text = HttpUtility.UrlEncode(HttpUtility.UrlDecode(onlineUserId));
      var responseText = Http.GetResponseText($"{office365UserRealm.AbsoluteUri}?handler=1&login={text}");
      var result = ParseUserRealmResponse(onlineUserId, responseText);
      CheckUserRealm(office365UserRealm, onlineUserId, result);
      return result;
    }

    private static void CheckUserRealm(
      Uri office365UserRealm,
      string onlineUserId,
      IDictionary<string, string> userRealm)
    {
      // The state check runs first, so a present but different UserState is reported as an unknown
      // user, while a missing UserState falls through to the missing-field loop, which reports
      // only the first missing field.
      if (userRealm.ContainsKey("UserState") && (userRealm["UserState"] != "2"))
      {
        throw new ArgumentException($"User '{onlineUserId}' could not be found at '{office365UserRealm}'!");
      }
      foreach (var item in new[]
      {
        "UserState",
        "AuthURL",
        "Login"
      }.Where(x => !userRealm.ContainsKey(x)))
      {
        throw new MissingFieldException($"Get user realm query result at '{office365UserRealm}' for the user '{onlineUserId}' did not contain the mandatory field '{item}'");
      }
    }

    private static Dictionary<string, string> ParseUserRealmResponse(string onlineUserId, string responseText)
    {
      try
      {
        // Surrounding whitespace and then the outer braces are trimmed. The text is split only at
        // commas outside double quotes, because the lookahead matches only where an even number of
        // quotes follows.
        responseText = responseText.Trim().Trim('{', '}');
        return (from x in Regex.Split(responseText, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)")
                select new
                {
                  // Each pair splits only at colons outside quotes, so "x":"a:b" gives key x and
                  // value a:b. A pair with no such colon throws IndexOutOfRangeException, and a
                  // key repeated in any letter case makes ToDictionary throw; the catch rethrows
                  // both as FormatException.
                  Key = Regex.Split(x, ":(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)")[0].Trim('"', ' ', '\t'),
                  Value = Regex.Split(x, ":(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)")[1].Trim('"', ' ', '\t')
                }).ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
      }
      catch (Exception ex)
      {
        throw new FormatException($"Unable parse realm response '{responseText}' for the user '{onlineUserId}': {ex.Message}", ex);
      }
    }
  }
}
