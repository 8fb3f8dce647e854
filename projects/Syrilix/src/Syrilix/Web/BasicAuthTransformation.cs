using System;
using System.Text;

namespace Syrilix.Web
{
    /// <summary>
    /// Builds the credentials part of a Basic Authorization header: Base64 of "value:argument"
    /// (value = user, argument = password, a leading "." is dropped), or of the value alone when
    /// there is no argument.
    /// </summary>
    internal class BasicAuthTransformation : IValueTransformation
    {
        public string Token => ";basicAuth";

        public string Transform(string input, string argument)
        {
            var text = input ?? string.Empty;
            if (!string.IsNullOrEmpty(argument))
            {
                text += ":" + (argument.StartsWith(".") ? argument.Substring(1) : argument);
            }

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
