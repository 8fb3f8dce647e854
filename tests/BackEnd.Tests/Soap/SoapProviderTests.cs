/*
 * Exercises the SOAP data provider through plain ADO.NET. One class fixture starts an
 * OrderServiceStandIn and opens a connection to it. Every test then sends a SQL-like command that
 * names a web method and its arguments in FROM, and reads the answer into a DataTable through the
 * provider's data adapter. Failing commands must reach the caller as an InvalidOperationException
 * that carries the reason.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.Data;
using Syrilix.Soap;
using Xunit;

namespace BackEnd.Tests.Soap
{
    public sealed class SoapProviderFixture : IDisposable
    {
        /// <summary>
        /// Two of the three orders belong to alice, with Id 1 before Id 3.
        /// </summary>
        internal readonly OrderServiceStandIn Service = new OrderServiceStandIn(("alice", 1, "Bonn"), ("bob", 2, "Köln"), ("alice", 3, "Mainz"));
        public readonly DbConnection Connection;

        public SoapProviderFixture()
        {
            Connection = Provider.Instance.CreateConnection();
            // The connection string carries only the service address.
            Connection.ConnectionString = "Url=" + Service.Url;
            Connection.Open();
        }

        public DataTable Read(string commandText)
        {
            var command = Connection.CreateCommand();
            command.CommandText = commandText;
            var adapter = Provider.Instance.CreateDataAdapter();
            adapter.SelectCommand = command;
            var table = new DataTable();
            adapter.Fill(table);
            return table;
        }

        public void Dispose()
        {
            // The connection is disposed before the service stops.
            Connection.Dispose();
            Service.Dispose();
        }
    }

    /// <summary>
    /// xUnit creates one fixture for the class and disposes it after the last test, so all tests
    /// share the service and the open connection.
    /// </summary>
    public class SoapProviderTests : IClassFixture<SoapProviderFixture>
    {
        private readonly SoapProviderFixture _fixture;

        public SoapProviderTests(SoapProviderFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void ReadsTheRowsThatTheServiceAnswersForTheMethodAndItsParameters()
        {
            // Address.City reads the City inside each order's Address; the argument alice is
            // written without quotes, and TOP 5 exceeds the two matching rows.
            var table = _fixture.Read("SELECT TOP 5 Id, Address.City AS City FROM GetOrders(alice)");

            Assert.Equal(new[] { "Id", "City" }, table.Columns.Cast<DataColumn>().Select(x => x.ColumnName));
            Assert.Equal(new[] { "1 Bonn", "3 Mainz" }, table.Rows.Cast<DataRow>().Select(x => x["Id"] + " " + x["City"]));
        }

        [Fact]
        public void TopLimitsTheRowsOfTheAnswer()
        {
            Assert.Equal(1, _fixture.Read("SELECT TOP 1 Id FROM GetOrders(alice)").Rows.Count);
        }

        [Theory]
        [InlineData("SELECT Id FROM CancelOrder(alice)", "'CancelOrder' does not exist")]
        [InlineData("SELECT Id FROM GetOrders", "customer (System.String)")]
        [InlineData("SELECT Id, Total FROM GetOrders(alice)", "'Total' does not appear in the result")]
        [InlineData("SELECT Id FROM GetOrders(alice), GetOrders(bob)", "Only one method")]
        public void CommandsThatTheServiceCannotAnswerAreRefusedWithTheReason(string commandText, string reason)
        {
            var exception = Assert.Throws<InvalidOperationException>(() => _fixture.Read(commandText));

            // The reason may sit on the outer or the inner exception; a missing inner exception
            // adds nothing to the text.
            Assert.Contains(reason, exception.Message + exception.InnerException?.Message);
        }

        [Fact]
        public void AnAddressWithoutServiceIsAConnectionStringError()
        {
            var connection = Provider.Instance.CreateConnection();

            // Setting the connection string alone already contacts the address; GetFreePort gives
            // a port with nothing listening on it.
            var exception = Assert.Throws<InvalidConnectionStringException>(() =>
                connection.ConnectionString = "Url=http://localhost:" + BackEnd.Tests.Providers.LocalHttpServer.GetFreePort() + "/orders/");

            Assert.Contains("could not be established", exception.Message);
        }
    }
}
