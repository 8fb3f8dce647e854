/*
 * Parses a string to Guid, checking it with IsGuid first so that invalid text yields NotParsed
 * instead of reaching the Guid constructor.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class GuidParser : Parser<Guid>
    {
        protected override ParseResult<Guid> ParseInternal(Type type, string value, System.Globalization.CultureInfo culture)
        {
            if (!value.IsGuid())
            {
                return ParseResult<Guid>.NotParsed;
            }

            return ParseResult<Guid>.FromValue(new Guid(value));
        }
    }
}
