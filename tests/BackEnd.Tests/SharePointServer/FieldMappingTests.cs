using System;
using System.Globalization;
using System.Linq;
using Microsoft.SharePoint;
using Syrilix.SharePoint.UI.Administration.Lists;
using Syrilix.SharePoint.UI.Administration.Lists.DataConversion;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.FieldMapping;
using Xunit;

namespace BackEnd.Tests.SharePointServer
{
    public class FieldMappingTests
    {
        private const string Stored =
            "<fieldMappings><fieldMapping external=\"Value\" internal=\"Tax Value\" /><fieldMapping external=\"Rate\" internal=\"Tax Rate\" ignore=\"true\" /></fieldMappings>";

        [Fact]
        public void StoredMappingAnswersByNameAndRoundTrips()
        {
            var mapping = new MappingXml(Stored);

            Assert.False(mapping.UseAutoMapping);
            Assert.Equal("Tax Value", mapping.GetInternalNameByExternal("value"));
            Assert.Equal("Value", mapping.GetExternalNameByInternal("Tax Value"));
            // An ignored field is hidden from the name lookups but reported by IgnoreField.
            Assert.Equal(string.Empty, mapping.GetExternalNameByInternal("Tax Rate"));
            Assert.True(mapping.IgnoreField("Rate"));
            Assert.False(mapping.IgnoreField("Unmapped"));

            var reloaded = new MappingXml(mapping.CreateXmlString());
            Assert.Equal(
                mapping.MappingXmlItems.Select(i => (i.ExternalFieldName, i.InternalFieldName, i.Ignore)),
                reloaded.MappingXmlItems.Select(i => (i.ExternalFieldName, i.InternalFieldName, i.Ignore)));
        }

        [Fact]
        public void EmptyMappingMeansAutoMappingAndIsStoredEmpty()
        {
            var mapping = new MappingXml(string.Empty);

            Assert.True(mapping.UseAutoMapping);
            Assert.False(mapping.IgnoreField("Rate"));
            Assert.Equal(string.Empty, mapping.CreateXmlString());
        }

        [Theory]
        [InlineData("<fieldMappings><fieldMapping internal=\"Tax\" /></fieldMappings>")]
        [InlineData("<fieldMappings>")]
        public void BrokenMappingIsRejected(string xml)
        {
            Assert.Throws<InvalidMappingXmlException>(() => new MappingXml(xml));
        }

        [Theory]
        [InlineData("Title", "Title")]
        [InlineData("id", "bdlcId")]
        [InlineData("Tax Rate", "Tax_x0020_Rate")]
        [InlineData("a-b.c", "a_x002d_b_x002e_c")]
        [InlineData("Größe", "Gr_x00f6__x00df_e")]
        [InlineData("1abc", "_x0031_abc")]
        [InlineData("Tax_x0020_Rate", "Tax_x0020_Rate")]
        public void ExternalColumnNamesAreEncodedAsSharePointDoes(string external, string expected)
        {
            Assert.Equal(expected, FieldName.GetEncodedName(external));
        }

        [Fact]
        public void LongEncodedNamesAreCutTo32Characters()
        {
            var encoded = FieldName.GetEncodedName("A very long external column name");

            Assert.Equal(32, encoded.Length);
            Assert.StartsWith("A_x0020_very_x0020_long", encoded);
            Assert.Equal(FieldName.GetEncodedName("A very long external column name", true).Substring(0, 32), encoded);
        }

        [Theory]
        [InlineData(true, "True")]
        [InlineData("false", "False")]
        [InlineData("1", "True")]
        [InlineData(0, "False")]
        public void BooleansBecomeBatchValues(object value, string expected)
        {
            Assert.Equal("<SetVar Name=\"urn:schemas-microsoft-com:office:office#Flag\">" + expected + "</SetVar>",
                new BDLCBoolean(value).GetBatchSetVarNode("Flag"));
        }

        [Fact]
        public void NullBooleanClearsTheFieldAndTextIsRefused()
        {
            Assert.Equal("<SetVar Name=\"urn:schemas-microsoft-com:office:office#Flag\"></SetVar>",
                new BDLCBoolean(DBNull.Value).GetBatchSetVarNode("Flag"));
            Assert.Throws<FormatException>(() => new BDLCBoolean("yes"));
        }

        [Fact]
        public void ADecimalIsWrittenWithAPointUnderAReadOnlyCulture()
        {
            Assert.Equal("<SetVar Name=\"urn:schemas-microsoft-com:office:office#Rate\">1234.5</SetVar>",
                new BDLCDecimal(1234.5m, CultureInfo.GetCultureInfo("de-DE")).GetBatchSetVarNode("Rate"));
        }

        [Fact]
        public void WritingALongLeavesTheCulturesSeparatorsAlone()
        {
            var culture = new CultureInfo("de-DE");
            var field = new SPField(null, SPFieldType.Integer, "Count", "Count");

            Assert.Equal("<SetVar Name=\"urn:schemas-microsoft-com:office:office#Count\">1234</SetVar>",
                new BDLCBigInt(1234L, culture, field).GetBatchSetVarNode("Count"));
            Assert.Equal(",", culture.NumberFormat.NumberDecimalSeparator);
            Assert.Equal(".", culture.NumberFormat.NumberGroupSeparator);
        }

        [Fact]
        public void ANumberWithAGroupPointAndADecimalCommaIsRead()
        {
            Assert.Equal(1234.5, Helpers.FormatNumber("1.234,5"));
        }

        [Theory]
        [InlineData(50.0, 0.5)]
        [InlineData(12.5, 0.125)]
        public void PercentagesAreStoredAsFractions(double percent, double fraction)
        {
            Assert.Equal(fraction, PercentValue.GetSharePointPercent(percent));
            Assert.Equal(percent, PercentValue.GetDecimalPercent(fraction));
        }
    }
}
