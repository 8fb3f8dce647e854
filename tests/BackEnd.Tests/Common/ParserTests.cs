/*
 * Checks that BooleanParser reads yes and no style tokens and boolean literals regardless of case,
 * and reads an empty string as false.
 */
using System.Globalization;
using Syrilix.Common;
using Xunit;

namespace BackEnd.Tests.Common
{
    public class ParserTests
    {
        [Theory]
        [InlineData("yes", true)]
        [InlineData("N", false)]
        [InlineData("TRUE", true)]
        [InlineData("", false)]
        public void BooleanParserReadsTokensAndBooleans(string text, bool expected)
        {
            Assert.Equal(expected, new BooleanParser().Convert(text, typeof(bool), CultureInfo.InvariantCulture));
        }
    }
}
