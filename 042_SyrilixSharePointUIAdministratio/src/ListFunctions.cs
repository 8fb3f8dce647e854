using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.SharePoint.UI.Administration.Lists.FieldMapping;
using Syrilix.SharePoint.UI.Administration.Lists.WebServices;
using Microsoft.SharePoint;
using Syrilix.SharePoint.UI.Administration.Lists.DataConversion;

namespace Syrilix.SharePoint.UI.Administration.Lists
{
    /// <summary>
    /// Static helpers that add mapped external fields to a list, put them in its default view and
    /// read column values for uniqueness checks.
    /// </summary>
    class ListFunctions
    {
        /// <summary>
        /// Updates the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="fieldSchemata">The field schemata.</param>
        /// <param name="mapping">The mapping.</param>
        internal static void AddFieldsToList(SPList list, Dictionary<string, WebServices.FieldSchema> fieldSchemata, FieldMapping.Mapping mapping)
        {
            // The default view is cleaned up before any field is added, so each new field is
            // appended after the title column; view and list are saved only once, after the loop.
            var view = SetDefaultView(list);
            SPField xmlField;

            // iterate through all external fields
            foreach (MappingItem externalItem in mapping.ExternalItems)
            {
                // Throws KeyNotFoundException if the schema dictionary has no entry for an
                // external item's mapped or internal name.
                WebServices.FieldSchema fieldSchema = fieldSchemata[externalItem.MappedOrInternalName];
                string computedInternalName = fieldSchema.InternalName;

                // avoid usage of internal field names
                if (FieldName.IsInternalSharePointField(list, computedInternalName))
                    computedInternalName = FieldName.GetSuffixedName(computedInternalName);

                // never ever use a suffixed name without suffix
                string computedInternalNameV1 = FieldName.GetSuffixedName(computedInternalName);

                // check whether a mapped internal field already exists with that name, which is no problem we would reuse the field then in the next step
                bool predicate(MappingItem o) => computedInternalName.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase) || computedInternalNameV1.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase);

                // An external field whose plain or suffixed name is already mapped to an internal
                // field is skipped, so rerunning never creates a duplicate column.
                if (mapping.InternalItems.Exists(predicate))
                {
                    continue;
                }

                // lookup, user and invalid fields are created as text fields
                if (fieldSchema.FieldType == SPFieldType.Lookup || fieldSchema.FieldType == SPFieldType.User || fieldSchema.FieldType == SPFieldType.Invalid)
                    fieldSchema.FieldType = SPFieldType.Text;

                // The internal name given here is only requested; SharePoint may alter it, so the
                // field is looked up again by the name returned from Add before any property is
                // set.
                xmlField = list.Fields.CreateNewField(fieldSchema.FieldType.ToString(), computedInternalName);
                string fieldId = list.Fields.Add(xmlField);
                xmlField = list.Fields.GetFieldByInternalName(fieldId);

                // Title is set after creation so the display name can differ from the internal
                // name used at creation time.
                xmlField.Title = externalItem.DisplayName;
                xmlField.Description = fieldSchema.Description;
                xmlField.DefaultValue = fieldSchema.DefaultValue;
                xmlField.DefaultFormula = fieldSchema.DefaultFormula;
                xmlField.Required = fieldSchema.Required;

                if (xmlField.Type == SPFieldType.Choice)
                {
                    ((SPFieldChoice)xmlField).Choices.AddRange(fieldSchema.Choices.ToArray());
                }

                if (xmlField.Type == SPFieldType.Text)
                {
                    ((SPFieldText)xmlField).MaxLength = fieldSchema.MaxLength;
                }

                if (xmlField.Type == SPFieldType.Note)
                {
                    ((SPFieldMultiLineText)xmlField).NumberOfLines = fieldSchema.NumberOfLines;
                    ((SPFieldMultiLineText)xmlField).RichText = fieldSchema.RichText;
                    ((SPFieldMultiLineText)xmlField).RichTextMode = GetRichTextMode(fieldSchema.RichTextMode);
                    ((SPFieldMultiLineText)xmlField).IsolateStyles = fieldSchema.IsolateStyles;
                }

                if (xmlField.Type == SPFieldType.Number)
                {
                    ((SPFieldNumber)xmlField).DisplayFormat = (SPNumberFormatTypes)fieldSchema.Decimals;
                    ((SPFieldNumber)xmlField).MaximumValue = fieldSchema.MaxValue;
                    ((SPFieldNumber)xmlField).MinimumValue = fieldSchema.MinValue;
                    ((SPFieldNumber)xmlField).ShowAsPercentage = fieldSchema.Percentage;
                }

                if (xmlField.Type == SPFieldType.DateTime)
                {
                    // Format is compared case-insensitively against the enum names; a format
                    // matching neither name keeps the field's default display format.
                    if (
                        fieldSchema.Format.Equals(SPDateTimeFieldFormatType.DateOnly.ToString(),
                            StringComparison.InvariantCultureIgnoreCase))
                        ((SPFieldDateTime)xmlField).DisplayFormat = SPDateTimeFieldFormatType.DateOnly;
                    
                    if (
                        fieldSchema.Format.Equals(SPDateTimeFieldFormatType.DateTime.ToString(),
                            StringComparison.InvariantCultureIgnoreCase))
                        ((SPFieldDateTime)xmlField).DisplayFormat = SPDateTimeFieldFormatType.DateTime;
                }

                // Every type-specific setting must be written before Update, and the field must
                // exist before it can be added to the view.
                xmlField.Update();
                view.ViewFields.Add(xmlField);
            }

