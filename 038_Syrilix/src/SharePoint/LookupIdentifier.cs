/*
 * Value-equality key for one lookup: the lookup field's web ID, list ID, list title and field
 * name, plus the looked-up text. Equals compares all five and requires the exact same runtime
 * type, and GetHashCode XORs the same five values so equal keys hash equally.
 */
using System;

namespace Syrilix.SharePoint
{
    internal class LookupIdentifier
    {
        public Guid ListId { get; }

        public Guid WebId { get; }

        public string ListTitle { get; }

        public string FieldName { get; }

        public string LookupValue { get; }

        public LookupIdentifier(LookupSharePointFieldDefinition field, string lookupValue)
        {
            WebId = field.WebId;
            ListId = field.ListId;
            ListTitle = field.ListTitle;
            FieldName = field.FieldName;
            LookupValue = lookupValue;

            // A null title is stored as empty so GetHashCode can call ListTitle.GetHashCode. As a
            // result, a missing title and an empty title compare equal.
            if (ListTitle == null)
            {
                ListTitle = string.Empty;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (LookupIdentifier)obj;
            return other.FieldName == FieldName
                && other.LookupValue == LookupValue
                && other.ListTitle == ListTitle
                && other.ListId == ListId
                && other.WebId == WebId;
        }

        public override int GetHashCode()
        {
            return WebId.GetHashCode() ^ ListId.GetHashCode() ^ ListTitle.GetHashCode() ^ FieldName.GetHashCode() ^ LookupValue.GetHashCode();
        }
    }
}
