/*
 * Describes one parameter of a web method: its name, a .NET type name derived from the schema
 * type, whether it is required, and its maximum occurrence. Nested child parameters go in
 * Elements, which starts empty. ConvertDataType maps the schema type name to the .NET type name.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Soap.SoapProxy
{
  public class WebMethodParameter
  {
    public readonly string Name;
    public readonly string Type;
    public readonly bool IsRequired;
    public readonly bool IsMultiOccurrence;
    public readonly decimal MaxOccurs;
    public List<WebMethodParameter> Elements;

    public WebMethodParameter(string name, string type, bool isRequired = false, decimal maxOccurs = 1)
    {
      Elements = new List<WebMethodParameter>();
      Name = name;
      Type = ConvertDataType(type);
      IsRequired = isRequired;
      // Only a maxOccurs above 1 marks the parameter as repeating; the default of 1 does not.
      IsMultiOccurrence = maxOccurs > 1;
      MaxOccurs = maxOccurs;
    }

    private string ConvertDataType(string type)
    {
      var convertedType = type;
      // Names Type.GetType cannot resolve fall back to System.Object unless the switch below maps
      // them. "int" fails to resolve, then becomes System.Int32. "System.Guid" resolves and stays
      // as given, while an unknown name stays System.Object.
      if (System.Type.GetType(type, false) == null)
      {
        convertedType = "System.Object";
      }

      // The match ignores case, and a matching case overrides whatever the lookup above produced.
      switch (type.ToLower())
      {
        case "boolean":
          convertedType = "System.Boolean";
          break;
        case "datetime":
        case "timeinstant":
          convertedType = "System.DateTime";
          break;
        case "decimal":
          convertedType = "System.Decimal";
          break;
        case "double":
          convertedType = "System.Double";
          break;
        case "enum":
          convertedType = "System.Enum";
          break;
        case "float":
          convertedType = "System.Single";
          break;
        case "integer":
        case "int":
          convertedType = "System.Int32";
          break;
        case "long":
          convertedType = "System.Int64";
          break;
        case "short":
          convertedType = "System.Int16";
          break;
        case "string":
          convertedType = "System.String";
          break;
        case "unsignedint":
          convertedType = "System.UInt32";
          break;
        case "unsignedlong":
          convertedType = "System.UInt64";
          break;
        case "unsignedshort":
          convertedType = "System.UInt16";
          break;
      }

      return convertedType;
    }
  }
}
