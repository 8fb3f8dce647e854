/*
 * Holds the shared names the SharePoint layer compares against: field ids as Guid values, field
 * internal names, CAML view and query node and attribute names, taxonomy session XML element and
 * attribute names, and the " (L2CC-…)" file-name suffixes. FileNameSuffixFormat,
 * ConflictedFileNameSuffix and OriginalFileNameIndicator all produce text of the shape
 * FileNameSuffixRegex matches, so a suffix added to a name can later be found and its role read
 * back out. The const strings are compiled into callers, while the Guid and Regex fields are
 * created once when the type is first used.
 */
using System;
using System.Text.RegularExpressions;

namespace Syrilix.SharePoint
{
	public static class Constants
	{
        /// <summary>
        /// string.Format fills {0}: "CONFLICT" gives " (L2CC-CONFLICT)", the same text as
        /// ConflictedFileNameSuffix, and "ORIGINAL" gives OriginalFileNameIndicator.
        /// </summary>
        public const string FileNameSuffixFormat = " (L2CC-{0})";
        /// <summary>
        /// Same text as the part of OriginalFileNameIndicator after "L2CC-", which is what group 1
        /// of FileNameSuffixRegex captures from that suffix.
        /// </summary>
        public const string ConflictRoleOriginal = "ORIGINAL";
        public const string ConflictedFileNameSuffix = " (L2CC-CONFLICT)";
        public const string OriginalFileNameIndicator = " (L2CC-ORIGINAL)";
        /// <summary>
        /// Finds a suffix, with optional whitespace around it, that sits at the end of the name or
        /// right before a dot: in "Report (L2CC-ORIGINAL).docx" it matches " (L2CC-ORIGINAL)" and
        /// group 1 is "ORIGINAL". The greedy (.*) runs to the last ")" that is followed by the end
        /// or a dot, so "a (L2CC-X) (L2CC-Y)" yields group 1 "X) (L2CC-Y". A suffix in the middle
        /// of a name with no dot after it is not matched.
        /// </summary>
        public static readonly Regex FileNameSuffixRegex = new Regex(
            "\\s*\\(L2CC-(.*)\\)\\s*($|(?=\\.))", RegexOptions.Compiled);

        /// <summary>
        /// Field ids as Guid values; unlike the const names below, these are static fields assigned
        /// at type initialization, not compile-time constants.
        /// </summary>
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
		/// Internal name in which each space is written as _x0020_; FieldNameHtmlFileTypeUnescaped
		/// is the same name with plain spaces.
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
	    public const string FieldNameFileName = "FileName";
        public const string FieldNameFileExtension = "FileExtension";

		/// <summary>
		/// Type names that tell a single-value lookup field from a multi-value one.
		/// </summary>
		public const string SingleLookupFieldType = "Lookup";
		public const string MultiLookupFieldType = "LookupMulti";

		/// <summary>
		/// Kept as a string, so it must be compared with the field's value in text form.
		/// </summary>
		public const string FileSystemObjectTypeFolder = "1";

		/// <summary>
		/// Same text as AttributeName below, though kept as a separate constant.
		/// </summary>
		public const string AccountNameField = "Name";

		/// <summary>
		/// Element names of CAML view and query XML; the Attribute* constants below are the
		/// matching attribute names.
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
        /// A double extension: Path.GetExtension on "a.l2cc.zip" returns only ".zip", so detecting
        /// it needs an EndsWith check on the whole name.
        /// </summary>
        public const string ZippedFileExtension = ".l2cc.zip";


		/// <summary>
		/// Type names of single- and multi-value taxonomy fields, parallel to the lookup pair
		/// above.
		/// </summary>
		public const string TaxonomyFieldType = "TaxonomyFieldType";
		public const string TaxonomyFieldTypeMulti = "TaxonomyFieldTypeMulti";
		// Taxonomy Session element constants
		// TS (Term Set)
		public const string ElementTermSet = "TS";
		// T (Term Element) 
		public const string ElementTerm = "T";
		// LS (Label Set)
		public const string ElementLabelSet = "LS";
		// TL (Term Label)
		public const string ElementTermLabel = "TL";
		// TMS (More Term Set Information)
		public const string ElementMoreTermSetInformation = "TMS";
		// TM (Term Information)
		public const string ElementTermInformation = "TM";
		// TD (Term Description)
        public const string ElementTermDescription = "TD";

		// Taxonomy Session attribute constants

        // a9 (Term Id)
		public const string AttributeTermId = "a9";
		// a9 (Term Set Id)
		public const string AttributeTermSetId = "a9";
		// a12 (Parent Term Set Name)
		public const string AttributeParentTermSetName = "a12";
		// a24 (Parent Term Set Id)
		public const string AttributeParentTermSetId = "a24";
		// a25 (Parent Term Id)
		public const string AttributeParentTermId = "a25";
		// a32 (Label Text)
		public const string AttributeLabelText = "a32";
		// a40 (Parent Term Name)
		public const string AttributeParentTermName = "a40";
		// A45 (Id Path Of Term Location) - the Id path of the Term or Term Set containing the Term.
		//    The path is represented by Ids and separated by "/"
		public const string AttributeIdPathOfTermLocation = "a45";
		// The Session Element Name that stores the Term Object Type
		public const string TaxonomyObjectType = "_ObjectType_";
		// The Term Object Type in Session XML
		public const string TaxonomyFieldValue = "SP.Taxonomy.TaxonomyFieldValue";
		/// <summary>
		/// Collection form of TaxonomyFieldValue, for multi-value taxonomy fields.
		/// </summary>
		public const string TaxonomyFieldValueCollection = "SP.Taxonomy.TaxonomyFieldValueCollection";
		// Retrieves all child terms and iterate all terms
		public const string TaxonomyChildItems = "_Child_Items_";

		// Taxonomy data field names
        public const string WssId = "WssId";
        public const string TermLabel = "Label";
	    public const string TermGuid = "TermGuid";
	}
}
