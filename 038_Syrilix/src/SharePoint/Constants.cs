/*
 * Gathers the fixed strings and GUIDs the SharePoint layer shares: the markers added to file
 * names, internal field names, node and attribute names for building CAML query XML, field-type
 * names, and the element, attribute and key names used for taxonomy data. Apart from the compiled
 * regex and the static GUID fields, nothing here holds state, so other classes read these values
 * directly. The suffix constants agree with each other and with FileNameSuffixRegex, so changing
 * one marker without the others breaks detection of suffixed names.
 */
using System;
using System.Text.RegularExpressions;

namespace Syrilix.SharePoint
{
    internal static class Constants
    {
        /// <summary>
        /// Composite format for the marker appended to a base name. Filling it with "CONFLICT"
        /// gives exactly ConflictedFileNameSuffix, and filling it with ConflictRoleOriginal gives
        /// exactly OriginalFileNameIndicator. The leading space is part of the marker, but
        /// FileNameSuffixRegex accepts any whitespace in that position.
        /// </summary>
        public const string FileNameSuffixFormat = " (DALTANIA-{0})";

        public const string ConflictRoleOriginal = "ORIGINAL";

        public const string ConflictedFileNameSuffix = " (DALTANIA-CONFLICT)";

        /// <summary>
        /// Because this equals the format filled with ConflictRoleOriginal, FileNameSuffixRegex
        /// reads it back with group 1 equal to "ORIGINAL".
        /// </summary>
        public const string OriginalFileNameIndicator = " (DALTANIA-ORIGINAL)";

        /// <summary>
        /// Matches a suffix either at the end of the name or just before a dot, so "a
        /// (DALTANIA-x).docx" yields "x" in group 1. The greedy group means a name with two suffixes
        /// captures from the first marker to the last closing bracket.
        /// </summary>
        public static readonly Regex FileNameSuffixRegex = new Regex(@"\s*\(DALTANIA-(.*)\)\s*($|(?=\.))", RegexOptions.Compiled);

        public const string FieldNameAuthor = "Author";

        public const string FieldNameCreated = "Created";

        public const string FieldNameContentType = "ContentType";

        public const string FieldNameContentTypeId = "ContentTypeId";

        public const string FieldNameDuration = "Duration";

        public const string FieldNameEditor = "Editor";

        public const string FieldNameEventDate = "EventDate";

        public const string FieldNameFileContent = "FileContent";

        public const string FieldNameFilePath = "FilePath";

        public const string FieldNameFileRef = "FileRef";

        public const string FieldNameFileLeafRef = "FileLeafRef";

        public const string FieldNameFileSystemObjectType = "FSObjType";

        /// <summary>
        /// Internal form of the "HTML File Type" display name below, because SharePoint encodes
        /// each space in an internal field name as _x0020_.
        /// </summary>
        public const string FieldNameHtmlFileType = "HTML_x0020_File_x0020_Type";

        public const string FieldNameHtmlFileTypeUnescaped = "HTML File Type";

        public const string FieldNameId = "ID";

        public const string FieldNameIsFolder = "IsFolder";

        public const string FieldNameModified = "Modified";

        public const string FieldNamePercentComplete = "PercentComplete";

        public const string FieldNamePriority = "Priority";

        public const string FieldNameRecurrenceData = "RecurrenceData";

        public const string FieldNameRecurrencePattern = "RecurrencePattern";

        public const string FieldNameRecurrenceEnd = "RecurrenceEnd";

        public const string FieldNameRecurrenceInterval = "RecurrenceInterval";

        public const string FieldNameRecurrenceDays = "RecurrenceDays";

        public const string FieldNameRecurrenceFirstDayOfWeek = "RecurrenceFirstDayOfWeek";

        public const string FieldNameRecurrenceInstanceEndDate = "RecurrenceInstanceEnd";

        public const string FieldNameStatus = "Status";

        public const string FieldNameTitle = "Title";

        public const string ConflictRoleField = "ConflictRole";

        public const string FieldNameLookupValue = "ValueOnly";

        public const string FieldNameLookupId = "IdOnly";

        public const string SingleLookupFieldType = "Lookup";

        public const string MultiLookupFieldType = "LookupMulti";

        /// <summary>
        /// Kept as a string because it is compared against the FSObjType value as text; "1" marks a
        /// folder item.
        /// </summary>
        public const string FileSystemObjectTypeFolder = "1";

