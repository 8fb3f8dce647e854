using System;

namespace Syrilix.Common
{
    internal class EnumParser : Parser<Enum>
    {
        protected override ParseResult<Enum> ParseInternal(Type type, string value, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Names match case-sensitively. A null value throws ArgumentNullException, which
                // is an ArgumentException, so it also lands in the catch.
                return ParseResult<Enum>.FromValue((Enum)Enum.Parse(type, value));
            }
            catch (ArgumentException) // if type is not an enum or value is not valid
            {
                return ParseResult<Enum>.NotParsed;
            }
        }
    }
}
