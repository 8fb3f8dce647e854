using System;
using System.Data.Common;
using EvdeFen.Sql;
using ActCRMConnection = System.Data.CData.ActCRM.ActCRMConnection;
using Xunit;

namespace BackEnd.Tests.Provider057
{
    /// <summary>
    /// The Act! CRM provider's parts that run on their own: its licence checks (no runtime key or OEM key passes,
    /// and no licence is installed), its metadata layer over the layer below, and its error messages.
    /// </summary>
    public class ActCRMProviderTests
    {
        [Fact]
        public void ARuntimeKeyIsCheckedWhenTheConnectionIsMadeAndRefused()
        {
            Assert.ThrowsAny<Exception>(() => new ActCRMConnection("URL=http://localhost:1/;User=u;Password=p", "ANY-RUNTIME-KEY"));
        }

        [Fact]
        public void OpeningWithAnOemKeyRunsTheLicenceCheckAndFails()
        {
            ActCRMConnection connection = new ActCRMConnection("URL=http://localhost:1/;User=u;Password=p;OEMKey=ANY-OEM-KEY");
            DbException error = Assert.ThrowsAny<DbException>(() => connection.Open());
            Assert.Contains("license", error.Message, StringComparison.OrdinalIgnoreCase);
            Assert.False(connection.CheckRuntimeLicense);
        }

        /// <summary>The layer below the metadata layer: one table with two columns.</summary>
        private sealed class OneTable : ProxyIDataAccess
        {
            public OneTable() : base(null, null)
            {
            }

            public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
            {
                return new[] { new TableInfo("CData", "ActCRM", "Contacts", "TABLE", null, null, false, null) };
            }

            public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column)
            {
                return new[] { new ColumnInfo("Contacts", null, "Id", null, 12, 36), new ColumnInfo("Contacts", null, "FullName", null, 12, 255) };
            }
        }

        [Fact]
        public void TheMetadataLayerListsTablesAndColumnsFromTheLayerBelowWhenItsCacheIsOff()
        {
            ft220W.olw connection = new ft220W.olw("ActCRM");
            connection.SetConnectionProperty("CacheMetadataTables", "false");
            connection.SetConnectionProperty("CacheMetadataTableColumns", "false");
            ft220W.TQm layer = new ft220W.TQm(connection, new OneTable());

            Assert.Equal("Contacts", Assert.Single(layer.GetTables(null, null, null, null)).GetTableName());
            Assert.Equal(new[] { "Id", "FullName" }, Array.ConvertAll(layer.GetColumns(null, null, "Contacts"), c => c.GetColumnName()));
        }

        [Fact]
        public void TheJsonReaderRefusesToStartWithoutAContextForItsRows()
        {
            Exception error = Assert.ThrowsAny<Exception>(() => new ft220W.JsonStream(null));
            Assert.Equal("The context must be specified for JsonStream to create items.", error.Message);
        }

        [Fact]
        public void AnErrorOnAClosedConnectionStartsWithTheProvidersMessage()
        {
            DbException error = ft220W.Tzh.Q(201, "SELECT * FROM Contacts");
            Assert.Equal("Cannot execute a command on a closed connection.--SELECT * FROM Contacts", error.Message);
        }
    }
}
