/*
 * Builds a list of callable methods from a parsed WSDL service description, with a tree of input
 * and output parameters for each method. The constructor runs the whole analysis once. It takes
 * the first service's ports, follows each port's binding to its port type, and turns each
 * operation into a method whose parameters come from its input and output messages. A message part
 * with a direct type becomes a single parameter. A part that names an element is expanded by a
 * recursive search over the description's schemas plus any schemas downloaded from include and
 * import locations. The private methods depend on the cached collections being filled first, and
 * they share a recursion-guard set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Syrilix.Soap.SoapProxy
{
    public class WebServiceInfo
    {
        private readonly ServiceDescription _serviceDescription;
        /// <summary>
        /// Holds the schemas downloaded from include and import locations, followed by each main
        /// schema whose includes and imports were all read without an exception. AnalyzeElement
        /// merges it into its search.
        /// </summary>
        private readonly XmlSchemas _externalSchemas = new XmlSchemas();

        /// <summary>
        /// The constructor replaces this value with the collection built from the description, so
        /// this initial empty collection is never exposed.
        /// </summary>
        private readonly WebMethodInfoCollection _webMethods = new WebMethodInfoCollection();
        /// <summary>
        /// Stays empty when the description declares no services; otherwise it gets the first
        /// service's name.
        /// </summary>
        private string _serviceName = "";
        /// <summary>
        /// This field, the next three and _schemas are copied from the description by
        /// GetWebServiceMethodInfos and stay null until then. WebMethodInfo, AnalyzeElement and
        /// GetExternalSchemas all read them.
        /// </summary>
        private BindingCollection _bindColl;
        private PortTypeCollection _portTypeColl;
        private MessageCollection _messageColl;
        private Types _types;
        private XmlSchemas _schemas;
        /// <summary>
        /// Holds the names of types whose members are being expanded on the current recursion path.
        /// A name is added before descending and removed afterwards.
        /// </summary>
        private readonly HashSet<string> _typesInProgress = new HashSet<string>();

        public WebMethodInfoCollection WebMethods => _webMethods;

        public string ServiceName => _serviceName;

        public ServiceDescription ServiceDescription => _serviceDescription;

        public WebServiceInfo(ServiceDescription serviceDescription)
        {
            _serviceDescription = serviceDescription;
            // Runs during construction, so a description with no services, a port whose binding or
            // port type is missing, or an operation without an input throws here.
            _webMethods = GetWebServiceMethodInfos();
        }

        private WebMethodInfoCollection GetWebServiceMethodInfos()
        {
            var methodInfos = new WebMethodInfoCollection();

            // The name is taken only when none is set yet, which is always the case during
            // construction.
            if (string.IsNullOrEmpty(_serviceName))
            {
                if (_serviceDescription.Services != null && _serviceDescription.Services.Count > 0)
                {
                    _serviceName = _serviceDescription.Services[0].Name;
                }
            }

            _bindColl = _serviceDescription.Bindings;
            _portTypeColl = _serviceDescription.PortTypes;
            _messageColl = _serviceDescription.Messages;
            _types = _serviceDescription.Types;

            _schemas = _types.Schemas;

            // External schemas must be loaded before the operation loop, because AnalyzeElement
            // searches them when message elements are expanded.
            GetExternalSchemas();

            // Only the first service's ports are read; any later service in the description
            // contributes nothing.
            foreach (Port port in _serviceDescription.Services[0].Ports)
            {
                // Bindings, port types and messages are looked up by local name only, so the
                // namespace of each qualified reference is ignored.
                var bindName = port.Binding.Name;

                var bindInfo = _bindColl[bindName];

                //For every operation on the porttype bound to that binding
                //we create a webmethod
                foreach (Operation oper in _portTypeColl[bindInfo.Type.Name].Operations)
                {
                    // Several ports may lead to the same port type. This name check keeps the
                    // first operation seen and skips later ones with the same name.
                    if (methodInfos.Contains(oper.Name) == false)
                    {
                        var methodInfo = WebMethodInfo(oper);
                        methodInfos.Add(methodInfo);
                    }
                }
            }
            return methodInfos;
        }

        /// <summary>
        /// The input message is required; a one-way operation with no output gets no output
        /// parameters.
        /// </summary>
        private WebMethodInfo WebMethodInfo(Operation operation)
        {
            var operationMessageCollection = operation.Messages;
            var opIn = operationMessageCollection.Input;
            var opOut = operationMessageCollection.Output;

            string inMsgName = opIn.Message.Name;
            string outMsgName = opOut != null ? opOut.Message.Name : null;

            var inputMessage = _messageColl[inMsgName];
            var argsForMethod = GetParametersOfMessage(inputMessage);

            var outputMessage = opOut != null ? _messageColl[outMsgName] : null;
            // A missing output gives an empty array rather than null, so the return parameters can
            // be enumerated in every case.
            var argsForReturn = opOut != null ? GetParametersOfMessage(outputMessage) : new WebMethodParameter[0];

            return new WebMethodInfo(operation.Name, argsForMethod, argsForReturn);
        }

        /// <summary>
        /// Looks for a top-level simple type, complex type or element whose local name equals
        /// elementName and returns its parameters, recursing into member types to fill each
        /// parameter's Elements. An empty list means no match. That is also the result for built-in
        /// names such as string, unless a schema defines a type with that name.
        /// </summary>
        private List<WebMethodParameter> AnalyzeElement(string elementName)
        {
            var parameters = new List<WebMethodParameter>();

            // combinedSchemas refers to the same XmlSchemas object as _schemas, so the loop below
            // adds the external schemas into that collection itself on each call.
            var combinedSchemas = _schemas;

            foreach (XmlSchema schema in _externalSchemas)
            {
                combinedSchemas.Add(schema);
            }

            // Schemas are searched in collection order. The first schema whose match yields at
            // least one parameter supplies the result, even if later schemas define the same local
            // name.
            foreach (XmlSchema schema in combinedSchemas)
            {
                // If weve matched this element we dont need to check this or the rest of the schemas
                if (parameters.Count == 0)
                {
                    // Every item of a schema is scanned even after a match, so a simple type, a
                    // complex type and an element sharing one name in the same schema all add to
                    // the list.
                    foreach (XmlSchemaObject schemaObject in schema.Items)
                    {
                        if (schemaObject is XmlSchemaSimpleType)
                        {
                            var simpleType = schemaObject as XmlSchemaSimpleType;
                            // Only a simple type with the looked-up name and restriction content
                            // yields a parameter.
                            var content = simpleType.Content as XmlSchemaSimpleTypeRestriction;
                            if (simpleType.Name.Equals(elementName) && content != null)
                            {
                                // A matched simple type becomes one optional, single-occurrence
                                // parameter named base that carries the restriction's base type
                                // name. For example, a restriction of xs:string gives type string.
                                var elementType = new WebMethodParameter("base", content.BaseTypeName.Name, false, decimal.One);
                                parameters.Add(elementType);
                            }
                        }
                        else if (schemaObject is XmlSchemaComplexType)
                        {
                            var complexType = schemaObject as XmlSchemaComplexType;
                            if (complexType.Name.Equals(elementName))
                            {
                                // Sequence, choice and all particles are read alike by listing
                                // their members.
                                var content = complexType.Particle as XmlSchemaGroupBase;
                                if (content != null)
                                {
                                    foreach (XmlSchemaObject xmlSchemaObject in content.Items)
                                    {
                                        if (xmlSchemaObject is XmlSchemaElement)
                                        {
                                            var xmlSchemaElement = xmlSchemaObject as XmlSchemaElement;

                                            // A member counts as required when its minOccurs is at
                                            // least one. MaxOccurs passes through as a decimal, so
                                            // maxOccurs unbounded arrives as decimal.MaxValue.
                                            var elementType = new WebMethodParameter(xmlSchemaElement.Name,
                                                xmlSchemaElement.SchemaTypeName.Name,
                                                xmlSchemaElement.MinOccurs > 0,
                                                xmlSchemaElement.MaxOccurs);

                                            //try explode any elements, once per type on the current path
                                            var childTypeName = xmlSchemaElement.SchemaTypeName.Name;
                                            // Add returns false when the type is already being
                                            // expanded higher up. Example: complex type Node has a
                                            // member next of type Node. Analyzing Node, the member
                                            // next adds Node and recurses; the inner next finds
                                            // Node present and stays unexpanded. Removing the name
                                            // afterwards lets a sibling of the same type be
                                            // expanded again.
                                            if (_typesInProgress.Add(childTypeName))
                                            {
                                                elementType.Elements.AddRange(AnalyzeElement(childTypeName));
                                                _typesInProgress.Remove(childTypeName);
                                            }

                                            parameters.Add(elementType);
                                        }
                                        else if (xmlSchemaObject is XmlSchemaAny)
                                        {
                                            var xmlSchemaAny = xmlSchemaObject as XmlSchemaAny;
                                            // An xs:any wildcard becomes a parameter named after
                                            // the enclosing complex type, with type System.Object.
                                            parameters.Add(new WebMethodParameter(complexType.Name, "System.Object",
                                                xmlSchemaAny.MinOccurs > 0, xmlSchemaAny.MinOccurs));
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a group particle, only a complex content extension
                                    // is read; a complex content restriction adds nothing.
                                    var contentModel = complexType.ContentModel;
                                    if (contentModel != null)
                                    {
                                        // Simple content makes the cast result null, so no
                                        // extension is read.
                                        var extension =
                                            (contentModel as XmlSchemaComplexContent)
                                            ?.Content as XmlSchemaComplexContentExtension;
                                        if (extension != null)
                                        {
                                            // Example: Manager extending Employee yields a
                                            // parameter named base of type Employee that holds
                                            // Employee's members, followed by the elements Manager
                                            // adds.
                                            var baseType = new WebMethodParameter("base", extension.BaseTypeName.Name,
                                                false, decimal.One);

                                            // This recursion into the base type does not go
                                            // through _typesInProgress.
                                            baseType.Elements.AddRange(AnalyzeElement(extension.BaseTypeName.Name));
                                            parameters.Add(baseType);

                                            var extType = extension.Particle as XmlSchemaGroupBase;
                                            if (extType != null)
                                            {
                                                foreach (XmlSchemaObject xmlSchemaObject in extType.Items)
                                                {
                                                    if (xmlSchemaObject is XmlSchemaElement)
                                                    {
                                                        var xmlSchemaElement = xmlSchemaObject as XmlSchemaElement;

                                                        var elementType = new WebMethodParameter(xmlSchemaElement.Name,
                                                            xmlSchemaElement.SchemaTypeName.Name,
                                                            xmlSchemaElement.MinOccurs > 0,
                                                            xmlSchemaElement.MaxOccurs);

                                                        // Uses the same once-per-path guard as the sequence
                                                        // members above.
                                                        var childTypeName = xmlSchemaElement.SchemaTypeName.Name;
                                                        if (_typesInProgress.Add(childTypeName))
                                                        {
                                                            elementType.Elements.AddRange(AnalyzeElement(childTypeName));
                                                            _typesInProgress.Remove(childTypeName);
                                                        }

                                                        parameters.Add(elementType);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (schemaObject is XmlSchemaElement)
                        {
                            var element = schemaObject as XmlSchemaElement;
                            // A top-level element matches by local name, and its inline type or
                            // its named type decides what it yields.
                            if (element.Name.Equals(elementName))
                            {
                                if (element.SchemaType is XmlSchemaSimpleType)
                                {
                                    // An element with an inline simple type yields one optional
                                    // base parameter carrying the local name of SchemaTypeName.
                                    var elementType = new WebMethodParameter("base", element.SchemaTypeName.Name,
                                        false, decimal.One);
                                    parameters.Add(elementType);
                                }
                                else if (element.SchemaType is XmlSchemaComplexType)
                                {
                                    // An inline complex type lists its sequence, choice or all
                                    // members as parameters.
                                    var content = ((XmlSchemaComplexType) element.SchemaType).Particle as XmlSchemaGroupBase;
                                    if (content != null)
                                    {
                                        foreach (XmlSchemaObject xmlSchemaObject in content.Items)
                                        {
                                            if (xmlSchemaObject is XmlSchemaElement)
                                            {
                                                var xmlSchemaElement = xmlSchemaObject as XmlSchemaElement;

                                                var elementType = new WebMethodParameter(xmlSchemaElement.Name,
                                                    xmlSchemaElement.SchemaTypeName.Name,
                                                    xmlSchemaElement.MinOccurs > 0,
                                                    xmlSchemaElement.MaxOccurs);

                                                if (element.Name != elementName)
                                                {
                                                    elementType.Elements.AddRange(AnalyzeElement(xmlSchemaElement.SchemaTypeName.Name));
                                                }
                                                parameters.Add(elementType);
                                            }
                                        }
                                    }
                                }
                                else if (element.SchemaType == null && element.SchemaTypeName != null && !element.SchemaTypeName.Name.Equals(element.Name))
                                {
                                    // An element that only references a named type returns the
                                    // search for that type at once, dropping anything gathered
                                    // earlier in this call. Example: element GetOrder of type
                                    // GetOrderRequest returns the members of GetOrderRequest. When
                                    // the type name equals the element name, there is no redirect;
                                    // the complex-type branch matches a type of that name instead.
                                    return AnalyzeElement(element.SchemaTypeName.Name);
                                }
                            }
                        }
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Turns the parts of a message into a flat parameter array. Parts with neither a type nor
        /// an element add nothing.
        /// </summary>
        private WebMethodParameter[] GetParametersOfMessage(Message message)
        {
            var args = new List<WebMethodParameter>();

            foreach (MessagePart messagePart in message.Parts)
            {
                bool containsType = !messagePart.Type.IsEmpty;
                bool containsElement = !messagePart.Element.IsEmpty;

                var name = messagePart.Name;
                string typeName;

                if (containsType)
                {
                    // A typed part becomes one optional, single-occurrence parameter named after
                    // the part.
                    typeName = messagePart.Type.Name;
                    var type = new WebMethodParameter(name, typeName, false, decimal.One);
                    args.Add(type);
                }
                else if (containsElement)
                {
                    // An element part is replaced by the element's expanded members. The part name
                    // is dropped, and one part can give several parameters or none.
                    typeName = messagePart.Element.Name;
                    args.AddRange(AnalyzeElement(typeName));
                }
            }

            return args.ToArray();
        }

        /// <summary>
        /// Downloads each schema named by an include or import of the description's schemas and
        /// collects them, together with the main schemas, in _externalSchemas.
        /// </summary>
        private void GetExternalSchemas()
        {
            foreach (XmlSchema schema in _types.Schemas)
            {
                // The try covers one schema at a time, so a failure in one schema does not stop
                // the others from being processed.
                try
                {
                    foreach (XmlSchemaObject schemaObject in schema.Includes)
                    {
                        if (schemaObject is XmlSchemaInclude)
                        {
                            // The location is resolved against the schema's target namespace used
                            // as the base URI. This works only when that namespace is an absolute
                            // URI; otherwise the Uri constructor throws and the catch ends this
                            // schema's processing.
                            var u = new Uri(new Uri(schema.TargetNamespace),
                                ((XmlSchemaInclude)schemaObject).SchemaLocation);

                            var client = new System.Net.WebClient();

                            // DTDs are ignored and the reader has no resolver. Only one level is
                            // fetched, because this loop never visits the downloaded schema's own
                            // includes and imports.
                            var xmlSchema = XmlSchema.Read(XmlReader.Create(client.OpenRead(u),
                                new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }), null);

                            _externalSchemas.Add(xmlSchema);
                        }
                        else if (schemaObject is XmlSchemaImport)
                        {
                            // Imports are handled the same way as includes; the import's namespace
                            // attribute is not used.
                            var u = new Uri(new Uri(schema.TargetNamespace),
                                ((XmlSchemaImport)schemaObject).SchemaLocation);

                            var client = new System.Net.WebClient();

                            var xmlSchema = XmlSchema.Read(XmlReader.Create(client.OpenRead(u),
                                new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }), null);

                            _externalSchemas.Add(xmlSchema);
                        }
                    }
                    // Reached only when every include and import of this schema was read. An
                    // exception leaves this main schema out, but keeps any schemas downloaded for
                    // it before the failure.
                    _externalSchemas.Add(schema);
                }
                catch
                {
                    //Dont do anything as we still have the main schema, just not any imports
                }
            }
        }
    }
}
