/*
 * Detects OData error documents in XML response bodies and raises them as ODataErrorException.
 * Check parses the body and passes silently when it is not XML or has no root error element in
 * either known metadata namespace. Otherwise message, code and inner-error details are copied into
 * an ODataJsonError so the same message building as for JSON errors is reused. The exception is
 * thrown directly from Check rather than through the returned task.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common;
using Syrilix.Http;
using Syrilix.Http.ErrorHandlers;

namespace Syrilix.OData
{
    internal class ODataXmlErrorHandler : StringContentErrorHandler
    {
        protected override string GetMediaType() => "application/xml";

        protected override Task Check(string possibleErrorResponse)
        {
            XDocument document;

            try
            {
                document = XDocument.Parse(possibleErrorResponse);
            }
            catch (XmlException)
            {
                return TaskExtender.Void;
            }

            var errorElement = FindErrorElement(document);
            if (errorElement == null)
                return TaskExtender.Void;

            var error = new ODataJsonError
            {
                Message = GetValue(errorElement, "message"),
                Code = GetValue(errorElement, "code"),
                InnerError = GetInnerError(errorElement)
            };
            throw new ODataErrorException(error.GetFullMessage(), error.Code, error.GetOriginalType(), error.GetOriginalStackTrace());
        }

        private XElement FindErrorElement(XContainer document)
        {
            foreach (XNamespace metadataNamespace in _metadataNamespaces)
            {
                // Element looks only at direct children of the document, i.e. the root element;
                // namespaces are tried in array order.
                var errorElement = document.Element(metadataNamespace + "error");
                if (errorElement != null)
                    return errorElement;
            }
            return null;
        }

        private static ODataExceptionDescription GetInnerError(XElement errorElement)
        {
            // Child lookups reuse the error element's own namespace, so both namespace variants
            // are read the same way.
            var metaNamespace = errorElement.Name.Namespace;
            var innerError = errorElement.Element(metaNamespace + "innererror");
            if (innerError == null)
                return new ODataExceptionDescription();

            // A nested internalexception is preferred over the innererror itself; a missing
            // innererror yields an empty description.
            var innerException = innerError.Element(metaNamespace + "internalexception");
            if (innerException == null)
                return CreateExceptionDescription(innerError);

            return CreateExceptionDescription(innerException);
        }

        private static ODataExceptionDescription CreateExceptionDescription(XElement element) => new ODataExceptionDescription
        {
            Message = GetValue(element, "message"),
            Type = GetValue(element, "type"),
            StackTrace = GetValue(element, "stacktrace")
        };

        private static string GetValue(XElement parent, string name)
        {
            var element = parent.Element(parent.Name.Namespace + name);
            // A missing child element yields an empty string, never null.
            return element?.Value ?? string.Empty;
        }

        private static readonly IEnumerable<XNamespace> _metadataNamespaces = new XNamespace[]
        {
            "http://docs.oasis-open.org/odata/ns/metadata",
            "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata"
        };
    }
}
