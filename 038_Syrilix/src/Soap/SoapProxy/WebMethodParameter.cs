/*
 * Describes one web method parameter or nested element: its name, its .NET type name, whether it
 * is required and how often it may occur. Elements holds child parameters and stays mutable after
 * construction, unlike the other fields.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Soap.SoapProxy
{
    class WebMethodParameter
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
            // Only a maximum above one marks repetition; the default of 1 and any lower value give
            // false.
            IsMultiOccurrence = maxOccurs > 1;
            MaxOccurs = maxOccurs;
        }

        /// <summary>
        /// Converts the incoming type string to a valid System type.
        /// </summary>
        private string ConvertDataType(string type)
        {
            // The switch below overrides the fallback, so "int" first becomes System.Object
            // because Type.GetType cannot resolve it, then System.Int32.
            string _converted = type;

            // Any name that resolves, such as "System.Guid", is kept as given; an unresolvable
            // name such as "xyz" with no case below ends as System.Object.
            if (System.Type.GetType(type, false) == null)
                _converted = "System.Object";

            // Matching ignores case, so "Boolean" and "boolean" both map to System.Boolean.
            switch (type.ToLower())
            {
                case "boolean":
                    _converted = "System.Boolean";
                    break;
                case "datetime":
                // Both spellings map to DateTime.
                case "timeinstant":
                    _converted = "System.DateTime";
                    break;
                case "decimal":
                    _converted = "System.Decimal";
                    break;
                case "double":
                    _converted = "System.Double";
                    break;
                case "enum":
                    _converted = "System.Enum";
                    break;
                case "float":
                    _converted = "System.Single";
                    break;
                case "integer":
                // Both "integer" and "int" map to the 32-bit type.
                case "int":
                    _converted = "System.Int32";
                    break;
                case "long":
                    _converted = "System.Int64";
                    break;
                case "short":
                    _converted = "System.Int16";
                    break;
                case "string":
                    _converted = "System.String";
                    break;
                case "unsignedint":
                    _converted = "System.UInt32";
                    break;
                case "unsignedlong":
                    _converted = "System.UInt64";
                    break;
                case "unsignedshort":
                    _converted = "System.UInt16";
                    break;
            }

            return _converted;
        }
    }
}
