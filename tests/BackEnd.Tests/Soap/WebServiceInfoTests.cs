using System.IO;
using System.Linq;
using System.Text;
using System.Web.Services.Description;
using Syrilix.Soap.SoapProxy;
using Xunit;

namespace BackEnd.Tests.Soap
{
    public class WebServiceInfoTests
    {
        [Fact]
        public void OperationsAreReadOnceWithTheirParameterTrees()
        {
            var description = ServiceDescription.Read(new MemoryStream(Encoding.UTF8.GetBytes(OrderServiceWsdl.Create("http://localhost/orders.asmx"))));

            var info = new WebServiceInfo(description);

            Assert.Equal("OrderService", info.ServiceName);
            Assert.Equal(new[] { "Add", "GetOrders" }, info.WebMethods.Select(x => x.Name));
            var method = info.WebMethods["GetOrders"];
            Assert.Equal(new[] { "customer:System.String:True", "max:System.Int32:False" },
                method.InputParameters.Select(x => $"{x.Name}:{x.Type}:{x.IsRequired}"));

            var result = Assert.Single(method.OutputParameters);
            Assert.Equal("GetOrdersResult", result.Name);
            var order = Assert.Single(result.Elements);
            Assert.True(order.IsMultiOccurrence);
            Assert.Equal(new[] { "Id", "Address" }, order.Elements.Select(x => x.Name));
            Assert.Equal("City", Assert.Single(order.Elements[1].Elements).Name);
        }

        [Fact]
        public void ATypeHoldingItselfIsExpandedOnlyOnce()
        {
            var wsdl = OrderServiceWsdl.Create("http://localhost/orders.asmx").Replace(
                @"name=""City"" type=""s:string"" />",
                @"name=""City"" type=""s:string"" /><s:element minOccurs=""0"" maxOccurs=""1"" name=""Previous"" type=""tns:Address"" />");
            var description = ServiceDescription.Read(new MemoryStream(Encoding.UTF8.GetBytes(wsdl)));

            var info = new WebServiceInfo(description);

            var order = Assert.Single(Assert.Single(info.WebMethods["GetOrders"].OutputParameters).Elements);
            var address = order.Elements[1];
            Assert.Equal(new[] { "City", "Previous" }, address.Elements.Select(x => x.Name));
            Assert.Empty(address.Elements[1].Elements);
        }
    }
}
