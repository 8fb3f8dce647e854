namespace bj220w
{
  /// <summary>
  /// Formatter for the XML_EXTRACT Function.  This function returns the results of parsing an XML
  /// document using an XPath expression.
  /// </summary>
  internal class XmlExtractFunction : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='XML_EXTRACT(xml, xpath [, separator])' " + "desc='Extracts an XML document using the specified XPath to flatten the XML. A comma is used" + 
      " to separate the outputs by default, but this can be changed by specifying the third " + "parameter.'>" + "<ns prefix=SqlString         name=http://www.formatters.example/formatters/string />" + "<input " + "name='xml' desc='The XML document to extract.' required='true'/><input name='xpath' desc='The XPath" + " used to select the nodes. The nodes selected will be returned in a token-separated list.' " + "required='true'/><input name='separator' desc='The optional token used to separate the items in the " + 
      "flattened response. If this is not specified, the separator will be a comma.' default=','/>" +  "<output desc='The result of adding the specified parameter value to the attribute value.' " + 
      "xsi:type='string'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the XML_EXTRACT function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      string retVal;

      // The error is reported under the name FLATTENXML, not XML_EXTRACT.
      if ( args.Length < 2)
      {
        throw FunctionErrors.O("FLATTENXML", "You must set at least two parameters.");
      }

      // The XML document goes to the extractor as the input value, and the XPath plus the optional
      // separator go as its arguments, in their original order.
      string[] remainingArgs = new string[args.Length - 1];
      for ( int i = 1; i < args.Length; i++)
      {
        remainingArgs[i - 1] = args[i];
      }

      retVal = xmlExtractor.eu( args[0], remainingArgs);

      return retVal;
    }

    /// <summary>
    /// One static extractor serves every call.
    /// </summary>
    private static NTj xmlExtractor = new NTj();
  }
}
