using System;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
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

        [Fact]
        public void ABindingRedirectTakesItsWholeOldRangeToTheNewVersion()
        {
            XNamespace ns = "urn:schemas-microsoft-com:asm.v1";
            XElement element = new XElement(ns + "dependentAssembly",
                new XElement(ns + "assemblyIdentity", new XAttribute("name", "Lib")),
                new XElement(ns + "bindingRedirect", new XAttribute("oldVersion", "0.0.0.0-3.0.0.0"), new XAttribute("newVersion", "2.0.0.0")));
            BindingRedirects redirects = new BindingRedirects();
            object binding = typeof(BindingRedirects).GetMethod("CreateBinding", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { element });
            typeof(BindingRedirects).GetField("_bindings", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(redirects, new[] { (AssemblyBinding)binding });

            Assert.Equal(new Version(2, 0, 0, 0), redirects.GetActualVersion(new AssemblyName("Lib, Version=2.5.0.0")));
        }
    }
}
