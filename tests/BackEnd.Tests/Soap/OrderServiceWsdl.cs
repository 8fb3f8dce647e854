/*
 * Produces the WSDL text that WebServiceInfoTests loads with ServiceDescription.Read. It uses the
 * same target namespace and the same Order and Address types as the description
 * OrderServiceStandIn serves. It also adds an Add operation, an optional max argument on GetOrders
 * and a GetOrdersResult element between the response and its orders. A reader of it therefore has
 * to handle a wrapper level, several operations and both binding kinds.
 */
namespace BackEnd.Tests.Soap
{
    /// <summary>
    /// The description of a small document/literal order service with a SOAP 1.1 and a SOAP 1.2
    /// port on the same operations: Add answers a number, GetOrders a named type holding a list of orders.
    /// </summary>
    internal static class OrderServiceWsdl
    {
        /// <summary>
        /// The address goes unchanged into the location of both ports. The result is a complete
        /// document with a UTF-8 XML declaration, so callers encode it as UTF-8 before reading.
        /// </summary>
        public static string Create(string address)
        {
            // minOccurs sets requiredness: customer has 1 and max has 0, which WebServiceInfoTests
            // reads as required True and False. The GetOrders output nests GetOrdersResponse, then
            // GetOrdersResult of ArrayOfOrder, then Order with maxOccurs unbounded, then Id and
            // Address, and finally City inside Address. Add precedes GetOrders in the port type,
            // the order the reader reports them in. Both bindings name the same operations with
            // the same soapAction and document/literal style, differing only in the soap and
            // soap12 namespaces.
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<wsdl:definitions xmlns:wsdl=""http://schemas.xmlsoap.org/wsdl/"" xmlns:soap=""http://schemas.xmlsoap.org/wsdl/soap/""
    xmlns:soap12=""http://schemas.xmlsoap.org/wsdl/soap12/"" xmlns:s=""http://www.w3.org/2001/XMLSchema""
    xmlns:tns=""http://orders.example/"" targetNamespace=""http://orders.example/"">
  <wsdl:types>
    <s:schema elementFormDefault=""qualified"" targetNamespace=""http://orders.example/"">
      <s:element name=""GetOrders"">
        <s:complexType><s:sequence>
          <s:element minOccurs=""1"" maxOccurs=""1"" name=""customer"" type=""s:string"" />
          <s:element minOccurs=""0"" maxOccurs=""1"" name=""max"" type=""s:int"" />
        </s:sequence></s:complexType>
      </s:element>
      <s:element name=""GetOrdersResponse"" type=""tns:OrderList"" />
      <s:complexType name=""OrderList"">
        <s:sequence><s:element minOccurs=""0"" maxOccurs=""1"" name=""GetOrdersResult"" type=""tns:ArrayOfOrder"" /></s:sequence>
      </s:complexType>
      <s:element name=""Add"">
        <s:complexType><s:sequence>
          <s:element minOccurs=""1"" maxOccurs=""1"" name=""a"" type=""s:int"" />
          <s:element minOccurs=""1"" maxOccurs=""1"" name=""b"" type=""s:int"" />
        </s:sequence></s:complexType>
      </s:element>
      <s:element name=""AddResponse"">
        <s:complexType><s:sequence><s:element minOccurs=""1"" maxOccurs=""1"" name=""AddResult"" type=""s:int"" /></s:sequence></s:complexType>
      </s:element>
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
  <wsdl:message name=""AddSoapIn""><wsdl:part name=""parameters"" element=""tns:Add"" /></wsdl:message>
  <wsdl:message name=""AddSoapOut""><wsdl:part name=""parameters"" element=""tns:AddResponse"" /></wsdl:message>
  <wsdl:portType name=""OrderServiceSoap"">
    <wsdl:operation name=""Add"">
      <wsdl:input message=""tns:AddSoapIn"" />
      <wsdl:output message=""tns:AddSoapOut"" />
    </wsdl:operation>
    <wsdl:operation name=""GetOrders"">
      <wsdl:input message=""tns:GetOrdersSoapIn"" />
      <wsdl:output message=""tns:GetOrdersSoapOut"" />
    </wsdl:operation>
  </wsdl:portType>
  <wsdl:binding name=""OrderServiceSoap"" type=""tns:OrderServiceSoap"">
    <soap:binding transport=""http://schemas.xmlsoap.org/soap/http"" />
    <wsdl:operation name=""Add"">
      <soap:operation soapAction=""http://orders.example/Add"" style=""document"" />
      <wsdl:input><soap:body use=""literal"" /></wsdl:input>
      <wsdl:output><soap:body use=""literal"" /></wsdl:output>
    </wsdl:operation>
    <wsdl:operation name=""GetOrders"">
      <soap:operation soapAction=""http://orders.example/GetOrders"" style=""document"" />
      <wsdl:input><soap:body use=""literal"" /></wsdl:input>
      <wsdl:output><soap:body use=""literal"" /></wsdl:output>
    </wsdl:operation>
  </wsdl:binding>
  <wsdl:binding name=""OrderServiceSoap12"" type=""tns:OrderServiceSoap"">
    <soap12:binding transport=""http://schemas.xmlsoap.org/soap/http"" />
    <wsdl:operation name=""Add"">
      <soap12:operation soapAction=""http://orders.example/Add"" style=""document"" />
      <wsdl:input><soap12:body use=""literal"" /></wsdl:input>
      <wsdl:output><soap12:body use=""literal"" /></wsdl:output>
    </wsdl:operation>
    <wsdl:operation name=""GetOrders"">
      <soap12:operation soapAction=""http://orders.example/GetOrders"" style=""document"" />
      <wsdl:input><soap12:body use=""literal"" /></wsdl:input>
      <wsdl:output><soap12:body use=""literal"" /></wsdl:output>
    </wsdl:operation>
  </wsdl:binding>
  <wsdl:service name=""OrderService"">
    <wsdl:port name=""OrderServiceSoap"" binding=""tns:OrderServiceSoap""><soap:address location=""" + address + @""" /></wsdl:port>
    <wsdl:port name=""OrderServiceSoap12"" binding=""tns:OrderServiceSoap12""><soap12:address location=""" + address + @""" /></wsdl:port>
  </wsdl:service>
</wsdl:definitions>";
        }
    }
}
