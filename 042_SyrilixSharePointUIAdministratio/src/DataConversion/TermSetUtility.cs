/*
 * Converts SharePoint managed metadata values for the columns of one term set, using a term set
 * XML document that is parsed once in the constructor. GetValue turns a stored value into readable
 * label paths; labels within a path are joined by ';' and several terms by '|'.
 * GetValueFormattedForHiddenField produces "x|y" items joined by ';'. GetTaxonomyObject works in
 * the other direction: it turns label paths into client object dictionaries marked by
 * "_ObjectType_". It finds each term id by matching labels in the XML and falls back to the parent
 * path when a label is ambiguous. Lookup failures are raised as exceptions naming the column's
 * display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    public class TermSetUtility
    {
        private const string LOOKUP_PAIR_SEPARATOR = ";#";
        private const char PIPE_SEPARATOR = '|';
        /// <summary>
        /// The term set elements (T, LS, TL, TMS, TM) are looked up in this namespace; elements in
        /// any other namespace are never matched.
        /// </summary>
        private readonly XNamespace NAMESPACE = (XNamespace) "http://schemas.microsoft.com/sharepoint/taxonomy/soap/";
        private readonly XElement _termSetElement;
        private readonly string _displayName;

        #region Interface

        public TermSetUtility(string termSet, string displayname)
        {
            // XElement.Parse throws on malformed XML, so a bad term set fails at construction
            // rather than on first use.
            _termSetElement = XElement.Parse(termSet);
            _displayName = displayname;
        }

        /// <summary>
        /// Picks an overload by runtime type. Any other type, including null, gives an empty
        /// string.
        /// </summary>
        public object GetValue(object value)
        {
            if (value is Dictionary<string, object>)
            {
                return GetValue((Dictionary<string, object>) value);
            }
            else if (value is object[])
            {
                return GetValue((IEnumerable<object>)(object[])value);
            }
            else if (value is string)
            {
                return GetValue((string)value);
            }

            return string.Empty;
        }

        private object GetValue(string value)
        {
            // Takes the text after the first '|'; with no '|', IndexOf gives -1, so the whole
            // string is used. For example, "x|abc" looks up "abc".
            string termId = value.Substring((value.IndexOf(PIPE_SEPARATOR) + 1));
            return GetTermsLabelPath(termId);
        }

        private object GetValue(IEnumerable<object> fieldValues)
        {
            string result = string.Empty;

            // Each element is cast to string, so a non-string element throws. For two values with
            // paths "A;B" and "C", the result is "A;B|C".
            foreach (string fieldValue in fieldValues)
            {
                string termId = fieldValue.Substring(fieldValue.IndexOf('|') + 1);
                result += GetTermsLabelPath(termId) + "|";
            }

            return result.TrimEnd(PIPE_SEPARATOR);
        }

        private object GetValue(Dictionary<string, object> value)
        {
            string result = string.Empty;

            // Only the single and collection object types are handled. A collection whose
            // "_Child_Items_" is not an object[], or any other shape, reaches the exception below.
            if (IsSingleValue(value))
            {
                return GetTermsLabelPath((string)value["TermGuid"]);
            }
            if (IsMultiValue(value))
            {
                object[] items = value["_Child_Items_"] as object[];
                if (items != null)
                {
                    foreach (object item in items)
                    {
                        Dictionary<string, object> taxonomyObj = item as Dictionary<string, object>;
                        result += GetTermsLabelPath((string)taxonomyObj["TermGuid"]) + "|";
                    }

                    return result.TrimEnd(PIPE_SEPARATOR);
                }
            }

            throw new Exception(string.Format("Could not read managed metadata message from colum '{0}'.", _displayName));
        }

        /// <summary>
        /// Only dictionaries and object arrays are formatted; strings and other types give an empty
        /// string.
        /// </summary>
        public string GetValueFormattedForHiddenField(object value)
        {
            if (value is Dictionary<string, object>)
            {
                return GetValueFormattedForHiddenField((Dictionary<string, object>) value);
            }
            else if (value is object[])
            {
                return GetValueFormattedForHiddenField((object[]) value);
            }
            return string.Empty;
        }

        private string GetValueFormattedForHiddenField(Dictionary<string, object> value)
        {
            if (IsSingleValue(value))
            {
                // Concatenating the object values gives "Label|TermGuid" for a single term.
                return value["Label"] + "|" + value["TermGuid"];
            }
             if (IsMultiValue(value))
            {
                return GetMultiValueFormattedForHiddenField(value);
             }

            return string.Empty;
        }

        private static string GetValueFormattedForHiddenField(object[] values)
        {
            string result = string.Empty;

            foreach (string value in values)
            {
                string termId;
                string termLabelPath;

                if (value.Contains(LOOKUP_PAIR_SEPARATOR))
                {
                    // Each element must be a string containing '|', or Substring throws. With
                    // ";#", the part between ";#" and '|' comes first: "a;#b|c" gives "b" and "c",
                    // so the item is "b|c".
                    termId = value.Substring(value.IndexOf(LOOKUP_PAIR_SEPARATOR, StringComparison.InvariantCultureIgnoreCase) + 2, value.IndexOf('|') - value.IndexOf(LOOKUP_PAIR_SEPARATOR, StringComparison.InvariantCultureIgnoreCase) - 2);
                    termLabelPath = value.Substring(value.IndexOf('|') + 1);
                }
                else
                {
                    // Without ";#" the input is "id|path". Only the leading id is removed.
                    termId = value.Substring(0, value.IndexOf('|'));
                    termLabelPath = value.Substring(termId.Length).TrimStart('|');
                }

                result += termId + "|" + termLabelPath + ";";
            }

            // Items are joined with ';', so "b|c" and "d|e" become "b|c;d|e".
            return result.TrimEnd(';');
        }

        private string GetMultiValueFormattedForHiddenField(Dictionary<string, object> value)
        {
            object[] items = value["_Child_Items_"] as object[];

            if (items != null)
            {
                string result = string.Empty;

                foreach (object item in items)
                {
                    Dictionary<string, object> taxonomyObj = item as Dictionary<string, object>;
                    // Unlike GetValue, children that are not dictionaries or have no "Label" are
                    // skipped silently rather than failing.
                    if (taxonomyObj != null && taxonomyObj.ContainsKey("Label"))
                    {
                        result += taxonomyObj["Label"] + "|" + taxonomyObj["TermGuid"] + ";";
                    }
                }

                return result.TrimEnd(';');
            }

            throw new Exception(string.Format("Could not read managed metadata message from colum '{0}'.", _displayName));
        }

        /// <summary>
        /// The value is cast to string, so any other non-null type throws. Null or empty gives the
        /// empty object; any '|' means several label paths.
        /// </summary>
        public object GetTaxonomyObject(object value)
        {
            string termLabel = (string)value;

            if (string.IsNullOrEmpty(termLabel))
            {
                return GetEmptyTaxonomyObject();
            }
            if (termLabel.Contains('|'))
            {
                return GetTaxonomyObjectCollection(termLabel);
            }

            return GetSingleTaxonomyObject(termLabel);
        }

        #endregion

        #region Implementation

        private static Dictionary<string, object> GetEmptyTaxonomyObject()
        {
            // Used as the value for an empty field and when a label lookup yields no id.
            return new Dictionary<string, object>
                       {
                           {"_ObjectType_", "SP.Taxonomy.TaxonomyFieldValue"},
                           {"WssId", string.Empty},
                           {"Label", string.Empty},
                           {"TermGuid", string.Empty}
                       };
        }

        private Dictionary<string, object> GetSingleTaxonomyObject(string termLabelPath)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            Dictionary<string, object> emptyTaxonomyObject = GetEmptyTaxonomyObject();

            // The last ';' segment is the term label and the rest is its parent path. For example,
            // "A;B;C" gives label "C" and parents "A;B"; "C" alone has no parents.
            var termLabel = termLabelPath.Contains(";")
                                ? termLabelPath.Substring(termLabelPath.LastIndexOf(";", StringComparison.InvariantCultureIgnoreCase) + 1)
                                : termLabelPath;
            var parentTermLabels = termLabelPath.Contains(";") ? termLabelPath.Substring(0, termLabelPath.LastIndexOf(";", StringComparison.InvariantCultureIgnoreCase)) : string.Empty;

            string termId = GetTermId(termLabel, parentTermLabels);

            // GetTermId throws rather than returning empty when no term is found, so the empty
            // object here only covers an id attribute with an empty value.
            if (!string.IsNullOrEmpty(termId))
            {
                result.Add("_ObjectType_", "SP.Taxonomy.TaxonomyFieldValue");
                result.Add("WssId", "-1");
                result.Add("Label", termLabel);
                result.Add("TermGuid", termId);

                return result;
            }

            return emptyTaxonomyObject;
        }

        private Dictionary<string, object> GetTaxonomyObjectCollection(string termLabelPaths)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            List<Dictionary<string, object>> taxonomyObjects = new List<Dictionary<string, object>>();

            result.Add("_ObjectType_", "SP.Taxonomy.TaxonomyFieldValueCollection");

            // Splits on '|' and drops empty parts, so "A|B;C|" resolves "A" and "B;C". A failure
            // on any one part throws for the whole collection.
            foreach (string termLabelPath in termLabelPaths.Split(new string(PIPE_SEPARATOR, 1).ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                taxonomyObjects.Add(GetSingleTaxonomyObject(termLabelPath));
            }
            
            result.Add("_Child_Items_", taxonomyObjects.Cast<object>().ToArray());

            return result;
        }

        private static bool IsSingleValue(Dictionary<string, object> value)
        {
            return value.ContainsKey("_ObjectType_") && value["_ObjectType_"].ToString() == "SP.Taxonomy.TaxonomyFieldValue";
        }

        private static bool IsMultiValue(Dictionary<string, object> value)
        {
            return value.ContainsKey("_ObjectType_") && value["_ObjectType_"].ToString() == "SP.Taxonomy.TaxonomyFieldValueCollection";
        }

        private IEnumerable<XElement> GetTermElementsWithLabel(string termLabel)
        {
            // The label comparison is exact and case-sensitive. Any TL label under the term's LS
            // counts, not only the first.
            IEnumerable<XElement> xElements = _termSetElement.Descendants(NAMESPACE + "T").
                Where(x => x.Descendants(NAMESPACE + "LS").Descendants(NAMESPACE + "TL").Attributes("a32").Any(a => a.Value.Equals(termLabel)));

            return xElements;
        }

        /// <summary>
        /// Looks up the T elements whose a9 equals termId and reads each one's TMS/TM a45 value as
        /// a ';'-separated list of ids. Each id is mapped to its first TL label, and the labels are
        /// joined with ';'. Ids with no matching element or no label are skipped, and if nothing
        /// matches the result is an empty string.
        /// </summary>
        private string GetTermsLabelPath(string termId)
        {
            List<string> termLabelList = new List<string>();
            try
            {
                IEnumerable<string> elements = _termSetElement
                .Descendants(NAMESPACE + "T").Where(x => x.Attributes("a9").First().Value.Equals(termId)).Select(x =>
                {
                    var tmsElement = x.Element(NAMESPACE + "TMS");
                    if (tmsElement == null)
                    {
                        return null;
                    }

                    var tmElement = tmsElement.Element(NAMESPACE + "TM");
                    if (tmElement != null)
                    {
                        return tmElement.Attribute("a45").Value;
                    }

                    return null;
                });

                // The Where/Select query is deferred, so it runs here inside the try. Its
                // exceptions, such as a T element without a9 making First throw, are caught and
                // replaced below.
                foreach (string pathId in elements)
                {
                    string[] termIdArr = pathId.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    for (int subPathIndex = 0; subPathIndex < termIdArr.Length; subPathIndex++)
                    {
                        var subPathId = termIdArr[subPathIndex];
                        var matchingElement = _termSetElement.Descendants(NAMESPACE + "T").FirstOrDefault(x => x.Attributes("a9").First().Value == subPathId);
                        if (matchingElement == null)
                        {
                            continue;
                        }

                        // Only the first TL label of the element is used, so the path shows one
                        // label per term even when the term has several.
                        var attribute33 = matchingElement.Descendants(NAMESPACE + "TL").Attributes("a32").FirstOrDefault();
                        if (attribute33 == null)
                        {
                            continue;
                        }

                        string termLabel =
                            attribute33.Value;
                        if (!string.IsNullOrEmpty(termLabel))
                        {
                            termLabelList.Add(termLabel);
                        }
                    }
                } // end foreach

            } // end try
            catch (Exception)
            {
                throw new Exception(string.Format("Could not create human readable version for the path of term with Id {0}.", termId));
            }

            return string.Join(";", termLabelList.ToArray());
        } // end GetTermsLabelPath


        /// <summary>
        /// A label matching exactly one term gives that term's id directly; otherwise the parent
        /// path decides. Every exception here, including those from the parent-based lookup, is
        /// replaced by the not-found message.
        /// </summary>
        private string GetTermId(string termLabel, string parentTermLabel)
        {
            try
            {
                IEnumerable<XElement> elements = GetTermElementsWithLabel(termLabel);
                XElement[] xElementsWithLabel = elements as XElement[] ?? elements.ToArray();
                string termIdForLabel = GetTermId(xElementsWithLabel);

                return !string.IsNullOrEmpty(termIdForLabel) ? termIdForLabel : GetTermIdFromElementsWithLabelByParents(termLabel, parentTermLabel, xElementsWithLabel);
            }
            catch (Exception)
            {
                throw new Exception(string.Format("Metadata message '{0}' (with parents '{1}') not found for field '{2}'.", termLabel, parentTermLabel, _displayName));
            }
        }

        /// <summary>
        /// Returns the a9 id only for exactly one element; zero or several elements give an empty
        /// string, which sends the caller to the parent lookup.
        /// </summary>
        private static string GetTermId(XElement[] xElements)
        {
            string result = string.Empty;

            if (xElements != null && xElements.Count() == 1)
            {
                XElement firstElement = xElements.First();
                result = firstElement.Attribute("a9").Value;
                
                return result;
            }

            return result;
        }

        /// <summary>
        /// Throws if there are no parents or no label matches, and also if several terms have the
        /// same label and parents. If no term has those parents, First throws. For example, label
        /// "C" with parents "A;B" must match exactly one term whose TM has a40 equal to "A;B".
        /// </summary>
        private string GetTermIdFromElementsWithLabelByParents(string termLabel, string parentTermLabel, XElement[] xElementsWithLabel)
        {
            IEnumerable<XElement> elementsWithParents = GetTermElementsWithParent(parentTermLabel, xElementsWithLabel);
            XElement[] xElementsWithParents = elementsWithParents as XElement[] ?? elementsWithParents.ToArray();

            if (string.IsNullOrEmpty(parentTermLabel) || !xElementsWithLabel.Any())
            {
                throw new Exception(string.Format("Metadata message '{0}' (with parents '{1}') not found for field '{2}'.", termLabel, parentTermLabel, _displayName));
            }
            if (xElementsWithParents.Count() > 1)
            {
                throw new Exception(string.Format("The metadata message '{0}' with parents '{1}' for field '{2}' is not unique and therefore cannot be copied. Therefore the metadata message is left empty. Please ensure that the default term labels are used for managed metadata messages and not synonyms as these are not neccessarily unique.", termLabel, parentTermLabel, _displayName));
            }
            XElement firstElement = xElementsWithParents.First();
            string result = firstElement.Attribute("a9").Value;
            
            return result;
        }

        private IEnumerable<XElement> GetTermElementsWithParent(string parentTermLabel, XElement[] xElements)
        {
            // The whole parent path string must equal an a40 value exactly; it is not split into
            // separate labels.
            IEnumerable<XElement> result = xElements.Where(x =>
                                                x.Descendants(NAMESPACE + "TMS").Descendants(NAMESPACE + "TM").
                                                Attributes("a40").Any(a => a.Value.Equals(parentTermLabel)));
            return result;
        }

        #endregion
    }
}
