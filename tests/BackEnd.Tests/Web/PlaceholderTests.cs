using System;
using Syrilix.Web;
using Xunit;

namespace BackEnd.Tests.Web
{
    public class PlaceholderTests
    {
        private static PlaceholderInterpreter CreateInterpreter()
        {
            var valueStore = new ValueStore();
            valueStore.SetValue("User", "Bob Smith");
            valueStore.SetValue("Blank", "");
            valueStore.SetValue("Padded", "   ");
            valueStore.SetValue("Output", new Output());
            valueStore.SetValue("Output.ScopeIdentifier", "tenant-7");

            return new PlaceholderInterpreter(valueStore, new IValueTransformation[] { new TrimTransformation(), new UrlEncodeTransformation() });
        }

        [Theory]
        [InlineData("Hello [User]!", "Hello Bob Smith!")]
        [InlineData("[Missing|none]", "none")]
        [InlineData("[Missing|[User]]", "Bob Smith")]
        [InlineData("[Blank|empty]", "empty")]
        [InlineData("[Padded;trim|was blank]", "was blank")]
        [InlineData("[Missing|Bob Smith;urlEncode]", "Bob+Smith")]
        [InlineData("user=[User;urlEncode]", "user=Bob+Smith")]
        [InlineData("\\[User]", "[User]")]
        [InlineData("[output.scopeidentifier]", "tenant-7")]
        public void PlaceholdersAreReplacedByStoredValuesDefaultsAndTransformations(string template, string expected)
        {
            Assert.Equal(expected, CreateInterpreter().Interpret(template));
        }

        [Theory]
        [InlineData("[Missing]")]
        [InlineData("[User")]
        public void MissingValuesAndOpenPlaceholdersAreRejected(string template)
        {
            var error = Assert.ThrowsAny<Exception>(() => CreateInterpreter().Interpret(template));

            if (template == "[Missing]")
            {
                Assert.Equal("Missing", Assert.IsType<MissingValueStoreEntryException>(error).ValueName);
            }
        }
    }
}
