/*
 * Value transformation that reads the action of an HTML form from the input, optionally picking
 * the form by an identifier given in the arguments, and logs the result.
 */
using System;
using Syrilix.Diagnostics;
using Syrilix.Common;

namespace Syrilix.Web
{
   internal class ExtractFormActionTransformation : IValueTransformation
    {
        public string Token => ";extractFormAction";

        public string Transform(string input, string arguments)
        {
            string formIdentifier = GetFormIdentifier(arguments);
            string action = string.IsNullOrEmpty(formIdentifier) ?
                Html.ReadHtmlForm(input) : Html.ReadHtmlForm(formIdentifier, input);

            Logger.Write(LoggingLevel.Informational, "Extracted action of HTML-form '{0}': '{1}'.", formIdentifier, action);

            return action;
        }

        private string GetFormIdentifier(string arguments)
        {
            // Null or empty arguments are returned unchanged, which makes Transform use the
            // overload without an identifier. Only one leading dot is dropped, so ".login" becomes
            // "login".
            if (string.IsNullOrEmpty(arguments))
            {
                return arguments;
            }

            if (arguments.StartsWith("."))
            {
                arguments = arguments.Substring(1);
            }

            return arguments;
        }
    }
}
