/*
 * Decides whether an item state means unsaved changes.
 */
using System.Collections.Generic;

namespace Syrilix.SharePoint
{
    public static class ItemStateExtensions
    {
        /// <summary>
        /// Unchanged and Detached are the only states that do not count as dirty.
        /// </summary>
        private static readonly IList<ItemState> _unchangedStates = new List<ItemState>()
                                                                        {
                                                                            ItemState.Unchanged,
                                                                            ItemState.Detached
                                                                        };

        public static bool IsDirtyState(this ItemState state)
        {
            // Every other ItemState value, including any added to the enum later, is treated as
            // dirty.
            return !_unchangedStates.Contains(state);
        }
    }
}
