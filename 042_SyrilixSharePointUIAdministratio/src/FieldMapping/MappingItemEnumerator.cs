/*
 * Holds one pair of mapping items and returns the SharePoint or the external one by
 * MappingSourceLocation. Each property takes the first match, so the constructor order does not
 * matter, and First throws when neither item has that location.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
    public class MappingItemEnumerator
    {
        public MappingItem SharePoint => _items.First(item => item.MappingSourceLocation == MappingItemLocation.SharePoint);

        public MappingItem External => _items.First(item => item.MappingSourceLocation == MappingItemLocation.External);

        public MappingItemEnumerator(MappingItem spa, MappingItem sp)
        {
            _items = new List<MappingItem>() { spa, sp };
        }

        private readonly List<MappingItem> _items;
    }
}
