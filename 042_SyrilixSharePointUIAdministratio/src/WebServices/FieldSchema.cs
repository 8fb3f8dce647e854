/*
 * Reads one SharePoint field definition (a Field XML element) into typed properties that describe
 * its kind, limits, choices, defaults and the .NET types used for its values. Both parameterised
 * constructors run the same pipeline. First the attributes are copied into properties. Then a .NET
 * type is chosen from FieldType, the updatable flag is set, and child elements supply choices and
 * defaults. Last, calculated fields take on the type of their result. Every step reads the private
 * node, so Load or the XmlNode constructor must set it before ExtractProperties runs, and missing
 * attributes fall back to fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.WebServices
{
    public class FieldSchema
    {
        /// <summary>
        /// The Field element that every extraction step reads; it stays null until Load runs or the
        /// XmlNode constructor assigns it, and ExtractProperties throws while it is null.
        /// </summary>
        private XmlNode _node;
        /// <summary>
        /// After construction, a calculated field holds its result type here instead of Calculated;
        /// IsCalculated keeps the original fact.
        /// </summary>
        public SPFieldType FieldType { get; set; }
        public SPFieldType ResultType { get; set; }
        public string ResultTypeAsString { get; set; }
        /// <summary>
        /// Type that values are converted to: int, double, decimal, DateTime or bool, string for
        /// everything else, and null when FieldType is Error.
        /// </summary>
        public System.Type NetType { get; set; }
        /// <summary>
        /// Type SharePoint uses for the stored value, e.g. SPFieldUserValueCollection for a
        /// multi-user field; null when the element has no Type attribute.
        /// </summary>
        public System.Type OriginalType { get; set; }
        public bool Required { get; set; }
        public bool EnforceUniqueValues { get; set; }
        public bool Multi { get; set; }
        public bool ReadOnly { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// -1 when the Decimals attribute is absent; GetTypeFromField maps -1 to double and 0 to
        /// int.
        /// </summary>
        public int Decimals { get; set; }
        public int MaxLength { get; set; }
        public int CalType { get; set; }
        public bool RichText { get; set; }
        public string Format { get; set; }
        public bool FillInChoice { get; set; }
        public string InternalName { get; set; }
        public string InternalNameDecoded { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string RichTextMode { get; set; }
        public string DefaultValue { get; set; }
        public string DefaultFormula { get; set; }
        public List<string> Choices { get; set; }
        public int NumberOfLines { get; set; }
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
        public bool Percentage { get; set; }
        public bool IsolateStyles { get; set; }
        public bool IsCalculated { get; set; }
        public bool IsNotUpdatable { get; set; }

        /// <summary>
        /// Leaves every property at its default. Callers must then use Load, ExtractProperties and
        /// SetCorrespondingType themselves, because the choice, default and calculated-type steps
        /// are private and run only from the other constructors.
        /// </summary>
        public FieldSchema()
        {
        }

        /// <summary>
        /// ExtractProperties must come first because every later step reads its properties.
        /// SetUpdatableStatus runs before AdjustType, so a calculated field's status is judged
        /// while FieldType is still Calculated. AdjustType runs last because it overwrites
        /// FieldType, OriginalType and NetType.
        /// </summary>
        public FieldSchema(string fieldXml)
        {            
            Load(fieldXml);
            ExtractProperties();
            SetCorrespondingType();
            SetUpdatableStatus();
            GetChoicesAndDefault();
            AdjustType();
        }

        /// <summary>
        /// Same pipeline as the string constructor, but it reads the caller's node directly instead
        /// of parsing text.
        /// </summary>
        public FieldSchema(XmlNode node)
        {
            _node = node;
            ExtractProperties();
            SetCorrespondingType();
            SetUpdatableStatus();
            GetChoicesAndDefault();
            AdjustType();
        }

        public void Load(string schema)
        {
            // Null and empty strings are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(schema)) throw new ArgumentNullException("schema");
            using (var xmlStringReader = new StringReader(schema))
            {
                var xmlTextReader = new XmlTextReader(xmlStringReader);
                // With no XmlResolver, external resources referenced by the text are not fetched.
                xmlTextReader.XmlResolver = null;
                var xmlDocument = new XmlDocument();
                // Only the first node in the text is read; any trailing content is not parsed.
                _node = xmlDocument.ReadNode(xmlTextReader);
            }
        }

        public void ExtractProperties()
        {
            if (_node == null) throw new ArgumentNullException("_node");

            // Boolean attributes go through Convert.ToBoolean. It accepts 'TRUE' or 'false' in any
            // case but throws FormatException for values such as '1'. A missing attribute means
            // false.
            Multi = _node.Attributes["Mult"] != null && Convert.ToBoolean(_node.Attributes["Mult"].Value);
            Required = _node.Attributes["Required"] != null && Convert.ToBoolean(_node.Attributes["Required"].Value);
            EnforceUniqueValues = _node.Attributes["EnforceUniqueValues"] != null && Convert.ToBoolean(_node.Attributes["EnforceUniqueValues"].Value);
            // Integer attributes are parsed with the current culture; e.g. Decimals="2" gives 2
            // and a missing one gives -1.
            Decimals = _node.Attributes["Decimals"] != null ? Convert.ToInt32(_node.Attributes["Decimals"].Value) : -1;
            CalType = _node.Attributes["CalType"] != null ? Convert.ToInt32(_node.Attributes["CalType"].Value) : -1;
            // MaxLength defaults to 255 and NumLines to 6 when absent, while Max and Min become
            // NaN and are parsed with the invariant culture.
            MaxLength = _node.Attributes["MaxLength"] != null ? Convert.ToInt32(_node.Attributes["MaxLength"].Value) : 255;
            RichText = _node.Attributes["RichText"] != null && Convert.ToBoolean(_node.Attributes["RichText"].Value);
            Format = _node.Attributes["Format"] != null ? Convert.ToString(_node.Attributes["Format"].Value) : string.Empty;
            FillInChoice = _node.Attributes["FillInChoice"] != null && Convert.ToBoolean(_node.Attributes["FillInChoice"].Value);
            InternalName = _node.Attributes["Name"] != null ? Convert.ToString(_node.Attributes["Name"].Value) : string.Empty;
            InternalNameDecoded = DecodeFieldName(InternalName);
            DisplayName = _node.Attributes["DisplayName"] != null ? Convert.ToString(_node.Attributes["DisplayName"].Value) : string.Empty;
            Description = _node.Attributes["Description"] != null ? Convert.ToString(_node.Attributes["Description"].Value) : string.Empty;
            RichTextMode = _node.Attributes["RichTextMode"] != null ? Convert.ToString(_node.Attributes["RichTextMode"].Value) : string.Empty;
            ResultTypeAsString = _node.Attributes["ResultType"] != null ? Convert.ToString(_node.Attributes["ResultType"].Value) : string.Empty;
            // A missing ResultType yields Error, which AdjustType would copy into FieldType for a
            // calculated field, leaving its NetType null.
            ResultType = string.IsNullOrEmpty(ResultTypeAsString) ? SPFieldType.Error : ConvertToFieldType(ResultTypeAsString);
            MaxValue = _node.Attributes["Max"] != null ? Convert.ToDouble(_node.Attributes["Max"].Value, CultureInfo.InvariantCulture) : double.NaN;
            MinValue = _node.Attributes["Min"] != null ? Convert.ToDouble(_node.Attributes["Min"].Value, CultureInfo.InvariantCulture) : double.NaN;
            Percentage = _node.Attributes["Percentage"] != null && Convert.ToBoolean(_node.Attributes["Percentage"].Value);
            NumberOfLines = _node.Attributes["NumLines"] != null ? Convert.ToInt32(_node.Attributes["NumLines"].Value) : 6;
            ReadOnly = _node.Attributes["ReadOnly"] != null && Convert.ToBoolean(_node.Attributes["ReadOnly"].Value);
            Hidden = _node.Attributes["Hidden"] != null && Convert.ToBoolean(_node.Attributes["Hidden"].Value);
            // Unlike the other flags, IsolateStyles is true when the attribute is missing.
            IsolateStyles = _node.Attributes["IsolateStyles"] != null ? Convert.ToBoolean(_node.Attributes["IsolateStyles"].Value) : true;
            FieldType = _node.Attributes["Type"] != null ? ConvertToFieldType(_node.Attributes["Type"].Value) : SPFieldType.Error;
            // OriginalType is chosen from the raw Type text, so LookupMulti still gets a
            // collection type even though FieldType collapses it to Lookup. Multi must already be
            // set above, because the User case reads it.
            OriginalType = _node.Attributes["Type"] != null ? GetOriginalType(_node.Attributes["Type"].Value) : null;
            IsCalculated = FieldType == SPFieldType.Calculated;
        }

        public static string DecodeFieldName(string encodedString)
        {
            // Reverses XML name escaping, e.g. 'My_x0020_Field' becomes 'My Field'.
            return XmlConvert.DecodeName(encodedString);
        }

        private void AdjustType()
        {
            // Example: a Calculated field with ResultType 'Number' and Decimals 0 ends with
            // FieldType Number, OriginalType double and NetType int.
            if (IsCalculated)
            {
                FieldType = ResultType;
                // The enum names match the strings GetOriginalType switches on, so Number,
                // DateTime, Boolean, URL and User map back to their value types.
                OriginalType = GetOriginalType(FieldType.ToString());
                NetType = GetTypeFromField();
            }
        }

        public void SetCorrespondingType()
        {
            NetType = GetTypeFromField();
        }

        /// <summary>
        /// Retrieves the .Net type correaponding with the sp field
        /// </summary>
        /// <returns></returns>
        private System.Type GetTypeFromField()
        {
            // Example: Number with Decimals 0 gives int, with no Decimals attribute (-1) gives
            // double, and with any other value such as 2 gives decimal.
            switch (FieldType)
            {
                case SPFieldType.Error:
                    return null;
                case SPFieldType.Number:
                    if (Decimals == 0) return typeof(int);
                    if (Decimals == -1) return typeof(double);
                    return typeof(decimal);
                case SPFieldType.DateTime:
                    return typeof(DateTime);
                case SPFieldType.Boolean:
                    return typeof(bool);
                case SPFieldType.Lookup:
                    //For the property consumer, the consuming end, you could not use the Original Type, so must return string
                    return typeof(string);
                case SPFieldType.Note:
                case SPFieldType.Choice:
                case SPFieldType.User:
                case SPFieldType.Text:
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Converts the fieldvalue to type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static SPFieldType ConvertToFieldType(object value)
        {
            if (value == null) return SPFieldType.Error;

            // Matching is case-sensitive. A non-string argument becomes null through the as-cast
            // and, like any unlisted name, falls through to Text.
            string strValue = value as string;
            switch (strValue)
            {
                case "Number": return SPFieldType.Number;
                case "Text": return SPFieldType.Text;
                case "Note": return SPFieldType.Note;
                case "DateTime": return SPFieldType.DateTime;
                case "Choice": return SPFieldType.Choice;
                case "Boolean": return SPFieldType.Boolean;
                case "Lookup": return SPFieldType.Lookup;
                case "LookupMulti": return SPFieldType.Lookup;
                case "User": return SPFieldType.User;
                case "Currency": return SPFieldType.Currency;
                // Attachments and Computed map to Error and taxonomy fields to Invalid, both of
                // which SetUpdatableStatus treats as not updatable.
                case "Attachments": return SPFieldType.Error;
                case "TaxonomyFieldType": return SPFieldType.Invalid;
                case "URL": return SPFieldType.URL;
                case "Calculated": return SPFieldType.Calculated;
                case "Computed": return SPFieldType.Error;
                case "Error": return SPFieldType.Error;
            }
            return SPFieldType.Text;
        }

        /// <summary>
        /// Gets the original sp field value type for the given field type name.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private System.Type GetOriginalType(object value)
        {
            // Currency shares double with Number; any unlisted name, including Text, Note and
            // Choice, maps to string.
            if (value == null) return null;
            string strValue = value as string;
            switch (strValue)
            {
                case "Number":
                case "Currency":
                    return typeof(double);
                case "DateTime":
                    return typeof(DateTime);
                case "Boolean":
                    return typeof(bool);
                case "Lookup":
                    return typeof(SPFieldLookupValue);
                case "LookupMulti":
                    return typeof(SPFieldLookupValueCollection);
                case "User":
                    if (Multi) return typeof(SPFieldUserValueCollection);
                    return typeof(SPFieldUserValue);
                case "URL":
                    return typeof(SPFieldUrlValue);
            }
            return typeof(string);
        }

        /// <summary>
        /// Gets the (multiple) choices and default value for a field
        /// </summary>
        private void GetChoicesAndDefault()
        {
            // Element names are compared case-insensitively. A later Default or DefaultFormula
            // child overwrites an earlier one, while every CHOICES child appends to the same list.
            // Choices stays null when there is no CHOICES element.
            if (!_node.HasChildNodes) return;
            foreach (XmlNode childNode in _node.ChildNodes)
            {
                if (childNode.Name.Equals("Default", StringComparison.InvariantCultureIgnoreCase))
                {
                    // InnerXml keeps markup escaped, so a default of 'A & B' is stored as 'A &amp;
                    // B'.
                    DefaultValue = childNode.InnerXml;
                }
                if (childNode.Name.Equals("DefaultFormula", StringComparison.InvariantCultureIgnoreCase))
                {
                    DefaultFormula = childNode.InnerXml;
                }

                if (childNode.Name.Equals("CHOICES", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (Choices == null) Choices = new List<string>();
                    foreach (XmlNode choice in childNode.ChildNodes)
                    {
                        Choices.Add(choice.InnerXml);
                    }
                }
            }
        }

        /// <summary>
        /// Sets property IsNotUpdatable based on the readonly, hidden or specifieldfieldtype
        /// </summary>
        private void SetUpdatableStatus()
        {
            // True for read-only or hidden fields, and for types mapped to Error or Invalid, such
            // as Attachments, Computed, taxonomy fields or a field without a Type attribute.
            IsNotUpdatable = (ReadOnly || Hidden || FieldType == SPFieldType.Error) || FieldType == SPFieldType.Invalid;
        }
    }
}
