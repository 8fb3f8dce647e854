// Stand-in for a SOAP 1.2 web service: answers "?wsdl" with its description and GetOrders calls from the orders it is given.
using System;
using System.Linq;
using System.Xml.Linq;
using BackEnd.Tests.Providers;

namespace BackEnd.Tests.Soap
{
    /// <summary>
    /// Serves one SOAP 1.2 operation over a LocalHttpServer. GET requests get the WSDL or an html
    /// body. Every other method is treated as a SOAP call and answered from the orders passed to
    /// the constructor.
    /// </summary>
    internal sealed class OrderServiceStandIn : IDisposable
    {
        /// <summary>
        /// Body and the operation element must be in this SOAP 1.2 envelope namespace to be found.
        /// </summary>
        private static readonly XNamespace Envelope = "http://www.w3.org/2003/05/soap-envelope";
        /// <summary>
        /// The target namespace of the WSDL; because elementFormDefault is qualified, customer,
        /// Order, Id, Address and City all sit in it.
        /// </summary>
        private static readonly XNamespace Orders = "http://orders.example/";
        private readonly LocalHttpServer _server;
        /// <summary>
        /// Kept in constructor order; each call filters them by customer.
        /// </summary>
        private readonly (string Customer, int Id, string City)[] _orders;

        public OrderServiceStandIn(params (string Customer, int Id, string City)[] orders)
        {
            _orders = orders;
            // Url depends on BaseUrl, so it is set only after the server exists.
            _server = new LocalHttpServer(Answer);
            Url = _server.BaseUrl + "orders/";
        }

        /// <summary>
        /// Also written into the WSDL's soap12:address, so a client that reads the description
        /// posts back to this same path.
        /// </summary>
        public string Url { get; }

        private LocalHttpServer.Reply Answer(LocalHttpServer.Request request)
        {
            // Any GET answers 200 with the description only when the path and query end with
            // ?wsdl. For other methods, a body that is not XML makes XDocument.Parse throw.
            var (status, contentType, body) = request.Method == "GET"
                ? (200, "text/xml; charset=utf-8", request.PathAndQuery.EndsWith("?wsdl") ? Wsdl() : "<html/>")
                : Call(XDocument.Parse(request.Body));
            return new LocalHttpServer.Reply { Status = status, ContentType = contentType, Body = body };
        }

        private (int, string, string) Call(XDocument request)
        {
            // The only operation that the description offers; any other gets a 500 answer.
            var operation = request.Root.Element(Envelope + "Body").Element(Orders + "GetOrders");
            if (operation == null)
            {
                return (500, "text/plain", "Unknown operation");
            }

            // The explicit string conversion yields null when customer is missing, and == then
            // matches only orders whose customer is null.
            var customer = (string)operation.Element(Orders + "customer");
            // Orders go straight under GetOrdersResponse, as ArrayOfOrder in this WSDL declares.
            // With ("alice",1,"Bonn"), ("bob",2,"Köln"), ("alice",3,"Mainz") and customer alice,
            // the answer holds Order 1 with City Bonn, then Order 3 with City Mainz.
            var result = new XElement(Orders + "GetOrdersResponse",
                _orders.Where(x => x.Customer == customer).Select(x => new XElement(Orders + "Order",
                    new XElement(Orders + "Id", x.Id), new XElement(Orders + "Address", new XElement(Orders + "City", x.City)))));
            // Declaring the soap prefix makes the envelope serialise as soap:Envelope rather than
            // with a default namespace.
            var answer = new XElement(Envelope + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Envelope), new XElement(Envelope + "Body", result));
            // application/soap+xml is the SOAP 1.2 media type, matching the envelope namespace.
            return (200, "application/soap+xml; charset=utf-8", answer.ToString());
        }

        private string Wsdl()
        {
            // Only a SOAP 1.2 binding and only GetOrders, with customer required and Order
            // directly in the response; the port address is Url.
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<wsdl:definitions xmlns:wsdl=""http://schemas.xmlsoap.org/wsdl/"" xmlns:soap12=""http://schemas.xmlsoap.org/wsdl/soap12/""
    xmlns:s=""http://www.w3.org/2001/XMLSchema"" xmlns:tns=""http://orders.example/"" targetNamespace=""http://orders.example/"">
  <wsdl:types>
    <s:schema elementFormDefault=""qualified"" targetNamespace=""http://orders.example/"">
      <s:element name=""GetOrders"">
        <s:complexType><s:sequence><s:element minOccurs=""1"" maxOccurs=""1"" name=""customer"" type=""s:string"" /></s:sequence></s:complexType>
      </s:element>
      <s:element name=""GetOrdersResponse"" type=""tns:ArrayOfOrder"" />
      <s:complexType name=""ArrayOfOrder"">
        <s:sequence><s:element minOccurs=""0"" maxOccurs=""unbounded"" name=""Order"" type=""tns:Order"" /></s:sequence>
      </s:complexType>
      <s:complexType name=""Order"">
        <s:sequence>
          <s:element minOccurs=""1"" maxOccurs=""1"" name=""Id"" type=""s:int"" />
          <s:element minOccurs=""0"" maxOccurs=""1"" name=""Address"" type=""tns:Address"" />
        </s:sequence>
      </s:complexType>
      <s:complexType name=""Address"">
        <s:sequence><s:element minOccurs=""0"" maxOccurs=""1"" name=""City"" type=""s:string"" /></s:sequence>
      </s:complexType>
    </s:schema>
  </wsdl:types>
  <wsdl:message name=""GetOrdersSoapIn""><wsdl:part name=""parameters"" element=""tns:GetOrders"" /></wsdl:message>
  <wsdl:message name=""GetOrdersSoapOut""><wsdl:part name=""parameters"" element=""tns:GetOrdersResponse"" /></wsdl:message>
  <wsdl:portType name=""OrderServiceSoap"">
    <wsdl:operation name=""GetOrders""><wsdl:input message=""tns:GetOrdersSoapIn"" /><wsdl:output message=""tns:GetOrdersSoapOut"" /></wsdl:operation>
  </wsdl:portType>
  <wsdl:binding name=""OrderServiceSoap12"" type=""tns:OrderServiceSoap"">
    <soap12:binding transport=""http://schemas.xmlsoap.org/soap/http"" />
    <wsdl:operation name=""GetOrders"">
      <soap12:operation soapAction=""http://orders.example/GetOrders"" style=""document"" />
      <wsdl:input><soap12:body use=""literal"" /></wsdl:input>
      <wsdl:output><soap12:body use=""literal"" /></wsdl:output>
    </wsdl:operation>
  </wsdl:binding>
  <wsdl:service name=""OrderService"">
    <wsdl:port name=""OrderServiceSoap12"" binding=""tns:OrderServiceSoap12""><soap12:address location=""" + Url + @""" /></wsdl:port>
  </wsdl:service>
</wsdl:definitions>";
        }

        public void Dispose()
        {
            // Of the fields, only the server holds resources to release.
            _server.Dispose();
        }
    }
}
