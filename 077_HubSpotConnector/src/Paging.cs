/*
 * Holds one association between two HubSpot objects: the source and target object, link type, name
 * and id, plus labels and metadata. The seven-argument constructor turns a null label into an
 * empty string and works out isAssociation from the labels. The nine-argument constructor calls it
 * first and then sets pairedLabel and metadata. Two descriptors are equal when their targetObject
 * and linkName match.
 */
using System;

namespace HubSpotConnector {
	internal partial class AssociationDescriptor {
		internal string sourceObject;
		internal string targetObject;
		internal string linkType;
		internal string linkName;
		internal string linkId;
		internal string pairedLabel;
		internal string fallbackLabel;
		internal string label;
		internal string metadata;
		internal bool isAssociation;
		public AssociationDescriptor(string sourceObject, string targetObject, string linkType, string linkName, string linkId, string label, string fallbackLabel) {
			this.sourceObject = sourceObject;
			this.targetObject = targetObject;
			this.linkType = linkType;
			this.linkName = linkName;
			this.linkId = linkId;
			this.fallbackLabel = fallbackLabel;
			this.label = StringHelper.ToString(label, "");
			isAssociation = IsRecordForWildcard();
		}
		public AssociationDescriptor(string sourceObject, string targetObject, string linkType, string linkName, string linkId, string label, string pairedLabel, string fallbackLabel, string metadata)
			: this(sourceObject, targetObject, linkType, linkName, linkId, label, fallbackLabel) {
			this.pairedLabel = StringHelper.ToString(pairedLabel, "");
			this.metadata = metadata;
		}
		/// <summary>
		/// With no label, the result is true only when fallbackLabel is also empty. Otherwise it is
		/// true when the label holds both "_to_" and "_unlabeled", or holds "lead_to_" but not
		/// "_primary_". For example, "contact_to_company_unlabeled" and "lead_to_contact" give
		/// true, while "lead_to_primary_contact" gives false.
		/// </summary>
		private bool IsRecordForWildcard(){
			if (StringHelper.IsNullOrEmpty(label))
				return StringHelper.IsNullOrEmpty(fallbackLabel);
			bool primaryLead = (StringHelper.Contains(label, "_to_", true) && StringHelper.Contains(label, "_unlabeled", true));
			bool primaryContact = StringHelper.Contains(label, "lead_to_", true) && !StringHelper.Contains(label, "_primary_", true);
			return (primaryLead || primaryContact);
		}
		/// <summary>
		/// Source object, link type, link id and the labels play no part in the comparison.
		/// </summary>
		public override bool Equals(object obj) {
			if(!(obj is AssociationDescriptor))
				return false;
			AssociationDescriptor link = (AssociationDescriptor) obj;
			return ((StringHelper.ValueEquals(targetObject, link.targetObject) && StringHelper.ValueEquals(linkName, link.linkName)));
		}
	}
}
