/*
 * Base for fields that read a ConflictRole value out of another field's text by matching
 * Constants.FileNameSuffixRegex; subclasses provide SetValue.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal abstract class SuffixedFieldBase : FieldDefinition
	{
		private readonly IFieldDefinition _suffixedField;

		protected SuffixedFieldBase(IFieldDefinition suffixedField)
		{
			_suffixedField = suffixedField;
		}

		public override Type DataType
		{
			get { return typeof (string); }
		}

		public override string Name
		{
			get { return "ConflictRole"; }
		}

		public override object GetValue(SharePointListItemChangeTracker listItem)
		{
			var val = (_suffixedField.GetValue(listItem) as string) ?? string.Empty;
			var match = Constants.FileNameSuffixRegex.Match(val);
			if (!match.Success)
				return string.Empty;
			// Group 1 holds the suffix value, and null text or text without a match yields an
			// empty string.
			return match.Groups[1].Value;
		}
	}
}
