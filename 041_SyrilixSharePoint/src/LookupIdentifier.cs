/*
 * Builds a value key for one lookup value. It combines the lookup target (web, list id or title,
 * field) taken from a lookup field definition with the looked-up text, and compares and hashes
 * over all five parts.
 */
using Syrilix.CloudConnector.Common;
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint {
	internal class LookupIdentifier {
		public Guid ListId { get; }
		public Guid WebId { get; }
		public String ListTitle { get; }
		public String FieldName { get; }
		public String LookupValue { get; }

		public LookupIdentifier ( LookupSharePointFieldDefinition field, String lookupValue ) {
		    WebId = field.WebId;
		    ListId = field.ListId;
		    ListTitle = field.ListTitle;
			FieldName = field.FieldName;
			LookupValue = lookupValue;

			// A definition that names its list by id leaves the title null; an empty string here
			// keeps Equals and GetHashCode from meeting a null title.
			if (ListTitle == null) ListTitle = String.Empty;
		}

		public override Boolean Equals ( Object obj ) {
			if (obj == null || GetType() != obj.GetType()) return false;

			var other = (LookupIdentifier) obj;
			return other.FieldName == FieldName &&
				other.LookupValue == LookupValue &&
				other.ListTitle == ListTitle &&
			    other.ListId == ListId &&
			    other.WebId == WebId;
		}

		public override Int32 GetHashCode () {
			return WebId.GetHashCode() ^ ListId.GetHashCode() ^ ListTitle.GetHashCode() ^ FieldName.GetHashCode() ^ LookupValue.GetHashCode();
		}
	}
}
