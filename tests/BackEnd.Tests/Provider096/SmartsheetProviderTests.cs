using System;
using System.Data.CData.Smartsheet;
using bs220P;
using Xunit;

namespace BackEnd.Tests.Provider096
{
    /// <summary>
    /// The Smartsheet provider's own rules that run without the service: the column-type mapping of its request
    /// builder (SmartsheetOperationBase.E), the end-of-stream value of its stream reader (Ctx) and the connection string check.
    /// </summary>
    public class SmartsheetProviderTests
    {
        [Fact]
        public void ServiceColumnTypesMapToDriverTypes()
        {
            Assert.Equal("date", SmartsheetOperationBase.E("DATE"));
            Assert.Equal("datetime", SmartsheetOperationBase.E("ABSTRACT_DATETIME"));
            Assert.Equal("boolean", SmartsheetOperationBase.E("checkbox"));
            Assert.Equal("", SmartsheetOperationBase.E("TEXT_NUMBER"));
            Assert.Equal("string", SmartsheetOperationBase.E("PICKLIST"));
        }

        [Fact]
        public void ReadAtEndOfStreamGivesMinusOne()
        {
            Ctx reader = new Ctx(new System.IO.MemoryStream(new byte[] { 7 }));
            byte[] buffer = new byte[4];
            Assert.Equal(1, reader.q(buffer, 0, 4));
            Assert.Equal(-1, reader.q(buffer, 0, 4));
        }

        [Fact]
        public void AMoveAfterASeekStartsFromTheSoughtPlace()
        {
            ReadableStream reader = new ReadableStream();
            reader.g = new System.IO.MemoryStream(new byte[10]);
            reader.td(4, KCR.Begin);
            reader.uZ(2);

            Assert.Equal(6, reader.g.Position);
            Assert.Equal(4, reader.he());
        }

        [Fact]
        public void ScriptNamesAreFoundUnderATurkishCulture()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                Assert.NotNull(ScriptCatalog.O().C("info_folders.rsd"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnknownConnectionPropertyIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new SmartsheetConnectionStringBuilder("Auth Scheme=OAuth;NoSuchProperty=1"));
        }
    }
}
