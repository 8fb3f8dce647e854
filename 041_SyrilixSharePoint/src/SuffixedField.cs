/*
 * Writes the ConflictRole value into another string field as a trailing suffix; reading is
 * inherited from SuffixedFieldBase.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
	internal class SuffixedField : SuffixedFieldBase
	{
        private readonly IFieldDefinition _suffixedField;

        public SuffixedField(IFieldDefinition suffixedField)
            : base(suffixedField)
        {
            _suffixedField = suffixedField;
        }

		public override void SetValue(SharePointListItemChangeTracker listItem, object value)
		{
            var val = (_suffixedField.GetValue(listItem) as string) ?? string.Empty;
            // Strips any existing suffix first, so repeated sets replace it instead of stacking.
            val = Constants.FileNameSuffixRegex.Replace(val, string.Empty);

            var suffix = string.Empty;
            if (!String.IsNullOrEmpty(value as string))
            {
                // For the value "A" and the text "Report", the result is "Report (L2CC-A)"; a
                // null, empty or non-string value only strips the suffix.
                suffix = string.Format(" (L2CC-{0})", value);
            }
			val += suffix;

            _suffixedField.SetValue(listItem, val);
		}
	}
}
