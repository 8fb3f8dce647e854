namespace Syrilix.Web
{
    /// <summary>
    /// Transforms any given input string to a string that is URL safe.
    /// </summary>
    public class UrlEncodeTransformation : IValueTransformation
    {
        /// <summary>
        /// Used as a tokenizer keyword inside placeholders; the leading ';' separates it from the
        /// value name.
        /// </summary>
        public string Token => ";urlEncode";

        /// <summary>
        /// Encodes a given value to a URL compatible string.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="argument">Optional param for the transformation.</param>
        /// <returns>
        /// A string that represents a URL safe version of the input string
        /// </returns>
        public string Transform(string input, string argument)
        {
            // The argument is ignored; HttpUtility.UrlEncode writes spaces as '+'.
            return System.Web.HttpUtility.UrlEncode(input);
        }
    }
}
