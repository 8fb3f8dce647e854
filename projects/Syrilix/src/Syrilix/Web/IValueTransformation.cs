using System;

namespace Syrilix.Web
{
    /// <summary>
    /// A transformation applied to a placeholder value; Token is the keyword that names it inside
    /// a placeholder.
    /// </summary>
    public interface IValueTransformation
    {
        String Token { get; }

        String Transform(String input, String argument);
    }
}