            view.Update();
            list.Update();
        }

        /// <summary>
        /// Matching ignores case; any unknown value, including an empty one, falls back to
        /// Compatible. A null value throws.
        /// </summary>
        private static SPRichTextMode GetRichTextMode(string richTextMode)
        {
            switch (richTextMode.ToLower())
            {
                case "fullhtml":
                    return SPRichTextMode.FullHtml;
                case "themehtml":
                    return SPRichTextMode.ThemeHtml;
                case "htmlasxml":
                    return SPRichTextMode.HtmlAsXml;
                default:
                    return SPRichTextMode.Compatible;
            }
        }

        /// <summary>
        /// Adds fields for the external items of the mapping, named after their display names.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="mapping">The mapping.</param>
        internal static void AddFieldsToListWithAutoMapping(SPList list, FieldMapping.Mapping mapping)
        {
            // Like AddFieldsToList, but the field type comes from the external datatype and names
            // come from display names.
            var view = SetDefaultView(list);
            SPField xmlField;
            List<MappingItem> newInternalFields = new List<MappingItem>();

            // iterate through all external fields
            foreach (MappingItem externalItem in mapping.ExternalItems)
            {
                string computedDisplayName = externalItem.DisplayName;
                string computedInternalName = FieldName.GetEncodedName(list, computedDisplayName);

                // never ever use a suffixed name without suffix
                string computedInternalNameV1 = FieldName.GetSuffixedName(computedInternalName);


                // check whether a mapped internal field already exists with that name, which is no problem we would reuse the field then in the next step
                bool predicate(MappingItem o) => computedInternalName.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase) || computedInternalNameV1.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase);

                if (mapping.InternalItems.Exists(predicate))
                {
                    continue;
                }

                // Only the display name used to create the field gets the suffix; the encoded
                // internal name above is still what the duplicate check used.
                if (FieldName.IsInternalSharePointField(list, computedDisplayName))
                    computedDisplayName = FieldName.GetSuffixedName(computedDisplayName);

                BDLCTypeMapping correspondingType = BDLCField.GetCorrespondingType(externalItem.Datatype);

                xmlField = list.Fields.CreateNewField(correspondingType.SPFieldType, computedDisplayName);
                string fieldId = list.Fields.Add(xmlField);
                xmlField = list.Fields.GetFieldByInternalName(fieldId);

                xmlField.Title = externalItem.DisplayName;
                // The corresponding type carries the SharePoint type as a string, so it is
                // compared with the enum's name.
                if (correspondingType.SPFieldType == SPFieldType.Note.ToString())
                {
                    ((SPFieldMultiLineText)xmlField).NumberOfLines = 1;
                }

                // Integer types get no decimal places, so 42 is shown as 42 rather than 42.00.
                if (correspondingType.BDLCType == typeof(BDLCInt) || correspondingType.BDLCType == typeof(BDLCBigInt))
                {
                    ((SPFieldNumber)xmlField).DisplayFormat = SPNumberFormatTypes.NoDecimal;
                }

                xmlField.Update();
                view.ViewFields.Add(xmlField);

                newInternalFields.Add(new MappingItem(xmlField));
            }

            view.Update();
            list.Update();
        }

        /// <summary>
        /// Checks for unique.
        /// </summary>
        /// <param name="mappingItem">The mapping item.</param>
        /// <param name="rawValue">The raw value.</param>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        internal static bool CheckForUnique(MappingItem mappingItem, object rawValue, SPListItem item)
        {
            // Returns true only when uniqueness is enforced and the value already exists in the
            // list; false means there is nothing to object to.
            if (!mappingItem.EnforceUniqueValues)
                return false;

            var values = GetAllValuesFromList(item, mappingItem.Name);

            // This uses Equals on boxed values, so a value of a different runtime type than the
            // stored one never matches, for example 5 as int against 5.0 as double.
            return values.Contains(rawValue);
        }

        /// <summary>
        /// ONLY FOR INTERNAL USAGE IN "CheckForUnique" IN THIS CLASS!!!
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="internalName">Name of the field to get all values from.</param>
        /// <returns></returns>
        internal static List<object> GetAllValuesFromList(SPListItem item, string internalName)
        {
            var list = item.ParentList;
            var items = list.Items;
            // This reads every item in the parent list except the checked item itself, so the cost
            // grows with list size.
            return items.Cast<SPListItem>().Where(listItem => listItem.ID != item.ID).Select(listItem => listItem[internalName]).ToList();
        }

        /// <summary>
        /// Sets the default view.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        private static SPView SetDefaultView(SPList list)
        {
            SPView view = list.DefaultView;

            var library = list as SPDocumentLibrary;
            // Document libraries keep their view unchanged; in other lists all three title
            // variants are removed first so the title column appears only once.
            if (library == null)
            {
                if (view.ViewFields.Exists(Constants.FIELD_LINKTITLE))
                    view.ViewFields.Delete(Constants.FIELD_LINKTITLE);
                if (view.ViewFields.Exists(Constants.FIELD_LINKTITLENOMENU))
                    view.ViewFields.Delete(Constants.FIELD_LINKTITLENOMENU);
                if (view.ViewFields.Exists(Constants.FIELD_TITLE))
                    view.ViewFields.Delete(Constants.FIELD_TITLE);

                // The title column is added only when the list reports it does not contain
                // LinkTitleNoMenu, and only when the view does not already show it.
                if (!list.Fields.ContainsField(SPBuiltInFieldId.LinkTitleNoMenu.ToString()))
                {
                    SPField titleField = list.Fields[SPBuiltInFieldId.LinkTitleNoMenu];
                    if (!view.ViewFields.Exists(titleField.InternalName))
                        view.ViewFields.Add(titleField);
                }
            }

            return view;
        }
    }
}
