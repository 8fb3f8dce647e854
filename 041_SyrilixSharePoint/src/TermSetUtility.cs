/*
 * Converts managed metadata field values between the shapes read from SharePoint and ';'-separated
 * label paths, using a term set XML document parsed once in the constructor. Reading goes through
 * GetValue: it extracts term GUIDs from strings, arrays or dictionaries and resolves each one to a
 * label path via GetTermsLabelPath, joining several paths with '|'.
 * GetValueFormattedForHiddenField instead produces "label|guid"-style pairs joined by ';'. Writing
 * goes through GetTaxonomyObject: it splits a '|'-separated list of label paths and finds each
 * term ID by label, falling back to the parent label when the label is ambiguous. It then builds
 * TaxonomyFieldValue or TaxonomyFieldValueCollection dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    public class TermSetUtility
    {
        /// <summary>
        /// In hidden-field formatting, the key is the text between this separator and the first
        /// pipe.
        /// </summary>
        private const string LOOKUP_PAIR_SEPARATOR = ";#";
        private const char PIPE_SEPARATOR = '|';
        /// <summary>
        /// Every element lookup (T, LS, TL, TMS, TM) is qualified with this namespace; elements
        /// outside it are never matched.
        /// </summary>
        private readonly XNamespace
            NAMESPACE = "http://schemas.microsoft.com/sharepoint/taxonomy/soap/";

        private readonly XElement _termSetElement;
        private readonly string _displayName;

        public TermSetUtility(string termSet, string displayname)
        {
            // Malformed term set XML throws here, so a bad term set fails at construction rather
            // than on first lookup.
            _termSetElement = XElement.Parse(termSet);
            _displayName = displayname;
        }

        /// <summary>
        /// From Database to TermSet hidden field
        /// </summary>
        public object GetValue(object value)
        {
            // Dispatch is by runtime type; null or any other type yields an empty string rather
            // than an error.
            if (value is Dictionary<string, object>)
            {
                return GetValue((Dictionary<string, object>)value);
            }
            else if (value is object[])
            {
                return GetValue((object[])value);
            }
            else if (value is string)
            {
                return GetValue((string)value);
            }
            return string.Empty;
        }

        #region GetValue from Database

        private object GetValue(string value)
        {
            // Takes the text after the first pipe, so "Red|guid" gives "guid"; with no pipe,
            // IndexOf returns -1 and the whole string is used.
            string termId = value.Substring(value.IndexOf(PIPE_SEPARATOR) + 1);
            return GetTermsLabelPath(termId);
        }

        private object GetValue(IEnumerable<object> fieldValues)
        {
            string labels = string.Empty;
            // Each element is cast to string, so a non-string element throws InvalidCastException.
            foreach (string item in fieldValues)
            {
                var termId = item.Substring(item.IndexOf(PIPE_SEPARATOR) + 1);
                // Paths are pipe-joined, so IDs resolving to "A;B" and "C" give "A;B|C"; TrimEnd
                // also drops trailing empty paths.
                labels += GetTermsLabelPath(termId) + "|";
            }
            return labels.TrimEnd(PIPE_SEPARATOR);
        }

        private object GetValue(Dictionary<string, object> value)
        {
            string termLabels = string.Empty;

            // The shape is chosen by "_ObjectType_"; a collection also needs "_Child_Items_" to be
            // an object array, and anything else throws with the field's display name.
            if (IsSingleValue(value))
            {
                return GetTermsLabelPath((string)value["TermGuid"]);
            }
            else if (IsMultiValue(value) && value["_Child_Items_"] is object[])
            {
                foreach (var itemAsObj in (object[])value["_Child_Items_"])
                {
                    var item = itemAsObj as Dictionary<string, object>;
                    termLabels += GetTermsLabelPath((string)item["TermGuid"]) + "|";
                }
                return termLabels.TrimEnd(PIPE_SEPARATOR);
            }
            else
            {
                throw ErrorHandling.CreateException(Texts.ErrorReadingManagedMetadataField, _displayName);
            }
        }
        #endregion

        #region GetValue for HiddenField

        /// <summary>
        /// Unlike GetValue, a plain string is not handled here and yields an empty string.
        /// </summary>
        public string GetValueFormattedForHiddenField(object value)
        {
            if (value is Dictionary<string, object>)
            {
                return GetValueFormattedForHiddenField((Dictionary<string, object>)value);
            }
            else if (value is object[])
            {
                return GetValueFormattedForHiddenField((object[])value);
            }
            return string.Empty;
        }

        private static string GetValueFormattedForHiddenField(object[] values)
        {
            string valuesForHiddenField = string.Empty;
            foreach (string value in values)
            {
                string key;
                string label;
                if (value.Contains(LOOKUP_PAIR_SEPARATOR))
                {
                    // For "5;#Red|abc", the separator is at 1 and the pipe at 6, so the key starts
                    // at 3 with length 6-1-2=3, giving "Red", and the label is "abc".
                    key = value.Substring(value.IndexOf(LOOKUP_PAIR_SEPARATOR, StringComparison.InvariantCultureIgnoreCase) + 2,
                                          value.IndexOf(PIPE_SEPARATOR) -
                                          value.IndexOf(LOOKUP_PAIR_SEPARATOR, StringComparison.InvariantCultureIgnoreCase) -
                                          2);
                    label = value.Substring(value.IndexOf(PIPE_SEPARATOR) + 1);
                }
                else
                {
                    key = value.Substring(0, value.IndexOf(PIPE_SEPARATOR));
                    // Only the leading key is removed, so a label containing the key text keeps it.
                    label = value.Substring(key.Length).TrimStart(PIPE_SEPARATOR);
                }
                // Each pair is "key|label", and pairs are joined by ';' with the final ';'
                // trimmed.
                valuesForHiddenField += key + PIPE_SEPARATOR + label + ";";
            }

            return valuesForHiddenField.TrimEnd(';');
        }

        private string GetValueFormattedForHiddenField(Dictionary<string, object> value)
        {
            if (IsSingleValue(value))
            {
                // The single-value form puts the label first, for example "Red|abc".
                return (string)value["Label"] + PIPE_SEPARATOR + (string)value["TermGuid"];

            }
            else if (IsMultiValue(value))
            {
                return GetMultiValueFormattedForHiddenField(value);
            }
            return string.Empty;
        }

        private string GetMultiValueFormattedForHiddenField(Dictionary<string, object> value)
        {
            if (value["_Child_Items_"] is object[])
            {
                string valuesForHiddenField = string.Empty;
                foreach (var itemAsObj in (object[])value["_Child_Items_"])
                {
                    var item = itemAsObj as Dictionary<string, object>;
                    // Children that are not dictionaries or have no "Label" key are skipped
                    // silently.
                    if (item != null && item.ContainsKey("Label"))
                        valuesForHiddenField += ((string)item["Label"])
                                                + PIPE_SEPARATOR + ((string)item["TermGuid"]) + ";";
                }
                return valuesForHiddenField.TrimEnd(';');
            }
            else
            {
                throw ErrorHandling.CreateException(Texts.ReadMetadataValueErrorMessage, _displayName);
            }
        }
        #endregion

        #region GetValue to Database

        public object GetTaxonomyObject(object value)
        {
            // The cast requires a string, and null or empty yields a TaxonomyFieldValue with blank
            // fields.
            string termLabelPath = (string)value;
            if (string.IsNullOrEmpty(termLabelPath))
            {
                return GetEmptyTaxonomyObject();
            }
            // Any pipe means a collection, so "A|" becomes a collection with one child.
            if (termLabelPath.Contains(PIPE_SEPARATOR))
            {
                return GetTaxonomyObjectCollection(termLabelPath);
            }
            return GetSingleTaxonomyObject(termLabelPath);
        }

        private static Dictionary<string, object> GetEmptyTaxonomyObject()
        {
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
            Dictionary<string, object> singleTaxonomyObject = new Dictionary<string, object>();

            // The label is the text after the last ';' and the parent is everything before it:
            // "Top;Mid;Leaf" gives label "Leaf" and parent "Top;Mid", which is later compared as a
            // whole.
            string termLabel = termLabelPath.Contains(";") ? termLabelPath.Substring(termLabelPath.LastIndexOf(";", StringComparison.InvariantCultureIgnoreCase) + 1) : termLabelPath;
            string parentTermLabel = termLabelPath.Contains(";") ? termLabelPath.Substring(0, termLabelPath.LastIndexOf(";", StringComparison.InvariantCultureIgnoreCase)) : String.Empty;

            string termId = GetTermId(termLabel, parentTermLabel);
            // If the resolved ID is empty, the blank object is returned; labels that cannot be
            // resolved throw from GetTermId instead.
            if (!string.IsNullOrEmpty(termId))
            {
                singleTaxonomyObject.Add("_ObjectType_", "SP.Taxonomy.TaxonomyFieldValue");
                singleTaxonomyObject.Add("WssId", "-1");
                singleTaxonomyObject.Add("Label", termLabel);
                singleTaxonomyObject.Add("TermGuid", termId);
                return singleTaxonomyObject;
            }
            return GetEmptyTaxonomyObject();
        }

        private Dictionary<string, object> GetTaxonomyObjectCollection(string termLabelPaths)
        {
            Dictionary<string, object> termLabelCollection = new Dictionary<string, object>();
            List<Dictionary<string, object>> taxonomyFieldValues = new List<Dictionary<string, object>>();
            termLabelCollection.Add("_ObjectType_", "SP.Taxonomy.TaxonomyFieldValueCollection");

            // Empty segments are dropped, and every remaining segment is resolved separately, so
            // one unresolvable label throws for the whole collection.
            foreach (var termLabelPath in termLabelPaths.Split(PIPE_SEPARATOR.ToString().ToCharArray(), 
                                                               StringSplitOptions.RemoveEmptyEntries))
            {
                taxonomyFieldValues.Add(GetSingleTaxonomyObject(termLabelPath));
            }

            // Children are stored as object[] because the readers test "_Child_Items_" with "is
            // object[]".
            termLabelCollection.Add("_Child_Items_", taxonomyFieldValues.Cast<object>().ToArray());
            return termLabelCollection;
        }
        #endregion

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
            // The query is lazy and matches a term if any of its TL labels has an a32 value
            // exactly equal to the label, compared case-sensitively.
            var xElementsWithTermLabel =
                from x in _termSetElement.Descendants(NAMESPACE + "T")
                where x.Descendants(NAMESPACE + "LS").Descendants(NAMESPACE + "TL").Attributes("a32")
                    .Any(a => a.Value.Equals(termLabel))
                select x;
            return xElementsWithTermLabel;
        }

        private string GetTermsLabelPath(string termId)
        {
            // First() throws for a T element without a9; this happens while enumerating inside the
            // try below, so it surfaces as the path error.
            var elementsWithTermId =
                from x in _termSetElement.Descendants(NAMESPACE + "T")
                where x.Attributes("a9").First().Value.Equals(termId)
                select x;
            // For each matching term, this takes a45 from the first TM under TMS, or null, and a
            // null makes the Split below throw inside the try.
            var termParentIds = elementsWithTermId.Select(x =>
                {
                    var termSetMemeberships = x.Element(NAMESPACE + "TMS");
                    if (termSetMemeberships == null)
                    {
                        return null;
                    }
                    var termSetMemeberrship = termSetMemeberships.Element(NAMESPACE + "TM");
                    if (termSetMemeberrship != null)
                    {
                        return termSetMemeberrship.Attribute("a45").Value;
                    }
                    return null;
                });
            List<string> labelPath = new List<string>();
            try
            {
                foreach (var id in termParentIds)
                {
                    // The a45 value is split on ';' into IDs, each mapped to its first a32 label;
                    // unknown IDs and empty labels are skipped, and the order follows a45.
                    string[] subPathIds = id.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < subPathIds.Length; i++)
                    {
                        string subPathId = subPathIds[i];
                        var xElement =
                            _termSetElement.Descendants(NAMESPACE + "T").FirstOrDefault(
                                x => x.Attributes("a9").First().Value == subPathId);
                        if (xElement != null)
                        {
                            var labelAttribute = xElement.Descendants(NAMESPACE + "TL").Attributes("a32").FirstOrDefault();
                            if (labelAttribute != null)
                            {
                                string label = labelAttribute.Value;
                                if (!String.IsNullOrEmpty(label))
                                    labelPath.Add(label);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is replaced by a path error naming the term ID, without the original
                // exception attached.
                throw ErrorHandling.CreateException(Texts.CreateManagedMetadataValuePathErrorMessage, termId);
            }
            // If no term matches, the list stays empty and an empty string is returned.
            return string.Join(";", labelPath.ToArray());
        }

        private string GetTermId(string termLabel, string parentTermLabel)
        {
            try
            {
                var xElementsWithLabel = GetTermElementsWithLabel(termLabel);
                // The lazy query is materialized once so the count check and the parent fallback
                // reuse the same matches.
                var xElements = xElementsWithLabel as XElement[] ?? xElementsWithLabel.ToArray();

                var termId = GetTermId(xElements);
                // A label matched by exactly one term wins outright; otherwise the parent label
                // decides.
                return !string.IsNullOrEmpty(termId) ? termId : GetTermIdFromElementsWithLabelByParents(termLabel, parentTermLabel, xElements);
                
            }
            catch (Exception ex)
            {
                // Errors from the parent fallback, including the not-unique case, are rethrown
                // here under the not-found message with the original as inner exception.
                throw ErrorHandling.CreateException(ex, Texts.MetadataValueWithLabelNotFoundErrorMessage,
                    termLabel, parentTermLabel, _displayName);
            }
        }

        private static string GetTermId(XElement[] xElements)
        {
            var termId = string.Empty;
            // Zero or several matches return an empty string, which sends the caller to the parent
            // fallback.
            if (xElements != null && xElements.Count() == 1)
            {
                termId = xElements.First().Attribute("a9").Value;
                return termId;
            }
            return termId;
        }

        private string GetTermIdFromElementsWithLabelByParents(string termLabel, string parentTermLabel, XElement[] xElementsWithLabel)
        {
            var elementsWithParentTermId = GetTermElementsWithParent(parentTermLabel, xElementsWithLabel);
            var xElements = elementsWithParentTermId as XElement[] ?? elementsWithParentTermId.ToArray();
            // Without a parent label, or with no term carrying the label, the term cannot be
            // found.
            if (string.IsNullOrEmpty(parentTermLabel) || !xElementsWithLabel.Any())
            {
                throw ErrorHandling.CreateException(Texts.MetadataValueWithLabelNotFoundErrorMessage, termLabel, parentTermLabel, _displayName);
            }
            // Several terms sharing both label and parent are rejected; zero matches make First()
            // throw, which GetTermId reports as not found.
            if (xElements.Count() > 1)
            {
                throw ErrorHandling.CreateException(Texts.MetadataValueNotUniqueWarningMessage, termLabel, parentTermLabel, _displayName);
            }
            return xElements.First().Attribute("a9").Value;
        }

        private IEnumerable<XElement> GetTermElementsWithParent(string parentTermLabel, XElement[] xElements)
        {
            var xElementsWithParentLabel =
                from x in xElements
                where x.Descendants(NAMESPACE + "TMS").Descendants(NAMESPACE + "TM").Attributes("a40")
                    .Any(a => a.Value.Equals(parentTermLabel))
                select x;
            return xElementsWithParentLabel;
        }
    }
}
