/*
 * Turns an authentication failure into an exception that names the authentication and the URL;
 * thread aborts are ignored, and every other case throws.
 */
using System;
using Syrilix.Common;

namespace Syrilix.Web
{
  public static class AuthenticationExtensions
  {
    public static void HandleAuthenticationException(String url, IAuthentication authentication, Exception ex)
    {
      if (ex.IsCausedBy<System.Threading.ThreadAbortException>())
      {
        return;
      }

      var cause = ex.Message;
      var advice = String.Empty;
      // Description errors get a generic message, unless an inner missing value-store entry under
      // 'settings.' names the missing connection string part, e.g. 'settings.User' reports 'User'.
      if (ex is InvalidAuthenticationDescriptionException)
      {
        cause = "The error could not be further identified.";
        advice = " Please see the logs for details or contact support@vendor.example for help.";

        var missingValueStoreEntryException = ex.GetInnerOfType<MissingValueStoreEntryException>();
        if (missingValueStoreEntryException != null)
        {
          var valueName = missingValueStoreEntryException.ValueName;
          if (missingValueStoreEntryException.ValueName.ToLowerInvariant().StartsWith("settings."))
          {
            var missingItemName = valueName.Substring("settings.".Length);
            throw ErrorHandling.CreateException(ex, Syrilix_Web_Texts.MissingConnectionStringComponentErrorMessage, missingItemName, authentication);
          }
        }
      }

      throw ErrorHandling.CreateException(ex, "{0} on '{1}' failed: {2}{3}", authentication, url, cause, advice);
    }
  }
}
