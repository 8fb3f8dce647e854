/*
 * Turns an exception raised during authentication into one whose message names the authentication
 * and the URL, then throws it. A thread abort makes it return without throwing, so the abort is
 * left to the runtime. For an invalid authentication description, the generic message replaces the
 * original one. When such an exception was caused by a missing value-store entry whose name starts
 * with "settings.", the error names the missing connection-string component instead.
 */
using System;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal static class AuthenticationExtensions
    {
        public static void HandleAuthenticationException(string url, IAuthentication authentication, Exception ex)
        {                        
            if (ex.IsCausedBy<System.Threading.ThreadAbortException>())
            {
                return;
            }

            string    message      = ex.Message;
            string    extraMessage = string.Empty;

            if (ex is InvalidAuthenticationDescriptionException)
            {                               
                message      = "The error could not be further identified.";
                extraMessage = " Please see the logs for details or contact support@vendor.example for help.";

                var persistenceValueNotDefinedException = ex.GetInnerOfType<MissingValueStoreEntryException>();
                if (persistenceValueNotDefinedException != null)
                {
                    string valueName = persistenceValueNotDefinedException.ValueName;

                    // For example, the value name "Settings.Password" matches case-insensitively,
                    // and "Password" is reported as the missing component.
                    if (persistenceValueNotDefinedException.ValueName.ToLowerInvariant().StartsWith("settings."))
                    {                        
                        string settingsValueName = valueName.Substring("settings.".Length);

                        throw ErrorHandling.CreateException(ex, Syrilix_Web_Texts.MissingConnectionStringComponentErrorMessage, settingsValueName, authentication);
                    }
                }
            }

            throw ErrorHandling.CreateException(ex, "{0} on '{1}' failed: {2}{3}", authentication, url, message, extraMessage);
        }
    }
}
