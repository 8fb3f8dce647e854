/*
 * SOAP client of the SharePoint authentication web service, built on SoapHttpClientProtocol. Each
 * method calls Invoke with the operation name and its arguments in order, and casts the first
 * element of the returned array, which holds the operation's return value. The result types are
 * tagged with the service namespace so the XML serializer maps the answer onto them.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Syrilix.Web.Web_References.AuthenticationService
{
    /// <summary>
    /// SOAP client of the SharePoint authentication web service (_vti_bin/authentication.asmx):
    /// forms-based sign-in and the site's authentication mode.
    /// </summary>
    [WebServiceBinding(Name = "AuthenticationSoap", Namespace = ServiceNamespace)]
    public class Authentication : SoapHttpClientProtocol
    {
        /// <summary>
        /// Used as the namespace of the binding, of the request and response elements and of the
        /// result types, and as prefix of each SOAP action.
        /// </summary>
        internal const string ServiceNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

        [SoapDocumentMethod(ServiceNamespace + "Login", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public LoginResult Login(string username, string password)
        {
            // The argument array must follow the order of the method's parameters, which Invoke
            // serializes by position.
            var results = Invoke("Login", new object[] { username, password });
            return (LoginResult)results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "Mode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public AuthenticationMode Mode()
        {
            // The operation takes no arguments, so an empty array is passed.
            var results = Invoke("Mode", new object[0]);
            return (AuthenticationMode)results[0];
        }
    }

    [XmlType(Namespace = Authentication.ServiceNamespace)]
    public class LoginResult
    {
        /// <summary>
        /// The name of the cookie that carries the sign-in.
        /// </summary>
        public string CookieName { get; set; }

        public LoginErrorCode ErrorCode { get; set; }

        /// <summary>
        /// How long the sign-in stays valid, in seconds.
        /// </summary>
        public int TimeoutSeconds { get; set; }
    }

    [XmlType(Namespace = Authentication.ServiceNamespace)]
    public enum LoginErrorCode
    {
        NoError,
        NotInFormsAuthenticationMode,
        PasswordNotMatch
    }

    [XmlType(Namespace = Authentication.ServiceNamespace)]
    public enum AuthenticationMode
    {
        None,
        Windows,
        Passport,
        Forms
    }
}
