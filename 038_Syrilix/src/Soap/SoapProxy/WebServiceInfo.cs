/*
 * Reads a WSDL service description into a collection of method descriptions whose input and output
 * parameters form trees built from message parts and XML schemas. The constructor takes the name
 * of the first service and gathers the inline schemas together with the schemas they include or
 * import, which are downloaded over the network. It then walks that service's ports through
 * binding and port type to their operations. Each new operation name becomes one WebMethodInfo.
 * Its message parts are expanded by AnalyzeElement, which searches the schemas by local name and
 * marks restrictions and extensions with parameters named base; SoapWSProxy relies on that name
 * when it turns these trees into columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Syrilix.Soap.SoapProxy
{
  internal class WebServiceInfo
  {
    private readonly ServiceDescription _serviceDescription;
    /// <summary>
    /// Holds the inline schemas plus every schema downloaded from their include and import
    /// locations; AnalyzeElement searches these after the inline ones.
    /// </summary>
    private readonly XmlSchemas _externalSchemas = new XmlSchemas();
    /// <summary>
    /// Replaced in the constructor by the result of GetWebServiceMethodInfos.
    /// </summary>
    private readonly WebMethodInfoCollection _webMethods = new WebMethodInfoCollection();
    private string _serviceName = "";
    private BindingCollection _bindColl;
    private PortTypeCollection _portTypeColl;
    private MessageCollection _messageColl;
    private Types _types;
    private XmlSchemas _schemas;
    /// <summary>
    /// Type names being expanded on the current recursion path of AnalyzeElement; a name is removed
    /// after its expansion, so the same type can still be expanded elsewhere in the tree.
    /// </summary>
    private readonly HashSet<string> _typesInProgress = new HashSet<string>();

    public WebMethodInfoCollection WebMethods { get { return _webMethods; } }
    public string ServiceName { get { return _serviceName; } }
    public ServiceDescription ServiceDescription { get { return _serviceDescription; } }


    public WebServiceInfo(ServiceDescription serviceDescription)
    {
      _serviceDescription = serviceDescription;
      // All parsing, including the schema downloads, happens during construction.
      _webMethods = GetWebServiceMethodInfos();
    }

    private WebMethodInfoCollection GetWebServiceMethodInfos()
    {
      var webMethodInfos = new WebMethodInfoCollection();

      // Only the first service is used, both for the name and for the ports below.
      if (string.IsNullOrEmpty(_serviceName) && _serviceDescription.Services != null && _serviceDescription.Services.Count > 0)
        _serviceName = _serviceDescription.Services[0].Name;

      _bindColl = _serviceDescription.Bindings;
      _portTypeColl = _serviceDescription.PortTypes;
      _messageColl = _serviceDescription.Messages;
      _types = _serviceDescription.Types;
      _schemas = _types.Schemas;

      GetExternalSchemas();

      foreach (Port port in _serviceDescription.Services[0].Ports)
      {
        string portName = port.Binding.Name;
        Binding binding = _bindColl[portName];
        // Bindings and port types are looked up by local name; the namespace of the qualified name
        // is not used.
        foreach (Operation operation in _portTypeColl[binding.Type.Name].Operations)
        {
          // When several ports lead to operations with the same name, for instance one port type
          // bound for two protocols, only the first is kept.
          if (!webMethodInfos.Contains(operation.Name))
          {
            WebMethodInfo webMethodInfo = WebMethodInfo(operation);
            webMethodInfos.Add(webMethodInfo);
          }
        }
      }
      return webMethodInfos;
    }

    /// <summary>
    /// Builds one method description from the input and output messages of an operation; the input
    /// message must exist or this throws, and a missing output message gives no output parameters.
    /// </summary>
    private WebMethodInfo WebMethodInfo(Operation operation)
    {
      OperationMessageCollection operationMessageCollection = operation.Messages;
      OperationInput operationInput = operationMessageCollection.Input;
      OperationOutput operationOutput = operationMessageCollection.Output;

      string inputName = operationInput.Message.Name;
      string outputName = operationOutput != null ? operationOutput.Message.Name : null;

      // Messages are also looked up by local name.
      Message messageInput = _messageColl[inputName];
      WebMethodParameter[] inputParameters = GetParametersOfMessage(messageInput);
      Message messageOutput = operationOutput != null ? _messageColl[outputName] : null;
      WebMethodParameter[] outputParameters = operationOutput != null ? GetParametersOfMessage(messageOutput) : new WebMethodParameter[0];

      //generate the WebMethodInfo object
      return new WebMethodInfo(operation.Name, inputParameters, outputParameters);
    }

    /// <summary>
    /// Returns the parameters found for a type or element name, searching the schemas in order and
    /// stopping at the first schema that yields any. Complex types list their member elements, and
    /// each member is expanded through its own type. An extension adds a base parameter holding the
    /// base type's members ahead of its own members.
    /// </summary>
    private List<WebMethodParameter> AnalyzeElement(string elementName)
    {
      var parameters = new List<WebMethodParameter>();

      XmlSchemas schemas = _schemas;
      foreach (XmlSchema schema in _externalSchemas)
        schemas.Add(schema);

      foreach (XmlSchema schema in schemas)
      {
        // Within one schema every matching item adds parameters; only the later schemas are
        // skipped.
        if (parameters.Count != 0) 
          continue;

        foreach (XmlSchemaObject xso in schema.Items)
        {
          if (xso is XmlSchemaSimpleType)
          {
            var simpleType = xso as XmlSchemaSimpleType;
            // Only a simple type with the looked-up name and restriction content yields a parameter.
            var simpleRestricType = simpleType.Content as XmlSchemaSimpleTypeRestriction;
            if (simpleType.Name.Equals(elementName) && simpleRestricType != null)
            {
              // The restriction's base type becomes the base parameter's type, which
              // ParameterToTableColumns then uses as the parent's column type.
              var parameter = new WebMethodParameter("base", simpleRestricType.BaseTypeName.Name, false, 1);
              parameters.Add(parameter);
            }
          }
          else if (xso is XmlSchemaComplexType)
          {
            var complexType = xso as XmlSchemaComplexType;
            if (complexType.Name.Equals(elementName))
            {
              // Sequence, choice and all particles are handled alike by listing their members.
              var sequence = complexType.Particle as XmlSchemaGroupBase;
              if (sequence != null)
              {
                foreach (XmlSchemaObject xsoSeq in sequence.Items)
                {
                  if (xsoSeq is XmlSchemaElement)
                  {
                    var element = xsoSeq as XmlSchemaElement;
                    var parameter = new WebMethodParameter(element.Name, element.SchemaTypeName.Name,
                      element.MinOccurs > 0, element.MaxOccurs);
                    // A type is expanded only once on the current path, so a recursive type ends.
                    if (_typesInProgress.Add(element.SchemaTypeName.Name))
                    {
                      parameter.Elements.AddRange(AnalyzeElement(element.SchemaTypeName.Name));
                      _typesInProgress.Remove(element.SchemaTypeName.Name);
                    }
                    parameters.Add(parameter) ;
                  }
                  else if (xsoSeq is XmlSchemaAny)
                  {
                    var element  = xsoSeq as XmlSchemaAny;
                    // A wildcard member is named after its complex type; System.Object is a full
                    // CLR name, so Type.GetType can resolve it for the column.
                    parameters.Add(new WebMethodParameter(complexType.Name, "System.Object", element.MinOccurs > 0, element.MinOccurs));
                  }
                }
              }
              else
              {
                XmlSchemaContentModel xscm = complexType.ContentModel;
                if (xscm != null)
                {
                  // Only complex content with an extension is handled; restrictions and simple
                  // content add nothing.
                  var xsce = (xscm as XmlSchemaComplexContent)?.Content as XmlSchemaComplexContentExtension;
                  if (xsce != null)
                  {
                    var parameter = new WebMethodParameter("base", xsce.BaseTypeName.Name, false, 1);
                    parameter.Elements.AddRange(AnalyzeElement(xsce.BaseTypeName.Name));
                    parameters.Add(parameter);
                    var pSequence = xsce.Particle as XmlSchemaGroupBase;
                    if (pSequence != null)
                    {
                      foreach (XmlSchemaObject pXso in pSequence.Items)
                      {
                        if (pXso is XmlSchemaElement)
                        {
                          var element = pXso as XmlSchemaElement;
                          var pParameter = new WebMethodParameter(element.Name, element.SchemaTypeName.Name, element.MinOccurs > 0, element.MaxOccurs);
                          if (_typesInProgress.Add(element.SchemaTypeName.Name))
                          {
                            pParameter.Elements.AddRange(AnalyzeElement(element.SchemaTypeName.Name));
                            _typesInProgress.Remove(element.SchemaTypeName.Name);
                          }
                          parameters.Add(pParameter);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
          else if (xso is XmlSchemaElement)
          {
            var element = xso as XmlSchemaElement;
            // A matching element whose named type differs from its own name returns the analysis
            // of that type at once, discarding anything gathered so far.
            if (element.Name.Equals(elementName))
            {
              if (element.SchemaType is XmlSchemaSimpleType)
              {
                var parameter = new WebMethodParameter("base", element.SchemaTypeName.Name, false, 1);
                parameters.Add(parameter);
              }
              else if (element.SchemaType is XmlSchemaComplexType)
              {
                var sequence = ((XmlSchemaComplexType)element.SchemaType).Particle as XmlSchemaGroupBase;
                if (sequence != null)
                {
                  foreach (XmlSchemaObject cxso in sequence.Items)
                  {
                    if (cxso is XmlSchemaElement)
                    {
                      var tmp = cxso as XmlSchemaElement;
                      var parameter = new WebMethodParameter(tmp.Name, tmp.SchemaTypeName.Name, tmp.MinOccurs > 0,
                        tmp.MaxOccurs);
                      // Children are expanded unless their type has the name being analyzed, which
                      // would lead back to this element.
                      if (tmp.SchemaTypeName.Name != elementName)
                        parameter.Elements.AddRange(AnalyzeElement(tmp.SchemaTypeName.Name));
                      parameters.Add(parameter);
                    }
                  }
                }
              }
              else if (element.SchemaType == null  && element.SchemaTypeName != null && !element.SchemaTypeName.Name.Equals(element.Name))
                return AnalyzeElement(element.SchemaTypeName.Name);
            }
          }
        }
      }
      return parameters;
    }

    /// <summary>
    /// A part with a type gives one flat, unexpanded parameter named after the part. A part with an
    /// element is replaced by that element's contents from AnalyzeElement, so the element's own
    /// name does not appear. A part with neither adds nothing.
    /// </summary>
    private WebMethodParameter[] GetParametersOfMessage(Message message)
    {
      var parameters = new List<WebMethodParameter>();
      foreach (MessagePart messagePart in message.Parts)
      {
        string parameterName = messagePart.Name;
        string parameterType;
        if (!messagePart.Type.IsEmpty)
        {
          var parameterOutputPartType = messagePart.Type;
          parameterType = parameterOutputPartType.Name;
          WebMethodParameter p = new WebMethodParameter(parameterName, parameterType, false, 1);
          parameters.Add(p);
        }
        else if (!messagePart.Element.IsEmpty)
        {
          parameterType = messagePart.Element.Name;
          parameters.AddRange(AnalyzeElement(parameterType));
        }
      }
      return parameters.ToArray();
    }

    /// <summary>
    /// Resolves each include and import location against the schema's target namespace, used as a
    /// base URI, downloads that schema, and then adds the inline schema itself. Any exception stops
    /// that schema silently, leaving it and its remaining references out, while schemas already
    /// added stay.
    /// </summary>
    private void GetExternalSchemas()
    {
      foreach (XmlSchema schema in _types.Schemas)
      {
        try
        {
          //Process imported schemas        
          foreach (XmlSchemaObject itm in schema.Includes)
          {
            if (itm is XmlSchemaInclude)
            {
              Uri schemaUri = new Uri(new Uri(schema.TargetNamespace), ((XmlSchemaInclude)itm).SchemaLocation);
              XmlSchema importedSchema = ReadSchema(schemaUri);
              _externalSchemas.Add(importedSchema);
            }
            else if (itm is XmlSchemaImport)
            {
              Uri schemaUri = new Uri(new Uri(schema.TargetNamespace), ((XmlSchemaImport)itm).SchemaLocation);
              XmlSchema importedSchema = ReadSchema(schemaUri);
              _externalSchemas.Add(importedSchema);
            }
          }
          _externalSchemas.Add(schema);
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// DTDs are parsed but with no resolver, so external references are not fetched. With a null
    /// validation handler, XmlSchema.Read throws on schema errors, and GetExternalSchemas swallows
    /// them.
    /// </summary>
    private static XmlSchema ReadSchema(Uri schemaUri)
    {
      var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
      using (var webCli = new WebClient())
      using (var stream = webCli.OpenRead(schemaUri))
      using (var reader = XmlReader.Create(stream, settings))
      {
        return XmlSchema.Read(reader, null);
      }
    }
  }
}
