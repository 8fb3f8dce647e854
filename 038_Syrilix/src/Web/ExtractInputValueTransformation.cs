/*
 * Value transformation that returns the value of the HTML input named in the arguments, logging
 * only its length.
 */
using System;
using Syrilix.Diagnostics;
using Syrilix.Common;

namespace Syrilix.Web
{
   internal class ExtractInputValueTransformation : IValueTransformation
    {
        public string Token => ";extractInputValue";

        public string Transform(string input, string arguments)
        {
            string inputIdentifier = GetInputIdentifier(arguments);
            string inputValue = Html.ReadHtmlInput(inputIdentifier, input);

            // Logs the length rather than the value, and a null result counts as 0.
            Logger.Write(LoggingLevel.Informational, "Extracted value of HTML-input '{0}': {1} characters", inputIdentifier, inputValue?.Length ?? 0);

            return inputValue;
        }

        private static string GetInputIdentifier(string arguments)
        {
            // Empty arguments also throw ArgumentNullException. A single leading dot is removed,
            // so ".token" yields "token".
            if (string.IsNullOrEmpty(arguments))
            {
                throw new ArgumentNullException(nameof(arguments));
            }

            if (arguments.StartsWith("."))
            {
                arguments = arguments.Substring(1);
            }

            return arguments;
        }
    }
}
