/*
 * Transformation under ";trim" that strips leading and trailing whitespace and ignores its
 * argument.
 */
namespace Syrilix.Web
{
    internal class TrimTransformation : IValueTransformation
    {
        public string Token => ";trim";

        public string Transform(string input, string argument)
        {
            return input.Trim();
        }
    }
}
