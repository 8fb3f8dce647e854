namespace Syrilix.Web
{
    /// <summary>
    /// The message texts of the web sign-in classes; placeholders are filled by the callers.
    /// </summary>
    internal static class Syrilix_Web_Texts
    {
        /// <summary>{0} exchange token URL, {1} online user, {2} sign-in URL, {3} realm URL, {4} relying party, {5} ADFS URL.</summary>
        internal static string AdfsAuthenticationInfo =>
            "ADFS authentication (token exchange '{0}', online user '{1}', sign-in '{2}', realm URL '{3}', relying party '{4}', ADFS '{5}')";

        internal static string CookieNotFoundErrorMessage => "The cookie '{0}' was not returned by the server.";

        internal static string CouldNotParseResponseErrorMessage => "Could not parse the response: {0}";

        internal static string DuplicateGlobalRegexErrorMessage => "{0} global regular expressions are named '{1}'; names must be unique.";

        internal static string EmptyResponseErrorMessage => "The request to '{0}' returned an empty response.";

        internal static string InvalidHttpRequestErrorMessage => "'{0}' is not an HTTP or HTTPS address.";

        internal static string InvalidRegularExpressionName => "The regular expression name '{0}' is invalid; use 'Name' or 'Name.Group'.";

        internal static string MissingConnectionStringComponentErrorMessage => "The connection string lacks the value '{0}' that the authentication {1} needs.";

        internal static string RegularExpressionNotFound => "No regular expression is named '{0}'.";

        internal static string RequestReturnedNullErrorMessage => "The request to '{0}' returned no response.";

        internal static string ResponseWasEmptyErrorMessage => "The response of '{0}' was empty.";

        internal static string ResponseWasNullErrorMessage => "'{0}' returned no response.";

        /// <summary>{0} token text, {1} token kind, {2} expression, {3} column, {4} expected tokens.</summary>
        internal static string UnexpectedTokenErrorMessage => "Unexpected '{0}' ({1}) in '{2}' at column {3}; expected {4}.";

        internal static string UnknownAuthenticationErrorMessage => "The authentication '{0}' is unknown.";

        internal static string UnknownMatchGroupErrorMessage => "The match group '{0}' is not defined in the regular expression '{1}'.";

        /// <summary>{0} URL, {1} actual request type, {2} expected request type.</summary>
        internal static string UnsupportedWebRequestTypeErrorMessage => "The request to '{0}' is a {1}; only {2} is supported.";
    }
}
