/*
 * Strips leading and trailing whitespace from a value; the argument is ignored.
 */
namespace Syrilix.Web;

public class TrimTransformation : IValueTransformation
{
    public string Token => ";trim";

    public string Transform(string input, string argument)
    {
        return input.Trim();
    }
}
