using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.OData
{
    /// <summary>
    /// The entity types and entity sets of a service's metadata. Entity types carry no name (only
    /// their type name); entity sets are named and point at their entity type.
    /// </summary>
    internal class ODataModel
    {
        private readonly List<ODataProperty> _items;

        public ODataModel(IEnumerable<ODataProperty> entityTypesAndSets)
        {
            _items = entityTypesAndSets.ToList();
        }

        public IEnumerable<ODataProperty> EntityTypes => _items.Where(x => string.IsNullOrEmpty(x.Name));

        public IEnumerable<ODataProperty> EntitySets => _items.Where(x => !string.IsNullOrEmpty(x.Name));

        /// <summary>
        /// Finds an entity type by its full or its local (namespace-less) name, ignoring case;
        /// null when there is none.
        /// </summary>
        public ODataProperty FindEntityType(string typeName)
        {
            return EntityTypes.FirstOrDefault(x => x.TypeName.EqualsIgnoreCase(typeName))
                   ?? EntityTypes.FirstOrDefault(x => GetLocalName(x.TypeName).EqualsIgnoreCase(typeName));
        }

        /// <summary>
        /// Finds an entity set by its full or its local (container-less) name, ignoring case.
        /// Throws when there is none.
        /// </summary>
        public ODataProperty FindEntitySet(string entitySetName)
        {
            var entitySet = EntitySets.FirstOrDefault(x => x.Name.EqualsIgnoreCase(entitySetName))
                            ?? EntitySets.FirstOrDefault(x => x.LocalName.EqualsIgnoreCase(entitySetName));
            if (entitySet == null)
            {
                throw ErrorHandling.CreateException("The entity set '{0}' could not be found!", entitySetName);
            }

            return entitySet;
        }

        private static string GetLocalName(string name) => name.Split('.').Last();
    }
}
