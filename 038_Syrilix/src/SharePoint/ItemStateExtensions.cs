namespace Syrilix.SharePoint
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides extension methods for <see cref="ItemState"/>.
    /// </summary>
    internal static class ItemStateExtensions
    {
        #region Fields
        /// <summary>
        /// Only Unchanged and Detached count as clean; every other state, including ones added
        /// later, counts as dirty.
        /// </summary>
        private static readonly IList<ItemState> _unchangedStates = new List<ItemState>
        {
            ItemState.Unchanged,
            ItemState.Detached
        };
        #endregion

        #region Methods
        /// <summary>
        /// Checks whether the state marks an item as changed.
        /// </summary>
        /// <param name="state">Is the state of the item.</param>
        /// <returns><value>True</value> if the state is neither unchanged nor detached.</returns>
        public static bool IsDirtyState(this ItemState state)
        {
            return !_unchangedStates.Contains(state);
        }
        #endregion
    }
}
