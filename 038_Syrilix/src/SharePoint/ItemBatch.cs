/*
 * Holds loadables and updateables for one request and cuts large sets into smaller batches.
 * LoadIntoRequest calls Load on every loadable before calling Update on any updateable. Recover
 * touches only the updateables.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.SharePoint
{
    internal class ItemBatch
    {
        public ItemBatch(IEnumerable<ILoadable> itemsToLoad, IEnumerable<IUpdateable> updatables)
        {
            ItemsToLoad = itemsToLoad;
            ItemsToUpdate = updatables;
        }

        public IEnumerable<ILoadable> ItemsToLoad { get; }

        public IEnumerable<IUpdateable> ItemsToUpdate { get; }

        public int Count => ItemsToLoad.Count() + ItemsToUpdate.Count();

        public void LoadIntoRequest()
        {
            foreach (var loadable in ItemsToLoad)
            {
                loadable.Load();
            }

            foreach (var updateable in ItemsToUpdate)
            {
                updateable.Update();
            }
        }

        /// <summary>
        /// Fills each batch with loadables first and tops it up with updateables. Example with 5
        /// loadables, 3 updateables and size 4: batch one holds loadables 1-4, batch two holds
        /// loadable 5 plus updateables 1-3, and the next pass finds nothing and stops. The
        /// sequences are re-enumerated for every batch, so they must yield the same items in the
        /// same order each time. A size of 0 yields no batches.
        /// </summary>
        public IEnumerable<ItemBatch> Split(int size)
        {
            var remainingLoadables = new ILoadable[0];
            var remainingUpdateables = new IUpdateable[0];
            var index = 0;
            var loadablesDone = false;

            while (true)
            {
                if (!loadablesDone)
                {
                    remainingLoadables = ItemsToLoad.Skip(index).Take(size).ToArray();
                    var remainingSize = size - remainingLoadables.Count();
                    index += remainingLoadables.Length;

                    if (remainingSize > 0)
                    {
                        loadablesDone = true;
                        // From here on, index counts updateables already taken, which is exactly
                        // the remainingSize used just below.
                        index = remainingSize;
                        remainingUpdateables = ItemsToUpdate.Take(remainingSize).ToArray();
                    }
                }
                else
                {
                    remainingLoadables = new ILoadable[0];
                    remainingUpdateables = ItemsToUpdate.Skip(index).Take(size).ToArray();
                    index += remainingUpdateables.Length;
                }

                if (!remainingLoadables.Any() && !remainingUpdateables.Any())
                {
                    break;
                }

                yield return new ItemBatch(remainingLoadables, remainingUpdateables);
            }
        }

        public void Recover()
        {
            foreach (var item in ItemsToUpdate)
            {
                item.Recover();
            }
        }
    }
}
