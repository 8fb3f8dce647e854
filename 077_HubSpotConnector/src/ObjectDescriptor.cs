/*
 * Describes one table: its display, internal and singular names, category, object type id,
 * optional object group and association list. Four factory methods set the category, custom flag
 * and projection support. Custom tables take the supplied object type id as TableName, while the
 * other factories derive it from the internal name. ApplyNameOverrides formats DisplayName once,
 * and GetQualifiedName prefers the object group over that name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

using EvdeFen.Sql;


namespace HubSpotConnector
{
    internal sealed class ObjectDescriptor
    {
        public string DisplayName;
        public string InternalName;
        public string SingularName;
        public string Category;
        /// <summary>
        /// The object type id that is compared with association type ids when associations are
        /// resolved.
        /// </summary>
        public string TableName;
        public string ObjectGroup;
        public bool IsCustom;
        /// <summary>
        /// Set by the first ApplyNameOverrides call, which makes later calls do nothing.
        /// </summary>
        private bool _formatted;
        private bool _supportsProjection;

        /// <summary>
        /// Reassigned in the constructor, where a null argument becomes an empty list.
        /// </summary>
        public ItemList<string> Associations = new ItemList<string>();

        public ObjectDescriptor(string displayName, string internalName, string singularName, string tableName,
                                string category, bool isCustom, string[] associations,
                                string objectGroup, bool supportsProjection)
        {
            DisplayName = displayName;
            InternalName = internalName;
            SingularName = singularName;
            TableName = tableName;
            Category = category;
            IsCustom = isCustom;
            ObjectGroup = objectGroup;
            _supportsProjection = supportsProjection;

            // A null argument yields an empty list, so callers can size and iterate Associations
            // without a null check.
            if (associations != null)
            {
                Associations = StringHelper.ToItemList(associations);
            } else
            {
                Associations = new ItemList<string>();
            }
        }
        public static ObjectDescriptor CreateStandardTable(string displayName, string internalName, string singularName, string[] associations)
        {
            ObjectDescriptor table = new ObjectDescriptor(displayName, internalName, singularName, HubSpotQueries.GetObjectType(internalName), "static", false, associations, null, false);
            return table;
        }

        public static ObjectDescriptor CreateCustomTable(string displayName, string internalName, string singularName, string objectTypeId)
        {
            ObjectDescriptor table = new ObjectDescriptor(displayName, internalName, singularName, objectTypeId, "custom", true, null, null, false);
            return table;
        }

        public static ObjectDescriptor CreateObjectTable(string displayName, string internalName, string singularName, string[] associations)
        {
            // Same as a standard table, except that projection is supported.
            ObjectDescriptor table = new ObjectDescriptor(displayName, internalName, singularName, HubSpotQueries.GetObjectType(internalName), "static", false, associations, null, true);
            return table;
        }
        public static ObjectDescriptor CreateEngagementTable(string displayName, string internalName, string singularName, string objectGroup)
        {
            // Starts with no associations and carries an object group, which is used in place of
            // the display name.
            ObjectDescriptor table = new ObjectDescriptor(displayName, internalName, singularName, HubSpotQueries.GetObjectType(internalName), "static", false, null, objectGroup, false);
            return table;
        }

        public void AddAssociation(string association)
        {
            Associations.Add(association);
        }

        public string JoinAssociations()
        {
            string associations = StringHelper.Join(",", StringHelper.ToArray(Associations));
            return associations;
        }

        public void ApplyNameOverrides(HashSet<string> propertiesToRemove, bool useSimpleNames)
        {
            // Custom names are first simplified when useSimpleNames is set, then stripped of the
            // given terms. Every name is then passed through ToPropertyName together with the
            // custom flag.
            if (!_formatted)
            {
                if (IsCustom)
                {
                    this.DisplayName = StringHelper.RemoveTerms(propertiesToRemove, useSimpleNames ? StringHelper.Simplify(this.DisplayName) : this.DisplayName, true);
                }
                this.DisplayName = HubSpotBatchConnector.ToPropertyName(this.DisplayName, true, IsCustom);
                _formatted = true;
            }
        }
        public string GetQualifiedName()
        {
            // Returns the object group when one is set, otherwise the display name.
            string qualifiedName = StringHelper.Coalesce(this.ObjectGroup, this.DisplayName);
            return qualifiedName;
        }
        public bool IsProjectable()
        {
            bool supportsProjection = _supportsProjection;
            return supportsProjection;
        }
    }
}
