/*
 * Inspects XML response text for an OData error and turns it into an exception. Check parses the
 * text; if the root is an error element in either metadata namespace, it gathers the message, code
 * and inner error details and throws ODataErrorException. Text that is not XML, or that has a
 * different root, passes without error. Every child lookup uses the namespace of the error element
 * that was found.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Http.ErrorHandlers;

namespace Syrilix.OData
{
	public class ODataXmlErrorHandler : StringContentErrorHandler
	{
		protected override string GetMediaType()
		{
			return "application/xml";
		}

		/// <summary>
		/// The newer namespace is tried first, and the older one is the fallback.
		/// </summary>
		private static readonly IEnumerable<XNamespace> _metadataNamespaces = new[]
		                                                                     {
			                                                                     (XNamespace) "http://docs.oasis-open.org/odata/ns/metadata",
			                                                                     // In case old metadata namespace is used
			                                                                     (XNamespace) "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata"
		                                                                     };

		protected override Task Check(string possibleErrorResponse)
		{
			XDocument document;

			try
			{
				document = XDocument.Parse(possibleErrorResponse);
			}
			catch (XmlException)
			{
				// Content that is not well-formed XML is not treated as an error here.
				return TaskExtender.Void;
			}

			var errorElement = FindErrorElement(document);

			if (errorElement == null)
			{
				return TaskExtender.Void;
			}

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
				// Element on a document checks only the root, so an error element nested deeper is
				// not found.
				var element = document.Element(metadataNamespace + "error");

				if (element != null)
				{
					return element;
				}
			}

			return null;
		}

		private static ODataExceptionDescription GetInnerError(XElement errorElement)
		{
			var metadataNamespace = errorElement.Name.Namespace;
			var innerErrorElement = errorElement.Element(metadataNamespace + "innererror");

			if (innerErrorElement == null)
			{
				// Without innererror, an empty description is returned.
				return new ODataExceptionDescription();
			}

			// When innererror holds an internalexception child, that child's details are used
			// instead of innererror's own.
			var internalExceptionElement = innerErrorElement.Element(metadataNamespace + "internalexception");

			if (internalExceptionElement == null)
			{
				return CreateExceptionDescription(innerErrorElement);
			}
			else
			{
				return CreateExceptionDescription(internalExceptionElement);
			}
		}

		private static ODataExceptionDescription CreateExceptionDescription(XElement element)
		{
			return new ODataExceptionDescription
			       {
				       Message = GetValue(element, "message"),
				       Type = GetValue(element, "type"),
				       StackTrace = GetValue(element, "stacktrace")
			       };
		}

		private static string GetValue(XElement parent, string name)
		{
			// A missing child gives an empty string, never null.
			var element = parent.Element(parent.Name.Namespace + name);

			if (element != null)
			{
				return element.Value;
			}

			return string.Empty;
		}
	}
}