        public const string AccountNameField = "Name";

        /// <summary>
        /// The node names from here through NodeNameBeginsWith are CAML element names. Like all XML
        /// names, they are matched case-sensitively.
        /// </summary>
        public const string NodeNameView = "View";

        public const string NodeNameFieldRef = "FieldRef";

        public const string NodeNameFileRef = "FileRef";

        public const string NodeNameRowLimit = "RowLimit";

        public const string NodeNameViewFields = "ViewFields";

        public const string NodeNameAnd = "And";

        public const string NodeNameQuery = "Query";

        public const string NodeNameWhere = "Where";

        public const string NodeNameOrderBy = "OrderBy";

        public const string NodeNameValue = "Value";

        public const string NodeNameBeginsWith = "BeginsWith";

        public const string AttributeName = "Name";

        public const string AttributePaged = "Paged";

        public const string AttributeScope = "Scope";

        public const string AttributeType = "Type";

        /// <summary>
        /// This is a double extension, and Path.GetExtension returns only ".zip" for it, so
        /// matching it requires comparing the whole suffix, for example with EndsWith.
        /// </summary>
        public const string ZippedFileExtension = ".daltania.zip";

        public static Guid FieldIdTitle = new Guid("fa564e0f-0c70-4ab9-b863-0177e6ddd247");

        public static Guid FieldIdFileLeafRef = new Guid("8553196d-ec8d-4564-9861-3dbe931050c8");

        public static Guid FieldIdMetaInfo = new Guid("687c7f94-686a-42d3-9b67-2782eac4b4f8");

        public static Guid FieldIdOrder = new Guid("ca4addac-796f-4b23-b093-d2a3f65c0774");

        public static Guid FieldIdSharedFileIndex = new Guid("034998e9-bf1c-4288-bbbd-00eacfc64410");

        public static Guid FieldIdSharedWith = new Guid("4b84094e-9d33-44b2-9f92-88421d1ad098");

        public static Guid FieldIdSourceUrl = new Guid("c63a459d-54ba-4ab7-933a-dcf1c6fadec2");

        public static Guid FieldIdTemplateUrl = new Guid("4b1bf6c6-4f39-45ac-acd5-16fe7a214e5e");

        public static Guid FieldIdXdProgId = new Guid("cd1ecb9f-dd4e-4f29-ab9e-e9ff40048d64");

        public static Guid FiedIdGeoLocation = new Guid("ea7208d9-8d79-4553-9572-6e83377f523a");

        public const string TaxonomyFieldType = "TaxonomyFieldType";

        public const string TaxonomyFieldTypeMulti = "TaxonomyFieldTypeMulti";

        /// <summary>
        /// The element names and the a-prefixed attribute names that follow are opaque codes and
        /// must be copied verbatim.
        /// </summary>
        public const string ElementTermSet = "TS";

        public const string ElementTerm = "T";

        public const string ElementLabelSet = "LS";

        public const string ElementTermLabel = "TL";

        public const string ElementMoreTermSetInformation = "TMS";

        public const string ElementTermInformation = "TM";

        public const string ElementTermDescription = "TD";

        /// <summary>
        /// Holds the same string as AttributeTermSetId, so the two cannot be told apart by value.
        /// </summary>
        public const string AttributeTermId = "a9";

        public const string AttributeTermSetId = "a9";

        public const string AttributeParentTermSetName = "a12";

        public const string AttributeParentTermSetId = "a24";

        public const string AttributeParentTermId = "a25";

        public const string AttributeLabelText = "a32";

        public const string AttributeParentTermName = "a40";

        public const string AttributeIdPathOfTermLocation = "a45";

        /// <summary>
        /// These key names and SP.Taxonomy type names are matched as exact strings, including the
        /// underscores and the namespace prefix.
        /// </summary>
        public const string TaxonomyObjectType = "_ObjectType_";

        public const string TaxonomyFieldValue = "SP.Taxonomy.TaxonomyFieldValue";

        public const string TaxonomyFieldValueCollection = "SP.Taxonomy.TaxonomyFieldValueCollection";

        public const string TaxonomyChildItems = "_Child_Items_";

        public const string WssId = "WssId";

        public const string TermLabel = "Label";

        public const string TermGuid = "TermGuid";
    }
}
